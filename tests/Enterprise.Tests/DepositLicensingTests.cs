using System.Diagnostics;
using System.IO;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The licence lives beside the entry assembly and in HKLM, and is a singleton per process: each run is the
    /// licensing example started from a copy of Examples.exe in a fresh folder with its own registry store.
    /// </summary>
    public class DepositLicensingTests : System.IDisposable
    {
        readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        readonly string registry = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
            Directory.Delete(registry, true);
        }

        string Licensing(string args)
        {
            string bin = Path.GetDirectoryName(typeof(DepositLicensingTests).Assembly.Location);
            File.Copy(Path.Combine(bin, "Examples.exe"), Path.Combine(folder, "Examples.exe"), true);
            var start = new ProcessStartInfo("mono", "Examples.exe licensing " + args)
            {
                WorkingDirectory = folder, UseShellExecute = false, RedirectStandardOutput = true
            };
            start.EnvironmentVariables["MONO_PATH"] = bin;
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
            using (Process run = Process.Start(start))
            {
                string output = run.StandardOutput.ReadToEnd();
                run.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void DemoKeyCountsDownThroughTheQuotaStatesAndTheVendorRefusesCodes()
        {
            Assert.Contains("engine status: Normal", Licensing("status"));
            Assert.True(File.Exists(Path.Combine(folder, "key.emk")));
            string approaching = Licensing("use 22500");
            Assert.Contains("engine status: ApproachingQuota", approaching);
            Assert.Contains("remaining checks: 2500 of 25000", approaching);
            Assert.Contains("engine status: GracePeriod", Licensing("use 2600"));
            Assert.Contains("engine status: Expired", Licensing("use 1300"));
            Assert.Matches("request code: [A-Z0-9]{16}\n", Licensing("request"));
            Assert.Contains("authorization accepted: False", Licensing("authorize ABCDEFGHJKLMNPQR"));
        }

        [Fact]
        public void KeyFileThatDisagreesWithTheRegistryCopyIsDestroyed()
        {
            Licensing("status");
            File.Copy(Path.Combine(folder, "key.emk"), Path.Combine(folder, "key.old"));
            Licensing("use 100");
            File.Copy(Path.Combine(folder, "key.old"), Path.Combine(folder, "key.emk"), true);
            string destroyed = Licensing("status");
            Assert.Contains("remaining checks: 0 of 0", destroyed);
            Assert.Contains("engine status: Expired", destroyed);
            Assert.Equal("Missing or corrupt license key", File.ReadAllText(Path.Combine(folder, "licenseError.txt")));
        }
    }
}
