// Part of the HTTPS upload receiver stand-in: a TCP listener on a loopback port that serves each accepted
// connection on its own background thread until it is stopped.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Stubs
{
    class LoopbackListener
    {
        private readonly TcpListener listener;
        private readonly Action<TcpClient> serve;

        public LoopbackListener(int port, Action<TcpClient> serve)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            this.serve = serve;
        }

        public void Start(string name)
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true, Name = name }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                new Thread(() => serve(client)) { IsBackground = true }.Start();
            }
        }
    }
}
