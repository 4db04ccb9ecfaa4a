using System;
using System.Threading;
using DraviTia;

namespace Examples
{
    /// <summary>
    /// dravitia [port]: a host and two clients on loopback. A client asks ConnectDev and gets DevConnected,
    /// a broadcast reaches both clients, and a client reconnects after its host restarts.
    /// </summary>
    static class DraviTiaExample
    {
        public static int Run(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 15156;
            CAHost host = StartHost(port);
            var connected = new CountdownEvent(2);
            var received = new CountdownEvent(3);
            CAClient first = StartClient(port, "first", connected, received);
            CAClient second = StartClient(port, "second", connected, received);
            connected.Wait(5000);
            first.Send(new ConnectDev(OperationMode.GetParameter, "JetScan1"));
            Thread.Sleep(300);
            host.Broadcast(new Error(OperationMode.Broadcast, "E42"));
            bool ok = received.Wait(5000);

            host.ShutDown();
            connected.Reset(2);
            host = StartHost(port);
            ok &= connected.Wait(10000);
            Console.WriteLine("both clients reconnected: " + ok);
            first.ShutDown();
            second.ShutDown();
            host.ShutDown();
            return ok ? 0 : 1;
        }

        static CAHost StartHost(int port)
        {
            CAHost host = new CAHost(port);
            host.MessageReceived += (client, msg) =>
            {
                Console.WriteLine("host got " + msg.Type);
                return msg is ConnectDev ? new DevConnected(OperationMode.Response, ((ConnectDev)msg).Device) : null;
            };
            return host;
        }

        static CAClient StartClient(int port, string name, CountdownEvent connected, CountdownEvent received)
        {
            CAClient client = new CAClient();
            client.HostConnected += () => { Console.WriteLine(name + " connected"); connected.Signal(); return null; };
            client.HostLost += () => true;
            client.MessageReceived += msg =>
            {
                Console.WriteLine(name + " got " + msg.Type + ": " + msg.Message);
                received.Signal();
                return null;
            };
            client.connect("127.0.0.1", port);
            return client;
        }
    }
}
