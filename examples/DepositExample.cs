using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DBMDataModels;
using DepositManager;
using DrataTix;
using VELLENOCommon;

namespace Examples
{
    /// <summary>
    /// The deposit desk's part for 012/016/025/005 (the desk application is not in the tree). Servers come from
    /// examples/deposit-servers.sh (sshd PORTBASE+22, vsftpd PORTBASE+21, files in /var/lib/icldrop; aiosmtpd PORTBASE+25,
    /// mail in the Maildir SERVERS/mail); this example hosts the HTTPS receiver (PORTBASE+43) and the WCF DepositProxy
    /// (PORTBASE+8) stand-ins.
    ///   bankdeposit profiles PROFILES SERVERS PORTBASE KEYS   one profile per bank, pointed at those servers; KEYS: pub.asc, sec.asc
    ///   bankdeposit run PROFILES SERVERS PORTBASE BATCH... [--dialog]   each profile gets a copy of the batches; CreateDeposit, a bad
    ///                                  MICR to ValidateMicr, Upload by each manager (in the WPF UploadDialog with --dialog, Windows
    ///                                  only), PGP checks, then SendViaProxy of each deposit
    ///   bankdeposit sftp HOST PORT USER PASSWORD FILE CIPHER   025 SftpTransfer2.Upload into the login folder
    ///   bankdeposit mail PROFILE SERVERS PORTBASE   BriroRo notification mail and a report attachment to aiosmtpd; prints the messages it stored
    /// </summary>
    static class DepositExample
    {
        const string User = "icldrop", Password = "icldrop-pw1", Home = "/var/lib/icldrop", KeyPassword = "depositpass";

        public static int Run(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "profiles": return WriteProfiles(args[1], args[2], int.Parse(args[3]), args[4]);
                case "run": return RunDeposits(args[1], args[2], int.Parse(args[3]), args.Skip(4).ToArray());
                case "sftp": return SftpUpload(args);
                case "mail": return SendMail(args[1], args[2], int.Parse(args[3]));
                default:
                    Console.Error.WriteLine("usage: bankdeposit profiles PROFILES SERVERS PORTBASE KEYS | run PROFILES SERVERS PORTBASE BATCH... [--dialog] | sftp HOST PORT USER PASSWORD FILE CIPHER | mail PROFILE SERVERS PORTBASE");
                    return 2;
            }
        }

        static int WriteProfiles(string folder, string servers, int portBase, string keyFolder)
        {
            Directory.CreateDirectory(folder);
            foreach (Profile p in DepositProfiles.Make(servers, portBase, Path.GetFullPath(keyFolder)))
            {
                Console.WriteLine((p.Save(Path.Combine(folder, p.Name + ".xml")) ? "wrote " : "FAILED ") + p.Name + " (" + p.GetType().Name + ")");
            }
            return 0;
        }

        static int RunDeposits(string profileFolder, string servers, int portBase, string[] batchFolders)
        {
            servers = Path.GetFullPath(servers);
            HttpsUploadReceiver.UploadReceiver https = new HttpsUploadReceiver.UploadReceiver(portBase + 43, Path.Combine(servers, "server.pfx"), "serverpw", "bofa", "bofa-pw", Path.Combine(servers, "https"));
            DepositProxyHost.DepositProxyServer proxy = new DepositProxyHost.DepositProxyServer("http://127.0.0.1:" + (portBase + 8) + "/DepositProxy", Path.Combine(servers, "proxy"));
            https.Start();
            proxy.Start();
            try
            {
                bool dialog = batchFolders.Contains("--dialog");
                batchFolders = batchFolders.Where(f => f != "--dialog").ToArray();
                List<Batch> batches = new List<Batch>();
                foreach (string file in Directory.GetFiles(profileFolder, "*.xml").OrderBy(f => f))
                {
                    Profile profile = Profile.Load(file);
                    foreach (string batchFolder in batchFolders)
                    {
                        batches.Add(CopyBatch(batchFolder, profile, Path.Combine(servers, "batches")));
                    }
                }
                PrepareBofABatches(batches);

                List<Deposit> deposits = EDepositManager.CreateDeposit(batches);
                int failures = 0;
                foreach (Deposit deposit in deposits)
                {
                    Console.WriteLine("deposit " + deposit.BatchProfile.Name + ": " + deposit.itemCount + " items, " + deposit.amount
                        + ", " + deposit.batches.Count + " batches -> " + Path.Combine(deposit.SavePath, deposit.FileName ?? ""));
                    EDepositManager manager = ManagerFor(deposit);
                    Console.WriteLine("  ValidateMicr(\":01100001X: 12345<\"): " + Describe(manager.ValidateMicr(":01100001X: 12345<")));
                    if (dialog)
                        Console.WriteLine("  upload dialog: " + UploadWithDialog(manager, deposit) + ", uploadStatus " + deposit.uploadStatus);
                    else
                        failures += Watch(manager, deposit, () => manager.Upload(deposit), "upload");
                    CheckPgp(deposit, servers);
                }
                foreach (Deposit deposit in deposits)
                {
                    EDepositManager manager = ManagerFor(deposit);
                    failures += Watch(manager, deposit, () => manager.SendViaProxy(deposit, "http://127.0.0.1:" + (portBase + 8) + "/DepositProxy", false), "proxy");
                }
                foreach (string completed in proxy.Service.Completed)
                    Console.WriteLine("proxy stored " + completed);
                foreach (string received in https.Received)
                    Console.WriteLine("https stored " + received);
                return failures == 0 ? 0 : 1;
            }
            finally
            {
                proxy.Stop();
                https.Stop();
            }
        }

        static string Describe(ICLBuilder.ICLValidation v)
        {
            return v.validMicr ? "valid" : "refused (" + v.reason + ")";
        }

        /// <summary>A copy of a saved batch folder under work, loaded and given the profile (CreateDeposit deletes the batches it uses).</summary>
        static Batch CopyBatch(string batchFolder, Profile profile, string work)
        {
            string copy = Path.Combine(work, profile.Name.Replace(' ', '_') + "_" + Path.GetFileName(Path.GetFullPath(batchFolder).TrimEnd('/')));
            if (Directory.Exists(copy))
                Directory.Delete(copy, true);
            Directory.CreateDirectory(copy);
            foreach (string file in Directory.GetFiles(batchFolder))
                File.Copy(file, Path.Combine(copy, Path.GetFileName(file)));
            Batch batch = Batch.Load(Path.Combine(copy, "batch.xml"));
            batch.BatchProfile = profile;
            return batch;
        }

        /// <summary>What the desk does for a Bank of America batch: the cash-in ticket, a suspense ticket for the last check, the adjustment.</summary>
        static void PrepareBofABatches(List<Batch> batches)
        {
            EDepositManager bofa = EDepositManagerFactory.GetDepositManagers().First(m => m.GetProfileType() == typeof(BankofAmericaICLConfig));
            foreach (Batch b in batches.Where(b => b.BatchProfile is BankofAmericaICLConfig))
            {
                b.CashInTicket = bofa.GenerateCashInTicket(b);
                CheckInfoModel last = b.allChecks[b.allChecks.Count - 1];
                CheckInfoModel suspense = bofa.GenerateBankSuspenseDocument(b, last);
                if (suspense != null)
                {
                    b.CurrentBundle.Checks.Remove(last);
                    b.AddCheck(suspense);
                }
                if (b.Totals.DeclaredTotal != b.Totals.CountedCheckTotal)
                    b.AdjustmentRecord = bofa.GenerateBankAdjustmentDocument(b, "R01", "declared and counted totals differ");
            }
        }

        static EDepositManager ManagerFor(Deposit deposit)
        {
            return EDepositManagerFactory.GetDepositManagers().First(m => m.GetProfileType() == deposit.BatchProfile.GetType());
        }

        /// <summary>Starts an upload and reports its progress, failed and success events; 1 when it failed.</summary>
        static int Watch(EDepositManager manager, Deposit deposit, Action start, string what)
        {
            ManualResetEvent done = new ManualResetEvent(false);
            double last = -1;
            string failure = null;
            manager.UploadProgressEvent += p => last = p;
            manager.UploadFailedEvent += reason => { failure = reason; done.Set(); };
            manager.UploadSuccessEvent += () => done.Set();
            start();
            bool finished = done.WaitOne(TimeSpan.FromSeconds(60));
            Console.WriteLine("  " + what + ": " + (finished ? failure == null ? "success" : "failed:" + failure : "no answer")
                + ", last progress " + last + ", uploadStatus " + deposit.uploadStatus);
            return finished && failure == null ? 0 : 1;
        }

        /// <summary>
        /// The desk's upload window over a manager's upload (WPF: Windows only, Mono has no WPF, so here it is followed through
        /// the code): the progress, failed and success events drive the dialog; closing it before the end cancels the upload.
        /// </summary>
        static bool? UploadWithDialog(EDepositManager manager, Deposit deposit)
        {
            bool? result = null;
            Thread ui = new Thread(() =>
            {
                // through dynamic, so that this Mono build needs no WPF reference assemblies beside its PresentationCore stand-in
                dynamic dialog = Activator.CreateInstance(Type.GetType("DepositManager.UploadDialog, DepositManager.UploadDialog", true), deposit.FileName, manager.AllowUploadCancel);
                manager.UploadProgressEvent += p => dialog.Dispatcher.Invoke(new Action(() => dialog.Progress = p));
                manager.UploadFailedEvent += reason => dialog.Dispatcher.Invoke(new Action(() => dialog.SetUploadFailure(reason)));
                manager.UploadSuccessEvent += () => dialog.Dispatcher.Invoke(new Action(() => dialog.SetUploadComplete()));
                manager.Upload(deposit);
                result = dialog.ShowDialog();
                if (result != true)
                    manager.RequestCancelUpload();
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ui.Join();
            return result;
        }

        /// <summary>Checks the signed (Chase) or encrypted (BofA) file that reached the server against the deposit's ICL.</summary>
        static void CheckPgp(Deposit deposit, string servers)
        {
            string plain = Path.Combine(servers, "pgp-check.x9");
            ChaseConfig chase = deposit.BatchProfile as ChaseConfig;
            if (chase != null)
            {
                string uploaded = Path.Combine(Home, deposit.FileName);
                bool verified = PGPEncryption.VerifyFile(uploaded, Path.Combine(Path.GetDirectoryName(chase.PgpPrivateKeyPath), "pub.asc"), plain);
                Console.WriteLine("  PGP: signature verified " + verified + ", content equals the ICL "
                    + File.ReadAllBytes(plain).SequenceEqual(FileManager.ReadAllBytes(Path.Combine(deposit.SavePath, deposit.FileName))));
            }
            BankofAmericaICLConfig bofa = deposit.BatchProfile as BankofAmericaICLConfig;
            if (bofa != null && !string.IsNullOrEmpty(bofa.PGPKeyPath))
            {
                string uploaded = bofa.HttpTransfer ? Path.Combine(servers, "https", deposit.FileName) : Path.Combine(Home, deposit.FileName);
                string keys = Path.GetDirectoryName(bofa.PGPKeyPath);
                bool verified = PGPEncryption.VerifyAndDecryptFile(plain, uploaded, bofa.PGPKeyPath, Path.Combine(keys, "sec.asc"), KeyPassword);
                byte[] icl = File.ReadAllBytes(plain);
                Console.WriteLine("  PGP: decrypted " + icl.Length + " bytes, an ICL file header first: " + (icl.Length > 6 && icl[4] == 0xF0 && icl[5] == 0xF1)
                    + (string.IsNullOrEmpty(bofa.PGPPrivateKeyPath) ? ", not signed" : ", signature verified " + verified));
            }
        }

        static int SftpUpload(string[] args)
        {
            SftpTransfer.SftpTransfer2 transfer = new SftpTransfer.SftpTransfer2();
            transfer.ProgressChanged += p => Console.WriteLine("progress " + p.ToString("0"));
            transfer.Upload(args[1], int.Parse(args[2]), args[3], args[4], args[5], "", Path.GetFileName(args[5]), args[6], true);
            Console.WriteLine("uploaded " + args[5]);
            return 0;
        }

        static int SendMail(string profileFile, string servers, int portBase)
        {
            // the profile types live in DepositManager, which the desk has loaded before it reads a profile
            GC.KeepAlive(typeof(EDepositManager));
            Profile profile = Profile.Load(profileFile);
            profile.Type = emailTypes.SMTP;
            profile.Server = "localhost";
            profile.SmtpPort = portBase + 25;
            profile.EmailUsername = "desk@deposit.test";
            profile.EmailPassword = "mail-pw";
            profile.DestinationEmail = "treasury@deposit.test; audit@deposit.test";
            profile.Subject = "Deposit uploaded";
            profile.BodyTitle = "Deposit " + profile.Name;
            string maildir = Path.Combine(servers, "mail", "new");
            string[] before = Directory.GetFiles(maildir);
            bool sent = new BriroRo(profile).SendMessage(1234.56M, 3);
            Console.WriteLine("SendMessage: " + sent);
            // a report as the desk hands it over: a stream with room to spare beyond what was written
            MemoryStream report = new MemoryStream(1024);
            byte[] pdf = System.Text.Encoding.ASCII.GetBytes("%PDF-1.4\n% deposit report\n%%EOF\n");
            report.Write(pdf, 0, pdf.Length);
            bool reportSent = new BriroRo(profile).SendMessage(report);
            Console.WriteLine("SendMessage(report): " + reportSent + ", DepositReport.pdf " + Convert.ToBase64String(pdf));
            foreach (string path in Directory.GetFiles(maildir).Except(before))
                Console.WriteLine(path + ":\n" + File.ReadAllText(path));
            return sent && reportSent ? 0 : 1;
        }
    }
}
