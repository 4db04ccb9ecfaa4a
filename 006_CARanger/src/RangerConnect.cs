namespace CARanger
{
    /// <summary>
    /// Event Arguments for Connected Event on Ranger Client
    /// </summary>
    public class RangerConnect
    {
        public string Make { get; private set; }
        public string Model { get; private set; }

        public RangerConnect(string make, string model)
        {
            Make = make;
            Model = model;
        }
    }
}
