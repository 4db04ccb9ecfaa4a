using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Xml;

namespace DraviTia
{
    public class CAClientConnection
    {
        public enum AppType
        {
            Deposit,
            SliverBullet,
            Other
        };

        private bool KeepSwimming = true;
        private Socket MySocket;
        private Thread TDRead;

        List<CAClientConnection> Clients = new List<CAClientConnection>();

        private AppType associatedApplication = AppType.Other;

        private FlexLog.LogLevel LogV = FlexLog.LogLevel.Always;
        private StatusNotification StaNot = StatusNotification.All;
        private EWNotification ErrWarn = EWNotification.Error;

        /// <summary>
        /// The name of the device that we associated with CA Control. If not associated with any device, null is returned.
        /// </summary>
        private String associatedDevice = null;

        public event CAClientConnectionMessageReceived MessageReceived;
        public event CAConnectedClientLost ClientLost;

        public AppType AssociatedApplication
        {
            get { return associatedApplication; }
            set { associatedApplication = value; }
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

        public CAClientConnection(Socket skt)
        {
            MySocket = skt;
            // Mono cannot tell the remote end point once the socket is shut down, so it is kept here.
            remoteEndPoint = skt.RemoteEndPoint;
        }

        private readonly System.Net.EndPoint remoteEndPoint;

        public void startRead()
        {
            if (TDRead == null)
            {
                TDRead = new Thread(new ThreadStart(Read));
                TDRead.Start();
            }
        }
        private void Read()
        {
            try
            {
                while (KeepSwimming && MySocket.Connected)
                {
                    try
                    {
                        //read the length of the message to figure out how many bytes are in the next message
                        int receivedBytes;
                        int bLength = 0;

                        byte[] bSize = BitConverter.GetBytes(bLength);

                        receivedBytes = MySocket.Receive(bSize, bSize.Length, SocketFlags.None);

                        bLength = BitConverter.ToInt32(bSize, 0);

                        //Client is dead or sent no valid length ... Return; there is nothing here.
                        if (bLength <= 0)
                        {
                            if (ClientLost != null)
                                ClientLost(this);
                            ShutDown();
                            break;
                        }

                        //now that we know the size of the incoming message
                        //receive the message until the requested amount has been received
                        byte[] bData = ReceiveMessage(bLength);

                        if (bData == null)
                        {
                            if (ClientLost != null)
                                ClientLost(this);
                            ShutDown();
                            break;
                        }

                        CAMessage message = CAMessageArbitrator.CreateMessage(bData);

                        HandleMessage(message);
                    }
                    catch (XmlException)
                    {
                        FlexLog.WriteLine("Error parsing xml", FlexLog.LogLevel.Always, "CAClientConnection");
                    }
                    catch (SocketException e)
                    {
                        FlexLog.WriteLine("Socket Failed: " + e.Message, FlexLog.LogLevel.Always, "CAClientConnection");
                        if (ClientLost != null)
                            ClientLost(this);
                        ShutDown();
                        break;
                    }
                    catch (Exception e)
                    {
                        FlexLog.WriteLine("Communication Exception: " + e.Message, FlexLog.LogLevel.Always, "CAClientConnection");
                    }
                }
                FlexLog.WriteComms("Socket Dropped Connection: " + MySocket.RemoteEndPoint.ToString());
            }
            catch
            {
            }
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
        private void HandleMessage(CAMessage MSG)
        {
            //Handle messages which do not need to be passed up to CAControl
            switch (MSG.Type)
            {
                case CAMessageType.CASessionMessage:
                    LogV = ((CASessionMessage)MSG).log;
                    StaNot = ((CASessionMessage)MSG).Stat;
                    ErrWarn = ((CASessionMessage)MSG).Notif;
                    return;
                default:
                    break;
            }

            //pass message to CAControl
            CAMessage messageReply = MessageReceived(this, MSG);
            if (null != messageReply)
            {
                Send(messageReply);
            }
        }

        public void ShutDown()
        {
            try
            {
                KeepSwimming = false;
                MySocket.Shutdown(SocketShutdown.Both);
                TDRead.Abort();
            }
            catch { }
            finally
            {
                MySocket.Close();
            }
        }

        public void Send(CAMessage msg)
        {
            if (associatedDevice != null)
                msg.setDeviceName(associatedDevice);

            if (MySocket.Connected)
            {
                FlexLog.WriteComms("Sending: " + msg.Type);
                string message = msg.Message;
                byte[] bMessage = System.Text.Encoding.UTF8.GetBytes(message);
                byte[] bMessageLength = BitConverter.GetBytes(bMessage.Length);
                byte[] bSend = new byte[bMessage.Length + bMessageLength.Length];
                bMessageLength.CopyTo(bSend, 0);
                bMessage.CopyTo(bSend, bMessageLength.Length);
                MySocket.Send(bSend);
            }
        }

        public bool Alive
        {
            get
            {
                // on Mono a socket still reports Connected after ShutDown
                return KeepSwimming && MySocket.Connected;
            }
        }
        public override string ToString()
        {
            return remoteEndPoint.ToString();
        }

        public string AssociatedDevice
        {
            get
            {
                return associatedDevice;
            }
            set
            {
                associatedDevice = value;
            }
        }
    }
}
