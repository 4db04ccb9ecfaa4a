/*
 * Holds a freshly accepted socket on its own thread until an owner claims it, a control message
 * arrives, or about a minute passes. The loop polls every 100 ms. With no pending data it asks the
 * SeekOwner handler whether the socket is owned. With at least 4 bytes pending it reads a 4-byte
 * length prefix in BitConverter byte order, reads that many bytes, and, if they begin with
 * "CONTROL", hands them to SeekExistance. A true result from either handler, a disconnect, a
 * timeout or an exception ends the wait. The socket itself is not closed here.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DraviTia;

namespace DataReceiver
{
    public class SocketInWaiting
    {
        private Socket MySocket;
        private Thread WaitThread;
        private DateTime Accepted;
        public bool Active
        { 
            get 
            {
                return true;
            }
        }

        public event SeekingExistance SeekExistance;
        public event SeekingOwner SeekOwner;
        private bool bContinueReceive = true;

        /// <summary>
        /// MySocket is set only when the socket is already connected; otherwise it stays null.
        /// </summary>
        public SocketInWaiting( Socket NewSocket )
        {
            if (NewSocket.Connected)
            {
                MySocket = NewSocket;
                Accepted = DateTime.Now;
            }
        }

        public Socket GetSocket()
        {
            return MySocket;
        }

        /// <summary>
        /// The waiting thread is not marked as background.
        /// </summary>
        public void Start()
        {
            if (MySocket.Connected)
            {
                try
                {
                    WaitThread = new Thread(new ThreadStart(SocketWaitThread));
                    WaitThread.Start();
                }
                catch (Exception excep)
                {
                    string buf = string.Format("SocketInWaiting : Thread Start Exception : {0}", excep);
                    buf += " " + ((IPEndPoint)(MySocket.RemoteEndPoint)).Address;
                    FlexLog.WriteLine(buf, FlexLog.LogLevel.MainTrace, "SocketInWaiting");
                }
            }
        }

        private void SocketWaitThread()
        {
            IPAddress remoteAddr;
            int remotePort;
            remoteAddr = ((IPEndPoint)(MySocket.RemoteEndPoint)).Address;
            remotePort = ((IPEndPoint)(MySocket.RemoteEndPoint)).Port;
            FlexLog.WriteLine("Socket in Waiting started for " + remoteAddr + " on port " + remotePort, FlexLog.LogLevel.Info, "Socket In Waiting");

            while (bContinueReceive)
            {
                try
                {
                    // Minutes is the minutes component of the span; it becomes 1 once 60 seconds
                    // have elapsed since construction, which ends the wait.
                    TimeSpan ts = DateTime.Now - Accepted;
                    if (ts.Minutes >= 1)
                    {
                        bContinueReceive = false;
                    }
                    // Each branch re-tests bContinueReceive, so once the timeout has fired, none
                    // of them runs.
                    if (bContinueReceive && !MySocket.Connected)
                    {
                        bContinueReceive = false;
                        FlexLog.WriteLine("Socket in Waiting Lost  " + ((IPEndPoint)(MySocket.RemoteEndPoint)).Address, FlexLog.LogLevel.Info, "Socket In Waiting");
                    }
                    else if (bContinueReceive && (MySocket.Available == 0))
                    {
                        FlexLog.WriteLine("Socket in Waiting has no data  " + ((IPEndPoint)(MySocket.RemoteEndPoint)).Address + ((IPEndPoint)(MySocket.RemoteEndPoint)).Port, FlexLog.LogLevel.Debug, "Socket In Waiting");
                        try
                        {
                            // Any exception here, including one raised when no SeekOwner handler
                            // is attached, ends the wait.
                            if (SocketOwned())
                            {
                                FlexLog.WriteLine("Socket in Waiting, owned  " + ((IPEndPoint)(MySocket.RemoteEndPoint)).Address, FlexLog.LogLevel.Info, "Socket In Waiting");
                                bContinueReceive = false;
                            }
                        }
                        catch (Exception)
                        {
                            FlexLog.WriteLine("Socket in Waiting, SocketOwned exception " + ((IPEndPoint)(MySocket.RemoteEndPoint)).Address, FlexLog.LogLevel.MainTrace, "Socket In Waiting");
                            bContinueReceive = false;
                        }
                    }
                    else if (bContinueReceive && (MySocket.Available >= 4))
                    {
                        FlexLog.WriteLine("Socket In Waiting received Data at tick " + DateTime.Now.Ticks + " " + ((IPEndPoint)(MySocket.RemoteEndPoint)).Address, FlexLog.LogLevel.Error, "Socket In Waiting");
                        Byte[] byMessageLength = new Byte[4];
                        int messageInLength = 0;
                        MySocket.Receive(byMessageLength);
                        messageInLength = BitConverter.ToInt32(byMessageLength, 0);
                        // A zero length prefix is ignored and the loop keeps waiting.
                        if (messageInLength != 0)
                        {
                            Byte[] byMessageIn = ConsumeCurrentMessage(messageInLength);
                            FlexLog.WriteLine("Socket in Waiting received " + System.Text.Encoding.UTF8.GetString(byMessageIn) + " " + ((IPEndPoint)(MySocket.RemoteEndPoint)).Address, FlexLog.LogLevel.Info, "Socket In Waiting");
                            // Only messages that start with "CONTROL" reach SeekExistance; any
                            // other payload is logged and dropped.
                            if (MessageReceived(byMessageIn))
                            {
                                if (SeekExistance != null)
                                {
                                    if (SeekExistance(this, byMessageIn))
                                    {
                                        bContinueReceive = false;
                                    }
                                }
                                else
                                {
                                    FlexLog.WriteLine("SeekExistance was not wired up", FlexLog.LogLevel.MainTrace, "Socket In Waiting");
                                    bContinueReceive = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (bContinueReceive)
                        {
                            FlexLog.WriteLine("Socket in Waiting No Longer Available " + ((IPEndPoint)(MySocket.RemoteEndPoint)).Address, FlexLog.LogLevel.Info, "Socket In Waiting");
                        }
                    }
                }
                catch (Exception excep)
                {
                    FlexLog.WriteLine("Socket wait Thread " + excep.Message, FlexLog.LogLevel.MainTrace, "Socket In Waiting");
                    bContinueReceive = false;
                }

                if (bContinueReceive)
                {
                    Thread.Sleep(100);
                }
            }
        }
        /// <summary>
        /// Reads exactly MessageInLength bytes in chunks no larger than the receive buffer. Within
        /// each of up to 10 rounds it drains whatever is available, then sleeps 100 ms, so
        /// trickling data gets roughly a second. The first Receive of a round blocks until at least
        /// one byte arrives. Example: 10000 bytes with an 8192-byte buffer reads 8192 bytes, then
        /// 1808. Returns null if the message is still incomplete or an exception occurs.
        /// </summary>
        private Byte[] ConsumeCurrentMessage( int MessageInLength )
        {
            try
            {
                if (MessageInLength <= 0)
                {
                    return null;
                }
                FlexLog.WriteLine("ConsumeCurrentMessage " + ((IPEndPoint)(MySocket.RemoteEndPoint)).Address, FlexLog.LogLevel.Debug, "Socket In Waiting");
                using (MemoryStream byReadMessage = new MemoryStream())
                {
                    Byte[] byTempBuf = new Byte[Math.Min(MessageInLength, Math.Max(MySocket.ReceiveBufferSize, 1))];
                    for (int i = 0; (byReadMessage.Length < MessageInLength) && (i < 10); i++)
                    {
                        do
                        {
                            // Never asks for more than the remaining byte count, so bytes of a
                            // following message are not consumed.
                            int toRead = (int)Math.Min((long)byTempBuf.Length, MessageInLength - byReadMessage.Length);
                            int returnValue = MySocket.Receive(byTempBuf, 0, toRead, SocketFlags.None);
                            byReadMessage.Write(byTempBuf, 0, returnValue);
                        }
                        while ((byReadMessage.Length < MessageInLength) && (MySocket.Available > 0));

                        if (byReadMessage.Length == MessageInLength)
                        {
                            return byReadMessage.ToArray();
                        }
                        Thread.Sleep(100);
                    }
                }

            }
            catch (Exception excep)
            {
                FlexLog.WriteLine("Consuming Current Message " + excep.Message + " " + ((IPEndPoint)(MySocket.RemoteEndPoint)).Address, FlexLog.LogLevel.MainTrace, "Socket In Waiting");
            }
            return null;
        }


        public override string ToString()
        {
            return string.Concat(((IPEndPoint)(MySocket.RemoteEndPoint)).Address.ToString(), ":" , ((IPEndPoint)(MySocket.RemoteEndPoint)).Port);
        }

        /// <summary>
        /// The Available check is repeated just before asking the owner, in case data arrived after
        /// the caller's check.
        /// </summary>
        private bool SocketOwned()
        {
            return MySocket.Available == 0 && SeekOwner(this);
        }

        /// <summary>
        /// Needs at least 7 bytes and compares the first 7, decoded as UTF-8, to "CONTROL"; a null
        /// array throws, which the catch turns into false.
        /// </summary>
        private bool MessageReceived(Byte[] byMessageReceived)
        {
            try
            {
                if (byMessageReceived.Length > 6)
                {
                    string strBuffer = System.Text.Encoding.UTF8.GetString(byMessageReceived, 0, 7);
                    if (strBuffer.Equals("CONTROL"))
                    {
                        return true;
                    }
                }
            }
            catch (Exception excep)
            {
                FlexLog.WriteLine("Message Recevied " + excep.Message + " " + ((IPEndPoint)(MySocket.RemoteEndPoint)).Address, FlexLog.LogLevel.MainTrace, "Socket In Waiting");
            }
            return false;
        }

        /// <summary>
        /// Clears the loop flag, gives the thread 100 ms to exit on its own, and then aborts it.
        /// </summary>
        public void ShutDown()
        {
            FlexLog.WriteLine("Socket in waiting thread aborting", FlexLog.LogLevel.MainTrace, "Socket In Waiting");
            bContinueReceive = false;
            Thread.Sleep(100);
            WaitThread.Abort();
        }



    }
}
