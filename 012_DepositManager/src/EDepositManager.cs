using System;
using System.Collections.Generic;
using System.Linq;
using DBMDataModels;
using System.IO;
using DrataTix;
using System.Reflection;
using DepositManager.DepositProxyService;
using System.ServiceModel;
using System.ServiceModel.Channels;
using VELLENOCommon;
using Microsoft.Win32;
using System.Security.Cryptography;

namespace DepositManager
{
    public abstract class EDepositManager
    {
        public delegate void ProgressHandler(double progress);
        public delegate void UploadFailedHandler(string reason);
        public delegate void UploadHandler();

        public event ProgressHandler UploadProgressEvent;
        public event UploadFailedHandler UploadFailedEvent;
        public event UploadHandler UploadSuccessEvent;
        protected Deposit depositInfo = null;

        //CreateDepositEx builds the deposit for the given batches and depositInfo
        protected abstract void CreateDepositEx(List<Batch> batchList);

        //Uploads the deposit file. This must be implemented by any inheriting EDepositManager classes.
        public abstract void Upload(Deposit info);
        //Most EDepositManagers are done through the grid. So you may or may not care about validating the micr. So we just need to return a good validation.
        public abstract ICLBuilder.ICLValidation ValidateMicr(string micr);

        public abstract void RequestCancelUpload();
        public abstract Type GetProfileType();

        protected static string appPath
        {
            get
            {
                try
                {
                    return System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                }
                catch
                {
                    return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Torlalor Cynono");
                }
            }
        }
        protected static string iclConfigPath { get { return System.IO.Path.Combine(appPath, "ICLConfig"); } }

        //Creates as many deposits needed that depositManagers can handle.
        public static List<Deposit> CreateDeposit(List<Batch> batchList)
        {
            List<Deposit> retval = new List<Deposit>();
            batchList.Sort(new BatchInfoComp());
            foreach (EDepositManager dm in EDepositManagerFactory.GetDepositManagers())
            {
                List<Batch> dmBatches = batchList.Where<Batch>(batch => batch.BatchProfile.GetType() == dm.GetProfileType()).ToList<Batch>();
                if (dmBatches.Count > 0)
                {
                    retval.AddRange(dm.DivideAndCreate(dmBatches));
                }
            }
            return retval;
        }

        public virtual CheckInfoModel GenerateBankAdjustmentDocument(Batch b, string reason, string addlInfo) { return null; }
        public virtual CheckInfoModel GenerateBankSuspenseDocument(Batch b, CheckInfoModel check) { return null; }
        public virtual CheckInfoModel GenerateCashInTicket(Batch b) { return null; }

        //Checks capabilities of each batch and department, grouping batches by their capabilities
        //then building as many deposits as it needs. Returns a list of every deposit make by its grouping
        //functionality.
        private List<Deposit> DivideAndCreate(List<Batch> bankFilteredBatches)
        {
            List<Deposit> retval = new List<Deposit>();
            while (bankFilteredBatches.Count > 0)
            {
                List<Batch> profileBatches = new List<Batch>();
                //grab the first batch available and go down the line until
                //all batches are grouped together.
                Profile p = bankFilteredBatches[0].BatchProfile;

                depositInfo = new Deposit(GetNextDepositID());
                depositInfo.BatchProfile = p;

                //Go down the line, and test each batch in turn to see if they are
                //compatible with the first. Add these compatible batches to the list of batches
                //that will be packaged into this deposit.
                foreach (Batch b in bankFilteredBatches.ToArray())
                {
                    if (p.CanBeCombinedWith(b.BatchProfile))
                    {
                        depositInfo.Profiles.Add(b.BatchProfile);
                        depositInfo.batches.Add(b.BatchID);

                        profileBatches.Add(b);
                        bankFilteredBatches.Remove(b);
                    }
                }

                //Since we have multiple deposits being created from a larger collection, we will have batches with different
                //timestamps, which can throw off an upload to receivers that only accept recent timestamps.
                //This line updates the timestamp to now then proceeds to creating a deposit file.
                depositInfo.TimeStamp = DateTime.Now;

                //Once we have created a deposit profile, e.g. a group of batches to create a deposit for create the
                //folder the file will be saved to.
                if (!Directory.Exists(getDepositPath(depositInfo)))
                {
                    Directory.CreateDirectory(getDepositPath(depositInfo));
                }

                //Have the implementing class of the IDM create the actual deposit using its session, or protocol.
                this.CreateDepositEx(profileBatches);

                //Building profiles consumes batch data that we need later so save after building the profiles
                depositInfo.Save(false);

                //Delete batches that were consumed as the deposit was packaged.
                Batch.deleteBatches(profileBatches);
                
                retval.Add(depositInfo);
                depositInfo = null;

            }

            return retval;
        }

        private int GetNextDepositID()
        {
            RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\TorlalorCynono\VELLENO\DEposit\Deposits");
            int val = int.Parse(key.GetValue("DepositID", 0).ToString());
            val++;
            if (val < 0)
            {
                val = 1;
            }
            key.SetValue("DepositID", val);
            return val;
        }

        protected virtual string GetFileExtension() { return ".x9"; }

        protected virtual String BuildFileName(DateTime date, Profile cfg)
        {
            return date.ToString("yyyyMMddHHmmss") + GetFileExtension();
        }

        //Providing this extra layer of naming ensures old and new involved code remains compatible.
        protected String FindAvailableFileName(DateTime date, Profile cfg)
        {
            string fileName = BuildFileName(date, cfg);

            return fileName;
        }

        #region Events Declaration
        protected void OnUploadProgress(double progress)
        {
            if (UploadProgressEvent != null)
            {
                UploadProgressEvent(progress);
            }
        }
        protected void OnUploadFailed(string reason)
        {
            if (UploadFailedEvent != null)
            {
                UploadFailedEvent(reason);
            }
        }
        protected void OnUploadSuccess(Deposit d)
        {
            d.Save(false);
            if (UploadSuccessEvent != null)
            {
                UploadSuccessEvent();
            }
        }
        #endregion

        //Moved getDepositPath to DBMDataModels.Batch as there was no reason
        //to maintain both versions of getDepositPath(somewhat duplicated code)
        //when a method for this task already existed in another namespace/child
        //class.
        public string getDepositPath(Deposit d)
        {
            return d.SavePath;
        }
        /// <summary>
        /// Allows the deposit being built to be cancelled by the user. If the inheriting DepositManager class
        /// returns false then the DepositManager must abort after each batch is added. If true, then the user may
        /// cancel, and the DepositManager will be responsible for cancelling the upload.
        /// </summary>
        public virtual bool AllowUploadCancel { get { return true; } }

        public string GetDepositPath(Deposit d)
        {
            return d.SavePath;
        }

        public string getFullDepositFilePath(Deposit d)
        {
            return Path.Combine(GetDepositPath(d), d.FileName);
        }

        public virtual void SendViaProxy(Deposit d, String DepositProxyURL, Boolean secureBinding)
        {
            new System.Threading.Thread((p) =>
            {
                this.ProxyThread(d, DepositProxyURL, secureBinding);
            }).Start();
        }

        protected DepositProxyClient getProxy(String DepositProxyURL, Boolean secureBinding)
        {
            Binding bind = new BasicHttpBinding();

            if (secureBinding)
            {
                bind = new WSHttpBinding(SecurityMode.Transport);
            }

            EndpointAddress add = new EndpointAddress(DepositProxyURL);
            return new DepositProxyClient(bind, add);
        }

        void ProxyThread(Deposit d, String DepositProxyURL, Boolean secureBinding)
        {
            try
            {
                this.OnUploadProgress(0.0);

                DepositProxyClient client = this.getProxy(DepositProxyURL, secureBinding);

                this.OnUploadProgress(5.0);

                String OSerial = ObjectSerializer.SerializeDataContractToString(d, null);

                String TransID = client.StartDeposit(OSerial);

                if (!String.IsNullOrEmpty(TransID))
                {
                    this.OnUploadProgress(10.0);

                    BinaryReader Data = new BinaryReader(FileManager.OpenRead(this.getFullDepositFilePath(d)));
                    Byte[] Chunk = Data.ReadBytes(4096);

                    while (Chunk.Length > 0)
                    {
                        client.AppendDepositData(TransID, Chunk);
                        this.OnUploadProgress(10.0 + (0.85 * ((Data.BaseStream.Position * 100) / Data.BaseStream.Length)));
                        Chunk = Data.ReadBytes(4096);
                    }

                    Data.Close();
                    this.OnUploadProgress(95.0);
                }

                if (client.DepositComplete(TransID, this.getMD5(this.getFullDepositFilePath(d))))
                {
                    this.OnUploadProgress(100.0);

                    DateTime UploadTime = DateTime.Now;
                    d.uploadStatus = UploadStatus.UploadSucceeded;
                    d.UploadTime = UploadTime;

                    this.OnUploadSuccess(d);
                }
                else
                {
                    this.OnUploadFailed("Checksum failure!");
                    d.uploadStatus = UploadStatus.UploadFailed;
                }
            }
            catch (Exception Ex)
            {
                d.uploadStatus = UploadStatus.UploadFailed;
                this.OnUploadFailed(Ex.Message);
            }
        }

        protected String getMD5(String FileName)
        {
            MD5 md5 = MD5.Create();
            Stream Data = FileManager.OpenRead(FileName);
            String Retn = BitConverter.ToString(md5.ComputeHash(Data));
            Data.Close();
            return Retn;
        }
    }
}
