// Stand-in for Microsoft.Office.Interop.Outlook, the COM interop of a locally installed Outlook, used by
// 005_DrataTix BriroRo for its Outlook mail path. Only the members BriroRo calls. There is no Outlook here:
// creating the Application fails as COM does when the class is not registered, and BriroRo reports the
// mail as not sent. The SMTP path is the one that runs.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType
    {
        olMailItem = 0
    }

    public class Application
    {
        public Application()
        {
            throw new COMException("Outlook is not installed: its COM class is not registered.", unchecked((int)0x80040154));
        }

        public object CreateItem(OlItemType itemType)
        {
            throw new COMException("Outlook is not installed: its COM class is not registered.", unchecked((int)0x80040154));
        }
    }

    public interface MailItem
    {
        string HTMLBody { get; set; }
        string Subject { get; set; }
        Recipients Recipients { get; }
        Attachments Attachments { get; }
        void Send();
    }

    public interface Recipients
    {
        Recipient Add(string name);
    }

    public interface Recipient
    {
        bool Resolve();
    }

    public interface Attachments
    {
        object Add(object source, object type, object position, object displayName);
    }
}
