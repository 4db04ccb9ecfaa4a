/*
 * Sends a notification email either through an SMTP server or through the locally installed
 * Outlook via COM interop, choosing the route from the profile's Type on every call. Each of the
 * three public SendMessage overloads builds no mail itself; it dispatches to the matching private
 * sendSMTP or sendOutlook overload. Those overloads read server, credentials, subject, body title
 * and recipients from the Profile held since construction. Recipients come from one
 * semicolon-separated string split by parseDestinationEmails. Every path reports success as a bool
 * and turns any exception into false, so callers never learn why a send failed.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.IO;
using Microsoft.Office.Interop.Outlook;

namespace DrataTix
{
    public class BriroRo
    {
        /// <summary>
        /// Source of every setting used when sending; stored as passed and not checked, so if it is
        /// null the first access in SendMessage throws, is caught, and every send returns false.
        /// </summary>
        private Profile myProfile;

        public BriroRo(Profile p)
        {
            myProfile = p;
        }

        #region public methods
        /// <summary>
        /// Sends a summary with a total and an item count. When Type is neither SMTP nor Outlook,
        /// no case matches and retVal stays false, so nothing is sent.
        /// </summary>
        public Boolean SendMessage(decimal amount, int itemCount)
        {
            // The private senders already catch their own errors; this catch covers failures
            // before dispatch, such as reading myProfile.Type.
            try
            {
                bool retVal = false;
                
                switch (myProfile.Type)
                {
                    case (emailTypes.SMTP):
                        retVal = sendSMTP(amount, itemCount);
                        break;
                    case (emailTypes.Outlook):
                        retVal = sendOutlook(amount, itemCount);
                        break;
                }
                
                return (retVal);
            }
            catch
            {
                return (false);
            }
        }

        /// <summary>
        /// Sends caller-supplied text beneath the profile's body title, with the same dispatch and
        /// the same false result for an unknown Type as the summary overload.
        /// </summary>
        public Boolean SendMessage(string body)
        {
            try
            {
                bool retVal = false;

                switch (myProfile.Type)
                {
                    case (emailTypes.SMTP):
                        retVal = sendSMTP(body);
                        break;
                    case (emailTypes.Outlook):
                        retVal = sendOutlook(body);
                        break;
                }

                return (retVal);
            }
            catch 
            {
                return (false);
            }
        }

        /// <summary>
        /// Sends the stream's bytes as an attachment named DepositReport.pdf, with the body title
        /// as the whole body. Both senders read the stream with ToArray, so its current Position
        /// does not matter and is left unchanged.
        /// </summary>
        public Boolean SendMessage(MemoryStream ms)
        {
            try
            {
                bool retVal = false;

                switch (myProfile.Type)
                {
                    case (emailTypes.SMTP):
                        retVal = sendSMTP(ms);
                        break;
                    case (emailTypes.Outlook):
                        retVal = sendOutlook(ms);
                        break;
                }

                return (retVal);
            }
            catch
            {
                return (false);
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Builds an HTML body, so BodyTitle is inserted as markup and &lt;P&gt; tags separate the
        /// lines. Example: title "Done", amount 12.50 and itemCount 3 give "Done&lt;P&gt;Total =
        /// 12.50&lt;P&gt;3 Items". If Outlook cannot be started through COM, constructing
        /// Application throws and false is returned.
        /// </summary>
        private bool sendOutlook(decimal amount, int itemCount)  //Multi-recipient
        {
            bool retVal;
            try
            {
                Microsoft.Office.Interop.Outlook.Application outlookApp = new Microsoft.Office.Interop.Outlook.Application();
                Microsoft.Office.Interop.Outlook.MailItem message = (Microsoft.Office.Interop.Outlook.MailItem)outlookApp.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);
                message.HTMLBody = myProfile.BodyTitle + "<P>Total = " + amount + "<P>" + itemCount + " Items";
                message.Subject = myProfile.Subject;

                Recipients recips = (Recipients)message.Recipients;

                string[] addresses = this.parseDestinationEmails();

                // Each address is added and resolved on its own; an exception on any one of them
                // abandons the message before Send is reached, so no recipient gets it.
                foreach (string s in addresses)
                {
                    Recipient recip = (Recipient)recips.Add(s);
                    recip.Resolve();    // Must call this before send, otherwise will produce unrecognized recipient exception.
                }

                // Send hands the item to Outlook; true here means Outlook accepted it, not that it
                // was delivered.
                message.Send();

                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return (retVal);
        }

        /// <summary>
        /// Plain-text version of the summary; lines are separated by bare carriage returns, and the
        /// doubled \r leaves a blank line after the title. Example: "Done", 12.50 and 3 give
        /// "Done\r\rTotal = 12.50\r3 Items". amounts is formatted with the current culture, so the
        /// decimal separator may be a comma.
        /// </summary>
        private bool sendSMTP(decimal amounts, int itemCount) //Multi-recipient
        {
            bool retVal;
            try
            {

                // A new client is built on each call from Server and SmtpPort; SSL is always
                // requested, so Send throws, and false is returned, if the server does not offer
                // TLS on that port.
                SmtpClient client = new SmtpClient(myProfile.Server);

                client.Credentials = new NetworkCredential(myProfile.EmailUsername, myProfile.EmailPassword);
                client.EnableSsl = true;
                client.Port = myProfile.SmtpPort;

                // Assigns a process-wide static callback, so it replaces any callback set
                // elsewhere and applies to every later SSL connection in the process; it accepts a
                // certificate only when no policy errors were reported.
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(
                        delegate(
                            object s,
                            System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                            System.Security.Cryptography.X509Certificates.X509Chain chain,
                            System.Net.Security.SslPolicyErrors sslPolicyErrors)
                        {
                            return (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None);
                        }
                    );

                string Body = myProfile.BodyTitle + "\r\r" + "Total = " + amounts + "\r" + itemCount + " Items";

                MailMessage message = new MailMessage();
                // The username also serves as the From address, so it must be a well-formed email
                // address; otherwise MailAddress throws and false is returned.
                message.From = new System.Net.Mail.MailAddress(myProfile.EmailUsername);
                message.Subject = myProfile.Subject;
                message.Body = Body;

                string[] addresses = this.parseDestinationEmails();

                // Trim only removes leftover whitespace such as tabs, since spaces were already
                // stripped. An empty entry makes To.Add throw, which fails the whole send.
                foreach (string s in addresses)
                {
                    message.To.Add(s.Trim());
                }
                client.Send(message);
                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return (retVal);
        }

        // Method to avoid including spaces in the destination address.
        private string[] parseDestinationEmails()
        {
            string formattedAddresses = myProfile.DestinationEmail.Replace(" ", "");
            string[] addresses = formattedAddresses.Split(';');

            return(addresses);
        }

        /// <summary>
        /// Converts each doubled carriage return in the caller's text to a paragraph tag and leaves
        /// single \r characters in place. Example: title "T" and text "A\r\rB" give the HTML body
        /// "T&lt;P&gt;A&lt;P&gt;B".
        /// </summary>
        private bool sendOutlook(string Body)
        {
            bool retVal;
            try
            {
                Microsoft.Office.Interop.Outlook.Application outlookApp = new Microsoft.Office.Interop.Outlook.Application();
                Microsoft.Office.Interop.Outlook.MailItem message = (Microsoft.Office.Interop.Outlook.MailItem)outlookApp.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);
                Body = Body.Replace("\r\r", "<P>");
                // The caller's text goes into HTMLBody without escaping, so any < or & in it is
                // read as markup.
                message.HTMLBody = myProfile.BodyTitle + "<P>" + Body;
                message.Subject = myProfile.Subject;

                Recipients recips = (Recipients)message.Recipients;

                string[] addresses = this.parseDestinationEmails();

                foreach (string s in addresses)
                {
                    
                    Recipient recip = (Recipient)recips.Add(s);
                    recip.Resolve();    // Must call this before send, otherwise will produce unrecognized recipient exception.
                }

                message.Send();

                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return (retVal);
        }

        /// <summary>
        /// Plain-text counterpart of the string overload: the caller's text follows the title after
        /// a doubled carriage return and is otherwise unchanged. Connection, certificate callback,
        /// sender and recipients are handled as in the summary overload.
        /// </summary>
        private bool sendSMTP(string Body)
        {
            bool retVal;
            try
            {

                SmtpClient client = new SmtpClient(myProfile.Server);

                client.Credentials = new NetworkCredential(myProfile.EmailUsername, myProfile.EmailPassword);
                client.EnableSsl = true;
                client.Port = myProfile.SmtpPort;

                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(
                        delegate(
                            object s,
                            System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                            System.Security.Cryptography.X509Certificates.X509Chain chain,
                            System.Net.Security.SslPolicyErrors sslPolicyErrors)
                        {
                            return (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None);
                        }
                    );

                string Body1 = myProfile.BodyTitle + "\r\r" + Body;

                MailMessage message = new MailMessage();
                message.From = new System.Net.Mail.MailAddress(myProfile.EmailUsername);
                message.Subject = myProfile.Subject;
                message.Body = Body1;

                string[] addresses = this.parseDestinationEmails();

                foreach (string s in addresses)
                {
                    message.To.Add(s.Trim());
                }
                client.Send(message);
                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return (retVal);
        }
        
        /// <summary>
        /// Outlook attaches from a file path, so the bytes are first written to DepositReport.pdf
        /// in the process's current directory. File.Create overwrites any existing file of that
        /// name, and the file stays on disk after sending.
        /// </summary>
        private bool sendOutlook(MemoryStream ms)
        {
            bool retVal;
            try
            {
                Microsoft.Office.Interop.Outlook.Application outlookApp = new Microsoft.Office.Interop.Outlook.Application();
                Microsoft.Office.Interop.Outlook.MailItem message = (Microsoft.Office.Interop.Outlook.MailItem)outlookApp.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);
                // Only the body title goes into the HTML body here; the report travels as the
                // attachment.
                message.HTMLBody = myProfile.BodyTitle;
                message.Subject = myProfile.Subject;

                string filePath = Path.Combine(Environment.CurrentDirectory, "DepositReport.pdf");
                BinaryWriter binWriter = new BinaryWriter(File.Create(filePath));
                binWriter.Write(ms.ToArray());
                binWriter.Close();
                // Type.Missing fills the optional COM parameters of Attachments.Add, so Outlook
                // uses its defaults for attachment type, position and display name.
                object dummy = Type.Missing;
                message.Attachments.Add(filePath, dummy, dummy, dummy);
                Recipients recips = (Recipients)message.Recipients;

                string[] addresses = this.parseDestinationEmails();

                foreach (string s in addresses)
                {

                    Recipient recip = (Recipient)recips.Add(s);
                    recip.Resolve();    // Must call this before send, otherwise will produce unrecognized recipient exception.
                }

                message.Send();

                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return (retVal);
        }
        
        /// <summary>
        /// SMTP attachments can come straight from a stream, so no file is written. The bytes are
        /// copied into a new MemoryStream starting at position 0, which the Attachment reads from.
        /// </summary>
        private bool sendSMTP(MemoryStream ms)
        {
            bool retVal;
            try
            {

                SmtpClient client = new SmtpClient(myProfile.Server);

                client.Credentials = new NetworkCredential(myProfile.EmailUsername, myProfile.EmailPassword);
                client.EnableSsl = true;
                client.Port = myProfile.SmtpPort;

                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(
                        delegate(
                            object s,
                            System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                            System.Security.Cryptography.X509Certificates.X509Chain chain,
                            System.Net.Security.SslPolicyErrors sslPolicyErrors)
                        {
                            return (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None);
                        }
                    );

                string Body = myProfile.BodyTitle;

                MailMessage message = new MailMessage();
                message.From = new System.Net.Mail.MailAddress(myProfile.EmailUsername);
                message.Subject = myProfile.Subject;
                
                MemoryStream x = new MemoryStream(ms.ToArray());
                message.Attachments.Add(new Attachment(x, "DepositReport.pdf"));
                

                message.Body = Body;

                string[] addresses = this.parseDestinationEmails();

                foreach (string s in addresses)
                {
                    message.To.Add(s.Trim());
                }

                client.Send(message);
                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return (retVal);
        }
        #endregion
    }
}
