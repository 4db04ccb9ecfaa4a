/*
 * Records whether an upload has not happened, failed, or succeeded.
 */
namespace DBMDataModels
{
    public enum UploadStatus
    {
        NotUploaded,
        UploadFailed,
        UploadSucceeded
    }
}
