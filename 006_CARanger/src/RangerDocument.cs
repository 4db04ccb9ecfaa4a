namespace CARanger
{
    /// <summary>
    /// Event Arguments for New Document Event on Ranger Client
    /// </summary>
    public class RangerDocument
    {
        public byte[] FrontImage { get; set; }
        public byte[] BackImage { get; set; }
        public string Micr { get; set; }
        public int SequenceNumber { get; set; }
    }
}
