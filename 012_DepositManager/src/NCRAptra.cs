/*
 * Turns scanned deposit batches into folders of front and back TIFF images plus one XML
 * transaction file each, then delivers those folders either by copying them to a configured
 * destination or by streaming them through a remote deposit proxy on a background thread. Building
 * a batch runs createTran first, which makes a new XmlDocument in the shared doc field, then
 * AddCheck for the deposit slip and each check, then saves doc; each step writes into the document
 * the previous one created. Running totals, the item count, the last folder name and every added
 * check go into the inherited depositInfo object, which is cast to Batch. Upload outcome is
 * reported through the base class's progress, failure and success callbacks.
 */
namespace DepositManager
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using DBMDataModels;
    using System.IO;

    using ICLBuilder;
using System.Threading;

    class NCRAptra : EDepositManager
    {

        
        /// <summary>
        /// Replaced by createTran for every batch and filled by AddCheck, so a batch's XML must be
        /// saved before the next batch's createTran call discards it.
        /// </summary>
        private XmlDocument doc;

        #region PUBLIC FUNCTIONS

        public override Type GetProfileType()
        {
            return typeof(NCRAptraConfig);
        }

        /// <summary>
        /// Runs the private check and copies its two fields into a new ICLValidation object for the
        /// caller.
        /// </summary>
        public override ICLValidation ValidateMicr(string micr)
        {
            ICLValidation v = validateMicr(micr);
            return new ICLValidation(v.validMicr, v.reason);
        }

        
        public override void RequestCancelUpload()
        {
        }

        /// <summary>
        /// Validates an ICL micr line.
        /// </summary>
        /// <param name="sMicr">micr string</param>
        /// <returns>ValidationResults object initialized accordingly</returns>
        private ICLValidation validateMicr(string sMicr)
        {
            string reason = "";
            try
            {
                ICLmicr m = new ICLmicr(sMicr);
                CheckDetail c = new CheckDetail();
                c.AuxiliaryOnUS = m.AuxOnUs;
                c.ExternalProcessingCode = m.EPC;
                c.PayorBankRoutingNumber = m.RoutingNumber;
                c.PayorBankRoutingNumberCheckDigit = m.CheckDigit;
                c.OnUs = m.OnUs;
            }
            catch (Exception)
            {

                reason = "Improperly formatted MICR line.";
            }
            // The result is valid only when the catch never set the reason.
            return new ICLValidation(reason == "", reason);
        }

        /// <summary>
        /// Each batch gets its own folder under depositInfo's SavePath, named "TXN" plus a time
        /// stamp, the profile's ATMID, "#" and the batch ID. The stamp uses hh, a 12-hour clock
        /// with no AM/PM marker, so 15:05:09 yields "030509"; the same folder name is the prefix of
        /// every file in it.
        /// </summary>
        protected override void CreateDepositEx(List<Batch> batchList)
        {
            foreach (Batch b in batchList)
            {
                NCRAptraConfig cfg = (NCRAptraConfig)b.BatchProfile;
                StringBuilder dir = new StringBuilder("TXN");
                dir.Append(DateTime.Now.ToString("yyyyMMdd-hhmmss"));
                dir.Append(cfg.ATMID);
                dir.Append("#");
                dir.Append(b.BatchID);
                string name = dir.ToString();
                // The folder is placed under the SavePath of depositInfo, not under the batch
                // being written.
                string savePath = System.IO.Path.Combine((depositInfo as Batch).SavePath, name);
                System.IO.Directory.CreateDirectory(savePath);
                XmlElement xmle = createTran(b);
                // Numbers the items from zero; the same number becomes the ItemId in the XML and
                // the two-digit suffix of the image files.
                int itemNum = 0;
                // A scanned slip always takes item 0. With a slip and two checks the files end in
                // f00/r00 for the slip and 01, 02 for the checks; with no slip the first check
                // gets 00.
                if (b.IsDepositSlipScanned)
                {
                    AddCheck(b.DepositSlip,xmle,true,itemNum);
                    System.IO.BinaryWriter bw = new System.IO.BinaryWriter(System.IO.File.Create(System.IO.Path.Combine(savePath, name + "f" + itemNum.ToString("D2") + ".tif")));
                    bw.Write(b.DepositSlip.ImageData);
                    bw.Close();
                    bw = new System.IO.BinaryWriter(System.IO.File.Create(System.IO.Path.Combine(savePath, name + "r" + itemNum.ToString("D2") + ".tif")));
                    bw.Write(b.DepositSlip.BackImageData);
                    bw.Close();
                    itemNum++;
                }
                foreach (CheckInfoModel check in b.allChecks)
                {
                    AddCheck(check,xmle,false,itemNum);
                    System.IO.BinaryWriter bw = new System.IO.BinaryWriter(System.IO.File.Create(System.IO.Path.Combine(savePath, name + "f" + itemNum.ToString("D2") + ".tif")));
                    bw.Write(check.ImageData);
                    bw.Close();
                    bw = new System.IO.BinaryWriter(System.IO.File.Create(System.IO.Path.Combine(savePath, name + "r" + itemNum.ToString("D2") + ".tif")));
                    bw.Write(check.BackImageData);
                    bw.Close();
                    itemNum++;
                }
                // Saved only after every Item element has been appended, since AddCheck writes
                // into this same document.
                doc.Save(System.IO.Path.Combine(savePath, name + ".xml"));
                // Totals accumulate over all batches: the amount uses the declared total, while
                // the XML DepositAmount uses the counted check total.
                depositInfo.amount += b.Totals.DeclaredTotal;
                // Counts the slip when DepositSlip is not null, whereas NumberOfItems in the XML
                // counts it when IsDepositSlipScanned is true.
                depositInfo.itemCount += b.allChecks.Count + (b.DepositSlip == null ? 0 : 1);
                // Overwritten on each pass, so after the loop it names the last batch's folder.
                depositInfo.fileName = name;

            }


        }
         
        public override string ToString()
        {
            return "NCR Aptra";

        }

        #endregion

        #region PRIVATE HELPER FUNCTIONS
        /// <summary>
        /// Starts a new XmlDocument with a root Tran element and appends the header fields in a
        /// fixed order, filling them from the batch and its NCRAptraConfig profile. Dates use
        /// yyyyMMdd and the time uses HHmmss on a 24-hour clock.
        /// </summary>
        private XmlElement createTran(Batch b)
        {
            NCRAptraConfig cfg = (NCRAptraConfig)b.BatchProfile;
            doc = new XmlDocument();
            XmlElement xmle = doc.CreateElement("Tran");
            doc.AppendChild(xmle);

            XmlElement element = doc.CreateElement("Version");
            element.InnerText = "2";
            xmle.AppendChild(element);

            element = doc.CreateElement("SourceId");
            element.InnerText = cfg.ATMID;
            xmle.AppendChild(element);

            element = doc.CreateElement("TransactionId");
            element.InnerText = b.BatchID.ToString();
            xmle.AppendChild(element);

            element = doc.CreateElement("TranDate");
            element.InnerText = b.StartTime.ToString("yyyyMMdd");
            xmle.AppendChild(element);

            element = doc.CreateElement("TranTime");
            element.InnerText = b.StartTime.ToString("HHmmss");
            xmle.AppendChild(element);

            element = doc.CreateElement("PAN");
            element.InnerText = cfg.PAN;
            xmle.AppendChild(element);

            element = doc.CreateElement("BusinessDate");
            element.InnerText = cfg.BusinessDate.ToString("yyyyMMdd");
            xmle.AppendChild(element);

            element = doc.CreateElement("TransactionSource");
            element.InnerText = cfg.Source;
            xmle.AppendChild(element);

            element = doc.CreateElement("SourceLocation");
            element.InnerText = cfg.Location;
            xmle.AppendChild(element);

            element = doc.CreateElement("NumberOfItems");
            // With three checks and a scanned slip this writes 4.
            int numItems = b.allChecks.Count();
            numItems += (b.IsDepositSlipScanned)? 1 : 0;
            element.InnerText = numItems.ToString();
            xmle.AppendChild(element);

            // Branch and Teller are written only when the profile gives a non-empty value, so
            // either element may be absent.
            if (!string.IsNullOrEmpty(cfg.BranchID))
            {
                element = doc.CreateElement("Branch");
                element.InnerText = cfg.BranchID;
                xmle.AppendChild(element);
            }

            if (!string.IsNullOrEmpty(cfg.TellerID))
            {
                element = doc.CreateElement("Teller");
                element.InnerText = cfg.TellerID;
                xmle.AppendChild(element);
            }

            
            // When a slip exists, the account and routing numbers come from its MICR line;
            // otherwise they come from the profile's configured account.
            if (b.DepositSlip != null)
            {
                MICRLine m = new MICRLine((b.DepositSlip.MICR));
                element = doc.CreateElement("AccountNumber");
                element.InnerText = m.AccountNumber;
                xmle.AppendChild(element);
                element = doc.CreateElement("RoutingNumber");
                element.InnerText = m.RoutingNumber;
                xmle.AppendChild(element);
            }
            else
            {
                element = doc.CreateElement("AccountNumber");
                element.InnerText = cfg.Account.AccountNumber;
                xmle.AppendChild(element);
                element = doc.CreateElement("RoutingNumber");
                element.InnerText = cfg.Account.RoutingNumber;
                xmle.AppendChild(element);
            }


            element = doc.CreateElement("DepositAmount");
            element.InnerText = b.Totals.CountedCheckTotal.ToString("0.00");
            xmle.AppendChild(element);
            
            return xmle;
        }

        /// <summary>
        /// Registers the item with depositInfo first, then appends one Item element under the given
        /// Tran element with its number, a type code that marks a slip differently from a check,
        /// the raw MICR text and the amount to two decimals. ItemId is written unpadded ("1"),
        /// unlike the "01" in the image file names.
        /// </summary>
        private void AddCheck(CheckInfoModel check, XmlElement Tran, bool isDepositSlip, int itemNum)
        {
            (depositInfo as Batch).AddCheck(check);
            XmlElement xmle = doc.CreateElement("Item");
            Tran.AppendChild(xmle);

            XmlElement element = doc.CreateElement("ItemId");
            element.InnerText = itemNum.ToString();
            xmle.AppendChild(element);

            element = doc.CreateElement("ItemType");
            element.InnerText = (isDepositSlip) ? "97" : "03";
            xmle.AppendChild(element);

            element = doc.CreateElement("MICR");
            element.InnerText = check.MICR;
            xmle.AppendChild(element);

            element = doc.CreateElement("ItemAmount");
            element.InnerText = check.Amount.ToString("0.00");
            xmle.AppendChild(element);

        }

        #endregion

        #region Proxy Functions

        /// <summary>
        /// Returns at once; the work runs on a new thread, and every outcome, including exceptions,
        /// comes back only through the upload callbacks.
        /// </summary>
        public override void SendViaProxy(Deposit d, string DepositProxyURL, bool secureBinding)
        {
            new Thread(p=>{ProxyThread(d, DepositProxyURL,secureBinding);}).Start();
        }

        /// <summary>
        /// Serializes the deposit, asks the proxy for a deposit ID, then sends each batch folder's
        /// TIFF files and then its XML files in 4096-byte chunks, closing each file with an MD5
        /// check. Progress reads 0, 5 and 10 during setup, 10 to 95 while sending, and 100 when
        /// done. The first rejected chunk or failed MD5 check stops the whole upload and marks it
        /// failed.
        /// </summary>
        private void ProxyThread(Deposit d, string DepositProxyURL, bool secureBinding)
        {
            Deposit deposit = d;
            try
            {
                this.OnUploadProgress(0);
                DepositProxyService.DepositProxyClient proxy = getProxy(DepositProxyURL, secureBinding);
                this.OnUploadProgress(5);
                string serializedDeposit = VELLENOCommon.ObjectSerializer.SerializeDataContractToString(d, null);
                string depositId = proxy.StartDeposit(serializedDeposit);
                // A null or empty ID from StartDeposit means the proxy refused the deposit, and
                // nothing is sent.
                if (!string.IsNullOrEmpty(depositId))
                {
                    this.OnUploadProgress(10);
                    // Each subfolder of the deposit folder is one batch folder as written by
                    // CreateDepositEx.
                    string[] batchFiles = Directory.GetDirectories(getDepositPath(deposit));

                    // transmit one batch at a time
                    foreach (string p in batchFiles)
                    {
                        // Reset for each batch folder, so the progress bar runs from 10 to 95
                        // again for every batch.
                        int total = 0;
                        int curr = 0;

                        // Calculate total file size of the batch for loading bar progress
                        string[] imageFiles = Directory.GetFiles(p, "*.tif");
                        foreach (string f in imageFiles)
                        {
                            // File sizes are cast to int and summed to form the denominator for
                            // progress.
                            total += (int)(new FileInfo(f)).Length;
                        }
                        string[] xmlFiles = Directory.GetFiles(p, "*.xml");
                        foreach (string f in xmlFiles)
                        {
                            total += (int)(new FileInfo(f)).Length;
                        }

                        foreach (string f in imageFiles)
                        {
                            BinaryReader reader = new BinaryReader(System.IO.File.OpenRead(f));
                            // ReadBytes returns an empty array at the end of the file, which ends
                            // the loop; a file of 0 bytes sends no chunks but is still finished
                            // with FileComplete.
                            byte[] buffer = reader.ReadBytes(4096);
                            while (buffer.Length > 0)
                            {
                                // The remote name is the local path with the deposit folder
                                // removed, keeping the batch folder in it. The proxy's return
                                // value is added as bytes sent, and 0 is treated as failure.
                                int result = proxy.AppendFileData(depositId, f.Replace(getDepositPath(deposit), ""), buffer);
                                if (result != 0)
                                {
                                    curr += result;
                                    // Example: total 40960 bytes and 20480 sent gives 10 + 0.5 ×
                                    // 85 = 52.5.
                                    this.OnUploadProgress(10.0 + ((double)curr / (double)total) * 85.0);
                                    buffer = reader.ReadBytes(4096);
                                }
                                else
                                {
                                    this.OnUploadFailed("File Transfer failure!");
                                    d.uploadStatus = UploadStatus.UploadFailed;
                                    return;
                                }
                            }
                            reader.Close();

                            // The proxy compares the local file's MD5 hash; a false reply aborts
                            // the upload.
                            if (!proxy.FileComplete(depositId, f.Replace(getDepositPath(deposit), ""), getMD5(f)))
                            {
                                this.OnUploadFailed("File Transfer failure!");
                                d.uploadStatus = UploadStatus.UploadFailed;
                                return;
                            }
                        }


                        // XML files go after all images in the same batch and use the same chunk,
                        // progress and MD5 steps.
                        foreach (string f in xmlFiles)
                        {
                            BinaryReader reader = new BinaryReader(System.IO.File.OpenRead(f));
                            byte[] buffer = reader.ReadBytes(4096);
                            while (buffer.Length > 0)
                            {
                                int result = proxy.AppendFileData(depositId, f.Replace(getDepositPath(deposit), ""), buffer);
                                if (result != 0)
                                {
                                    curr += result;
                                    this.OnUploadProgress(10.0 + ((double)curr / (double)total) * 85.0);
                                    buffer = reader.ReadBytes(4096);
                                }
                                else
                                {
                                    this.OnUploadFailed("File Transfer failure!");
                                    d.uploadStatus = UploadStatus.UploadFailed;
                                    return;
                                }
                            }
                            reader.Close();

                            if (!proxy.FileComplete(depositId, f.Replace(getDepositPath(deposit), ""), getMD5(f)))
                            {
                                this.OnUploadFailed("File Transfer failure!");
                                d.uploadStatus = UploadStatus.UploadFailed;
                                return;
                            }
                        }
                    }

                    this.OnUploadProgress(100.0);
                    DateTime now = DateTime.Now;
                    d.uploadStatus = UploadStatus.UploadSucceeded;
                    d.UploadTime = now;
                    this.OnUploadSuccess(d);
                }
                else
                {
                    this.OnUploadFailed("File upload failure!");
                    d.uploadStatus = UploadStatus.UploadFailed;
                }
            }
            catch (Exception up)
            {
                d.uploadStatus = UploadStatus.UploadFailed;
                OnUploadFailed(up.Message);
            }
        }

        #endregion

        /// <summary>
        /// Move files to the destination folder setup in the configuration
        /// </summary>
        /// <param name="info"></param>
        public override void Upload(Deposit info)
        {
            NCRAptraConfig cfg = (NCRAptraConfig)info.Profiles[0];
            string depositPath = this.getDepositPath(info);
            string[] batchFolders = Directory.GetDirectories(depositPath);
            foreach (string batchFolder in batchFolders)
            {
                string[] imageFiles = Directory.GetFiles(batchFolder, "*.tif");
                foreach (string imgFile in imageFiles)
                {
                    File.Copy(imgFile,Path.Combine(cfg.DestinationPath,Path.GetFileName(imgFile)));
                }
                string[] xmlFiles = Directory.GetFiles(batchFolder, "*.xml");
                foreach (string xmlFile in xmlFiles)
                {
                    File.Copy(xmlFile, Path.Combine(cfg.DestinationPath, Path.GetFileName(xmlFile)));
                }
            }
            // Marked succeeded only after every copy has finished without throwing.
            info.uploadStatus = UploadStatus.UploadSucceeded;
            info.UploadTime = DateTime.Now;
            OnUploadSuccess(info);



        }
    }
}
