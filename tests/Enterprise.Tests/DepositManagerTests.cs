using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DBMDataModels;
using DepositManager;
using DidiSoft.Pgp.Exceptions;
using VELLENOCommon;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The deposit managers read their ICLConfig, batches, deposits and counters beside the entry assembly and in HKLM,
    /// so each job runs the bankdeposit example from a copy of Examples.exe in a fresh folder with its own registry store,
    /// against the loopback servers of DepositServers (sshd 37022, vsftpd 37021, aiosmtpd 37025) and the stand-ins the
    /// example hosts (HTTPS 37043, WCF 37008).
    /// </summary>
    [Collection("deposit servers")]
    public class DepositManagerJobsTests : IDisposable
    {
        readonly DepositServers servers;
        readonly string bin = Path.GetDirectoryName(typeof(DepositManagerJobsTests).Assembly.Location);
        readonly ExampleProcess examples = new ExampleProcess();
        readonly string folder;

        public DepositManagerJobsTests(DepositServers servers)
        {
            this.servers = servers;
            folder = examples.Folder;
            Directory.CreateDirectory(Path.Combine(folder, "ICLConfig"));
            foreach (string ini in Directory.GetFiles(Path.Combine(bin, "ICLConfig")))
                File.Copy(ini, Path.Combine(folder, "ICLConfig", Path.GetFileName(ini)));
            Example("bankdeposit profiles " + Quote(Path.Combine(folder, "all")) + " " + servers.Folder + " " + DepositServers.PortBase + " "
                + Quote(Path.Combine(servers.Root, "examples", "data", "deposit")));
        }

        public void Dispose()
        {
            examples.Dispose();
        }

        static string Quote(string path)
        {
            return "\"" + path + "\"";
        }

        string Example(string args)
        {
            return examples.Run(args, null, 300000);
        }

        /// <summary>A folder with the named profiles of the example (written by bankdeposit profiles).</summary>
        string Profiles(params string[] names)
        {
            string profiles = Directory.CreateDirectory(Path.Combine(folder, "profiles-" + Path.GetRandomFileName())).FullName;
            foreach (string name in names)
                File.Copy(Path.Combine(folder, "all", name + ".xml"), Path.Combine(profiles, name + ".xml"));
            return profiles;
        }

        /// <summary>A saved batch folder (batch.xml and its TIFFs) of three checks and a deposit slip.</summary>
        string SavedBatch(int id)
        {
            string images = Path.Combine(servers.Root, "examples", "data", "checks");
            string batchFolder = Path.Combine(folder, "saved", "Batch_" + id);
            Batch batch = new Batch { BatchID = id, StartTime = new DateTime(2026, 12, 18, 15, 4, 5) };
            for (int i = 1; i <= 3; i++)
            {
                CheckInfoModel check = new CheckInfoModel
                {
                    MICR = "<10" + i + "< :011000015: 12345" + i + "<", Amount = 10m * i + id,
                    ImageData = File.ReadAllBytes(Path.Combine(images, "check" + i + ".tif")), BackImageData = File.ReadAllBytes(Path.Combine(images, "check" + i + "b.tif"))
                };
                check.SeqNum = i;
                batch.AddCheck(check);
            }
            batch.DepositSlip = new CheckInfoModel
            {
                MICR = "<7" + id + "< :011000015: 123456789<", Amount = batch.allChecks.Sum(c => c.Amount),
                ImageData = File.ReadAllBytes(Path.Combine(images, "check1.tif")), BackImageData = File.ReadAllBytes(Path.Combine(images, "check1b.tif"))
            };
            batch.DepositSlip.SeqNum = 99;
            batch.Totals.CountedCheckTotal = batch.DepositSlip.Amount;
            batch.Totals.DeclaredCheckTotal = batch.DepositSlip.Amount + 5m;
            batch.Totals.DeclaredCashTotal = 100m;
            foreach (CheckInfoModel item in batch.allChecks.Concat(new[] { batch.DepositSlip }))
                item.SaveImagesAndRelease(batchFolder);
            ObjectSerializer.SerializeDataContract(Path.Combine(batchFolder, "batch.xml"), batch);
            return Quote(batchFolder);
        }

        string Run(string profiles, params int[] batchIDs)
        {
            return Example("bankdeposit run " + Quote(profiles) + " " + servers.Folder + " " + DepositServers.PortBase + " "
                + string.Join(" ", batchIDs.Select(SavedBatch)));
        }

        [Fact]
        public void CreateDeposit_CombinesTheBatchesOfCompatibleProfilesOnly()
        {
            string profiles = Profiles("ANSI FTPS", "Evertec FTP");
            File.Copy(Path.Combine(profiles, "ANSI FTPS.xml"), Path.Combine(profiles, "ANSI FTPS second account.xml"));
            File.WriteAllText(Path.Combine(profiles, "ANSI plain FTP.xml"),
                File.ReadAllText(Path.Combine(profiles, "ANSI FTPS.xml")).Replace(">true</d1p1:Use_SSL>", ">false</d1p1:Use_SSL>"));

            string output = Run(profiles, 11, 12);

            string[] deposits = output.Split('\n').Where(line => line.StartsWith("deposit ")).ToArray();
            Assert.Equal(3, deposits.Length);
            Assert.Single(deposits, d => d.StartsWith("deposit ANSI FTPS") && d.Contains(": 12 items, 378, 4 batches -> "));
            Assert.Single(deposits, d => d.StartsWith("deposit ANSI plain FTP: 6 items, 189, 2 batches -> "));
            Assert.Single(deposits, d => d.StartsWith("deposit Evertec FTP: 6 items, 189, 2 batches -> "));
            Assert.Equal(3, Regex.Matches(output, "upload: success").Count);
        }

        [Fact]
        public void IclDeposits_EachBankBuildsUploadsAndRefusesABadMicr()
        {
            string[] banks = { "ANSI FTPS", "Evertec FTP", "BBT FTPS", "BofA HTTPS signed and encrypted", "BofA SFTP encrypted", "Chase SFTP signed",
                "ANBT SFTP", "US Bank SFTP", "FCW SFTP", "Huntington SFTP", "Union Bank SFTP", "Fiserv SFTP port 22", "DALBEREX SFTP aes128-cbc" };

            string output = Run(Profiles(banks), 21);

            Assert.Equal(13, Regex.Matches(output, "upload: success, last progress [-0-9.]+, uploadStatus UploadSucceeded").Count);
            // ET's factory does not validate the MICR; every other ICL factory refuses a letter in the routing number
            Assert.Equal(12, Regex.Matches(output, "refused \\(Improperly formatted MICR line.\\)").Count);
            Match chase = Regex.Match(output, "deposit Chase SFTP signed: 3 items, 123, 1 batches -> .*/(DESK0001\\.[0-9]{14}\\.x937)");
            Assert.True(chase.Success, output);
            // BofA counts every item it writes: the deposit slip, the checks, and where the profile has them the adjustment and cash-in ticket
            Assert.Contains("deposit BofA SFTP encrypted: 4 items, 123, 1 batches", output);
            Assert.Contains("deposit BofA HTTPS signed and encrypted: 6 items, 123, 1 batches", output);
            Assert.Contains("PGP: signature verified True, content equals the ICL True", output);
            Assert.Contains("an ICL file header first: True, signature verified True", output);
            Assert.Contains("an ICL file header first: True, not signed", output);
            Assert.Matches("https stored CN=deposit-client .*\\.x9", output);
        }

        [Fact]
        public void Upload_RefusedByTheServer_RaisesTheFailedEventAndMarksTheDepositFailed()
        {
            string profiles = Profiles("ANBT SFTP");
            string file = Path.Combine(profiles, "ANBT SFTP.xml");
            File.WriteAllText(file, File.ReadAllText(file).Replace(">icldrop</d1p1:UserName>", ">nobody</d1p1:UserName>"));

            string output = Run(profiles, 51);

            Assert.Matches("upload: failed: .*, uploadStatus UploadFailed", output);
        }

        [Fact]
        public void FolderDeposits_WriteXmlAndTiffsAndCopyThemToTheDestination()
        {
            string output = Run(Profiles("CheckAlt folder", "NCR folder"), 31, 32);

            Assert.Equal(2, Regex.Matches(output, "upload: success").Count);
            // both batches' declared totals (258 and 261) and items (3 checks and the deposit slip each)
            Assert.Contains("deposit CheckAlt folder: 8 items, 519, 2 batches", output);
            Assert.Contains("deposit NCR folder: 8 items, 519, 2 batches", output);
            string checkAlt = Path.Combine(servers.Folder, "CheckAltErasConfig"), ncr = Path.Combine(servers.Folder, "NCRAptraConfig");
            Assert.Contains("<MICR>*101* T011000015T 123451*</MICR>", File.ReadAllText(Directory.GetFiles(checkAlt, "31-trans.*.xml").Single()));
            Assert.Equal(6, Directory.GetFiles(checkAlt, "Ckimg.31.*.tif").Length);
            Assert.Contains("<trans_time>20261218150405</trans_time>", File.ReadAllText(Directory.GetFiles(checkAlt, "31-trans.*.xml").Single()));
            Assert.Contains("<TranTime>150405</TranTime>", File.ReadAllText(Directory.GetFiles(ncr, "TXN*#31.xml").Single()));
            Assert.Equal(8, Directory.GetFiles(ncr, "TXN*#31?0?.tif").Length);
        }

        [Fact]
        public void SendViaProxy_SendsTheIclWholeAndTheFolderDepositFileByFile()
        {
            string output = Run(Profiles("Evertec FTP", "NCR folder"), 41);

            Assert.Equal(2, Regex.Matches(output, "proxy: success, last progress 100, uploadStatus UploadSucceeded").Count);
            Assert.Matches("proxy stored [0-9a-f]{32}/deposit.dat True", output);
            Assert.Equal(9, Regex.Matches(output, "proxy stored [0-9a-f]{32}/TXN[^/]*#41/TXN[^ ]*#41(\\.xml|[fr]0[0-3]\\.tif) True").Count);
            Assert.DoesNotContain(" False", output);
        }

        [Fact]
        public void NotificationMail_ReachesTheSmtpServerOverStartTls()
        {
            string output = Example("bankdeposit mail " + Quote(Path.Combine(folder, "all", "ANSI FTPS.xml")) + " " + servers.Folder + " " + DepositServers.PortBase);

            Assert.Contains("SendMessage: True", output);
            Assert.Contains("X-RcptTo: treasury@deposit.test, audit@deposit.test", output);
            Assert.Contains("Total = 1234.56", output);
            // the report attachment holds the bytes written to the stream, not the stream's spare room
            Assert.Contains("SendMessage(report): True", output);
            string pdf = Regex.Match(output, "DepositReport.pdf (\\S+)").Groups[1].Value;
            Assert.Matches("(?m)^" + Regex.Escape(pdf) + "\r?$", output);
        }
    }

    /// <summary>PGPEncryption on an ICL file through the PGPLib stand-in, checked by decrypting and verifying.</summary>
    public class DepositPgpTests : IDisposable
    {
        readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        readonly string keys;

        public DepositPgpTests()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Enterprise.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            keys = Path.Combine(root, "examples", "data", "deposit");
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        string FilePath(string name)
        {
            return Path.Combine(folder, name);
        }

        [Fact]
        public void SignEncryptAndSignEncrypt_AreUndoneByVerifyAndDecrypt()
        {
            byte[] icl = new byte[20000];
            new Random(7).NextBytes(icl);
            File.WriteAllBytes(FilePath("deposit.x937"), icl);
            string pub = Path.Combine(keys, "pub.asc"), sec = Path.Combine(keys, "sec.asc");

            PGPEncryption.SignFile(FilePath("deposit.x937"), sec, "depositpass", FilePath("signed"));
            PGPEncryption.EncryptFile(FilePath("encrypted"), FilePath("deposit.x937"), pub);
            PGPEncryption.EncryptAndSignFile(FilePath("both"), FilePath("deposit.x937"), pub, sec, "depositpass");

            Assert.StartsWith("-----BEGIN PGP MESSAGE-----", File.ReadAllText(FilePath("signed")));
            Assert.True(PGPEncryption.VerifyFile(FilePath("signed"), pub, FilePath("signed.out")));
            Assert.Equal(icl, File.ReadAllBytes(FilePath("signed.out")));
            Assert.False(PGPEncryption.VerifyAndDecryptFile(FilePath("encrypted.out"), FilePath("encrypted"), pub, sec, "depositpass"));
            Assert.Equal(icl, File.ReadAllBytes(FilePath("encrypted.out")));
            Assert.True(PGPEncryption.VerifyAndDecryptFile(FilePath("both.out"), FilePath("both"), pub, sec, "depositpass"));
            Assert.Equal(icl, File.ReadAllBytes(FilePath("both.out")));
            Assert.Throws<WrongPasswordException>(() => PGPEncryption.SignFile(FilePath("deposit.x937"), sec, "wrong", FilePath("bad")));
        }
    }
}
