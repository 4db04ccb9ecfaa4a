namespace DBMDataModels
{
    /// <summary>
    /// The options for how the records for a document should be displayed
    /// </summary>
    public enum SortMode
    {
        /// <summary>
        /// Order by the records CHECKREADRESULT confidence
        /// </summary>
        Confidence,
        /// <summary>
        /// Order by records CHECKREADRESULT value (Ascending)
        /// </summary>
        ValueA,
        /// <summary>
        /// Order by records CHECKREADRESULT value (Descending)
        /// </summary>
        ValueD,
        /// <summary>
        /// Order by the records scan sequence (Ascending)
        /// </summary>
        SequenceA,
        /// <summary>
        /// Order by the records scan sequence (Descending)
        /// </summary>
        SequenceD,
        /// <summary>
        /// Order to display the MICR image
        /// </summary>
        MICR,
        /// <summary>
        /// Order to display the IQUA image
        /// </summary>
        IQUA,
        /// <summary>
        /// Order to display the DUPE image
        /// </summary>
        DUPE
    };
}
