using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace DepositManager
{
    /// <summary>
    /// Uploads a deposit file over FTP, or explicit FTPS when asked, optionally presenting a client certificate.
    /// Progress and cancel go through FileTransfer.copyFileToStream.
    /// </summary>
    public class FTPTransfer : FileTransfer
    {
        /// <param name="address">host name or address, optionally followed by ":port"</param>
        /// <param name="remoteDir">folder on the server, relative to the login folder; empty for the login folder</param>
        public void upload(FileInfo file, string address, string user, string password, string certPath, string certPassword, string remoteDir, bool explicitSsl)
        {
            string folder = string.IsNullOrEmpty(remoteDir) ? "" : remoteDir.Replace('\\', '/').Trim('/') + "/";
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri("ftp://" + address + "/" + folder + file.Name));
            request.Method = WebRequestMethods.Ftp.UploadFile;
            request.Credentials = new NetworkCredential(user, password);
            request.UseBinary = true;
            request.UsePassive = true;
            request.EnableSsl = explicitSsl;
            if (!string.IsNullOrEmpty(certPath))
            {
                request.ClientCertificates.Add(new X509Certificate2(certPath, certPassword));
            }

            byte[] data = VELLENOCommon.FileManager.ReadAllBytes(file.FullName);
            request.ContentLength = data.Length;
            using (Stream stream = request.GetRequestStream())
            {
                copyFileToStream(data, stream);
            }
            using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
            {
                if (response.StatusCode != FtpStatusCode.ClosingData && response.StatusCode != FtpStatusCode.FileActionOK)
                {
                    throw new WebException("FTP upload failed: " + response.StatusDescription);
                }
            }
        }
    }
}
