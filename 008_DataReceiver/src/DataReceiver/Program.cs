/*
 * Accepts TCP connections from devices on ports listed in the registry, and serves client
 * applications through a CAHost. StartListening seeds registry defaults, wires the host events and
 * a status timer, then starts DeviceListenThread. That thread parks each accepted socket as a
 * SocketInWaiting until its SeekExistance or SeekOwner callback ties it to a DeviceInterface.
 * host_MessageReceived relays commands to the device a client reserved with ConnectDev, or answers
 * status, logging, path and licensing requests. The devices and waitingSocketsInfo lists are
 * shared by the listener thread, socket callbacks, host handlers and the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Threading;
using EvbeVio;
using System.IO.Ports;
using Microsoft.Win32;
using DraviTia;
using System.IO;
using System.Reflection;

namespace DataReceiver
{
    /// <summary>
    /// Holds the listening sockets, the connected devices and the sockets still waiting for a role,
    /// and turns client requests into device command text. StartListening must run before any other
    /// member is used, because it creates host and the timer that StopListening and every handler
    /// rely on.
    /// </summary>
    class DeviceListener
    {
        public  const int RECEIVER_PORT = 5152;
        /// <summary>
        /// Passed to Socket.Listen as the length of the queue of pending connections allowed on
        /// each listening port.
        /// </summary>
        public  const int MAX_LISTENER_BACKLOG = 50;
        

        /// <summary>
        /// Listening sockets bound by DeviceListenThread; the accept loop runs only while this list
        /// is non-empty, so clearing it is how StopListening ends the loop.
        /// </summary>
        ArrayList listenList = new ArrayList();
        /// <summary>
        /// Server for client applications; its MessageReceived, ClientLost and ClientConnected
        /// events feed the handlers in this class, and Broadcast sends to every client.
        /// </summary>
        private CAHost host;
        /// <summary>
        /// Devices whose command socket has started; lookups by client or by device name take the
        /// first match in this list.
        /// </summary>
        List<DeviceInterface> devices = new List<DeviceInterface>();
        /// <summary>
        /// Accepted sockets not yet claimed as a device's command or receiver socket; entries leave
        /// when claimed, when no longer Active, or when a newer socket with the same ToString()
        /// text arrives.
        /// </summary>
        List<SocketInWaiting> waitingSocketsInfo = new List<SocketInWaiting>();
        /// <summary>
        /// True while the service is paused by a Pause status command; while set, status queries
        /// and the timer report only "Service Paused".
        /// </summary>
        bool pflag = false;
        /// <summary>
        /// Status broadcast timer; StopListening disposes it and sets it to null, so a second stop
        /// skips this step.
        /// </summary>
        System.Timers.Timer time;

        /// <summary>
        /// Writes default values only where a registry key is missing, so values already set are
        /// kept. It then creates the host, attaches its handlers, refreshes licensing, starts the
        /// timer and launches the listener thread.
        /// </summary>
        public void StartListening()
        {
            FlexLog.GetLogLevel(@"software\lanvito\VELLENO\receiver\logging");

            if (Registry.LocalMachine.OpenSubKey("SOFTWARE\\LanviTo") == null)
            {
                Registry.LocalMachine.CreateSubKey("SOFTWARE\\LanviTo");
            }

            if (Registry.LocalMachine.OpenSubKey("SOFTWARE\\LanviTo\\VELLENO") == null)
            {
                Registry.LocalMachine.CreateSubKey("SOFTWARE\\LanviTo\\VELLENO");
            
            }

            if (Registry.LocalMachine.OpenSubKey("SOFTWARE\\LanviTo\\VELLENO\\Receiver") == null)
            {
                Registry.LocalMachine.CreateSubKey("SOFTWARE\\LanviTo\\VELLENO\\Receiver");
            }

            // Four default device ports; DeviceListenThread later binds one listener for every
            // value under this key, whatever the value names are.
            if (Registry.LocalMachine.OpenSubKey("SOFTWARE\\LanviTo\\VELLENO\\Receiver\\ports") == null)
            {
                RegistryKey rk = Registry.LocalMachine.CreateSubKey("SOFTWARE\\LanviTo\\VELLENO\\Receiver\\ports");
                rk.SetValue("Port0", "7272");
                rk.SetValue("Port1", "7273");
                rk.SetValue("Port2", "7274");
                rk.SetValue("Port3", "7275");
            }

            if (Registry.LocalMachine.OpenSubKey("SOFTWARE\\LanviTo\\VELLENO\\Receiver\\Logging") == null)
            {
                RegistryKey rk = Registry.LocalMachine.CreateSubKey("SOFTWARE\\LanviTo\\VELLENO\\Receiver\\Logging");
                rk.SetValue("Console", "False");
                rk.SetValue("FileLogging", "False");
                rk.SetValue("LogLevel", "Always");
                rk.SetValue("LogFileBasePath", @"c:\temp");
                rk.Close();
            }

            // Parent of the folder holding the entry executable: for an executable inside X\bin
            // this gives X, so the default storage path becomes X\TempData.
            String exePath = Path.GetDirectoryName(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));


            if (Registry.LocalMachine.OpenSubKey("SOFTWARE\\LanviTo\\VELLENO\\Receiver\\StoragePaths") == null)
            {
                RegistryKey rk = Registry.LocalMachine.CreateSubKey("SOFTWARE\\LanviTo\\VELLENO\\Receiver\\StoragePaths");
                rk.SetValue("StoragePath0", Path.Combine(exePath, "TempData"));
                rk.Close();
            }

            RegistryKey rkQueueing = Registry.LocalMachine.OpenSubKey("SOFTWARE\\LanviTo\\VELLENO\\Receiver\\Queueing");
            if (rkQueueing == null)
            {
                rkQueueing = Registry.LocalMachine.CreateSubKey("SOFTWARE\\LanviTo\\VELLENO\\Receiver\\Queueing");
                rkQueueing.SetValue("QueueHWM", "40");
                rkQueueing.SetValue("QueueLWM", "8");
                rkQueueing.Close();
            }

            host = new CAHost(ServicePorts.DataReceiver);

            // The value host_MessageReceived returns is the reply for the incoming message, and
            // null means no reply is sent.
            host.MessageReceived += host_MessageReceived;
            host.ClientLost += host_ClientLost;
            host.ClientConnected += host_ClientConnected;

            // Refreshed before any device can connect, because SeekExistance and the status
            // replies read ConnectionLimit and DemoMode from this same Licensing instance.
            Licensing.Instance.CheckLicensing();

            // Fires every 10,000 ms, that is every 10 seconds; time_Elapsed then broadcasts the
            // current service status to all clients.
            time = new System.Timers.Timer(10000);
            time.Elapsed += time_Elapsed;
            time.Enabled = true;
            
            try
            {
                // Binding and accepting happen on this separate thread, so StartListening returns
                // without waiting for the ports to be bound, and a bind failure is only logged
                // from inside that thread.
                Thread listenerThread = new Thread(new ThreadStart(DeviceListenThread));
                listenerThread.Start();
            }
            catch (Exception e)
            {
                string msg = string.Format("Data Receiver : StartListening : Thread Start Exception : {0}", e);
                FlexLog.WriteLine(msg, FlexLog.LogLevel.Always, "Data Receiver");
                return;
            }
            FlexLog.WriteLine("Listener Ready", FlexLog.LogLevel.Info, "Data Receiver");
        }

        /// <summary>
        /// Tears down in order: listening sockets, device sockets, waiting sockets, the timer, then
        /// the host. DeviceListenThread's finally block also calls this, so it can run twice; the
        /// Count checks and the null check let the second pass skip listener, device and timer work
        /// already done.
        /// </summary>
        public void StopListening()
        {
            if (listenList.Count > 0)
            {
                // Sockets are closed from a copy, and listenList is cleared only after all of them
                // are closed.
                ArrayList workList = new ArrayList(listenList);
                foreach (Socket s in workList)
                {
                    s.Close();
                }
                // ends the loop of DeviceListenThread
                listenList.Clear();
            }

            if (devices.Count > 0)
            {
                // Devices are told to stop their sockets but are left in the devices list.
                DeviceInterface[] removeList = devices.ToArray();
                foreach (DeviceInterface deviceInterface in removeList)
                {
                    deviceInterface.StopSockets();
                }
            }

            // ToArray snapshot, so removals from the waiting list during shutdown do not break
            // this enumeration.
            foreach (SocketInWaiting siw in waitingSocketsInfo.ToArray())
            {
                siw.ShutDown();
            }

            if (time != null)
            {
                time.Stop();
                time.Dispose();
                time = null;
            }
            host.ShutDown();
        }


        /// <summary>
        /// Binds one TCP listener per registry port, then loops about once a second: it prunes dead
        /// devices and inactive waiting sockets, then accepts new connections. An error inside one
        /// pass is logged and the loop continues. An error while reading ports or binding ends the
        /// thread, and the finally block always calls StopListening.
        /// </summary>
        private void DeviceListenThread()
        {
            try
            {

                ArrayList workList = new ArrayList();
                // Reads every value under the ports key; each must be a string holding a port
                // number, which int.Parse converts when binding below.
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\LanviTo\VELLENO\Receiver\ports");
                string[] names = rk.GetValueNames();
                string[] ports = new string[names.Length];

                int i = 0;
                foreach (string name in names)
                {
                    ports[i] = (string)rk.GetValue(name);
                    FlexLog.WriteLine(ports[i], FlexLog.LogLevel.Debug, "Data Receiver");
                    i++;
                }

                foreach (String port in ports)
                {
                    // Bound to IPAddress.Any, so each port accepts IPv4 connections on every local
                    // interface.
                    Socket tcpListener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                    tcpListener.Bind(new IPEndPoint(IPAddress.Any, int.Parse(port)));
                    tcpListener.Listen(MAX_LISTENER_BACKLOG);
                    listenList.Add(tcpListener);
                }
                // The loop condition is the stop signal: once StopListening clears listenList, the
                // loop ends at its next check.
                while (listenList.Count > 0)
                {
                    try
                    {
                        // Socket.Select removes each socket that is not readable from the list it
                        // gets, so each pass works on a fresh copy and listenList keeps all
                        // listeners. Its timeout is in microseconds, so 1,000,000 is one second;
                        // that is how often the sweeps below run when no connection arrives.
                        workList = new ArrayList(listenList);
                        //Wait for one second
                        Socket.Select(workList, null, null, 1000000);
                        // Logged at Info level on every pass, so about once a second.
                        FlexLog.WriteLine("Device Count : " + devices.Count + " : " + DateTime.Now, FlexLog.LogLevel.Info, "Data Receiver");
                        //Remove the device if no longer connected
                        if (devices.Count > 0)
                        {
                            // Snapshot via ToArray, since matching devices are removed from
                            // devices inside this loop.
                            DeviceInterface[] removeList = devices.ToArray();
                            foreach (DeviceInterface deviceInterface in removeList)
                            {
                                try
                                {
                                    // A device whose connection is lost gets its shutdown info
                                    // written, its listening clients sent DevDisconnected, and is
                                    // then dropped. deviceDisconnect must run before
                                    // devices.Remove because it looks the device up by name in
                                    // devices.
                                    if (deviceInterface.DeviceConnectionLost())
                                    {
                                        deviceInterface.Adaptor1.WriteShutDownInfo();
                                        FlexLog.WriteLine("Dead device found, removing " + deviceInterface.DeviceName(), FlexLog.LogLevel.Debug, "Data Receiver");
                                        deviceDisconnect(deviceInterface.DeviceName());
                                        devices.Remove(deviceInterface);
                                    }
                                }
                                catch
                                {
                                    // A device that throws while being checked is treated as dead:
                                    // its listeners are notified and it is removed, but
                                    // WriteShutDownInfo is not called.
                                    FlexLog.WriteLine("error checking device " + deviceInterface.DeviceName(), FlexLog.LogLevel.Always, "Data Receiver");
                                    deviceDisconnect(deviceInterface.DeviceName());
                                    devices.Remove(deviceInterface);
                                }
                            }
                        }
                        if (waitingSocketsInfo.Count > 0)
                        {
                            SocketInWaiting[] removeList = waitingSocketsInfo.ToArray();
                            foreach (SocketInWaiting sockInWaitInfo in removeList)
                            {
                                try
                                {
                                    // Waiting sockets that have gone inactive, or whose Active
                                    // check throws, are only removed from the list; ShutDown is
                                    // not called on them here.
                                    if (!sockInWaitInfo.Active)
                                    {
                                        waitingSocketsInfo.Remove(sockInWaitInfo);
                                    }
                                }
                                catch (Exception e)
                                {
                                    waitingSocketsInfo.Remove(sockInWaitInfo);
                                }
                            }
                        }
                        // After Select, workList holds only the listeners with a pending
                        // connection, so each Accept below returns without blocking.
                        if (workList.Count > 0)
                        {
                            foreach (Socket sock in workList)
                            {
                                //If any sockets are ready then accept them. Create a thread that will listen for
                                //incoming data and seek owners/existance
                                Socket socketAccept = sock.Accept();
                                sock.Listen(MAX_LISTENER_BACKLOG);
                                // Keep-alive with 1000 ms idle time and 1000 ms probe interval, so
                                // the TCP stack probes an idle peer after one second and every
                                // second after that.
                                SetKeepAlive(socketAccept, 1000, 1000);
                                SocketInWaiting siwNew = new SocketInWaiting(socketAccept);

                                FlexLog.WriteLine("new Socket from " + siwNew.ToString(), FlexLog.LogLevel.Debug, "Data Receiver");
                                //now the tricky part we want to not create dbl entries in our waiting list when mulitiple pings
                                //all from the same IP address occur, so lets see if we already have this ip address in the list if so
                                //delete it
                                SocketInWaiting oldInstanceofSwn = waitingSocketsInfo.Find(
                                       siw => siw.ToString().Equals(siwNew.ToString()));
                                // Matching is by the wrapper's ToString() text: an earlier waiting
                                // socket with the same text is removed from the list and shut down
                                // before the new one is added.
                                if (oldInstanceofSwn != null)
                                {
                                    FlexLog.WriteLine("Deleteing an old instance of the new socket from " + oldInstanceofSwn.ToString(), FlexLog.LogLevel.Debug, "Data Receiver");
                                    waitingSocketsInfo.Remove(oldInstanceofSwn);
                                    FlexLog.WriteLine("Socket in waiting removed " + oldInstanceofSwn.ToString() + " " + waitingSocketsInfo.Count + " remaining", FlexLog.LogLevel.Debug, "Data Receiver");
                                    oldInstanceofSwn.ShutDown();
                                }

                                // Both callbacks are attached before Start, so they are in place
                                // when the wrapper begins running: SeekExistance builds a new
                                // DeviceInterface, and SeekOwner attaches the socket to a
                                // connected one.
                                siwNew.SeekOwner += siwNew_SeekOwner;
                                siwNew.SeekExistance += siwNew_SeekExistance;
                                // Only a wrapper already Active is tracked in the waiting list,
                                // but Start is called either way.
                                if (siwNew.Active)
                                {
                                    waitingSocketsInfo.Add(siwNew);
                                }
                                siwNew.Start();

                                FlexLog.WriteLine("Socket in waiting added : " + siwNew.ToString() + " " + waitingSocketsInfo.Count + " waiting", FlexLog.LogLevel.Debug, "Data Receiver");
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        FlexLog.WriteLine("General error in DeviceListenThread " + e.Message, FlexLog.LogLevel.Always, "Data Receiver");
                    }
                   
                }
               
            }
            catch (Exception e)
            {
                string msg = string.Format("Dev Control Listener Socket Exception : {0}", e);
                FlexLog.WriteLine(msg, FlexLog.LogLevel.Always, "Data Receiver");
            }
            finally
            {
                // Runs whenever the thread exits, whether the loop ended because listenList was
                // cleared or because a bind threw, so any listeners already bound are closed.
                StopListening();
            }
        }

        /// <summary>
        /// Handles a waiting socket that starts a device session, with the bytes it received. Any
        /// connected device sharing the socket's IP is first torn down: clients notified, removed
        /// from devices, sockets stopped. A reconnecting device therefore replaces its old entry.
        /// Returns true only when the new command socket starts; the interface then joins devices
        /// and the socket leaves the waiting list.
        /// </summary>
        private bool siwNew_SeekExistance(SocketInWaiting siwSender, byte[] bytesIn)
        {
            try
            {
                if (devices.Count > 0)
                {
                    DeviceInterface[] removeList = devices.ToArray();
                    foreach (DeviceInterface deviceInterface in removeList)
                    {
                        if (deviceInterface.ContainsIPAddress(siwSender.GetSocket()))
                        {
                            deviceDisconnect(deviceInterface.DeviceName());
                            devices.Remove(deviceInterface);
                            deviceInterface.StopSockets();
                            // Only the first device whose IP matches is torn down.
                            break;
                        }
                    }
                }
                FlexLog.WriteLine("SocketWaitThread : " + siwSender.ToString() + " : New Device Connecting", FlexLog.LogLevel.Info, "Data Receiver");
                DeviceInterface newInterface = new DeviceInterface();
                // Exists lets the new interface ask whether a device name is already present in
                // devices.
                newInterface.Exists += newInterface_Exists;

                FlexLog.WriteLine("Checking Licensing for connection limits", FlexLog.LogLevel.Warning, "Data Receiver");

                Licensing license = Licensing.Instance;

                FlexLog.WriteLine(devices.Count + " Devices out of " + license.ConnectionLimit + " Connected!", FlexLog.LogLevel.Warning, "Data Receiver");

                // The limit is checked only when at least one device is connected, so the first
                // device is always accepted. With ConnectionLimit 2 and two devices connected, 2
                // >= 2, so the newcomer is sent a rejection and refused.
                if (devices.Count != 0)
                {
                    // In demo mode licensing is checked again first, so the limit compared below
                    // reflects that fresh check.
                    if (license.DemoMode == true)
                    {
                        license.CheckLicensing();
                    }
                    if (devices.Count >= license.ConnectionLimit)
                    {
                        newInterface.SendConnectionLimitRejection(siwSender.GetSocket());

                        FlexLog.WriteLine("Connection Limit Exceeded: Denying Connection.", FlexLog.LogLevel.Warning, "Data Receiver");


                        return false;
                    }
                }

                

                // On false the socket stays in the waiting list and the new interface is not kept.
                if (newInterface.StartCommandSocket(siwSender.GetSocket(), bytesIn))
                {

                    FlexLog.WriteLine("New Device Initialized at ip address: " + siwSender.ToString(), FlexLog.LogLevel.Warning, "Data Receiver");
                    devices.Add(newInterface);

                    waitingSocketsInfo.Remove(siwSender);
                    FlexLog.WriteLine("Socket in waiting removed " + siwSender.ToString() + " " + waitingSocketsInfo.Count + " remaining", FlexLog.LogLevel.Debug, "Data Receiver");
                    return true;
                }

                return false;

            }
            catch (Exception e)
            {
                FlexLog.WriteLine("SeekExistance exception " + e.Message, FlexLog.LogLevel.Always, "Data Receiver");
                return false;
            }
        }

        /// <summary>
        /// Linear search over a snapshot of devices for an exact, case-sensitive DeviceName match;
        /// returns false when no device is connected.
        /// </summary>
        private bool newInterface_Exists(string DeviceID)
        {
            DeviceInterface[] list = devices.ToArray();
            foreach (DeviceInterface d in list )
            {
                if (d.DeviceName().Equals(DeviceID))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tries to attach a waiting socket to a connected device that ContainsIPAddress reports
        /// for it. Only the first such device is considered, because the method returns from inside
        /// the loop whether or not the socket is attached. Returns true when the socket becomes a
        /// receiver socket and leaves the waiting list. Otherwise it returns false, including when
        /// no device matches or any step throws.
        /// </summary>
        private bool siwNew_SeekOwner(SocketInWaiting siwSender)
        {
            try
            {

                if (devices.Count > 0)
                {
                    DeviceInterface[] removeList = devices.ToArray();
                    foreach (DeviceInterface deviceInterface in removeList)
                    {
                        try
                        {
                            if (deviceInterface.ContainsIPAddress(siwSender.GetSocket()))
                            {
                                string remoteName = "";
                                try
                                {
                                    remoteName = ((IPEndPoint)siwSender.GetSocket().RemoteEndPoint).Address.ToString()
                                + ((IPEndPoint)siwSender.GetSocket().RemoteEndPoint).Port.ToString();
                                }
                                catch (Exception e)
                                {
                                    FlexLog.WriteLine("Seeking Owner GetSocketAddress fail " + e.Message,FlexLog.LogLevel.Warning, "Data Receiver");
                                    FlexLog.WriteLine("Socket Closing Exception Handler Seek Owner", FlexLog.LogLevel.Always, "Device Interface");
                                    // If the new socket's remote endpoint cannot be read, the
                                    // socket is closed and the method reports no owner.
                                    siwSender.GetSocket().Close();
                                    return false;
                                }

                                // Same address-plus-port string, built from the device's control
                                // socket.
                                string deviceName = ((IPEndPoint)deviceInterface.ControlSocket.RemoteEndPoint).Address.ToString() + ((IPEndPoint)deviceInterface.ControlSocket.RemoteEndPoint).Port.ToString();
                                FlexLog.WriteLine("Owner Found, Control Socket IP = " + deviceName + " New Socket IP = " + remoteName, FlexLog.LogLevel.Warning, "Data Receiver");
                                
                                // Equal strings mean the waiting socket has the same remote
                                // address and port as the control socket, and it is not attached.
                                // A socket from that address on any other port becomes a receiver
                                // socket.
                                if (!deviceName.Equals(remoteName))
                                {
                                    FlexLog.WriteLine("Socket In waiting " + siwSender.ToString() + " owner found", FlexLog.LogLevel.Warning, "Data Receiver");
                                    deviceInterface.StartReceiverSocket(siwSender.GetSocket());

                                    waitingSocketsInfo.Remove(siwSender);

                                    FlexLog.WriteLine("Socket in waiting removed " + siwSender.ToString() + " " + waitingSocketsInfo.Count + " remaining", FlexLog.LogLevel.Debug, "Data Receiver");
                                    return true;
                                }
                                return false;
                            }
                        }
                        catch(Exception e)
                        {
                            FlexLog.WriteLine("Device Access Error - device removed " + e.Message, FlexLog.LogLevel.Always, "Data Receiver");
                            return false;
                        }
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                FlexLog.WriteLine("SeekOwner Exception " + e.Message, FlexLog.LogLevel.Always, "Data Receiver");
                return false;
            }
        }

        /// <summary>
        /// Sets per-socket keep-alive timing by passing a tcp_keepalive structure to
        /// Socket.IOControl; both times are in milliseconds. If either time is zero, the on/off
        /// field is 0 and keep-alive is turned off. Returns false, after logging, when IOControl
        /// throws.
        /// </summary>
        bool SetKeepAlive(Socket sock, ulong time, ulong interval)
        {
            try
            {
                //Resize the var array to hold three ulongs (32 bits each)
                // The native structure being used is -
                //struct tcp_keepalive {
                //        u_long   onoff;
                //        u_long   keepalivetime;
                //        u_long   keepaliveinterval;
                //};
                const int longSize = 4;
                // 12 bytes: three 4-byte fields in the order on/off, idle time, probe interval.
                byte[] inOptionValues = new byte[longSize * 3];
                ulong[] array = new ulong[3];


                //Check for null - this will be used to turn keepalive off
                if (time == 0 || interval == 0)
                {
                    //Put this here defensively - this is checked by the kernel so we can just leave it at 0 if we don't want a keepalive
                    array[0] = 0;
                }
                else
                {
                    //This is checked by the kernel and turns keepalive on
                    array[0] = 1;

                }
                array[1] = time;
                array[2] = interval;


                int i;
                //Copy each uint32 into the byte array, in little-endian format
                for (i = 0; i < array.Length; i++)
                {
                    // Each value is written low byte first into its own 4-byte slot, and only its
                    // low 32 bits are kept. For time 1000 (0x3E8), bytes 4 to 7 become E8 03 00
                    // 00.
                    inOptionValues[(i * longSize) + 3] = (byte)(array[i] >> ((longSize - 1) * 8) & 0xff);
                    inOptionValues[(i * longSize) + 2] = (byte)(array[i] >> ((longSize - 2) * 8) & 0xff);
                    inOptionValues[(i * longSize) + 1] = (byte)(array[i] >> ((longSize - 3) * 8) & 0xff);
                    inOptionValues[(i * longSize) + 0] = (byte)(array[i] >> ((longSize - 4) * 8) & 0xff);
                }
                //Call Windows WSA function to set the options
                byte[] outOptionValues = BitConverter.GetBytes(0);
                // outOptionValues is a 4-byte buffer for the call's output and is not read
                // afterwards.
                sock.IOControl(IOControlCode.KeepAliveValues, inOptionValues, outOptionValues);
            }

            catch (Exception)
            {
                FlexLog.WriteLine("Failed to set keep alive values", FlexLog.LogLevel.Always, "Data Receiver");

                return false;
            }

            return true;
        }
        

        /// <summary>
        /// Forwards the command text to the device with exactly the name in the message; an unknown
        /// name is ignored, and the dispatcher sends no reply for this message type.
        /// </summary>
        private void processiFXCommandMessage(CAiFXCommandMessage msg)
        {
            DeviceInterface di = devices.FirstOrDefault(dev => dev.DeviceName() == msg.DeviceName);
            if (di != null)
            {
                di.sendCommand(msg.Command);
            }
        }


        // process messages from clients:



        private CAMessage processConnectDev(ConnectDev msg, CAClientConnection client)
        {
            // Checks run in order: an unknown device gives Nak -150. A client already listening on
            // this device, then on any device, gives Nak -1. A client can therefore hold only one
            // device through this path.
            DeviceInterface device = GetDevice(msg.Device);
            if (device == null)
            {
                return new Nak(-150, "ERROR - NO SUCH DEVICE");
            }
            if(device.ApplicationListeners.Where(p=>p.Key==client).Count()>0)
            {
                return new Nak(-1, "ERROR - ALREADY CONNECTED TO " + device.DeviceName());
            }
            if(devices.Any(dev=>dev.ApplicationListeners.Where(p=>p.Key==client).Count()>0))
            {
                return new Nak(-1, "ERROR - ALREADY CONNECTED");
            }
            // AddListener records the client with its DisableWriteData flag, and AssociatedDevice
            // stores the device name on the connection.
            device.AddListener(client, msg.DisableWriteData);
            client.AssociatedDevice = device.DeviceName();
            FlexLog.WriteLine(client +" has reseserved device " + device.DeviceName(),FlexLog.LogLevel.Debug, "Data Receiver");
            return new DevConnected(OperationMode.Response, msg.Device);
        }

        private CAMessage processDisconnectDev(DisconnectDev msg, CAClientConnection client)
        {
            // GetDevice(client) returns the first device whose ApplicationListeners has this
            // client as a key, or null.
            DeviceInterface device = GetDevice(client);
            if (device != null)
            {
                device.RemoveListener(client);
                client.AssociatedDevice = null;
                FlexLog.WriteLine("Device released: " + device.DeviceName(), FlexLog.LogLevel.Debug, "Data Receiver");
                return new Ack();

            }
            return new Nak(-1, "ERROR - Not Connected To a device");
        }


        private CAMessage processListAllDevices(ListAllDev msg, CAClientConnection client)
        {
            List<string> deviceList = new List<string>();
            // Names are returned in the current order of the devices list.
            foreach (DeviceInterface device in devices.ToArray())
            {
                deviceList.Add(device.DeviceName());
            }

            return new DevList(OperationMode.Response, deviceList);
        }

        private CAMessage processListAvailDevices(ListAvailDev msg, CAClientConnection client)
        {

            List<string> availDeviceList = new List<string>();
            foreach (DeviceInterface device in devices.ToArray())
            {
                // A device counts as available only while no client is listening to it.
                if (!device.ApplicationListeners.Any())
                {
                    availDeviceList.Add(device.DeviceName());
                }
            }
            return new AvailDevList(OperationMode.Response, availDeviceList);

        }

        private CAMessage processStartCounting(StartCounting msg, CAClientConnection client)
        {
            // The Ack only means the command text was passed to sendCommand; no device reply is
            // read in this method. The same holds for the other command handlers below.
            DeviceInterface device = GetDevice(client);
            if (device != null)
            {
                // The text is sent exactly as written, including the space after the comma.
                device.sendCommand("briraRa, STARTCOUNTING;");
                return new Ack();
            }
            else
            {
                return new Nak(-1, "Client is not connected to a device");
            }
        }

        private CAMessage processStopCounting(StopCounting msg, CAClientConnection client)
        {
            DeviceInterface device = GetDevice(client);
            if (device != null)
            {
                device.sendCommand("briraRa, STOPCOUNTING;");
                return new Ack();
            }
            else
            {
                return new Nak(-1, "Client is not connected to a device");
            }
        }

        private CAMessage processGetMachineStatus(GetMachineStatus msg, CAClientConnection client)
        {
            DeviceInterface device = GetDevice(client);
            if (device != null)
            {
                device.sendCommand("briraRa, MACHINESTATUS;");
                return new Ack();
            }
            else
            {
                return new Nak(-1, "Client is not connected to a device");
            }
        }

        private CAMessage processGetDevCfg(GetDevCfg msg, CAClientConnection client)
        {
            DeviceInterface device = GetDevice(client);
            if (device != null)
            {
                // Unlike the counting commands, this text has no space after the comma.
                device.sendCommand("briraRa,GETDEVCFG;");
                return new Ack();
            }
            else
            {
                return new Nak(-1, "Client is not connected to a device");
            }
        }

        private CAMessage processGetDevCfgEx(GetDevCfgEx msg, CAClientConnection client)
        {
            DeviceInterface device = GetDevice(client);
            if (device != null)
            {
                device.sendCommand("briraRa,GETDEVCFGEX;");
                return new Ack();
            }
            else
            {
                return new Nak(-1, "Client is not connected to a device");
            }
        }

        private CAMessage processSetDevCfg(SetDevCfg msg, CAClientConnection client)
        {
            DeviceInterface device = GetDevice(client);
            if (device != null)
            {
                // Eight values are joined by commas in this fixed order after SETDEVCFG: speed,
                // auto-start, mode, deposit processing mode, currency, dpi, facing, depth, then
                // the closing semicolon.
                device.sendCommand("briraRa,SETDEVCFG," +
                    msg.Speed.ToString() + "," + msg.AutoStart.ToString() + "," + msg.Mode + "," +
                    msg.DepProcMode + "," + msg.Currency + "," + msg.Dpi + "," + msg.Facing + "," +
                    msg.Depth + ";");

                return new Ack();
            }
            else
            {
                return new Nak(-1, "Client is not connected to a device");
            }
        }

        private CAMessage processSetDevCfgEx(SetDevCfgEx msg, CAClientConnection client)
        {
            DeviceInterface device = GetDevice(client);
            if (device != null)
            {
                // Speed, auto-start, mode and currency come first. Then the CURRENCY, CHECK,
                // TICKET and GENERIC keywords each head a group of enabled, dpi, size, facing and
                // depth. SLIP and its enabled flag end the text.
                device.sendCommand("briraRa,SETDEVCFGEX," + msg.Speed + "," + msg.AutoStart + "," + msg.Mode + "," +
                    msg.Currency + ",CURRENCY," + msg.CurrencyEnabled + "," + msg.CurrencyDpi + "," + msg.CurrencySize + "," + msg.CurrencyFacing + "," + msg.CurrencyDepth + "," +
                    "CHECK," + msg.CheckEnabled + "," + msg.CheckDpi + "," + msg.CheckSize + "," + msg.CheckFacing + "," + msg.CheckDepth + "," +
                    "TICKET," + msg.TicketEnabled + "," + msg.TicketDpi + "," + msg.TicketSize + "," + msg.TicketFacing + "," + msg.TicketDepth +
                    ",GENERIC," + msg.GenericEnabled + "," + msg.GenericDpi + "," + msg.GenericSize + "," + msg.GenericFacing + "," + msg.GenericDepth +
                    ",SLIP," + msg.SlipEnabled + ";");
                return new Ack();
            }
            else
            {
                return new Nak(-1, "Client is not connected to a device");
            }
        }

        private CAMessage processSetDoubleDetection(SetDoubleDetect msg, CAClientConnection client)
        {
            DeviceInterface device = GetDevice(client);
            if (device != null)
            {
                // The boolean is sent as ON or OFF.
                device.sendCommand("briraRa,SETDOUBLESDETECTION," + (msg.DoubleDetection ? "ON" : "OFF") + ";");
                return new Ack();
            }
            else
            {
                return new Nak(-1, "Client is not connected to a device");
            }
        }

        private CAMessage processStartCountingN(StartCountingN msg, CAClientConnection client)
        {
            DeviceInterface device = GetDevice(client);
            if (device != null)
            {
                // DocCount is appended as text, so a count of 50 sends
                // "briraRa,STARTCOUNTINGN,50;".
                device.sendCommand("briraRa,STARTCOUNTINGN," + msg.DocCount + ";");
                return new Ack();
            }
            else
            {
                return new Nak(-1, "Client is not connected to a device");
            }
        }

        private CAMessage processGetCounts(GetCounts msg, CAClientConnection client)
        {
            DeviceInterface device = GetDevice(client);
            if (device != null)
            {
                device.sendCommand("briraRa, GETCOUNTS;");
                return new Ack();
            }
            else
            {
                return new Nak(-1, "Client is not connected to a device");
            }
        }

        /// <summary>
        /// Runs when the host reports a client gone: the client is removed from the device it
        /// listens to, if any, and its AssociatedDevice is cleared.
        /// </summary>
        void host_ClientLost(CAClientConnection client)
        {
            FlexLog.WriteLine("Client disconnected: " + client.ToString(), FlexLog.LogLevel.Debug, "Data Receiver");
            DeviceInterface device = GetDevice(client);
            if (device != null)
            {
                device.ApplicationListeners.Remove(client);
                client.AssociatedDevice = null;
                FlexLog.WriteLine("Device released: " + device.DeviceName(), FlexLog.LogLevel.Debug, "Data Receiver");
            }
        }

        void host_ClientConnected(CAClientConnection client)
        {
            FlexLog.WriteLine("Client Connected: " + client.ToString(), FlexLog.LogLevel.Debug, "Data Receiver");
        }
        private CAMessage processClientInit(ClientInit msg, CAClientConnection client)
        {
            return new ReceiverInit(OperationMode.Response, "1.0");
        }

        private CAMessage processPauseProcessing(PauseProcessing msg, CAClientConnection client)
        {
            DeviceInterface device = GetDevice(client);
            if (device != null)
            {
                device.sendCommand("briraRa, PAUSEPROCESSING;");
                FlexLog.WriteLine("Pause Processing Message Sent", FlexLog.LogLevel.Debug, "Data Receiver");
                return new Ack();
            }
            else
            {
                return new Nak(-1, "Client is not connected to a device");
            }
        }

        private CAMessage processResumeProcessing(ResumeProcessing msg, CAClientConnection client)
        {
            DeviceInterface device = GetDevice(client);
            if (device != null)
            {
                device.sendCommand("briraRa, RESUMEPROCESSING;");
                FlexLog.WriteLine("Resume Processing Message Sent", FlexLog.LogLevel.Debug, "Data Receiver");
                return new Ack();
            }
            else
            {
                return new Nak(-1, "Client is not connected to a device");
            }
        }

        private CAMessage processReadyToFeed(ReadyToFeed readyToFeed, CAClientConnection client)
        {
            DeviceInterface device = GetDevice(client);
            if (device != null)
            {
                device.sendCommand("briraRa, READYTOFEED;");
                FlexLog.WriteLine("ready To Feed Message Sent", FlexLog.LogLevel.Debug, "Data Receiver");
                return new Ack();
            }
            else
            {
                return new Nak(-1, "Client is not connected to a device");
            }
        }
        #region helppers

        /// <summary>
        /// Sends DevDisconnected to every client listening to the named device and clears their
        /// AssociatedDevice. It removes neither listeners nor the device. Callers drop the device
        /// afterwards and must call this first, because the lookup searches devices.
        /// </summary>
        private void deviceDisconnect(string deviceName)
        {
            DeviceInterface device = GetDevice(deviceName);
            if (device == null)
            {
                return;
            }
            foreach (KeyValuePair<CAClientConnection, bool> p in device.ApplicationListeners)
            {
                p.Key.Send(new DevDisconnected(OperationMode.Init, device.DeviceName()));
                p.Key.AssociatedDevice = null;
            }
        }
        private DeviceInterface GetDevice(CAClientConnection client)
        {
            // Returns the first device that has this client as a key in ApplicationListeners, or
            // null when it listens to none.
            return devices.FirstOrDefault(device => device.ApplicationListeners.Where(p => p.Key == client).Count() > 0);
        }
        private DeviceInterface GetDevice(string deviceName)
        {
            // Returns the first device whose DeviceName equals the given name, or null.
            return devices.FirstOrDefault(device => device.DeviceName() == deviceName);
        }

        #endregion

        /// <summary>
        /// Dispatches each client message by Type. The returned message is the reply, and null
        /// means no reply, as in every case that ends in break. Device commands go through the
        /// per-type handlers above; status, logging, paths, licensing and enhanced status are
        /// handled inline.
        /// </summary>
        CAMessage host_MessageReceived(CAClientConnection client, CAMessage msg)
        {
            switch (msg.Type)
            {
                // process the different types of messages:
                case CAMessageType.CAiFXCommandMessage:
                    // This case only breaks out, so the method returns null and no reply is sent.
                    processiFXCommandMessage((CAiFXCommandMessage)msg);
                    break;
                case CAMessageType.ReadyToFeed:
                    return processReadyToFeed((ReadyToFeed)msg, client);
                case CAMessageType.PauseProcessing:
                    return processPauseProcessing((PauseProcessing)msg, client);
                case CAMessageType.ResumeProcessing:
                    return processResumeProcessing((ResumeProcessing)msg, client);
                case CAMessageType.ConnectDev:
                    return processConnectDev((ConnectDev)msg, client);
                case CAMessageType.DisconnectDev:
                    return processDisconnectDev((DisconnectDev)msg, client);
                case CAMessageType.ListAllDev:
                    return processListAllDevices((ListAllDev)msg, client);
                case CAMessageType.ListAvailDev:
                    return processListAvailDevices((ListAvailDev)msg, client);
                case CAMessageType.StartCounting:
                    return processStartCounting((StartCounting)msg, client);
                case CAMessageType.StopCounting:
                    return processStopCounting((StopCounting)msg, client);
                case CAMessageType.GetMachineStatus:
                    return processGetMachineStatus((GetMachineStatus)msg, client);
                case CAMessageType.SetDevCfg:
                    return processSetDevCfg((SetDevCfg)msg, client);
                case CAMessageType.GetDevCfg:
                    return processGetDevCfg((GetDevCfg)msg, client);
                case CAMessageType.GetCounts:
                    return processGetCounts((GetCounts)msg, client);
                case CAMessageType.ClientInit:
                    return processClientInit((ClientInit)msg, client);
                case CAMessageType.SetDevCfgEx:
                    return processSetDevCfgEx((SetDevCfgEx)msg, client);
                case CAMessageType.GetDevCfgEx:
                    return processGetDevCfgEx((GetDevCfgEx)msg, client);
                case CAMessageType.SetDoubleDetect:
                    return processSetDoubleDetection((SetDoubleDetect)msg, client);
                case CAMessageType.StartCountingN:
                    return processStartCountingN((StartCountingN)msg, client);

                case CAMessageType.CAReceiverStatusMessage:
                    {
                        //Pause and Resume operation
                        if (((CAReceiverStatusMessage)msg).Operation == OperationMode.SetParameter)
                        {
                            // Pause and Resume are idempotent: asking for the current state
                            // returns null with no broadcast. A real change flips pflag and
                            // broadcasts the new state to every client. Every SetParameter request
                            // ends at break, so the sender gets no direct reply.
                            if (((CAReceiverStatusMessage)msg).ServiceStatus.Equals("Pause"))
                            {
                                if(pflag == true)
                                {
                                    return null;
                                }

                                pflag = true;
                                var broadMsg = new CAReceiverStatusMessage(OperationMode.Broadcast, "Service Paused");
                                host.Broadcast(broadMsg);
                            }

                            if (((CAReceiverStatusMessage)msg).ServiceStatus.Equals("Resume"))
                            {
                                if(pflag == false)
                                {
                                    return null;
                                }

                                pflag = false;
                                var broadMsg = new CAReceiverStatusMessage(OperationMode.Broadcast, "Service Resumed");
                                host.Broadcast(broadMsg);
                            }
                        }
                        else
                        {
                            // Any operation other than SetParameter is a status query; while
                            // paused, only "Service Paused" is returned.
                            if (pflag)
                            {
                                var pausedMsg = new CAReceiverStatusMessage(OperationMode.Response, "Service Paused");
                                return pausedMsg;
                            }
                            //If it is ServiceQuery then respond with status message
                            int activeBatch = 0;
                            int activeSubBatch = 0;
                            // Counts are kept separately: with three devices, two in a batch and
                            // one in a sub-batch, the reply carries 3, 2 and 1 along with the
                            // licensing fields.
                            DeviceInterface[] removeList = devices.ToArray();
                            foreach (DeviceInterface deviceInterface in removeList)
                            {
                                if (deviceInterface.DeviceInBatch())
                                {
                                    activeBatch++;
                                }
                                if (deviceInterface.DeviceInSubBatch())
                                {
                                    activeSubBatch++;
                                }
                            }
                            
                            var licenseMsg = Licensing.Instance;
                            var serviceMsg = new CAReceiverStatusMessage(OperationMode.Response, "Service Running", devices.Count, activeBatch, activeSubBatch, licenseMsg.ConnectionLimit, licenseMsg.DemoMode, licenseMsg.DemoDurationRemaining);
                            return serviceMsg;


                        }
                        break;
                    }
                case CAMessageType.CALogConfigMessage:
                    {
                        //CMD
                        if (((CALogConfigMessage)msg).Operation == OperationMode.SetParameter)
                        {
                            //Parse the log level and send to the socket logger     
                            FlexLog.SetLoggingFromMessage((CALogConfigMessage)msg);
                            //Send Notification to all clients to update their logging levels
                            host.Broadcast(FlexLog.BuildLoggingMessage());
                        }
                        //Client is reporting in their desired logging levels
                        else if (((CALogConfigMessage)msg).Operation == OperationMode.Init)
                        {
                            // Init carries the client's logging host and port. The port text is
                            // parsed with int.Parse, and socket logging is enabled toward that
                            // endpoint.
                            FlexLog.EnableSocket(((CALogConfigMessage)msg).LoggingHost,int.Parse(((CALogConfigMessage)msg).LoggingPort));
                            FlexLog.WriteLine("Receiver Logging Socket Connected",FlexLog.LogLevel.Always,"Data Receiver");
                        }
                        //If Query then respond with a notifcation of the current level
                        else
                        {
                            // Any other operation gets the current logging settings as its reply.
                            var logMsg = FlexLog.BuildLoggingMessage();
                            return logMsg;
                        }
                        break;
                    }
                case CAMessageType.CAPathsMessage:
                    {
                        //CMD
                        if (((CAPathsMessage)msg).Operation == OperationMode.SetParameter)
                        {
                            //If command then write the paths to the registry, and send notification
                            RegistryKey rk = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\LanviTo\VELLENO\Receiver\StoragePaths");

                            // CreateSubKey opens the key writable, creating it if needed. Every
                            // existing value is deleted, so the new set fully replaces the old
                            // one.
                            string[] names = rk.GetValueNames();
                            foreach (String name in names)
                            {
                                rk.DeleteValue(name);
                            }

                            // An empty Path means the Paths list is stored as StoragePath0,
                            // StoragePath1 and so on, so two paths give StoragePath0 and
                            // StoragePath1. Otherwise Path alone is stored as StoragePath0.
                            if (((CAPathsMessage)msg).Path.Equals(""))
                            {
                                int i = 0;
                                foreach (string path in ((CAPathsMessage)msg).Paths)
                                {
                                    rk.SetValue("StoragePath" + i, path);
                                    i++;
                                }

                                host.Broadcast(new CAPathsMessage(OperationMode.Broadcast, ((CAPathsMessage)msg).Paths));
                            }
                            else
                            {
                                rk.SetValue("StoragePath0", ((CAPathsMessage)msg).Path);
                                host.Broadcast(new CAPathsMessage(OperationMode.Broadcast, ((CAPathsMessage)msg).Path));
                            }
                            rk.Close();
                            break;
                        }
                        //Query
                        else
                        {
                            //If query then respond with notification of the current paths
                            RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\LanviTo\VELLENO\Receiver\StoragePaths");
                            // Only values whose names contain "StoragePath" are returned. Exactly
                            // one path uses the single-path form, zero or several use the array
                            // form, and a missing key gives an empty reply.
                            if (rk != null)
                            {
                                string[] names = rk.GetValueNames();

                                List<string> paths = new List<string>();
                                foreach (string name in names)
                                {
                                    if (name.Contains("StoragePath"))
                                    {
                                        paths.Add((string)rk.GetValue(name));
                                    }
                                }
                                rk.Close();

                                if (paths.Count == 1)
                                {
                                    var pathsMsg = new CAPathsMessage(OperationMode.Response, paths[0]);
                                    return pathsMsg;
                                }
                                else
                                {
                                    var pathsMsg = new CAPathsMessage(OperationMode.Response, paths.ToArray());
                                    return pathsMsg;
                                }
                            }
                            else
                            {
                                var pathsMsg = new CAPathsMessage(OperationMode.Response);
                                return pathsMsg;
                            }
                        }
                    }
                case CAMessageType.CALicenseMessage:
                    {
                        //CMD
                        if (((CALicenseMessage)msg).Operation == OperationMode.SetParameter)
                        {
                            FlexLog.WriteLine("Attempting to the license the server now!!!!", FlexLog.LogLevel.Always, "Data Receiver");
                            //If command the send license to checker
                            Licensing license = Licensing.Instance;
                            // The key is handed to Licensing, and every client then gets a
                            // broadcast of the resulting limit and demo state. This branch ends in
                            // break, so the sender gets no direct reply.
                            license.SetLicensing(((CALicenseMessage)msg).LicenseKey);

                            //broadcast notification of new liceesing stats
                            host.Broadcast(new CALicenseMessage(OperationMode.Response, license.ConnectionLimit, license.DemoMode, license.DemoDurationRemaining));
                            FlexLog.WriteLine("Server now licensed", FlexLog.LogLevel.Always, "Data Receiver");
                            break;
                        }
                        //QUERY
                        else
                        {
                            //if a query, respond with a notification of the current status
                            Licensing license = Licensing.Instance;
                            // Any operation other than SetParameter gets the current licensing
                            // state as its reply.
                            var licenseMsg = new CALicenseMessage(OperationMode.Response, license.ConnectionLimit, license.DemoMode, license.DemoDurationRemaining);
                            return licenseMsg;
                        }
                    }
                case CAMessageType.CAReceiverEnhancedStatusMessage:
                    {
                        //Commanding to receiver to send enhanced status
                        if (((CAReceiverEnhancedStatusMessage)msg).Operation == OperationMode.GetParameter)
                        {
                            // Builds a plain-text report with lines separated by carriage returns.
                            // Each device gets its name, batch and sub-batch state, one line per
                            // data socket with endpoint and connection state, and its backlog
                            // count, followed by two blank lines.
                            StringBuilder sb = new StringBuilder();
                            
                            //Append Information from devices
                            DeviceInterface[] deviceList = devices.ToArray();
                            foreach (DeviceInterface device in deviceList)
                            {
                                
                                sb.Append(device.Adaptor1.GetDeviceName() + "\r");
                                sb.Append((device.Adaptor1.InBatch() ? "In Batch\r" : "Not In Batch\r"));
                                sb.Append((device.Adaptor1.InSubBatch() ? "In Subbatch\r" : "Not In Subbatch\r"));
                                sb.Append("Sockets:\r");
                                foreach (Socket s in device.dataSockets)
                                {
                                    sb.Append(s.RemoteEndPoint + (s.Connected ? ": Connected\r" : ": Not Connected\r"));
                                }
                                sb.Append("Files backlogged " + device.FilesBacklogged+"\r");
                                sb.Append("\r\r");
                                
                            }
                            return new CAReceiverEnhancedStatusMessage(OperationMode.Response,sb.ToString());
                        }
                        //Not processing notifications from clients etc. 
                       
                        break;
                    }
            }
            return null; // no message genereted...
        }

        /// <summary>
        /// Runs every 10 seconds on a thread-pool thread, since this System.Timers.Timer has no
        /// synchronizing object. It broadcasts "Service Paused" while pflag is set. Otherwise it
        /// broadcasts the same counts and licensing fields a status query returns, in Broadcast
        /// mode.
        /// </summary>
        void time_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (pflag)
            {
                var broadMsg = new CAReceiverStatusMessage(OperationMode.Broadcast, "Service Paused");
                host.Broadcast(broadMsg);
                return;
            }
            //If it is ServiceQuery then respond with status message
            int activeBatch = 0;
            int activeSubBatch = 0;
            DeviceInterface[] removeList = devices.ToArray();
            foreach (DeviceInterface deviceInterface in removeList)
            {
                if (deviceInterface.DeviceInBatch())
                {
                    activeBatch++;
                }
                if (deviceInterface.DeviceInSubBatch())
                {
                    activeSubBatch++;
                }
            }
            {
                var licenseMsg = Licensing.Instance;
                var serviceMsg = new CAReceiverStatusMessage(OperationMode.Broadcast, "Service Running", devices.Count, activeBatch, activeSubBatch, licenseMsg.ConnectionLimit, licenseMsg.DemoMode, licenseMsg.DemoDurationRemaining);

                host.Broadcast(serviceMsg);
            }
        }
    }
}
