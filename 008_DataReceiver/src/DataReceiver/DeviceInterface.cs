using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.Sockets;
using System.Net;
using System.ServiceProcess;
using System.Text;
using System.Threading;

using Microsoft.Win32;

using DraviTia;
using ZennoMex;
using VELLENODataBase;
using EvbeVio;

namespace DataReceiver
{
    class DeviceInterface
    {

        public Socket ControlSocket = null;

        public DeviceDataAdapter Adaptor1 = null;
        DeviceDataWriter Writer1 = null;

        DeviceMessageSender Sender1 = null;
        public Dictionary<CAClientConnection,bool> ApplicationListeners 
        {
            get
            {        
                    return Sender1.ApplicationListeners;
            }
        }
        /****************
         * ADD LISTENER
         * Creates KeyValue pair and adds to the structure
         * stopwrite is whether or not to disable writing when this listener is connected
         * ****************/
        public void AddListener(CAClientConnection cc, bool stopwrite)
        {
            Sender1.ApplicationListeners.Add(cc, stopwrite);
            UpdateWriteData();
        }

        /****************
         * REMOVE LISTENER
         * Checks if the structure contains the listener being remove
         * Removes it from the structure
         * ****************/
        public void RemoveListener(CAClientConnection cc)
        {
            var pairToRemove = ApplicationListeners.FirstOrDefault(p => p.Key == cc);
            if (pairToRemove.Key != null)
                ApplicationListeners.Remove(pairToRemove.Key);
            UpdateWriteData();
        }

        /****************
         * UPDATE WRITE DATA
         * Re-reads what the user has set WriteData. 
         * Then checks if a listener has been added that has 
         * stopwrite flag set. If so, temporarily set WriteData = false. 
         * ****************/
        private void UpdateWriteData()
        {
            RegistryKey rKey;
            rKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\LanviTo\\VELLENO\\Receiver\\StoragePaths");

            Boolean.TryParse((string)rKey.GetValue("WriteData", "True"), out writeData);
            rKey.Close();

            foreach (KeyValuePair<CAClientConnection, bool> listener in ApplicationListeners)
                if (listener.Value == true)
                    writeData = false;
        }
        

        List<Thread> CommThreads = new List<Thread>();
        /// <summary>
        /// DATA SOcket
        /// </summary>
        public List<Socket> dataSockets = new List<Socket>();
        // this should be the first connection

        string dataDeviceID = "";
        
        /// <summary>
        /// Event Handler for Devices existing.
        /// </summary>
        public event DeviceExists Exists;
        
        /// Sets bool _writeData based on what is in the registry.
        public bool writeData = true;
        public DeviceInterface()
        {
            RegistryKey rKey;
            rKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\LanviTo\\VELLENO\\Receiver\\StoragePaths");
            if (rKey == null)
            {
                RegistryKey setup;
                setup = Registry.LocalMachine.CreateSubKey("SOFTWARE\\LanviTo\\VELLENO\\Receiver\\StoragePaths");
                setup.SetValue("WriteData", "True");
                setup.Close();
                return;
            }
            
            Boolean.TryParse((string)rKey.GetValue("WriteData", "True"), out writeData);
            rKey.Close();
        }
        
        public bool ContainsIPAddress(Socket SocketRef)
        {
            try
            {
                IPAddress ipaddress = ((IPEndPoint)SocketRef.RemoteEndPoint).Address;

                FlexLog.WriteLine("ContainsIPAddress checking Adaptor1.IsMe", FlexLog.LogLevel.D, "Data Receiver");
                if (Adaptor1.IsMe(ipaddress))
                {
                    return true;
                }

                return false;

            }
            catch (Exception x)
            {
                FlexLog.WriteLine("Contains IP Address " + x.Message, FlexLog.LogLevel.E, "Device Interface");
                return false;
            }
        }

        public bool DeviceConnectionLost()
        {
            try
            {
                if (dataSockets.Count == 0)
                    return true;
                if (ControlSocket.Connected)
                    return false;
            }
            catch (Exception)
            {
                return true;
            }

            return true;
        }

        public bool DeviceInBatch()
        {
            if (Adaptor1 == null) 
                return false;
            
            return Adaptor1.InBatch();
        }

        public bool DeviceInSubBatch()
        {
            if (Adaptor1 == null)
                return false;

            return Adaptor1.InSubBatch();
        }

        public bool StartCommandSocket(Socket SocketRef, byte[] InitializationMessage)
        {
            try 
            {
                // We start with a command connection. 
                // This should be the init message and we will then
                // know the device type;

                // so we first need to create a device adapter class

                if (Adaptor1 == null)
                {
                    FlexLog.WriteLine("creating the DeviceDataAdapter " + Encoding.UTF8.GetString(InitializationMessage), FlexLog.LogLevel.I, "Data Receiver");
                    DeviceArbitrator DeviceArbitrator = new DeviceArbitrator();
                    Adaptor1 = DeviceArbitrator.GetDeviceClass(InitializationMessage);
                    if (Adaptor1 == null)
                    {
                        // we don't recognize this device
                        try
                        {
                            FlexLog.WriteLine("StartCommandSocket : No Adapter NAK", FlexLog.LogLevel.E, "Device Interface");
                            byte[] ack = Encoding.UTF8.GetBytes("NAK,Invalid Device Type;");
                            byte[] socketmessage = new byte[4 + ack.Length];

                            BitConverter.GetBytes((Int32)ack.Length).CopyTo(socketmessage, 0);
                            ack.CopyTo(socketmessage, 4);

                            SocketRef.Send(socketmessage);
                        }
                        catch (Exception x)
                        {
                            string s = string.Format(dataDeviceID + "StartCommandSocket : No Adapter NAK : WriteReplySocketException : {0}", x);
                            FlexLog.WriteLine(s, FlexLog.LogLevel.E, "Device Interface");
                        }
                        return false;
                    }
                    else
                    {
                        try
                        {
                            FlexLog.WriteLine("INITIALIZING DeviceDataAdapter", FlexLog.LogLevel.I, "Data Receiver");
                            IPAddress RemoteIPAddress = ((IPEndPoint)SocketRef.RemoteEndPoint).Address;
                            Adaptor1.SetBaseIPAddress(RemoteIPAddress);
                            Adaptor1.WriteDataToDisk += WriteData;
                            Adaptor1.DeleteDataFromDisk += DeleteData;
                            Adaptor1.ApplicationMessageEvent += SendAppMessage;
                            Adaptor1.BatchStartEvent += Adaptor1_BatchStartEvent;

                            dataDeviceID = Adaptor1.GetDeviceName();
                        }
                        catch (Exception x)
                        {
                            string s = string.Format(dataDeviceID + "INITIALIZING DeviceDataAdapter : Exception : {0}", x);
                            FlexLog.WriteLine(s, FlexLog.LogLevel.E, "Device Interface");
                            return false;
                        }

                        FlexLog.WriteLine("creatING the DeviceDataWriter", FlexLog.LogLevel.D, "Data Receiver");
                        Writer1 = new DeviceDataWriter(dataDeviceID);
                        Sender1 = new DeviceMessageSender(Adaptor1);
                        
                        Writer1.WriterDone += DoneWriting;

                        Sender1.QueueFullEvent += Sender1_QueueFullEvent;
                        Sender1.QueueEmptyEvent += Sender1_QueueEmptyEvent;
                        try
                        {
                            byte[] returnmessage = Adaptor1.ProcessMessage(InitializationMessage);

                            if (returnmessage != null && !Exists(dataDeviceID))
                            {
                                try
                                {
                                    SocketRef.Send(returnmessage);
                                    FlexLog.WriteLine("Send Completed at tick " + System.DateTime.Now.Ticks, FlexLog.LogLevel.T, "Device Interface");
                                }
                                catch (Exception x)
                                {
                                    string s = string.Format(dataDeviceID + "ReceiverThread : ACK : WriteReplySocketException : {0}", x);
                                    FlexLog.WriteLine(s, FlexLog.LogLevel.E, "Device Interface");
                                }
                            }

                            else
                            {
                                FlexLog.WriteLine("StartCommandSocket : Init message processing failure", FlexLog.LogLevel.E, "Device Interface");
                                byte[] ack;
                                if (Exists(dataDeviceID))
                                    ack = Encoding.ASCII.GetBytes("NAK,Duplicate Device Name;");
                                else
                                    ack = Encoding.ASCII.GetBytes("NAK,Invalid Message Format;");

                                returnmessage = new byte[4 + ack.Length];

                                BitConverter.GetBytes((Int32)ack.Length).CopyTo(returnmessage, 0);
                                ack.CopyTo(returnmessage, 4);

                                SocketRef.Send(returnmessage);
                                StopSockets();
                                return false;
                            }

                        }
                        catch (Exception x)
                        {
                            FlexLog.WriteLine("StartCommandSocket : Init message processing exception: " + x.Message, FlexLog.LogLevel.E, "Device Interface");
                        }
                    }
                }

                // Add the socket to our connections
                lock (dataSockets) dataSockets.Add(SocketRef);
                ControlSocket = SocketRef;
                FlexLog.WriteLine(dataDeviceID + ": socket added " + dataSockets.Count.ToString(), FlexLog.LogLevel.I, "Data Receiver");

                // and start the receiver thread for this connection
                IPAddress ipaddress = ((IPEndPoint)SocketRef.RemoteEndPoint).Address;

                FlexLog.WriteLine("Starting Device Control Socket : " + ipaddress.ToString(), FlexLog.LogLevel.I, "Data Receiver");
                try
                {
                    Thread receiverThread = new Thread(new ParameterizedThreadStart(ReceiverThread));
                    receiverThread.Name = "RCV" + ipaddress.ToString() + "_" + dataSockets.Count.ToString();
                    receiverThread.IsBackground = true;
                    receiverThread.Priority = ThreadPriority.AboveNormal;
                    receiverThread.Start(SocketRef);
                    CommThreads.Add(receiverThread);

                    
                    return true;
                }

                catch (Exception x)
                {
                    string s = string.Format(dataDeviceID + " : StartCommandSocket : Thread Start Exception : {0}", x);
                    FlexLog.WriteLine(s, FlexLog.LogLevel.E, dataDeviceID);
                    return false;
                }


            }
            catch (Exception x)
            {
                FlexLog.WriteLine("Starting device command socket " + x.Message, FlexLog.LogLevel.E, "Device Interface");
                return false;
            }
        }
        /// <summary>
        /// Starts the receiver socket
        /// 
        /// Handles 1-7 reading packets
        /// </summary>
        /// <param name="SocketRef">The socket that we just connected to</param>
        public void StartReceiverSocket(Socket SocketRef)
        {
            try
            {
                byte[] pingMessage = new byte[Adaptor1.GetSocketMessageHeaderLength()];
                // When a device is first connected, we communicate back and forth, 
                // until we are done and then we start a second socket.

                // determine how many bytes is the length of the header.
                // we expect the header to have the message length and a 45 byte

                IPAddress ipaddress = ((IPEndPoint)SocketRef.RemoteEndPoint).Address;
                FlexLog.WriteLine("Starting Device Data Socket : " + ipaddress.ToString(), FlexLog.LogLevel.I, "Data Receiver");


                // Time to do a ping pong to verify this is a real device and a real image queueer
                // send a ping message which has the connection identifier.
                FlexLog.WriteLine(dataDeviceID + ": sending PING, waiting PING", FlexLog.LogLevel.I, "Data Receiver");

                try
                {
                    SocketRef.Send(Adaptor1.SocketMsgPing());
                }

                catch (Exception x)
                {
                    string s = string.Format(dataDeviceID + " :DSP Ping Message Exception: {0}", x);
                    FlexLog.WriteLine(s, FlexLog.LogLevel.E, dataDeviceID);
                }

                //Receive a pingback
                // first, get how many bytes were sent
                int lenRead = 0;
                string endpointDescription = "(Addr: " + ((IPEndPoint)SocketRef.RemoteEndPoint).Address.ToString() + ", Port: " + ((IPEndPoint)SocketRef.RemoteEndPoint).Port.ToString() + ")";
                do
                {
                    if (lenRead > 0)
                        FlexLog.WriteLine(dataDeviceID + endpointDescription + " DSP ping receive partial Data read!", FlexLog.LogLevel.E, dataDeviceID);

                    int LengthBytesRead = SocketRef.Receive(pingMessage, lenRead, pingMessage.Length - lenRead, SocketFlags.None);
                    if (LengthBytesRead == 0)
                    {
                        FlexLog.WriteLine(dataDeviceID + endpointDescription + " DSP Ping receive 0 length read!", FlexLog.LogLevel.E, dataDeviceID);
                        break;
                    }
                    lenRead += LengthBytesRead;
                } while (lenRead < pingMessage.Length);
                // no need to look at this message, it is the right one
                // because the correct adapter replied

                // and add it to our list of available sockets
                lock (dataSockets) dataSockets.Add(SocketRef);
                FlexLog.WriteLine(dataDeviceID + ": socket added " + dataSockets.Count.ToString(), FlexLog.LogLevel.I, "Data Receiver");

                // and start a receiver thread for this connection

                try
                {
                    Thread receiverThread = new Thread(new ParameterizedThreadStart(ReceiverThread));
                    receiverThread.Name = "RCV" + ipaddress.ToString() + "_" + dataSockets.Count.ToString();
                    receiverThread.Priority = ThreadPriority.AboveNormal;
                    receiverThread.IsBackground = true;
                    receiverThread.Start(SocketRef);
                    CommThreads.Add(receiverThread);


                }

                catch (Exception x)
                {
                    string s = string.Format(dataDeviceID + " : StartReceiverSocket : Thread Start Exception : {0}", x);
                    FlexLog.WriteLine(s, FlexLog.LogLevel.E, dataDeviceID);
                }

            }
            catch (Exception x)
            {
                FlexLog.WriteLine(dataDeviceID + " Starting Receiver Socket Fail " + x.Message, FlexLog.LogLevel.E, "Device Interface");
                FlexLog.WriteLine("Socket Closing Exception Handler Start Receiver", FlexLog.LogLevel.E, "Device Interface");
                SocketRef.Close();
                lock (dataSockets) dataSockets.Remove(SocketRef);
            }
        }
        /// <summary>
        /// Stop Socket and all threads.
        /// </summary>
        public void StopSockets()
        {
            // closing the sockets will throw an exception on the other thread
            FlexLog.WriteLine("StopSockets : " + dataDeviceID, FlexLog.LogLevel.W, "Data Receiver");

            lock (dataSockets)
            {
                foreach (Socket sock in dataSockets.ToArray())
                {
                    try
                    {
                        if (sock.Connected)
                        {

                            FlexLog.WriteLine(dataDeviceID + " closing socket " + ((IPEndPoint)sock.RemoteEndPoint).Address.ToString(), FlexLog.LogLevel.E, "DataReceiver");

                            FlexLog.WriteLine("Socket Closing Stop Sockets", FlexLog.LogLevel.E, "Device Interface");
                        }
                        sock.Close();
                    }
                    catch (Exception x)
                    {
                        FlexLog.WriteLine(dataDeviceID + " StopSockets socket error " + x.Message, FlexLog.LogLevel.E, "DataReceiver");
                    }

                }
                dataSockets.Clear();
            }

            foreach (Thread thr in CommThreads.ToArray())
            {
                if (thr != Thread.CurrentThread)
                    thr.Abort();
            }

            if (Writer1 != null)
            {
                Writer1.StopWriterThread();
            }
            if (Sender1 != null)
            {
                Sender1.StopWriterThread();
            }
        }
        /// <summary>
        /// Handles reading packets all day long...
        /// </summary>
        /// <param name="SocketReff"></param>
        private void ReceiverThread(object SocketReff)
        {
            int MessageLength = 0;				// Overall message length
            int ExpectedSize = 0;
            bool ContinueReceive = true;
            byte[] StagingBuffer;

            try
            {
                Socket SocketRef = (Socket)SocketReff;
                // doesn't have any effect for windows CE. From viewpoint of the sending program it should be the fastest way, so it is rather useless here anyway
                 SocketRef.NoDelay = true;

                string endpointDescription = "(Addr: " + ((IPEndPoint)SocketRef.RemoteEndPoint).Address.ToString() + ", Port: " + ((IPEndPoint)SocketRef.RemoteEndPoint).Port.ToString() + ")";

                byte[] PacketHeaderLength = new byte[4];

                ////  THE MAIN MESSAGE LOOP
                byte[] Messagebuffer = new byte[0];
                int bytesRead = 0;

                // just for testing!!!!
                DateTime start_tick = DateTime.Now;
                DateTime receivedtime = DateTime.Now;
                DateTime processtime = DateTime.Now;
                DateTime returntime = DateTime.Now;
                
                while (ContinueReceive)
                {
                    try
                    {
                        bytesRead = 0;
                        // this reads in the command 
                        try
                        {
                            int lenRead = 0; // how much we've read

                            // This is the first four bytes which is the lenght of the message
                            // keep reading until we read the entire message length.
                            do
                            {
                                
                                if (lenRead > 0)
                                {
                                    FlexLog.WriteLine(dataDeviceID + endpointDescription + " partial packet header read! " + lenRead, FlexLog.LogLevel.E, dataDeviceID);
		                            FlexLog.WriteLine(dataDeviceID + endpointDescription + " amount of partial header bytes read = " + lenRead, FlexLog.LogLevel.E, dataDeviceID);
                                    FlexLog.WriteLine(dataDeviceID + endpointDescription + " Receive buffer header size (ignore 8192 values)" + SocketRef.ReceiveBufferSize, FlexLog.LogLevel.E, "Data Receiver");
                                }
                                
                                int LengthBytes = SocketRef.Receive(PacketHeaderLength, lenRead, PacketHeaderLength.Length - lenRead, SocketFlags.None);
                                if (LengthBytes == 0)
                                {
                                    // Socket has been closed unexpectedly
                                    FlexLog.WriteLine(dataDeviceID + endpointDescription + " read packet header length 0!" + endpointDescription, FlexLog.LogLevel.E, dataDeviceID);
                                    lenRead = 0;
                                    break;
                                }
                                lenRead += LengthBytes;
                            } while (lenRead < PacketHeaderLength.Length);

                            receivedtime = DateTime.Now;

                            if (lenRead == 0)
                            {
                                FlexLog.WriteLine(endpointDescription + "BufOffSet was zero and now continue receive is false", FlexLog.LogLevel.E, dataDeviceID);
                                ContinueReceive = false;
                            }
                            else { 
                                // first is the length of the packet header.
                                MessageLength = BitConverter.ToInt32(PacketHeaderLength, 0);
                                int _ipIndexOfSocket = Adaptor1.IPIndex(((IPEndPoint)SocketRef.RemoteEndPoint).Address);

                                FlexLog.WriteLine(dataDeviceID + " " + endpointDescription + " New packet on socket index : " + _ipIndexOfSocket, FlexLog.LogLevel.T, "Data Receiver");
                                if (_ipIndexOfSocket > 0 || MessageLength < 5)
                                {
                                    // this is a normal packet
                                    // get the size of the header.
                                    int HeaderLength = Adaptor1.GetSocketMessageHeaderLength();
                                    byte[] HeaderBodyMessage = new byte[HeaderLength - 4];
                                    // fill in the body of the header -- doesn't include the message length
                                    // this is the 45 byte header that includes UPC code, uniqueID, ect.
                                    byte[] HeaderBuffer = new byte[HeaderLength];
                                    // read this in until we have read the entire header.
                                    int headerBytesRead = 0;
                                    do
                                    {
                                        if (headerBytesRead > 0)
                                        {
                                            FlexLog.WriteLine(dataDeviceID + endpointDescription + " partial packet body receive ", FlexLog.LogLevel.E, dataDeviceID);
                                            FlexLog.WriteLine(dataDeviceID + endpointDescription + " amount of partial body bytes read = " + headerBytesRead, FlexLog.LogLevel.E, dataDeviceID);
                                            FlexLog.WriteLine(dataDeviceID + endpointDescription + " Receive buffer size " + SocketRef.ReceiveBufferSize, FlexLog.LogLevel.E, "Device Receiver");
                                        }

                                        int bytes = SocketRef.Receive(HeaderBodyMessage, headerBytesRead, HeaderBodyMessage.Length - headerBytesRead, SocketFlags.None);
                                        if (bytes == 0)
                                        {
                                            // Socket has been closed unexpectedly
                                            FlexLog.WriteLine(dataDeviceID + endpointDescription + " body zero length receive ", FlexLog.LogLevel.E, dataDeviceID);
                                            headerBytesRead = 0;
                                            break;
                                        }
                                        headerBytesRead += bytes;
                                    } while (headerBytesRead < HeaderBodyMessage.Length);


                                    if (headerBytesRead == 0)
                                    {
                                        FlexLog.WriteLine(endpointDescription + "BufOffSet was zero and now continue receive is false", FlexLog.LogLevel.E, dataDeviceID);
                                        ContinueReceive = false;
                                    }
                                    else
                                    {
                                        Array.ConstrainedCopy(PacketHeaderLength, 0, HeaderBuffer, 0, 4);// This is the length of 'HeaderBuffer'
                                        Array.ConstrainedCopy(HeaderBodyMessage, 0, HeaderBuffer, 4, HeaderBodyMessage.Length);// Fill the rest of 'HeaderBuffer'

                                        // and find the length of the message that follows the header
                                        MessageLength = Adaptor1.GetMessageLengthFromSocketHeader(HeaderBuffer);

                                        FlexLog.WriteLine(endpointDescription + " Bytes read were " + headerBytesRead, FlexLog.LogLevel.T, "Device Interface");
                                        FlexLog.WriteLine(endpointDescription + "Packet size is " + MessageLength.ToString(), FlexLog.LogLevel.T, "Device Interface");

                                        //Message buffer = MessageLength bytes (10MB limit)
                                        if (MessageLength < 10 * 1048576)
                                        {
                                            Messagebuffer = new byte[MessageLength];

                                            // preload the message with the header information
                                            Array.ConstrainedCopy(HeaderBuffer, 0, Messagebuffer, 0, HeaderBuffer.Length);

                                            bytesRead = HeaderLength;
                                        }
                                        else
                                        {
                                            // bad packet received (too big)
                                            //  ignore it completely. (don't send abort as that is what we will do with this
                                            // packet anyway
                                            string s = string.Format(dataDeviceID + endpointDescription + " : ReadSocket, image packet length exceeds 10MB: {0}", MessageLength);
                                            FlexLog.WriteLine(s, FlexLog.LogLevel.E, dataDeviceID);
                                            ContinueReceive = false;
                                        }
                                    }
                                }
                                else
                                {
                                    // data from a init message or command port, size of this data
                                    // varies so don't didvy up.
                                    if (MessageLength < 10 * 1048576)
                                    {
                                        Messagebuffer = new byte[MessageLength];
                                    }
                                    else
                                    {
                                        // bad packet received (too big)
                                        // our expectation is that this is some kind of media file
                                        // like mp3/mp4
                                        // ignore it completely. (don't send abort as that is what we will do with this
                                        // packet anyway
                                        string s = string.Format(dataDeviceID + " : ReadSocket, command packet length exceeds 10MB: {0}", MessageLength);
                                        FlexLog.WriteLine(s, FlexLog.LogLevel.E, dataDeviceID);
                                        ContinueReceive = false;
                                    }
                                }
                            }
                        }
                        catch (Exception x)
                        {
                            string s = string.Format(dataDeviceID + endpointDescription + " : ReadSocketException, Packet Length " + bytesRead + " : {0}", x);
                            FlexLog.WriteLine(s, FlexLog.LogLevel.E, dataDeviceID);
                            ContinueReceive = false;
                        }
                        while (ContinueReceive && bytesRead < MessageLength)
                        {
                            try
                            {
                                StagingBuffer = new byte[MessageLength - bytesRead];
                                SocketRef.ReceiveTimeout = 10000;
                                ExpectedSize = SocketRef.Receive(StagingBuffer);
                                if (ExpectedSize == 0)
                                {
                                    // Socket has been closed unexpectedly
                                    ContinueReceive = false;
                                }
                                StagingBuffer.CopyTo(Messagebuffer, bytesRead);
                                bytesRead += ExpectedSize;
                            }
                            catch (Exception x)
                            {
                                FlexLog.WriteLine(dataDeviceID + endpointDescription + " : ReadSocketException, Data Packet " + bytesRead + " " + x.Message, FlexLog.LogLevel.E, dataDeviceID);
                                ContinueReceive = false;
                            }
                            SocketRef.ReceiveTimeout = 0;
                        }

                        if (ContinueReceive)
                        {
                            // Time to process the message
                            // Messagebuffer is the packet
                            // and any return messages are written back into the packet

                            processtime = DateTime.Now; // just for testing.
                            try
                            {
                                byte[] returnmessage = Adaptor1.ProcessMessage(Messagebuffer);
                                if (returnmessage != null)
                                {
                                    try
                                    {
                                        returntime = DateTime.Now;
                                        SocketRef.Send(returnmessage);
                                    }
                                    catch (Exception x)
                                    {
                                        string s = string.Format(dataDeviceID + endpointDescription + "ReceiverThread : ACK : WriteReplySocketException : {0}", x);
                                        FlexLog.WriteLine(s, FlexLog.LogLevel.E, "Device Interface");
                                    }
                                }
                            }
                            catch (Exception x)
                            {
                                string message = dataDeviceID + endpointDescription + " Message Processing exception : {0}";
                                string s = string.Format(message, x);
                                FlexLog.WriteLine(s, FlexLog.LogLevel.E, "Device Interface");
                            }

                            start_tick = DateTime.Now;


                            if (((returntime - receivedtime).Milliseconds) < 50)
                            {
                                FlexLog.WriteLine(dataDeviceID + endpointDescription + " Receive Time = " + ((processtime - receivedtime).Milliseconds) + " Process Time = " + ((returntime - processtime).Milliseconds) + " REsponse Time = " + ((start_tick - returntime).Milliseconds) + "!\n", FlexLog.LogLevel.T, dataDeviceID);
                            }
                            else
                            {
                                FlexLog.WriteLine(dataDeviceID + endpointDescription + " Receive Time = " + ((processtime - receivedtime).Milliseconds) + " Process Time = " + ((returntime - processtime).Milliseconds) + " REsponse Time = " + ((start_tick - returntime).Milliseconds) + "!\n", FlexLog.LogLevel.T, dataDeviceID);
                            }
                        }

                        Thread.Sleep(10);


                    }

                    catch (Exception x)
                    {
                        // binary data so I can't cut/paste this easily.
                        // problimatic as I notice that some devices seem to subtly fail during image receives.
                        // and then I am left scratching my head wondering what goes wrong.
                        FlexLog.WriteLine(dataDeviceID + endpointDescription + " Socket Receive failure " + x.Message, FlexLog.LogLevel.E, "Device Interface");
                        ContinueReceive = false;
                    }
                }

                // We're no longer receiving.

                try {
                    try
                    {
                        // if the control socket died, then tell the device adapter to shut down
                        if (ControlSocket == SocketRef)
                            Adaptor1.WriteShutDownInfo();
                    }
                    catch {
                        FlexLog.WriteLine(dataDeviceID + " shutting down device unavailable!!", FlexLog.LogLevel.E, dataDeviceID);
                    }

                    try
                    {
                        FlexLog.WriteLine("Socket Closing Exception Handler Receiver thread", FlexLog.LogLevel.E, "Device Interface");
                        SocketRef.Close();   
                    }
                    catch
                    {
                        FlexLog.WriteLine(dataDeviceID + " shutting down socket unavailable!!", FlexLog.LogLevel.E, dataDeviceID);
                    }

                    if (SocketRef == ControlSocket)
                        StopSockets();
                    else
                        lock (dataSockets) dataSockets.Remove(SocketRef);
                }
                catch (Exception x)
                {
                    FlexLog.WriteLine("Socket Receive shutdown error " + x.Message, FlexLog.LogLevel.E, "Device Interface");

                }

            }
            catch (Exception x)
            {
                // this should never happen
                FlexLog.WriteLine("Socket Receive Thread " + x.Message, FlexLog.LogLevel.E, "Device Interface");
            }
        }
        /// <summary>
        /// Process it or Write it to a file - through the singleton PersistentDataAdapter. 
        /// </summary>
        /// <param name="DataFilePath">Path to data file</param>
        /// <param name="DataBytes">Byte array of file to be written</param>
        private void WriteData(string DataFilePath, byte[] DataBytes)
        {
            if (writeData)
            {
                Writer1.WriteBatchData(DataFilePath, DataBytes);
            }
            else
            {
                //write xml files
                if (DataFilePath.Contains(".xml"))
                {
                    Writer1.WriteBatchData(DataFilePath, DataBytes);
                }
            }
        }

        private void DeleteData(string DataFilePath)
        {
            if (!writeData)
            {
                Writer1.DeleteBatchData(DataFilePath);
            }
        }

        private void SendAppMessage(CAMessage msg)
        {
            Sender1.SendApplicationMessage(msg);
        }

        /*
         * BatchStartEvent returns a rejection reason to reject the incoming batch
         * Reasons it should be rejected:
         * 1. WriteData is on, the driver is not in demo mode and no
         *      connections are left. This is indicated by Licensing.ConnectionLimit
         * 2. User turns WriteData off, no listener is connected during batch start. 
         * */

        private BatchRejection Adaptor1_BatchStartEvent()
        {
            Licensing lic = Licensing.Instance;
            if (writeData && !lic.DemoMode && lic.ConnectionLimit == 0)
            {
                return BatchRejection.EXCEEDED_CONNECTION_LIMIT;
            }
            else if (ApplicationListeners.Any() == false && !writeData)
            {
                return BatchRejection.NO_LISTENERS;
            }
            else
                return BatchRejection.NONE;
        }

        private void DoneWriting()
        {
            byte[] ImageDoneAck = this.Adaptor1.GetImageAck();

            if (ImageDoneAck != null)
            {
                try
                {
                    dataSockets[1].Send(ImageDoneAck);

                }
                catch (Exception x)
                {
                    string s = string.Format(dataDeviceID + " : WriteReplySocketException : {0}", x);
                    FlexLog.WriteLine(s, FlexLog.LogLevel.E, dataDeviceID);
                }
            }
        }

        /// <summary>
        /// Sends application command to device
        /// </summary>
        /// <param name="command">Command</param>
        public void sendCommand(string command)
        {
            byte[] buffer = Encoding.ASCII.GetBytes(command);
            byte[] message = new byte[4 + buffer.Length];

            BitConverter.GetBytes((Int32)buffer.Length).CopyTo(message, 0);
            buffer.CopyTo(message, 4);

            ControlSocket.Send(message);
        }
        public void SendConnectionLimitRejection(Socket SocketRef)
        {
            byte[] buffer = Encoding.ASCII.GetBytes("NAK,CONNECTION_LIMIT_REACHED;");
            byte[] message = new byte[4 + buffer.Length];

            BitConverter.GetBytes((Int32)buffer.Length).CopyTo(message, 0);
            buffer.CopyTo(message, 4);

            SocketRef.Send(message);
        }

        // PAUSEPROCESSING and RESUMEPROCESSING are used to handle Pause and Resume commands to DataSender
        private void Sender1_QueueFullEvent()
        {
            PauseProcessing();
        }

        private void Sender1_QueueEmptyEvent()
        {
            ResumeProcessing();
        }

        private void PauseProcessing()
        {
            sendCommand("briraRa, PAUSEPROCESSING;");
        }

        private void ResumeProcessing()
        {
            sendCommand("briraRa, RESUMEPROCESSING;");
        }

        public int FilesBacklogged
        {
            get { return Writer1.FilesBacklogged; }
        }

        public string DeviceName()
        {
            return dataDeviceID;
        }
    }
}
