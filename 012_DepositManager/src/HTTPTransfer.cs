/*
 * Sends HTTP requests through one shared cookie-aware web client: plain form posts, form posts
 * carrying a file, query-string posts, page downloads, and a file upload authenticated by
 * credentials and a client certificate. Because the client instance is shared, anything set on it,
 * such as the Content-Disposition header, credentials and certificate from UploadData, stays in
 * place for later calls. File uploads report the client's byte progress as a percentage through
 * RaiseProgressEvent, with the handler attached only for the length of the call.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Specialized;

namespace DepositManager
{
    public class HTTPTransfer : FileTransfer
    {
        private const string headerKey   = "Content-Disposition";
        private const string headerValue = "attachment; filename='{0}'";
        private CookieAwareWebClient client = new CookieAwareWebClient();

        public string upload(WebForm form)
        {
            string result = null;
            // Without a file the inputs go as an ordinary form post; with one, UploadDataAndFile
            // sends the inputs and the file together.
            if (form.FileUpload == null)
            {
                result = Encoding.ASCII.GetString(client.UploadValues(form.Uri, "POST", form.Inputs));
            }
            else
            {
                client.UploadProgressChanged += client_UploadProgressChanged;
                try
                {
                    byte[] resp = client.UploadDataAndFile(form.Uri, form.FileUpload, form.Inputs); 
                    result = Encoding.ASCII.GetString(resp);
                }
                finally
                {
                    // Detaching in finally keeps handlers from stacking across calls, which would
                    // report each progress step more than once.
                    client.UploadProgressChanged -= client_UploadProgressChanged;
                }
            }
            
            return result;
        }

        public override void cancelUpload()
        {
            client.CancelAsync();
        }

        public void ClearCookies()
        {
            client.ClearCookies();
        }

        private void client_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {
            // The cast to double avoids integer division; 512 of 2048 bytes sent gives 25.
            RaiseProgressEvent(((double)e.BytesSent / (double)e.TotalBytesToSend) * 100);
        }

        public String DownloadWebpage(Uri page)
        {
            return client.DownloadString(page);
        }

        public String UploadQuery(Uri page, String data) 
        {
            return Encoding.ASCII.GetString(client.UploadValues(page, NVCFromString(data)));
        }

        /// <summary>
        /// Example: "?a=1&amp; b = x=y&amp;flag" yields a=1 and b=x=y, since only the first '='
        /// splits and the leading '?' and spaces are trimmed from keys; "flag" has no '=' and is
        /// dropped. Values are not URL-decoded, and a repeated key adds a second value under the
        /// same name.
        /// </summary>
        private NameValueCollection NVCFromString(String values)
        {
            NameValueCollection collection = new NameValueCollection();
            String[] parts = values.Split('&');
            
            foreach(String part in parts)
            {
                String[] keyValue = part.Split(new char[] { '=' }, 2);

                if(keyValue.Length > 1)
                {
                    String key   = keyValue[0].Trim(new char[] { '?', ' ' });
                    String value = keyValue[1].Trim();

                    collection.Add(key, value);
                }
            }

            return collection;
        }

        public Byte[] UploadData(string address, string username, string password, FileInfo depositFile, FileInfo certFile, string certPassword)
        {
            try
            {
                // The callback is registered on ServicePointManager, so while attached it applies
                // to every HTTPS request in the process, not only this client; finally removes it
                // even when the upload throws.
                ServicePointManager.ServerCertificateValidationCallback += ServerCertificateValidationCallback;
                client.UploadProgressChanged += client_UploadProgressChanged;
                client.ClientCertificate = new X509Certificate2(certFile.FullName, certPassword);
                client.Credentials = new NetworkCredential(username, password);
                // A deposit file named dep.dat gives the header value "attachment;
                // filename='dep.dat'".
                string filename = String.Format(headerValue, depositFile.Name);
                client.Headers[headerKey] = filename;

                return client.UploadData(address, VELLENOCommon.FileManager.ReadAllBytes(depositFile.FullName));
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback -= ServerCertificateValidationCallback;
                client.UploadProgressChanged -= client_UploadProgressChanged;
            }
        }

        private bool ServerCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }
    }
}
