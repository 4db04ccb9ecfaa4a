using System;
using VELLENOCommon;

namespace Examples
{
    /// <summary>
    /// serviceconnection [PORT]: a caller of a local service's control port. It starts the
    /// stubs/ServiceConnectionService stand-in on 127.0.0.1:PORT (default 32051), connects to localhost:PORT, then pauses
    /// and resumes the service, reports and clears an error, sends a licence key and prints the status after each.
    /// </summary>
    static class ServiceConnectionExample
    {
        public static int Run(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 32051;
            var standIn = new Stubs.ServiceControlStandIn(port);
            var connection = new ServiceConnection("localhost", port);
            try
            {
                if (!connection.OpenConnection())
                {
                    Console.Error.WriteLine("no service on localhost:" + port);
                    return 1;
                }
                Console.WriteLine("status: " + connection.GetStatus());
                Console.WriteLine("pause: " + connection.Pause() + ", status: " + connection.GetStatus());
                Console.WriteLine("resume: " + connection.Resume() + ", status: " + connection.GetStatus());
                Console.WriteLine("error: " + connection.SendError("Feeder jam") + ", enhanced: " + connection.GetEnahancedStatus());
                Console.WriteLine("clear: " + connection.SendClear("Feeder jam") + ", enhanced: " + connection.GetEnahancedStatus());
                Console.WriteLine("licence key: " + connection.SendLicenseKey(new byte[] { 0x3A, 0x91, 0x00, 0x7F, 0xC4 }) + ", enhanced: " + connection.GetEnahancedStatus());
                Console.WriteLine("closed: " + connection.CloseConnection());
                return 0;
            }
            finally
            {
                standIn.Stop();
            }
        }
    }
}
