namespace DBMDataModels
{
    /// <summary>
    /// Applied to the value of a CHECKREADRESULT from a OneIQMsgs::CheckCrResponse 
    /// </summary>
    public enum ConfidenceGroup
    {
        /// <summary>
        /// This value from CalroRio::Confidence.Low
        /// </summary>
        Low,
        /// <summary>
        /// This value from CalroRio::Confidence.Medium
        /// </summary>
        Med,
        /// <summary>
        /// This value from CalroRio::Confidence.High
        /// </summary>
        High,
        /// <summary>
        /// This is the value if the user corrects the CHECKREADRESULT value
        /// </summary>
        Corrected
    }
}
