namespace CARanger
{
    /// <summary>
    /// Event Arguments for Disconnected Event on Ranger Client
    /// </summary>
    public class RangerDisconnect
    {
        public string Reason { get; private set; }
        public string Resolution { get; private set; }

        public RangerDisconnect(string reason, string resolution)
        {
            Reason = reason;
            Resolution = resolution;
        }
    }
}
