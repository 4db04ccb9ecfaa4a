/*
 * Lists the outcomes a submission can report: failed, waiting or complete.
 */
namespace DBMDataModels
{
    public enum SubmissionResults
    {
        Failed,
        Waiting,
        Complete,
    }
}
