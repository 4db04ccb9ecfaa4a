using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DBMDataModels;
using DBMDataModels.DataAccess;
using DrataTix;
using VELLENOCommon;

namespace Examples
{
    /// <summary>
    /// batch CHECKS.txt BATCHID [PROFILE]: the deposit desk's part. Builds a batch from the scanned deposit slip
    /// and check images listed in CHECKS.txt (kind;front;back;MICR;amount, "bundle" starts a new bundle) under
    /// the library profile PROFILE (default: the first), saves it to Batches/Batch_BATCHID beside Examples.exe and
    /// loads it back through DataManager; then a deposit (Deposits/Deposit_1BATCHID, report Reports/1BATCHID.deposit),
    /// a day report (Reports/*.day) and the labels A-D (labels.xml) through their hold rules.
    /// endorse BATCHID OUTDIR: loads the batch, turns on its profile's endorsements and WIC stamp, and writes each
    /// check's stamped front and endorsed back to OUTDIR as SEQ.tif and SEQb.tif.
    /// </summary>
    static class DBMDataModelsExample
    {
        static string ExeDir { get { return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location); } }

        public static int Run(string[] args)
        {
            Assembly.Load("DepositManager");
            string folder = Path.GetDirectoryName(Path.GetFullPath(args[0]));
            int id = int.Parse(args[1]);
            Profile profile = args.Length > 2 ? Profile.Profiles[args[2]] : Profile.Profiles.Values.First();

            Batch batch = new Batch { BatchID = id, BatchProfile = profile, depositAccountNumber = profile.Account.AccountNumber };
            int seq = 0;
            foreach (string[] f in File.ReadAllLines(args[0]).Where(l => !l.StartsWith("#") && l.Trim().Length > 0).Select(l => l.Split(';')))
            {
                if (f[0] == "bundle")
                {
                    batch.NewBundle();
                    continue;
                }
                CheckInfoModel item = new CheckInfoModel
                {
                    SeqNum = ++seq, MICR = f[3], Amount = decimal.Parse(f[4]),
                    ImageDataRaw = File.ReadAllBytes(Path.Combine(folder, f[1])), BackImageDataRaw = File.ReadAllBytes(Path.Combine(folder, f[2]))
                };
                if (f[0] == "slip")
                {
                    batch.DepositSlip = item;
                    batch.Totals.DeclaredCheckTotal = item.Amount;
                    continue;
                }
                batch.AddCheck(item);
                batch.CurrentBundle.Totals.CountedCheckTotal += item.Amount;
                batch.Totals.CountedCheckTotal += item.Amount;
            }
            batch.Save(false);

            Batch loaded = DataManager.Batches.GetAll().First(b => b.BatchID == id);
            Console.WriteLine("batch {0} in {1}: profile '{2}', {3} bundles, {4} checks, deposit slip {5} ({6}), counted {7}, declared {8}, balanced {9}",
                loaded.BatchID, loaded.SavePath, loaded.BatchProfile.Name, loaded.AllBundles.Count(), loaded.allChecks.Count, loaded.DepositSlip.MICR,
                loaded.DepositSlip.IsDepositSlip, loaded.Totals.CountedCheckTotal, loaded.Totals.DeclaredTotal, loaded.Totals.Balanced);
            foreach (CheckInfoModel check in loaded.allChecks)
                Console.WriteLine("  check {0} at {1}: {2} {3}, images {4} and {5} ({6} bytes)", check.SeqNum, check.Position, check.MICR, check.Amount,
                    check.frontImageFileName, check.backImageFileName, check.ImageDataRaw.Length);

            Deposit deposit = new Deposit(1000 + id) { BatchProfile = loaded.BatchProfile, fileName = (1000 + id) + ".x937", amount = loaded.Totals.CountedCheckTotal, itemCount = loaded.allChecks.Count };
            deposit.Profiles.Add(loaded.BatchProfile);
            deposit.batches.Add(loaded.BatchID);
            deposit.CurrentBundle.CreditRecord = loaded.DepositSlip;
            foreach (CheckInfoModel check in loaded.allChecks)
                deposit.CurrentBundle.Checks.Add(check);
            deposit.Save(true);
            Deposit depositBack = DataManager.Deposits.GetAll().First(d => d.BatchID == deposit.BatchID);
            Deposit reportBack = DataManager.DepositReports.GetAll().First(d => d.BatchID == deposit.BatchID);
            Console.WriteLine("deposit {0}: file {1}, amount {2}, {3} items, batches {4}, status {5}, {6} checks; report {7} with {8} checks",
                depositBack.BatchID, depositBack.FileName, depositBack.amount, depositBack.itemCount, string.Join(",", depositBack.batches),
                depositBack.uploadStatus, depositBack.allChecks.Count, reportBack.FilePath, reportBack.allChecks.Count);

            DBMDay day = new DBMDay("operator1", DataManager.Batches.GetAll().ToList(), false);
            day.Save(Path.Combine(ExeDir, "Reports"));
            DBMDay dayBack = DataManager.DayReports.GetMostRecent(1).First();
            Console.WriteLine("day {0}: {1} batches, {2} items, counted {3}, {4}", dayBack.FilePath, dayBack.batches, dayBack.items, dayBack.Totals.CountedCheckTotal, dayBack.Status);

            LabelCollection labels = new LabelCollection();
            labels.LabelA.DataType = DataHold.Manual;
            labels.LabelB.DataType = DataHold.Batch;
            labels.LabelC.DataType = DataHold.Day;
            labels.LabelD.DataType = DataHold.Profile;
            labels.LabelC.Prompt = AutoPrompt.WhenBlank;
            foreach (Label label in labels.LabelList)
                label.Enabled = true;
            Console.WriteLine("labels: prompt needed {0}, errors {1}", labels.AutoPromptNeeded, labels.HasErrors);
            labels.LabelA.Data = "Till 4";
            labels.LabelB.Data = "Route 9";
            labels.LabelC.Data = "Morning";
            labels.SetContextSpecificLabels(loaded, "operator1");
            Show(labels, "set");
            labels.EndSubBatch();
            Show(labels, "end of sub-batch");
            ObjectSerializer.SerializeDataContract(Path.Combine(ExeDir, "labels.xml"), labels);
            labels = ObjectSerializer.DeserializeDataContract<LabelCollection>(Path.Combine(ExeDir, "labels.xml"));
            Show(labels, "saved and loaded");
            labels.EndBatch();
            Show(labels, "end of batch");
            labels.EndDay();
            Show(labels, "end of day");
            return loaded.allChecks.Count > 0 ? 0 : 1;
        }

        static void Show(LabelCollection labels, string when)
        {
            Console.WriteLine("labels {0}: {1}; prompt needed {2}, errors {3}", when,
                string.Join(", ", labels.LabelList.Select(l => l.Name + "(" + l.DataType + ")='" + l.Data + "'")), labels.AutoPromptNeeded, labels.HasErrors);
        }

        public static int RunEndorse(string[] args)
        {
            Assembly.Load("DepositManager");
            Batch batch = DataManager.Batches.GetAll().First(b => b.BatchID == int.Parse(args[0]));
            Profile profile = batch.BatchProfile;
            profile.Endorsement.Enabled = true;
            profile.Endorsement.Lines.AddRange(new[] { "FOR DEPOSIT ONLY", profile.Account.Name, "ACCT " + profile.Account.AccountNumber });
            profile.BofdEndorsement.Enabled = true;
            profile.BofdEndorsement.Lines.AddRange(new[] { "BOFD " + profile.Account.RoutingNumber, DateTime.Today.ToString("MM/dd/yyyy") });
            profile.ApplyWicStamp = true;
            profile.WicVendorID = "NY:4711,NJ:4712";
            Directory.CreateDirectory(args[1]);
            foreach (CheckInfoModel check in batch.allChecks)
            {
                byte[] raw = check.ImageDataRaw, front = check.ImageData, back = check.BackImageData;
                Console.WriteLine("check {0} ({1}): front {2}, back endorsed {3} bytes", check.SeqNum, check.MICR,
                    front.SequenceEqual(raw) ? "not stamped" : "stamped " + front.Length + " bytes", back.Length);
                check.ImageDataRaw = front;
                check.BackImageDataRaw = back;
                check.SaveImagesAndRelease(args[1]);
            }
            Console.WriteLine(string.Join(" ", Directory.GetFiles(args[1]).Select(Path.GetFileName).OrderBy(n => n)));
            return 0;
        }
    }
}
