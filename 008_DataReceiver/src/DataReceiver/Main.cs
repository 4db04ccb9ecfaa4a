using System.ServiceProcess;

namespace DataReceiver
{
    static class Program
    {
        /// <summary>
        /// "mono-service DataReceiver.exe" runs the service (SIGTERM stops it);
        /// "mono DataReceiver.exe /console" runs the device listener in the foreground until the process is ended.
        /// </summary>
        static void Main(string[] args)
        {
            if (args.Length > 0 && (args[0] == "/console" || args[0] == "-console"))
            {
                new DeviceListener().StartListening();
                return;
            }
            ServiceBase.Run(new ServiceControl());
        }
    }
}
