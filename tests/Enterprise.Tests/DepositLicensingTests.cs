using System.IO;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>Each run is the licensing example in its own process (see ExampleProcess).</summary>
    public class DepositLicensingTests : System.IDisposable
    {
        readonly ExampleProcess examples = new ExampleProcess();
        readonly string folder;

        public DepositLicensingTests()
        {
            folder = examples.Folder;
        }

        public void Dispose()
        {
            examples.Dispose();
        }

        string Licensing(string args)
        {
            return examples.Run("licensing " + args);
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
