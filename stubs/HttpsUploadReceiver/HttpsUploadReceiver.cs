// Stand-in for the bank's HTTPS upload endpoint that 012_DepositManager HTTPTransfer.UploadData posts an ICL
// file to (Bank of America path). It listens on loopback with TLS, requires a client certificate and HTTP
// Basic credentials, and stores each posted body under the file name of its Content-Disposition header.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace HttpsUploadReceiver
{
    public class UploadReceiver
    {
        private readonly Stubs.LoopbackListener listener;
        private readonly X509Certificate2 certificate;
        private readonly string user, password, storeFolder;

        /// <summary>The client certificate subject and stored path of each accepted upload.</summary>
        public readonly List<string> Received = new List<string>();

        public UploadReceiver(int port, string pfxPath, string pfxPassword, string user, string password, string storeFolder)
        {
            listener = new Stubs.LoopbackListener(port, Serve);
            certificate = new X509Certificate2(pfxPath, pfxPassword);
            this.user = user;
            this.password = password;
            this.storeFolder = storeFolder;
        }

        public void Start()
        {
            Directory.CreateDirectory(storeFolder);
            listener.Start("HTTPS upload receiver");
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (SslStream ssl = new SslStream(client.GetStream(), false, (s, cert, chain, errors) => cert != null))
            {
                try
                {
                    ssl.AuthenticateAsServer(certificate, true, SslProtocols.Tls12, false);
                    while (ServeRequest(ssl))
                    {
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("HTTPS receiver: " + ex.Message);
                }
            }
        }

        /// <summary>Answers one request; false when the connection is to be closed.</summary>
        private bool ServeRequest(SslStream ssl)
        {
            string requestLine = ReadLine(ssl);
            if (string.IsNullOrEmpty(requestLine))
                return false;
            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (string line = ReadLine(ssl); !string.IsNullOrEmpty(line); line = ReadLine(ssl))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }

            string expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
            string authorization;
            if (!headers.TryGetValue("Authorization", out authorization) || authorization != expected)
            {
                Respond(ssl, "401 Unauthorized", "WWW-Authenticate: Basic realm=\"deposit\"\r\nConnection: close\r\n", "login required");
                return false;
            }
            if (!requestLine.StartsWith("POST ") || ssl.RemoteCertificate == null)
            {
                Respond(ssl, "403 Forbidden", "Connection: close\r\n", "a POST with a client certificate is required");
                return false;
            }

            string value;
            if (headers.TryGetValue("Expect", out value) && value.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                Write(ssl, "HTTP/1.1 100 Continue\r\n\r\n");
            int length = headers.TryGetValue("Content-Length", out value) ? int.Parse(value) : 0;
            byte[] body = new byte[length];
            for (int read = 0; read < length;)
            {
                int n = ssl.Read(body, read, length - read);
                if (n <= 0)
                    throw new EndOfStreamException("upload body cut short");
                read += n;
            }

            Match name = Regex.Match(headers.TryGetValue("Content-Disposition", out value) ? value : "", "filename=['\"]?([^'\";]+)");
            string fileName = name.Success ? Path.GetFileName(name.Groups[1].Value) : "upload-" + DateTime.Now.Ticks + ".bin";
            string path = Path.Combine(storeFolder, fileName);
            File.WriteAllBytes(path, body);
            lock (Received)
                Received.Add(ssl.RemoteCertificate.Subject + " " + path);

            string md5;
            using (MD5 hash = MD5.Create())
                md5 = BitConverter.ToString(hash.ComputeHash(body));
            Respond(ssl, "200 OK", "", "received " + fileName + " " + length + " bytes MD5 " + md5);
            return true;
        }

        private static void Respond(Stream stream, string status, string extraHeaders, string text)
        {
            Write(stream, "HTTP/1.1 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: " + Encoding.ASCII.GetByteCount(text) + "\r\n" + extraHeaders + "\r\n" + text);
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        private static string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            for (int b = stream.ReadByte(); b >= 0 && b != '\n'; b = stream.ReadByte())
            {
                if (b != '\r')
                    line.Append((char)b);
            }
            return line.ToString();
        }
    }
}
