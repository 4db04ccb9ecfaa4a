using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace DepositManager
{
    /// <summary>
    /// A WebClient that keeps the cookies a site sets across requests and presents a client certificate.
    /// </summary>
    public class CookieAwareWebClient : WebClient
    {
        private CookieContainer cookies = new CookieContainer();

        public X509Certificate2 ClientCertificate { get; set; }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            HttpWebRequest http = request as HttpWebRequest;
            if (http != null)
            {
                http.CookieContainer = cookies;
                if (ClientCertificate != null)
                {
                    http.ClientCertificates.Add(ClientCertificate);
                }
            }
            return request;
        }

        public void ClearCookies()
        {
            cookies = new CookieContainer();
        }

        /// <summary>Posts the form inputs and the file as multipart/form-data and returns the response body.</summary>
        public byte[] UploadDataAndFile(Uri address, WebFile file, NameValueCollection inputs)
        {
            string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
            using (MemoryStream body = new MemoryStream())
            {
                foreach (string key in inputs.AllKeys)
                {
                    WriteText(body, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + key + "\"\r\n\r\n" + inputs[key] + "\r\n");
                }
                WriteText(body, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + file.InputName + "\"; filename=\"" + file.FileName
                    + "\"\r\nContent-Type: " + file.DataType + "\r\n\r\n");
                byte[] data = VELLENOCommon.FileManager.ReadAllBytes(file.File.FullName);
                body.Write(data, 0, data.Length);
                WriteText(body, "\r\n--" + boundary + "--\r\n");

                Headers[HttpRequestHeader.ContentType] = "multipart/form-data; boundary=" + boundary;
                return UploadData(address, "POST", body.ToArray());
            }
        }

        private static void WriteText(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
