using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The upload servers of the deposit tests, started once on loopback ports 37000+ by examples/deposit-servers.sh:
    /// sshd on 37022 and vsftpd (FTP/FTPS) on 37021, both logging in the account icldrop whose home is /var/lib/icldrop,
    /// and aiosmtpd (STARTTLS) on 37025, which stores the mail in the Maildir Folder/mail.
    /// </summary>
    public class DepositServers : IDisposable
    {
        public const int PortBase = 37000;
        public const string User = "icldrop", Password = "icldrop-pw1", Home = "/var/lib/icldrop";
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "deposit-servers-" + Process.GetCurrentProcess().Id);
        public readonly string Root;

        public DepositServers()
        {
            Root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(Root, "Enterprise.sln")))
                Root = Path.GetDirectoryName(Root.TrimEnd(Path.DirectorySeparatorChar));
            Script("start " + Folder + " " + PortBase);
        }

        public void Dispose()
        {
            Script("stop " + Folder);
        }

        private void Script(string arguments)
        {
            using (Process p = Process.Start(new ProcessStartInfo("bash", Path.Combine(Root, "examples", "deposit-servers.sh") + " " + arguments) { UseShellExecute = false }))
            {
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new InvalidOperationException("deposit-servers.sh " + arguments + " failed");
            }
        }
    }

    [CollectionDefinition("deposit servers")]
    public class DepositServersCollection : ICollectionFixture<DepositServers>
    {
    }
}
