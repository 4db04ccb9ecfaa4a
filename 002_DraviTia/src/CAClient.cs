using System;
using System.IO;

using System.Threading;
using System.Net.Sockets;
using System.ComponentModel;

namespace DraviTia
{
    public class CAClient
    {
        private bool KeepSwimming = true;
        private Thread ClientThread;

        private string HostConnection;
        private Int32 PortNumber;

        private Socket MySocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        FlexLog.LogLevel LogV = FlexLog.LogLevel.Always;
        StatusNotification StaNot = StatusNotification.All;
        EWNotification ErrWarn = EWNotification.Error;

        private bool ignoreInvokeCheck = false;

        public bool IgnoreInvokeCheck
        {
            get { return ignoreInvokeCheck; }
            set { ignoreInvokeCheck = value; }
        }

        public FlexLog.LogLevel Verbosity
        {
            get { return LogV; }
        }
        public StatusNotification Notifications
        {
            get { return StaNot; }
        }
        public EWNotification EWLevel
        {
            get { return ErrWarn; }
        }

        public event CAHostMessageReceived MessageReceived;
        public event CAHostConnected HostConnected;
        public event CAHostLost HostLost;

        public bool Connected
        {
            get { return MySocket.Connected; }
        }

        public CAClient(string Host, Int32 Port)
        {
            Create(Host, Port);
        }
        public CAClient(string Host, ServicePorts Port)
        {
            Create(Host, (Int32)Port);
        }

        /// <summary>
        /// Musthave object- no connection done
        /// </summary>
        public CAClient()
        {

        }

        public void connect(string Host, Int32 Port)
        {
            if (!Connected)
                Create(Host, Port);
        }
        public void connect(string Host, ServicePorts Port)
        {
            if (!Connected)
                Create(Host, (Int32)Port);
        }
        public bool connect()
        {
            if (PortNumber > 0 && !String.IsNullOrEmpty(HostConnection))
            {
                Create(HostConnection, PortNumber);
                return true;
            }
            else return false;
        }
        private void Create(string Host, Int32 Port)
        {
            if (ClientThread != null) return;
            PortNumber = Port;
            HostConnection = Host;
            KeepSwimming = true;
            ClientThread = new Thread(new ThreadStart(HostConnect));
            ClientThread.Start();
        }


        public CAClient(string Host, int Port, int socketSize)
        {
            MySocket.ReceiveBufferSize = socketSize;
            MySocket.SendBufferSize = socketSize;
            Create(Host, Port);
        }
        public CAClient(string Host, int Port, FlexLog.LogLevel L, StatusNotification S, EWNotification N)
        {
            LogV = L;
            StaNot = S;
            ErrWarn = N;

            Create(Host, Port);
        }

        private T RaiseEvent<T>(Delegate handler, params object[] args)
        {
            object temp = null;

            if (null != handler)
            {
                foreach (Delegate del in handler.GetInvocationList())
                {
                    if (KeepSwimming)
                    {
                        ISynchronizeInvoke target = del.Target as ISynchronizeInvoke;

                        try
                        {
                            if (target != null && target.InvokeRequired && !ignoreInvokeCheck)
                            {
                                temp = target.Invoke(del, args);
                            }
                            else
                            {
                               temp =  del.DynamicInvoke(args);
                            }
                        }
                        catch
                        {
                            
                        }
                    }
                }
            }
            if (temp is T)
                return (T)temp;
            else
                return default(T);
        }
        private void HostConnect()
        {
            while (KeepSwimming)
            {
                try
                {
                    MySocket.Connect(HostConnection, PortNumber);

                    MySocket.ReceiveBufferSize = 200 *1024 * 1024;
                    MySocket.SendBufferSize = 200 * 1024 * 1024;

                    SetKeepAlive(MySocket, 1000, 1000);

                    //Inform Host to Setup Logging
                    Send(new CASessionMessage(LogV, StaNot, ErrWarn));

                    //call the handle connection event
                    CAMessage ConMessage = this.RaiseEvent<CAMessage>(HostConnected);

                    if (null != ConMessage)
                        Send(ConMessage);

                    while (KeepSwimming && MySocket.Connected)
                    {
                        int bLength = 0;

                        byte[] bSize = BitConverter.GetBytes(bLength);

                        MySocket.Receive(bSize, bSize.Length, SocketFlags.None);

                        bLength = BitConverter.ToInt32(bSize, 0);

                        if (bLength < 0)
                            throw new InvalidDataException("Invalid message length received.");

                        byte[] bData = ReceiveMessage(bLength);

                        if (bData == null)
                            throw new SocketException((int)SocketError.ConnectionReset);

                        CAMessage message = CAMessageArbitrator.CreateMessage(bData);
                        CAMessage messageReply = this.RaiseEvent<CAMessage>(MessageReceived, message);
                        if (messageReply != null)
                        {
                            Send(messageReply);
                        }
                    }
                }
                catch
                {
                    try
                    {
                        MySocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                        if (KeepSwimming)
                            KeepSwimming = this.RaiseEvent<bool>(HostLost);

                        if (KeepSwimming)
                        {
                            Thread.Sleep(1000);
                        }
                    }
                    catch
                    {   
                    }
                }
            }
            ClientThread = null;
        }

        private byte[] ReceiveMessage(int length)
        {
            byte[] chunk = new byte[Math.Min(length, Math.Max(MySocket.ReceiveBufferSize, 1))];
            using (MemoryStream data = new MemoryStream())
            {
                while (data.Length < length)
                {
                    int received = MySocket.Receive(chunk, 0, (int)Math.Min(chunk.Length, length - data.Length), SocketFlags.None);
                    if (received == 0)
                        return null;
                    data.Write(chunk, 0, received);
                }
                return data.ToArray();
            }
        }

        public void SetSocketSendBuffer(int size)
        {
        }
        public void Send(CAMessage msg)
        {
            if (MySocket.Connected && msg != null)
            {
                if (msg.Type == CAMessageType.CASessionMessage)
                {
                    LogV = ((CASessionMessage)msg).log;
                    StaNot = ((CASessionMessage)msg).Stat;
                    ErrWarn = ((CASessionMessage)msg).Notif;
                }
                string message = msg.Message;
                byte[] bMessage = System.Text.Encoding.UTF8.GetBytes(message);
                byte[] bMessageLength = BitConverter.GetBytes(bMessage.Length);
                byte[] bSend = new byte[bMessage.Length + bMessageLength.Length];
                bMessageLength.CopyTo(bSend, 0);
                bMessage.CopyTo(bSend, bMessageLength.Length);
                MySocket.Send(bSend);
            }
            else
            {
                if (!MySocket.Connected)
                {
                    return;
                }
                Exception NullMsgEx = new System.Exception("Null message is not valid for sending!");
                throw NullMsgEx;
            }
        }

        public void ShutDown()
        {
            KeepSwimming = false;
            if (MySocket.Connected)
                MySocket.Shutdown(SocketShutdown.Both);

            MySocket.Close();

            Thread.Sleep(0);

            // the client thread clears ClientThread as it ends, so it is read once
            Thread clientThread = ClientThread;
            if (clientThread != null)
                if (clientThread.IsAlive)
                {
                    clientThread.Abort();
                    ClientThread = null;
                }
        }

        bool SetKeepAlive(Socket sock, ulong time, ulong interval)
        {
            try
            {
                int tcpLiveSize = 4;

                // Array to hold input values.
                byte[] input = new byte[(3 * tcpLiveSize)];

                // Pack input into byte struct.
                ulong[] Values = new ulong[3]
                {
                    ((time == 0) || (interval == 0)) ? (ulong)0 : (ulong)1,
                    time, interval
                };

                for (int i = 0; i < Values.Length; i++)
                {
                    input[(i * tcpLiveSize) + 3] = (byte)(Values[i] >> ((tcpLiveSize - 1) * 8) & 0xff);
                    input[(i * tcpLiveSize) + 2] = (byte)(Values[i] >> ((tcpLiveSize - 2) * 8) & 0xff);
                    input[(i * tcpLiveSize) + 1] = (byte)(Values[i] >> ((tcpLiveSize - 3) * 8) & 0xff);
                    input[(i * tcpLiveSize) + 0] = (byte)(Values[i] >> ((tcpLiveSize - 4) * 8) & 0xff);
                }

                // Create bytestruct for result (bytes pending on server socket).
                byte[] result = BitConverter.GetBytes(0);
                // Write SIO_VALS to Socket IOControl.
                sock.IOControl(IOControlCode.KeepAliveValues, input, result);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
