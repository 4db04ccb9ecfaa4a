using System;
using Stubs;
using VELLENOCommon;
using Xunit;

namespace Enterprise.Tests
{
    public class ServiceConnectionTests
    {
        [Fact]
        public void PausesResumesReportsErrorsAndSendsTheLicenceKeyToTheService()
        {
            var service = new ServiceControlStandIn(32001);
            var connection = new ServiceConnection("127.0.0.1", 32001);
            try
            {
                Assert.True(connection.OpenConnection());
                Assert.True(connection.Pause());
                Assert.Equal("Paused", connection.GetStatus());
                Assert.True(connection.Resume());
                Assert.Equal("Running", connection.GetStatus());
                Assert.True(connection.SendError("Feeder jam"));
                Assert.Equal("Error;Errors=Feeder jam;LicenseKey=none", connection.GetEnahancedStatus());
                Assert.True(connection.SendClear("Feeder jam"));
                Assert.True(connection.SendLicenseKey(new byte[] { 0x3A, 0x00, 0xFF }));
                Assert.Equal("Running;Errors=;LicenseKey=refused (3 bytes)", connection.GetEnahancedStatus());
                Assert.True(connection.CloseConnection());
            }
            finally
            {
                service.Stop();
            }
        }
    }
}
