// Stand-in for the vendor's licensing utility VELLENOLicensingUtility.exe, which the connection wizard
// (028_WizardInterface VELLENOInstallCheck) starts and waits for. The real utility is not in the tree and
// no licence can be issued here: this one always refuses, changes nothing and exits with code 1.
using System;

namespace VELLENOLicensingUtility
{
    static class Program
    {
        static int Main(string[] args)
        {
            Console.WriteLine("VELLENO Licensing Utility: no licence can be issued on this machine; nothing was changed.");
            return 1;
        }
    }
}
