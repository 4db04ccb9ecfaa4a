using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using DrataTix;
using VELLENOCommon;

namespace DBMDataModels
{
    /// <summary>
    /// The batches packed into one deposit file: their profiles and IDs, the file written, its amount,
    /// item count and upload state. Kept as deposit.xml in the folder Deposit_&lt;id&gt; under
    /// GetdepositBasePath(), beside the deposit file.
    /// </summary>
    [DataContract]
    public class Deposit : Batch, IDatedFile
    {
        private List<Profile> profiles;
        private List<int> batchIDs;

        public Deposit(int id)
        {
            BatchID = id;
            TimeStamp = DateTime.Now;
        }

        [DataMember]
        public List<Profile> Profiles
        {
            get { return profiles ?? (profiles = new List<Profile>()); }
            set { profiles = value; }
        }

        [DataMember]
        public List<int> batches
        {
            get { return batchIDs ?? (batchIDs = new List<int>()); }
            set { batchIDs = value; }
        }

        [DataMember]
        public DateTime TimeStamp { get; set; }

        public string FilePath { get; set; }

        [DataMember]
        public string FileName { get; set; }

        public string fileName
        {
            get { return FileName; }
            set { FileName = value; }
        }

        [DataMember]
        public decimal amount { get; set; }

        [DataMember]
        public int itemCount { get; set; }

        [DataMember]
        public UploadStatus uploadStatus { get; set; }

        [DataMember]
        public DateTime UploadTime { get; set; }

        protected override string FolderPrefix
        {
            get { return "Deposit_"; }
        }

        protected override string DataFileName
        {
            get { return "deposit.xml"; }
        }

        protected override string ReportExtension
        {
            get { return ".deposit"; }
        }

        protected override string BasePath
        {
            get { return GetdepositBasePath(); }
        }

        public static string GetdepositBasePath()
        {
            return GetDataPath("Deposits");
        }

        public new static Deposit Load(string path)
        {
            Deposit deposit = Attach(ObjectSerializer.DeserializeDataContract<Deposit>(path), path);
            deposit.FilePath = path;
            return deposit;
        }
    }
}
