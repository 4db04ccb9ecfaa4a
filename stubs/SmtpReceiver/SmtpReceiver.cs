// Stand-in for the SMTP server that 005_DrataTix BriroRo sends deposit notification mail to (SmtpClient with
// EnableSsl, so STARTTLS). It listens on loopback, speaks the SMTP commands a client sends (EHLO/HELO, STARTTLS,
// MAIL, RCPT, DATA, RSET, NOOP, QUIT) and stores each accepted message as an .eml file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace SmtpReceiver
{
    public class MailReceiver
    {
        private readonly Stubs.LoopbackListener listener;
        private readonly X509Certificate2 certificate;
        private readonly string storeFolder;
        private int count;

        /// <summary>The stored path of each accepted message.</summary>
        public readonly List<string> Received = new List<string>();

        public MailReceiver(int port, string pfxPath, string pfxPassword, string storeFolder)
        {
            listener = new Stubs.LoopbackListener(port, Serve);
            certificate = new X509Certificate2(pfxPath, pfxPassword);
            this.storeFolder = storeFolder;
        }

        public void Start()
        {
            Directory.CreateDirectory(storeFolder);
            listener.Start("SMTP receiver");
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                Stream stream = client.GetStream();
                try
                {
                    Converse(stream);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("SMTP receiver: " + ex.Message);
                }
            }
        }

        private void Converse(Stream stream)
        {
            bool secure = false;
            List<string> recipients = new List<string>();
            string sender = null;
            Reply(stream, "220 localhost SMTP receiver ready");
            while (true)
            {
                string line = ReadLine(stream);
                if (line == null)
                    return;
                string command = (line.Length >= 4 ? line.Substring(0, 4) : line).ToUpperInvariant();
                switch (command)
                {
                    case "EHLO":
                        Reply(stream, secure ? "250 localhost" : "250-localhost\r\n250 STARTTLS");
                        break;
                    case "HELO":
                        Reply(stream, "250 localhost");
                        break;
                    case "STAR":
                        Reply(stream, "220 ready to start TLS");
                        SslStream ssl = new SslStream(stream, false);
                        ssl.AuthenticateAsServer(certificate, false, SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12, false);
                        stream = ssl;
                        secure = true;
                        sender = null;
                        recipients.Clear();
                        break;
                    case "MAIL":
                        sender = Address(line);
                        recipients.Clear();
                        Reply(stream, "250 OK");
                        break;
                    case "RCPT":
                        if (sender == null)
                        {
                            Reply(stream, "503 MAIL first");
                            break;
                        }
                        recipients.Add(Address(line));
                        Reply(stream, "250 OK");
                        break;
                    case "DATA":
                        if (recipients.Count == 0)
                        {
                            Reply(stream, "503 RCPT first");
                            break;
                        }
                        Reply(stream, "354 end with <CRLF>.<CRLF>");
                        StringBuilder message = new StringBuilder();
                        message.Append("X-Envelope-From: " + sender + "\r\nX-Envelope-To: " + string.Join(", ", recipients) + "\r\n");
                        for (string data = ReadLine(stream); data != "."; data = ReadLine(stream))
                        {
                            if (data == null)
                                return;
                            message.Append(data.StartsWith("..") ? data.Substring(1) : data).Append("\r\n");
                        }
                        string path = Path.Combine(storeFolder, "message" + Interlocked.Increment(ref count) + ".eml");
                        File.WriteAllText(path, message.ToString());
                        lock (Received)
                            Received.Add(path);
                        Reply(stream, "250 OK stored");
                        sender = null;
                        recipients.Clear();
                        break;
                    case "RSET":
                        sender = null;
                        recipients.Clear();
                        Reply(stream, "250 OK");
                        break;
                    case "NOOP":
                        Reply(stream, "250 OK");
                        break;
                    case "QUIT":
                        Reply(stream, "221 bye");
                        return;
                    default:
                        Reply(stream, "502 command not implemented");
                        break;
                }
            }
        }

        private static string Address(string line)
        {
            int open = line.IndexOf('<'), close = line.IndexOf('>');
            return open < 0 || close < open ? "" : line.Substring(open + 1, close - open - 1);
        }

        private static void Reply(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text + "\r\n");
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        private static string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
            {
                if (b != '\r')
                    line.Append((char)b);
            }
            return b < 0 && line.Length == 0 ? null : line.ToString();
        }
    }
}
