namespace DrataTix
{
    /// <summary>
    /// How the upload notification is sent.
    /// </summary>
    public enum emailTypes
    {
        SMTP,
        Outlook
    }

    /// <summary>
    /// Body type of the upload notification.
    /// </summary>
    public enum contentTypes
    {
        Text,
        HTML
    }
}
