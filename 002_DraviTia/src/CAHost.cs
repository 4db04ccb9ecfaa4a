using System;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.IO;

namespace DraviTia
{
    public class CAHost
    {
        private int PortNumber;
        private Thread TDListen;
        

        private bool KeepSwimming = true;
        private List<CAClientConnection> Clients = new List<CAClientConnection>();
        public CAHost(int Port)
        {
            Init(Port);
        }
        public void Init(int Port)
        {
            PortNumber = Port;
            TDListen = new Thread(HostListen);
            TDListen.Start();
        }
        public CAHost(ServicePorts Port)
        {
            Init((int)Port);
        }
        private Socket listenSocket;
        private void HostListen()
        {
            while (KeepSwimming)
            {
                try
                {
                    listenSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    IPEndPoint ipEndpoint = new IPEndPoint(IPAddress.Any, PortNumber);
                    listenSocket.Bind(ipEndpoint);
                    listenSocket.Listen(0);
                    while (KeepSwimming)
                    {
                        Socket nSocket = listenSocket.Accept();
                        if (KeepSwimming)
                        {
                            CAClientConnection nc = new CAClientConnection(nSocket);
                            nc.MessageReceived += new CAClientConnectionMessageReceived(ClientMessageReceived);
                            
                            nc.ClientLost += new CAConnectedClientLost(nc_ClientLost);
                            nc.startRead();
                            lock (Clients) Clients.Add(nc);
                            if (ClientConnected != null)
                                ClientConnected.Invoke(nc);
                        }
                    }
                }
                catch
                {
                    if (listenSocket != null)
                        listenSocket.Close();
                    lock (Clients)
                    {
                        foreach (CAClientConnection c in Clients)
                        {
                            c.ShutDown();
                        }
                        Clients.Clear();
                    }
                    Thread.Sleep(100);
                }
            }
        }
        void nc_ClientLost(CAClientConnection CLient)
        {
            if (ClientLost != null)
                ClientLost.Invoke(CLient);
        }
        private CAMessage ClientMessageReceived(CAClientConnection client, CAMessage msg)
        {
            CAClientMessageReceived handler = MessageReceived;
            if (handler == null)
                return null;
            return handler.Invoke(client,msg);
        }
        public void ShutDown()
        {
            KeepSwimming = false;
            lock (Clients)
            {
                foreach (CAClientConnection c in Clients.ToArray())
                {
                    c.ShutDown();
                }
                Clients.Clear();
            }
            listenSocket.Close();
          
        }

        public void Broadcast(CAMessage msg)
        {
            List<CAClientConnection> DeadClients = new List<CAClientConnection>();
            lock (Clients)
            {
            foreach (CAClientConnection c in Clients)
            {
                if (!c.Alive)
                {
                    c.ShutDown();
                    DeadClients.Add(c);
                    continue;
                }
                bool Send = true;
                switch (msg.Type)
                {
                    case CAMessageType.CALoggingMessage:
                        {
                            CALoggingMessage cm = (CALoggingMessage)msg;
                            Send = !(cm.Verbosity > c.Verbosity);
                            break;
                        }
                    case CAMessageType.CAErrorMessage:
                        {
                            CAErrorMessage cm = (CAErrorMessage)msg;
                            Send = !(cm.ErrorLevel < c.EWLevel);
                            break;
                        }
                }
                if (Send)
                {
                    c.Send(msg);
                }

            }
            //are there dead connections, lets remove them
            foreach (CAClientConnection client in DeadClients)
            {
                Clients.Remove(client);
            }
            }
        }

        private void LogMessageConstructor(string stuffLogged, FlexLog.LogLevel level)
        {
            Broadcast(new CALoggingMessage(stuffLogged, level));
        }
        public event CAClientMessageReceived MessageReceived;
        public event CAClientConnected ClientConnected;
        public event CAConnectedClientLost ClientLost;

    }
}
