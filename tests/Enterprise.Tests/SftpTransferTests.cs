using System.Collections.Generic;
using System.IO;
using SftpTransfer;
using Xunit;

namespace Enterprise.Tests
{
    [Collection("deposit servers")]
    public class SftpTransferUploadTests
    {
        private readonly DepositServers servers;

        public SftpTransferUploadTests(DepositServers servers)
        {
            this.servers = servers;
        }

        [Fact]
        public void Upload_WithOnlyAes128Cbc_StoresTheFileAndReportsFullProgress()
        {
            string local = Path.Combine(servers.Folder, "sftp2.x937");
            byte[] data = new byte[50000];
            new System.Random(5).NextBytes(data);
            File.WriteAllBytes(local, data);
            List<double> progress = new List<double>();
            SftpTransfer2 transfer = new SftpTransfer2();
            transfer.ProgressChanged += progress.Add;

            transfer.Upload("127.0.0.1", DepositServers.PortBase + 22, DepositServers.User, DepositServers.Password, local, "", "sftp2-test.x937", "aes128-cbc", true);

            Assert.Equal(data, File.ReadAllBytes(Path.Combine(DepositServers.Home, "sftp2-test.x937")));
            Assert.Equal(100, progress[progress.Count - 1]);
        }
    }
}
