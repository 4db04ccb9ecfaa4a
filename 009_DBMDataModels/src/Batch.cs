using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using DBMDataModels.DataAccess;
using DrataTix;
using VELLENOCommon;

namespace DBMDataModels
{
    /// <summary>
    /// One batch of scanned items: its profile, deposit slip, bundles of checks and totals. It is kept
    /// as batch.xml beside its images in the folder Batch_&lt;BatchID&gt; under GetBatchBasePath().
    /// </summary>
    [DataContract]
    public class Batch
    {
        private Bundles bundles;
        private TotalsModel totals;
        private int bundleIndex;

        public Batch()
        {
            StartTime = DateTime.Now;
        }

        [DataMember]
        public int BatchID { get; set; }

        [DataMember]
        public Profile BatchProfile { get; set; }

        [DataMember]
        public DateTime StartTime { get; set; }

        [DataMember]
        public string depositAccountNumber { get; set; }

        [DataMember]
        public CheckInfoModel DepositSlip { get; set; }

        [DataMember]
        public CheckInfoModel AdjustmentRecord { get; set; }

        [DataMember]
        public CheckInfoModel CashInTicket { get; set; }

        [DataMember]
        public TotalsModel Totals
        {
            get { return totals ?? (totals = new TotalsModel()); }
            set { totals = value; }
        }

        [DataMember]
        private Bundles BundleList
        {
            get
            {
                if (bundles == null)
                    bundles = new Bundles { new Bundle() };
                return bundles;
            }
            set { bundles = value; }
        }

        public IEnumerable<Bundle> AllBundles
        {
            get { return BundleList; }
        }

        /// <summary>
        /// The checks of every bundle in bundle order, numbered from 1 across the batch.
        /// </summary>
        public CheckCollection allChecks
        {
            get
            {
                CheckCollection checks = new CheckCollection();
                foreach (CheckInfoModel check in BundleList.SelectMany(bundle => bundle.Checks))
                    checks.Add(check);
                return checks;
            }
        }

        public bool IsDepositSlipScanned
        {
            get { return DepositSlip != null; }
        }

        /// <summary>
        /// A batch holding several deposits carries each deposit slip as its bundle's credit record.
        /// </summary>
        public bool IsMultiDeposit
        {
            get { return BundleList.Any(bundle => bundle.CreditRecord != null); }
        }

        public Bundle CurrentBundle
        {
            get { return BundleList.Last(); }
        }

        public void NewBundle()
        {
            BundleList.Add(new Bundle());
        }

        /// <summary>
        /// Adds a scanned check to the current bundle.
        /// </summary>
        public void AddCheck(CheckInfoModel check)
        {
            check.ContainingBatch = this;
            check.ContainingBundle = CurrentBundle;
            CurrentBundle.Checks.Add(check);
        }

        public Bundle firstBundle()
        {
            bundleIndex = 0;
            return BundleList.FirstOrDefault();
        }

        public Bundle nextBundle()
        {
            bundleIndex++;
            return bundleIndex < BundleList.Count ? BundleList[bundleIndex] : null;
        }

        protected virtual string FolderPrefix
        {
            get { return "Batch_"; }
        }

        protected virtual string DataFileName
        {
            get { return "batch.xml"; }
        }

        protected virtual string ReportExtension
        {
            get { return ".batch"; }
        }

        protected virtual string BasePath
        {
            get { return GetBatchBasePath(); }
        }

        public string SavePath
        {
            get { return Path.Combine(BasePath, FolderPrefix + BatchID); }
        }

        public static string GetBatchBasePath()
        {
            return GetDataPath("Batches");
        }

        protected static string GetDataPath(string folder)
        {
            try
            {
                return Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), folder);
            }
            catch
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Torlalor Cynono", folder);
            }
        }

        private IEnumerable<CheckInfoModel> Items
        {
            get
            {
                IEnumerable<CheckInfoModel> records = new[] { DepositSlip, AdjustmentRecord, CashInTicket }
                    .Concat(BundleList.SelectMany(bundle => new[] { bundle.CreditRecord, bundle.AdjustmentRecord, bundle.CashInTicket }));
                return records.Concat(BundleList.SelectMany(bundle => bundle.Checks)).Where(item => item != null).Distinct();
            }
        }

        /// <summary>
        /// Writes the item images and the data file into SavePath; a report also goes to the Reports
        /// folder as &lt;BatchID&gt;.batch (.deposit for a deposit).
        /// </summary>
        public void Save(bool report)
        {
            Directory.CreateDirectory(SavePath);
            foreach (CheckInfoModel item in Items)
            {
                item.ImageDataRaw = item.ImageDataRaw;
                item.BackImageDataRaw = item.BackImageDataRaw;
                item.SaveImagesAndRelease(SavePath);
            }
            ObjectSerializer.SerializeDataContract(Path.Combine(SavePath, DataFileName), this);
            if (report)
            {
                Directory.CreateDirectory(ReportPathRetriever._reportBasePath);
                ObjectSerializer.SerializeDataContract(Path.Combine(ReportPathRetriever._reportBasePath, BatchID + ReportExtension), this);
            }
        }

        public static Batch Load(string path)
        {
            return Attach(ObjectSerializer.DeserializeDataContract<Batch>(path), path);
        }

        /// <summary>
        /// Points every loaded item at its batch, bundle and image folder (the folder of the data file,
        /// or the batch's own folder for a report) and turns its stamps and endorsements back on, as for a
        /// new item: the serializer runs no field initializers.
        /// </summary>
        protected static T Attach<T>(T batch, string path) where T : Batch
        {
            string imagePath = Path.GetFileName(path) == batch.DataFileName ? Path.GetDirectoryName(path) : batch.SavePath;
            foreach (Bundle bundle in batch.BundleList)
            {
                foreach (CheckInfoModel item in new[] { bundle.CreditRecord, bundle.AdjustmentRecord, bundle.CashInTicket }.Concat(bundle.Checks).Where(item => item != null))
                {
                    item.ContainingBatch = batch;
                    item.ContainingBundle = bundle;
                    item.BatchPath = imagePath;
                    item.bAddStamps = item.bAddEndorsements = true;
                }
            }
            foreach (CheckInfoModel item in new[] { batch.DepositSlip, batch.AdjustmentRecord, batch.CashInTicket }.Where(item => item != null))
            {
                item.ContainingBatch = batch;
                item.ContainingBundle = batch.BundleList.First();
                item.BatchPath = imagePath;
                item.bAddStamps = item.bAddEndorsements = true;
            }
            return batch;
        }

        /// <summary>
        /// Deletes the folders of batches whose items have gone into a deposit.
        /// </summary>
        public static void deleteBatches(List<Batch> batches)
        {
            foreach (Batch batch in batches)
            {
                if (Directory.Exists(batch.SavePath))
                    Directory.Delete(batch.SavePath, true);
            }
        }
    }
}
