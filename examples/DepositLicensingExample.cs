using System;
using System.IO;
using System.Reflection;
using DepositLicensing;

namespace Examples
{
    /// <summary>
    /// licensing status | use N | request | authorize CODE: opens the deposit licence (the first run creates the
    /// demo key beside this exe and in the registry), counts N checks against it, asks for a request code or tries
    /// an authorization code, saves it as the application does and prints the licence state.
    /// </summary>
    static class DepositLicensingExample
    {
        public static int Run(string[] args)
        {
            string command = args.Length > 0 ? args[0] : "status";
            DepositLicense license = DepositLicense.License;
            int quotaWarnings = 0;
            license.QuotaEvent += () => quotaWarnings++;
            switch (command)
            {
                case "use":
                    for (int i = int.Parse(args[1]); i > 0; i--)
                        license.decrementDocuments();
                    Console.WriteLine("counted " + args[1] + " checks, quota warnings: " + quotaWarnings);
                    break;
                case "request":
                    Console.WriteLine("request code: " + license.GetRequestKey());
                    break;
                case "authorize":
                    AuthorizationResults results = license.AuthorizeCode(args[1]);
                    Console.WriteLine("authorization accepted: " + results.codeAccepted + ", checks added: " + results.checksAdded);
                    break;
            }
            license.saveLicense();

            Console.WriteLine("demo mode: " + license.DemoMode + ", demo days remaining: " + license.DemoDaysRemaining);
            Console.WriteLine("engine status: " + license.EngineStatus);
            Console.WriteLine("remaining checks: " + license.RemainingChecks + " of " + license.PurchasedChecks);
            Console.WriteLine("basic: " + license.BasicEnabled + ", ICL: " + license.ICLEnabled);
            string error = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "licenseError.txt");
            if (File.Exists(error) && File.GetLastWriteTime(error) >= System.Diagnostics.Process.GetCurrentProcess().StartTime)
                Console.WriteLine("licenseError.txt: " + File.ReadAllText(error));
            return 0;
        }
    }
}
