using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Net;
using System.Threading;
using IPAddressControlLib;
using ICSharpCode.SharpZipLib.Zip;

namespace Wizard_Interface {
    class Wiznav {
        //this class stores the navigation stack. It allows for 
        //a linear navigation through the wizard forms. 

        Form[] forms;
        int index;

        public Wiznav(int size) {
            forms = new Form[size];
        }

        public Form next() {
            index++;
            return forms[index];
        }

        public Form first() {
            if(forms[0] == null) {
                forms[0] = new Welcome();
                return forms[0];
            }else{
                return forms[0];
            }
        }

        public int getindex() {
            return index;
        }

    }

    class SetIP {
        public delegate void IPComplete(bool result);
        public event IPComplete threadComplete = delegate { };
        string adapter;
        string ip;
        string subnet;
        Thread ipThread;

        //newaddrcount is the number of addresses after attempting to change the ip.
        //addrcount is the number of address before attempting to change the ip
        int addrcount, newaddrcount;

        public SetIP(string netadapter, string ipcontrol, string subnetcontrol, int count) {
            adapter = netadapter;
            ip = ipcontrol;
            subnet = subnetcontrol;
            addrcount = count;
            ipThread = new Thread(new ThreadStart(setPCIP));
            ipThread.Start();
        }

        public void setPCIP() {
            try {
                String downAdapater = "";

                NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
                List<IPAddress> addresses = new List<IPAddress>();

                //collect the addresses bound to the other ethernet adapters
                foreach(NetworkInterface adapt in adapters) {
                    if(adapt.NetworkInterfaceType.ToString().Equals("Ethernet")) {

                        //just in case the adapter is wired and is down
                        if(adapt.OperationalStatus.ToString().Equals("Down") && adapt.Name.Equals(adapter)) {
                            downAdapater = adapt.Name;
                        }

                        IPInterfaceProperties props = adapt.GetIPProperties();
                        foreach(UnicastIPAddressInformation ai in props.UnicastAddresses) {
                            if(!adapt.Name.Equals(adapter)) {
                                addresses.Add(ai.Address);
                            }else {
                                addresses.Add(IPAddress.Parse("0.0.0.0"));
                            }
                        }
                    }
                }

                //the ip is already bound to another adapter
                if(addresses.Contains(IPAddress.Parse(ip))) {
                    threadComplete(false);
                    ipThread.Abort();
                }

                IPAddress parsedSubnet = null;
                if(adapter == null || adapter.IndexOf('"') >= 0 || !IPAddress.TryParse(subnet, out parsedSubnet)) {
                    threadComplete(false);
                    ipThread.Abort();
                }

                //build the netsh command that sets the ip and run it.

                StringBuilder sb = new StringBuilder();
                sb.Append("int ip set address \"" + adapter + "\" ");
                sb.Append("static " + IPAddress.Parse(ip).ToString() + " ");
                sb.Append(parsedSubnet.ToString());
                ProcessStartInfo processInfo = new ProcessStartInfo();
                processInfo.Arguments = sb.ToString();
                processInfo.Verb = "runas";
                processInfo.FileName = "netsh";
                processInfo.CreateNoWindow = true;
                processInfo.UseShellExecute = true;
                processInfo.RedirectStandardOutput = false;
                Process process = new Process();
                process.StartInfo = processInfo;
                process.Start();
                process.WaitForExit();
                int exitCode = process.ExitCode;
                process.Dispose();

                if(exitCode == 0) {
                    //sleep for about 5 seconds (not on XP) while the adapter takes the new ip. if
                    //it is not given time to take the address, it'll fail to resolve addresses and count won't
                    //increment
                    OperatingSystem os = Environment.OSVersion;
                    if(os.Version.Major != 5) {
                        Thread.Sleep(5250);
                    }

                    newaddrcount = Dns.GetHostAddresses(Dns.GetHostName()).Length;
                    if(newaddrcount < addrcount) {
                        threadComplete(false);
                        ipThread.Abort();
                    }

                    //a simple ping test to make sure the ip works.
                    Ping ping = new Ping();
                    PingReply reply = ping.Send(IPAddress.Parse(ip), 100);

                    if(reply.Status == IPStatus.Success) {

                        if(adapter.Equals(downAdapater) && newaddrcount != 1) {
                            threadComplete(false);
                            ipThread.Abort();
                        }
                        threadComplete(true);                          
                        ipThread.Abort();
                    }else {
                        //a down adapter can't answer the ping, so the change counts as done.
                        if(adapter.Equals(downAdapater)) {
                            threadComplete(true);
                            ipThread.Abort();
                        }
                        threadComplete(false);
                        ipThread.Abort();
                    }
                }else {
                    threadComplete(false);
                    ipThread.Abort();
                }
            }catch(Exception ex) {
                if(!ex.GetType().ToString().Equals("System.Threading.ThreadAbortException")) {
                    MessageBox.Show("Failed to set IP adrress. " + ex.Message);
                    threadComplete(false);
                    ipThread.Abort();
                }
            }
        }
    }
}
