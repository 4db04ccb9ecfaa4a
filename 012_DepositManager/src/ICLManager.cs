/*
 * Base for deposit managers that build an image cash letter through an ICLFactory and upload it on
 * a worker thread. Derived classes supply the factory, the FileTransfer and transferICL, and the
 * constructor wires the transfer's progress events to OnUploadProgress. Each Add method takes the
 * item's next sequence number from a registry counter, passes the item to an overridable Ex hook
 * that writes it to the factory, and records it in depositInfo's current bundle; EndBundle closes
 * that bundle in both places. WriteICL then saves the factory output and fills depositInfo. Upload
 * accepts one deposit at a time and keeps it in currentIclUpload until uploadFile finishes and
 * raises success or failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.IO;
using System.Threading;
using System.Timers;
using System.Xml.Serialization;
using ICLBuilder;
using VELLENOCommon;
using DBMDataModels;

namespace DepositManager
{
    public abstract class ICLManager : EDepositManager
    {
        /// <summary>
        /// Assigned by derived constructors, which run after this base constructor.
        /// </summary>
        protected ICLFactory iclFactory;

        private System.Timers.Timer confirmationPoller;
        protected FileTransfer transfer;
        /// <summary>
        /// Non-null while an upload runs; Upload uses it as the busy flag, and transferICL
        /// implementations read the deposit from it.
        /// </summary>
        protected Deposit currentIclUpload = null;

        protected abstract FileTransfer getFileTransfer();
        protected abstract void transferICL();

        public ICLManager()
        {
            // A virtual call from the constructor: the override runs before the derived
            // constructor body, so it cannot rely on fields that body sets, such as iclFactory.
            transfer = getFileTransfer();
            // A manager without a transfer skips the event wiring.
            if (transfer != null)
            {
                transfer.UploadProgressEvent += ftp_UploadProgressEvent;
            }
        }

        protected void ftp_UploadProgressEvent(double progress)
        {
            OnUploadProgress(progress);
        }

        /// <summary>
        /// Default build: one bundle per batch with checks only and no cash letter close; derived
        /// classes replace it to add slips, credits or bundle limits.
        /// </summary>
        protected override void CreateDepositEx(List<Batch> batchList)
        {
            iclFactory.clear();
            decimal totalAmount = 0;
            int itemCount = 0;
            foreach (Batch batch in batchList)
            {
                totalAmount += batch.Totals.CountedCheckTotal;
                itemCount += batch.allChecks.Count;

                foreach (CheckInfoModel check in batch.allChecks)
                {
                    AddCheck(check);
                }
                
                EndBundle();
            }

            WriteICL(batchList, totalAmount, itemCount);
        }

        protected void WriteICL(List<Batch> batchList, decimal totalAmount, int itemCount)
        {
            DateTime created = DateTime.Now;
            // The file name comes from the first batch's profile, so batchList must hold at least
            // one batch.
            String filename = FindAvailableFileName(created, batchList[0].BatchProfile);

            // Creates the save folder if it is missing, so the first deposit written to a new path
            // can open its file.
            Directory.CreateDirectory(depositInfo.SavePath);

            // The using block disposes the stream after the factory writes, so the file is closed
            // before its name is recorded.
            using (var fs = FileManager.OpenWrite(System.IO.Path.Combine(depositInfo.SavePath, filename)))
            {
                iclFactory.writeICLFile(fs);
            }

            // These values reach depositInfo only after the write succeeds; an exception during
            // the write leaves them unchanged.
            this.depositInfo.fileName = filename;
            this.depositInfo.amount = totalAmount;
            this.depositInfo.itemCount = itemCount;
        }

        public override void Upload(Deposit info)
        {
            // Only one upload at a time; uploadFile clears the field when the transfer ends.
            if (currentIclUpload == null)
            {
                currentIclUpload = info;
                // The transfer runs on its own thread, so Upload returns at once and the outcome
                // arrives through OnUploadSuccess or OnUploadFailed.
                Thread uploadThread = new Thread(new ThreadStart(uploadFile)) { Name = "ICLManager UploadThread" };
                uploadThread.Start();
            }
            else
            {
                throw new InvalidOperationException("An ICL transfer is already in progress.");
            }
        }

        public override void RequestCancelUpload()
        {
            // Cancellation is delegated to the transfer object, which decides how the running
            // transferICL stops.
            transfer.cancelUpload();
        }

        private void uploadFile()
        {
            String failureMessage = null;

            try
            {
                transferICL();
            }
            catch (Exception e)
            {   
                // Collects the messages of the exception and of each inner exception; each is
                // stripped of leading and trailing periods and then ends with one, e.g. "Timeout."
                // wrapping "Host down" gives " Timeout. Host down.".
                failureMessage = "";
                Exception theException = e;
                while (theException != null)
                {
                   failureMessage += " " + theException.Message.Trim('.') + ".";
                    Console.WriteLine(theException.Message + "\n" + theException.StackTrace);
                    theException = theException.InnerException;
                }
            }

            Deposit deposit = currentIclUpload;
            // Cleared before the events fire, so a handler may start the next Upload without
            // getting the in-progress exception.
            currentIclUpload = null;

            if (failureMessage == null)
            {
                DateTime uploadTime = DateTime.Now;

                // Status and time are set on the deposit before OnUploadSuccess receives it.
                deposit.uploadStatus = UploadStatus.UploadSucceeded;
                deposit.UploadTime = uploadTime;

                OnUploadSuccess(deposit);
            }
            else
            {
                // On failure only the message is passed on; the deposit's status records the
                // failure.
                deposit.uploadStatus = UploadStatus.UploadFailed;
                OnUploadFailed(failureMessage);
            }
        }

        public override ICLValidation ValidateMicr(string micr)
        {
            ICLValidation result = iclFactory.validateMicr(micr);
            // Returns a new ICLValidation built from the factory result's fields.
            return new ICLValidation(result.validMicr, result.reason);
        }

        protected CheckInfoModel CreateVirtualDepositSlip(int itemCount, decimal totalAmount, DrataTix.Profile cfg, bool drawMicr)
        {
            // Renders a standard deposit slip image for the given count and total from the profile
            // account's data block, with or without a MICR line, and converts it to a
            // CheckInfoModel.
            var vimage = PribeDex.VirtualDocGen.MakeStdDepositSlip(itemCount, totalAmount, cfg.Account.GetDataBlock(), drawMicr);
            return DocConverter.vDocToCheckInfo(vimage);
        }

        public void AddCheck(CheckInfoModel check)
        {
            // Takes the next number from the registry counter, so IDs keep rising across deposits
            // and restarts.
            AddCheck(check, GetNextItemID().ToString());
        }
        public void AddCheck(CheckInfoModel check, String seqNum)
        {
            // imgRefKey is always passed empty from these helpers.
            AddCheckEx(check.MICR, check.ImageData, check.BackImageData, check.Amount, "", seqNum);
            int i;
            // A seqNum that is not an integer is still written to the file, but check.SeqNum keeps
            // its previous value.
            if (int.TryParse(seqNum, out i))
            {
                check.SeqNum = i;
            }
            // Items go to the bundle opened by the last EndBundle.
            this.depositInfo.CurrentBundle.Checks.Add(check);
        }
        
        public virtual void AddCheckEx(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, string imgRefKey, string seqNum)
        {
            iclFactory.addCheck(micrLine, frontImageData, backImageData, amount, imgRefKey, seqNum);
        }

        public void AddDebitAdjustment(CheckInfoModel check)
        {
            AddDebitAdjustment(check, GetNextItemID().ToString());
        }
        public void AddDebitAdjustment(CheckInfoModel check, String seqNum)
        {
            // Math.Abs writes adjustments as positive amounts, e.g. -25.00 becomes 25.00; the
            // record replaces any earlier adjustment of the bundle instead of joining its Checks
            // list.
            AddCheckEx(check.MICR, check.ImageData, check.BackImageData, Math.Abs(check.Amount), "", seqNum);
            int i;
            if (int.TryParse(seqNum, out i))
            {
                check.SeqNum = i;
            }
            this.depositInfo.CurrentBundle.AdjustmentRecord = check;
        }
        
        public void AddDepositSlip(CheckInfoModel CreditRecord)
        {
            AddDepositSlip(CreditRecord, GetNextItemID().ToString());
        }
        public void AddDepositSlip(CheckInfoModel CreditRecord, String seqNum)
        {
            // A slip is written through AddDepositSlipEx and stored as the bundle's single
            // CreditRecord, not in its Checks list.
            AddDepositSlipEx(CreditRecord.MICR, CreditRecord.ImageData, CreditRecord.BackImageData, CreditRecord.Amount, "", seqNum);
            int i;
            if (int.TryParse(seqNum, out i))
            {
                CreditRecord.SeqNum = i;
            }
            this.depositInfo.CurrentBundle.CreditRecord = CreditRecord;
        }
        
        virtual public void AddDepositSlipEx(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, string imgRefKey, string seqNum)
        {
            iclFactory.AddDepositSlip(micrLine, frontImageData, backImageData, amount, imgRefKey, seqNum);
        }

        public void AddCreditRecord(CheckInfoModel CreditRecord)
        {
            AddCreditRecord(CreditRecord, GetNextItemID().ToString());
        }
        public void AddCreditRecord(CheckInfoModel CreditRecord, String seqNum)
        {
            // Unlike a deposit slip, a credit record is appended to the bundle's Checks list.
            AddCreditRecordEx(CreditRecord.MICR, CreditRecord.ImageData, CreditRecord.BackImageData, CreditRecord.Amount, "", seqNum);
            int i;
            if (int.TryParse(seqNum, out i))
            {
                CreditRecord.SeqNum = i;
            }
            this.depositInfo.CurrentBundle.Checks.Add(CreditRecord);
        }
        public void AddCreditAdjustment(CheckInfoModel CreditRecord)
        {
            AddCreditAdjustment(CreditRecord, GetNextItemID().ToString());
        }
        public void AddCreditAdjustment(CheckInfoModel CreditRecord, String seqNum)
        {
            // Same sign rule as debit adjustments, but written through the credit hook.
            AddCreditRecordEx(CreditRecord.MICR, CreditRecord.ImageData, CreditRecord.BackImageData, Math.Abs(CreditRecord.Amount), "", seqNum);
            int i;
            if (int.TryParse(seqNum, out i))
            {
                CreditRecord.SeqNum = i;
            }
            this.depositInfo.CurrentBundle.AdjustmentRecord = CreditRecord;
        }

        virtual public void AddCreditRecordEx(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, string imgRefKey, string seqNum)
        {
            iclFactory.AddCreditItem(micrLine, frontImageData, backImageData, amount, imgRefKey, seqNum);
        }
        
        public void EndBundle()
        {
            try
            {
                // endBundle runs before NewBundle so that the factory and depositInfo move to the
                // next bundle together; if endBundle throws, NewBundle is skipped.
                iclFactory.endBundle();
                depositInfo.NewBundle();
            }
            catch
            {
            }
        }

        public void EndCashLetter()
        {
            // Closes the cash letter in the factory only; depositInfo has no matching step here.
            iclFactory.endCashLetter();
        }

        private int GetNextItemID()
        {
            // The counter lives under HKEY_LOCAL_MACHINE and is shared by all ICLManager instances
            // on the machine; CreateSubKey opens the key and creates it if it is missing.
            using (RegistryKey ICLData = Registry.LocalMachine.CreateSubKey(@"Software\LanviTo\VELLENO\DEposit\Deposits"))
            {
                // A missing value reads as 0, so the first ID issued is 1.
                int seqNum = int.Parse(ICLData.GetValue("ICLItemSeqNum", 0).ToString());
                seqNum++;
                // In an unchecked context, incrementing int.MaxValue wraps to int.MinValue, which
                // this resets to 1.
                if (seqNum < 0)
                {
                    seqNum = 1; //avoid a negative (usually zero'th) value after wrapping.
                }
                ICLData.SetValue("ICLItemSeqNum", seqNum);
                return seqNum; 
            }
        }

        /// <summary>
        /// Builds SSH password credentials for the given host and port; with encryptionKey set,
        /// every cipher except the one of that name is removed so only it can be negotiated, and a
        /// name not in the list leaves none.
        /// </summary>
        public static Renci.SshNet.PasswordConnectionInfo GetConnectionInfo(string address, int port, string username, string password, string encryptionKey = null)
        {
            Renci.SshNet.PasswordConnectionInfo ci = new Renci.SshNet.PasswordConnectionInfo(address, port, username, password);

            if (encryptionKey != null)
            {
                // The entries to remove are collected with ToList first, so the collection is not
                // changed while it is being enumerated.
                List<KeyValuePair<string, Renci.SshNet.CipherInfo>> usedEncryptions = ci.Encryptions
                    .Where(encryption => encryption.Key != encryptionKey)
                    .ToList();

                foreach (var encryption in usedEncryptions)
                {
                    ci.Encryptions.Remove(encryption.Key);
                }
            }

            return ci;
        }

        public virtual CheckInfoModel GenerateAdjustmentRecord(decimal amount, String reason, String AddlData)
        {
            // The base provides no adjustment record; callers get null unless a derived class
            // overrides this.
            return null;
        }
    }
}
