/*
 * Three plain enumerations naming document kinds, image modes and report scopes.
 */
namespace CalroRio.Reports
{
    public enum DocumentType
    {
        Checks,
        Notes,
        Tickets
    }
    public enum ImageMode
    {
        NoImages, FullImages, Thumbnails
    }

    public enum ReportType
    {
        Batch,
        Device,
        SubBatch,
        /// <summary>
        /// None is declared last, so it equals 3, and a default ReportType value is Batch.
        /// </summary>
        None
    }
}
