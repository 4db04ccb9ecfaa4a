// Stand-in for the local service whose control port VELLENOCommon.ServiceConnection talks to (the inserter,
// receiver, monitor or background service; none of them is in the tree). It speaks the same framing as the
// client (4-byte length, then the ASCII command) and keeps the state the commands change: paused or running,
// the errors reported and not yet cleared, and the licence key last sent, which it always refuses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs
{
    public class ServiceControlStandIn
    {
        private readonly TcpListener listener;
        private readonly List<string> errors = new List<string>();
        private bool paused;
        private int licenseKeyLength = -1;

        public ServiceControlStandIn(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    Socket client = listener.AcceptSocket();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(Socket client)
        {
            using (client)
            using (var stream = new NetworkStream(client))
            {
                try
                {
                    byte[] header = new byte[4];
                    while (ReadFully(stream, header))
                    {
                        byte[] body = new byte[BitConverter.ToInt32(header, 0)];
                        if (!ReadFully(stream, body))
                            break;
                        byte[] reply = Encoding.ASCII.GetBytes(Answer(body));
                        stream.Write(BitConverter.GetBytes(reply.Length), 0, 4);
                        stream.Write(reply, 0, reply.Length);
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private static bool ReadFully(Stream stream, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n == 0)
                    return false;
                read += n;
            }
            return true;
        }

        private string Answer(byte[] body)
        {
            string command = Encoding.ASCII.GetString(body);
            int comma = command.IndexOf(',');
            string verb = comma < 0 ? command : command.Substring(0, comma);
            string argument = comma < 0 ? "" : command.Substring(comma + 1);
            lock (errors)
            {
                switch (verb)
                {
                    case "Pause Activity":
                        paused = true;
                        return "Paused";
                    case "Resume Activity":
                        paused = false;
                        return "Resumed";
                    case "Error":
                        errors.Add(argument);
                        return "Error," + argument;
                    case "ErrorCleared":
                        errors.Remove(argument);
                        return "ErrorCleared," + argument;
                    case "LicenseKey":
                        licenseKeyLength = body.Length - "LicenseKey,".Length;
                        return "LicenseKey,Refused";
                    case "Get Status":
                        return "Status," + State();
                    case "Get Enhanced Status":
                        return "Enhanced Status," + State() + ";Errors=" + string.Join("|", errors) +
                            ";LicenseKey=" + (licenseKeyLength < 0 ? "none" : "refused (" + licenseKeyLength + " bytes)");
                    default:
                        return "Unknown," + command;
                }
            }
        }

        private string State()
        {
            return paused ? "Paused" : errors.Count > 0 ? "Error" : "Running";
        }
    }
}
