/*
 * Builds each deposit batch into a folder holding check images and one XML transaction file,
 * checks MICR lines, and sends the folders either by copying files to a configured path or by
 * streaming them to a deposit proxy service. CreateDepositEx drives the build: per batch it calls
 * CreateTran, which starts a fresh XmlDocument in the shared doc field, then AddCheck for each
 * check, then saves doc into the batch folder. CreateTran must run before that batch's AddCheck
 * calls, and the save must happen before the next batch replaces doc. Upload and ProxyThread read
 * back whatever subfolders exist under the deposit path.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using ICLBuilder;
using DBMDataModels;
using System.Windows;
using System.Linq;
using System.Threading;

namespace DepositManager
{
    class CheckAltEras : EDepositManager
    {
        /// <summary>
        /// Document for the batch currently being built; CreateTran replaces it, and AddCheck and
        /// CreateDepositEx write into and save whichever instance is current.
        /// </summary>
        XmlDocument doc;
                
        /// <summary>
        /// Batches handled here carry this profile type; CreateDepositEx, CreateTran and AddCheck
        /// cast BatchProfile to it without checking.
        /// </summary>
        public override Type GetProfileType()
        {
            return typeof(CheckAltErasConfig);
        }

        /// <summary>
        /// Returns a new ICLValidation holding the same flag and reason as the private check below.
        /// </summary>
        public override ICLValidation ValidateMicr(string micr)
        {
            ICLValidation valid = validateMicr(micr);
            return new ICLValidation(valid.validMicr, valid.reason);
        }

        #region CashManagement

        #region Validation
        /// <summary>
        /// Requesting a cancel has no effect here; neither upload path below looks for one.
        /// </summary>
        public override void RequestCancelUpload()
        {
        }
        /// <summary>
        /// A MICR line counts as valid exactly when parsing it with ICLmicr and reading its aux
        /// on-us, EPC, routing number, check digit and on-us values throws nothing; any exception
        /// sets the format message, and the flag returned is true only when reason is still empty.
        /// </summary>
        ICLValidation validateMicr(string sMicr)
        {
            string reason = "";

            try
            {
                ICLmicr micr = new ICLmicr(sMicr);
                CheckDetail cDetail = new CheckDetail();	// this class is used to set all the unique Bank data
                cDetail.AuxiliaryOnUS = micr.AuxOnUs;
                cDetail.ExternalProcessingCode = micr.EPC;
                cDetail.PayorBankRoutingNumber = micr.RoutingNumber;
                cDetail.PayorBankRoutingNumberCheckDigit = micr.CheckDigit;
                cDetail.OnUs = micr.OnUs;
            }
            catch (Exception)
            {
                reason = "Improperly formatted MICR line.";
            }


            return new ICLValidation(reason == "", reason);
        }
        #endregion		//	Validation

     #region Deposit		//	CreateDeposit is common

        protected override void CreateDepositEx(List<Batch> batchList)
        {
            StringBuilder folderName;
            string transFolderName, transFolder;
            XmlElement Tran, xmlChild;
            int itemNum;

                foreach (Batch batch in batchList)
                {
                    CheckAltErasConfig cfg = (CheckAltErasConfig)batch.BatchProfile;

               //creating folder
                    folderName = new StringBuilder(batch.BatchID.ToString());
                    // For batch 42 the name becomes "42-trans." followed by the 14-digit
                    // start-time stamp, and the same text later names the XML file saved inside.
                    folderName.Append("-trans.");
                    folderName.Append(batch.StartTime.ToString("yyyyMMddhhmmss"));
                    transFolderName = folderName.ToString();
                    // Every batch folder sits side by side under the deposit's SavePath; Upload
                    // and ProxyThread later enumerate exactly these subfolders.
                    transFolder = Path.Combine(((Batch)depositInfo).SavePath, transFolderName);
                    Directory.CreateDirectory(transFolder);
                //done folder

                    //An empty check container 
                    //Make a Transaction wrapper
                    Tran = CreateTran(batch);
                    
                    //lets create child image_processing (child of tran)
                    xmlChild = doc.CreateElement("image_processing");
                    // The image_processing element hangs directly under the transaction_processing
                    // root returned by CreateTran, and every check_image for the batch is appended
                    // to it.
                    xmlChild.InnerText = batch.StartTime.ToString("yyyyMMddhhmmss");   //for now use this as the id.
                    Tran.AppendChild(xmlChild);

                    // Numbering restarts at 1 for each batch and feeds both the check_image id and
                    // the image file names.
                    itemNum = 1;
                    foreach (CheckInfoModel check in batch.allChecks)
                    {
                        AddCheck(check, xmlChild, false, itemNum, batch, transFolder);
                        itemNum++;
                    }

                    //the xml doc
                    doc.Save(Path.Combine(transFolder, transFolderName + ".xml"));

                    //Set the batch properties to control the misc output.
                    depositInfo.amount += batch.Totals.DeclaredTotal;
                    // A deposit slip, when present, adds one to the item count even though
                    // AddCheck is not called for it; the amount uses the declared total rather
                    // than a counted one.
                    depositInfo.itemCount += batch.allChecks.Count + (batch.DepositSlip == null ? 0 : 1);
                    // Overwritten on each pass, so after the loop it holds the last batch's folder
                    // name.
                    depositInfo.fileName = transFolderName;
                
                }//end foreach batch
       //at this point our data folders should be complete with the images placed at the end.
        }


        public override string ToString()
        {
            return "CheckAlt";
        }

        /// <summary>
        /// Builds a new document whose transaction_processing root holds one transaction_data
        /// element with an id attribute, trans_time, pan, account_number, account_type and
        /// business_date, and returns the root so image_processing can be attached beside
        /// transaction_data.
        /// </summary>
        private XmlElement CreateTran(Batch b)
        {
           CheckAltErasConfig cfg = (CheckAltErasConfig)b.BatchProfile;

            //OK lets create the transaction data ourselves, wasteful yes, but hey.
            doc = new XmlDocument();
            
            //create the root of the document
            var root = doc.CreateElement("transaction_processing");
            doc.AppendChild(root);

            //Wrapper unique ID
            var data = doc.CreateElement("transaction_data");
        
        
            //unique trans ID
            var attribute = doc.CreateAttribute("id");
            // The id uses the hh 12-hour field while trans_time below uses HH, so a start at
            // 14:05:09 gives hour digits 02 here and 14 in trans_time.
            attribute.InnerText = b.StartTime.ToString("yyyyMMddhhmmss");
            data.Attributes.Append(attribute);

            var child = doc.CreateElement("trans_time");
            child.InnerText = b.StartTime.ToString("yyyyMMddHHmmss");
            data.AppendChild(child);

            child = doc.CreateElement("pan");
            child.InnerText = cfg.PAN;
            data.AppendChild(child);

            
            //AccountNumber
            MICRLine micr;
            // The account number comes from the deposit slip's MICR when a slip exists, otherwise
            // from the profile's configured account; trailing '<' characters are stripped either
            // way.
            if (b.DepositSlip != null)
            {
                micr = new ICLBuilder.MICRLine(b.DepositSlip.MICR);
                child = doc.CreateElement("account_number");
                child.InnerText = micr.AccountNumber.TrimEnd('<');
                data.AppendChild(child);
            }
            else
            {
                child = doc.CreateElement("account_number");
                child.InnerText = cfg.Account.AccountNumber.TrimEnd('<');
                data.AppendChild(child);
            }
            child = doc.CreateElement("account_type");
            child.InnerText = "DDA";
            data.AppendChild(child);

            //In case we need a specific business date
            child = doc.CreateElement("business_date");
            // In .NET custom formats '/' stands for the current culture's date separator, so the
            // day-month-year text uses whatever separator that culture defines.
            child.InnerText = cfg.BusinessDate.ToString("dd/MM/yyyy");
            data.AppendChild(child);

            root.AppendChild(data);
            return root;
        }


        /// <summary>
        /// Registers the check with the deposit, appends one check_image element under the given
        /// parent, which is the batch's image_processing element, and writes the check's front and
        /// back image bytes as TIFF files into folder.
        /// </summary>
        private void AddCheck(CheckInfoModel check, XmlElement Tran, bool isDepositSlip, int itemNum, Batch b, string folder)
        {
            CheckAltErasConfig cfg = (CheckAltErasConfig)b.BatchProfile;
            ((Batch)depositInfo).AddCheck(check);

            XmlElement CheckEntry, newChild;
            XmlAttribute attribute;
            StringBuilder fileNameBuilder;
            CheckEntry = doc.CreateElement("check_image");

            attribute = doc.CreateAttribute("id");
            // The id is the batch stamp, a dot, and the item number padded to at least two digits:
            // item 3 gives ".03", item 123 stays "123".
            attribute.InnerText = b.StartTime.ToString("yyyyMMddhhmmss.") + itemNum.ToString("D2");
            CheckEntry.Attributes.Append(attribute);

            newChild = doc.CreateElement("check_trans_number");
            newChild.InnerText = b.BatchID.ToString();
            CheckEntry.AppendChild(newChild);

            newChild = doc.CreateElement("MICR");
            // MICR symbols are rewritten: each '<' becomes '*' and each ':' becomes 'T'.
            newChild.InnerText = check.MICR.Replace("<", "*").Replace(":", "T");
            CheckEntry.AppendChild(newChild);

            newChild = doc.CreateElement("car_amount");
            // Amount in cents, truncated by the int cast: 12.345 becomes 1234; car_amount and
            // check_amount carry the same value.
            newChild.InnerText = ((int)(check.Amount * 100)).ToString();
            CheckEntry.AppendChild(newChild);

            newChild = doc.CreateElement("check_amount");
            newChild.InnerText = ((int)(check.Amount * 100)).ToString();
            CheckEntry.AppendChild(newChild);


            XmlElement ImageFront = doc.CreateElement("image");

            attribute = doc.CreateAttribute("side");
            attribute.InnerText = "front";
            ImageFront.Attributes.Append(attribute);


            newChild = doc.CreateElement("image_quality_analysis");
            newChild.InnerText = "0";
            ImageFront.AppendChild(newChild);


            // Front file name pattern is Ckimg, batch id, stamp, "f", item number and ".tif"
            // joined by dots, e.g. Ckimg.42.<stamp>.f.3.tif; the back image uses "b" in the same
            // place.
            fileNameBuilder = new StringBuilder("Ckimg");
            fileNameBuilder.Append(".");
            fileNameBuilder.Append(b.BatchID.ToString());
            fileNameBuilder.Append(".");
            fileNameBuilder.Append(b.StartTime.ToString("yyyyMMddhhmmss"));
            fileNameBuilder.Append(".f.");
            fileNameBuilder.Append(itemNum.ToString());
            fileNameBuilder.Append(".tif");

            //image_file, front
            newChild = doc.CreateElement("image_file");
            newChild.InnerText = fileNameBuilder.ToString();
            ImageFront.AppendChild(newChild);
            // File.Create replaces an existing file of the same name, so rebuilding a batch
            // overwrites its images.
            BinaryWriter Writer = new BinaryWriter(File.Create(Path.Combine(folder, fileNameBuilder.ToString())));
            Writer.Write(check.ImageData);
            Writer.Close();


            //Close Tag for image_front
            CheckEntry.AppendChild(ImageFront);

            //wrapper tag, image_back
            XmlElement ImageBack = doc.CreateElement("image");
            attribute = doc.CreateAttribute("side");
            attribute.InnerText = "back";
            ImageBack.Attributes.Append(attribute);

            newChild = doc.CreateElement("image_quality_analysis");
            newChild.InnerText = "0";
            ImageBack.AppendChild(newChild);


            fileNameBuilder = new StringBuilder("Ckimg");

            fileNameBuilder.Append(".");
            fileNameBuilder.Append(b.BatchID.ToString());
            fileNameBuilder.Append(".");
            fileNameBuilder.Append(b.StartTime.ToString("yyyyMMddhhmmss"));
            fileNameBuilder.Append(".b.");
            fileNameBuilder.Append(itemNum.ToString());
            fileNameBuilder.Append(".tif");

            //image_file, back
            newChild = doc.CreateElement("image_file");
            newChild.InnerText = fileNameBuilder.ToString();
            ImageBack.AppendChild(newChild);
            Writer = new BinaryWriter(File.Create(Path.Combine(folder, fileNameBuilder.ToString())));
            Writer.Write(check.BackImageData);
            Writer.Close();


            //Close Tag for image_back
            CheckEntry.AppendChild(ImageBack);

            //adding this check to the document


            Tran.AppendChild(CheckEntry);
        }

        #endregion		//	Deposit

        #region Upload
        public override void SendViaProxy(Deposit d, string DepositProxyURL, bool secureBinding)
        {
            // The upload runs on a new thread so this call returns at once; the outcome is
            // reported only through the upload callbacks and d.uploadStatus.
            Thread thread = new Thread(new ParameterizedThreadStart(delegate(object p)
            {
                ProxyThread(d, DepositProxyURL, secureBinding);
            }));

            thread.Start();
        }

        /// <summary>
        /// Progress is reported as 0 at start, 5 once the proxy client exists, 10 after
        /// StartDeposit returns an id, then 10 to 95 by bytes sent, and 100 at the end; a null or
        /// empty id fails the upload before any file is sent.
        /// </summary>
        void ProxyThread(Deposit d, string DepositProxyURL, bool secureBinding)
        {
            try
            {
                OnUploadProgress(0);
                DepositProxyService.DepositProxyClient proxy = getProxy(DepositProxyURL, secureBinding);
                OnUploadProgress(5);

                string depositString = VELLENOCommon.ObjectSerializer.SerializeDataContractToString(d, null);
                string depositID = proxy.StartDeposit(depositString);
                if (!String.IsNullOrEmpty(depositID))
                {
                    OnUploadProgress(10);
                    // Each transaction folder is sent in turn, its images first and then its XML
                    // file.
                    string[] transDirectories = Directory.GetDirectories(getDepositPath(d));
                    foreach (string transDir in transDirectories)
                    {
                        // The byte total is recomputed per folder, so progress climbs from 10
                        // toward 95 again for each folder; with 40960 bytes in a folder, the first
                        // 4096-byte chunk reports 10 + 85 × 0.1 = 18.5.
                        int totalBytes = 0;
                        int bytesTransfered=0;
                       

                        string[] tifs = Directory.GetFiles(transDir, "*.tif");
                        foreach (string tif in tifs)
                        {
                            totalBytes += (int)new FileInfo(tif).Length;
                        }
                        string[] xmls = Directory.GetFiles(transDir, "*.xml");
                        foreach (string xml in xmls)
                        {
                            totalBytes += (int)new FileInfo(xml).Length;
                        }

                        foreach (string tif in tifs)
                        {
                            // The name sent to the service is the file path with the deposit path
                            // removed, so it keeps the transaction folder and file name.
                            string relativePath = tif.Replace(getDepositPath(d),"");
                            BinaryReader reader = new BinaryReader(File.OpenRead(tif));
                            byte[] chunk = reader.ReadBytes(4096);
                            while (chunk.Length > 0)
                            {
                                // Files go up in chunks of at most 4096 bytes; a reply of 0 is
                                // treated as failure and ends the whole upload, while any other
                                // reply is added to the transferred count.
                                int result = proxy.AppendFileData(depositID, relativePath, chunk);
                                if (result != 0)
                                {
                                    bytesTransfered += result;
                                    OnUploadProgress(10 + 85 * ((double)bytesTransfered / totalBytes));
                                    chunk = reader.ReadBytes(4096);
                                }
                                else
                                {
                                    OnUploadFailed("File Transfer failure!");
                                    d.uploadStatus = UploadStatus.UploadFailed;
                                    return;
                                }
                            }
                            reader.Close();
                            // After the last chunk the file's MD5 is sent for the service to
                            // confirm; a false reply fails the upload.
                            if (proxy.FileComplete(depositID, relativePath, getMD5(tif)) == false)
                            {
                                OnUploadFailed("File Transfer failure!");
                                d.uploadStatus = UploadStatus.UploadFailed;
                                return;
                            }
                        }

                        foreach (string xml in xmls)
                        {
                            BinaryReader reader = new BinaryReader(File.OpenRead(xml));
                            byte[] chunk = reader.ReadBytes(4096);
                            while (chunk.Length > 0)
                            {
                                int result = proxy.AppendFileData(depositID, xml.Replace(getDepositPath(d),""), chunk);
                                if (result != 0)
                                {
                                    bytesTransfered += result;
                                    OnUploadProgress(10 + 85 * ((double)bytesTransfered / totalBytes));
                                    chunk = reader.ReadBytes(4096);
                                }
                                else
                                {
                                    OnUploadFailed("File Transfer failure!");
                                    d.uploadStatus = UploadStatus.UploadFailed;
                                    return;
                                }
                            }
                            reader.Close();
                            if (proxy.FileComplete(depositID, xml.Replace(getDepositPath(d), ""), getMD5(xml)) == false)
                            {
                                OnUploadFailed("File Transfer failure!");
                                d.uploadStatus = UploadStatus.UploadFailed;
                                return;
                            }
                        }
                    }
                    OnUploadProgress(100);
                    DateTime now = DateTime.Now;
                    d.uploadStatus = UploadStatus.UploadSucceeded;
                    d.UploadTime = now;
                    OnUploadSuccess(d);
                }
                else
                {
                    OnUploadFailed("File upload failure!");
                    d.uploadStatus = UploadStatus.UploadFailed;
                }
            }
            catch (Exception ex)
            {
                // Any exception, whether from the proxy, file access or serialization, marks the
                // deposit failed and reports its message.
                d.uploadStatus = UploadStatus.UploadFailed;
                OnUploadFailed(ex.Message);
            }
        }
        /// <summary>
        /// Copies every TIFF and XML file from each transaction folder straight into the first
        /// profile's DestinationPath, dropping the folder structure; File.Copy without overwrite
        /// throws when a file of that name already exists, and any such exception reaches the
        /// caller before a status is set.
        /// </summary>
        public override void Upload(Deposit info)
        {
            CheckAltErasConfig Config = (CheckAltErasConfig)info.Profiles[0];
            string filepath = getDepositPath(info);
            var TransDirectories = Directory.GetDirectories(filepath);
            foreach (string TransactionFolder in TransDirectories)
            {
                var Images = Directory.GetFiles(TransactionFolder, "*.tif");
                foreach (string file in Images)
                {
                    File.Copy(file, Path.Combine(Config.DestinationPath, Path.GetFileName(file)));
                }

                var Headers = Directory.GetFiles(TransactionFolder, "*.xml");
                foreach (string file in Headers)
                {
                    File.Copy(file, Path.Combine(Config.DestinationPath, Path.GetFileName(file)));
                }
            }
            // Success is recorded only after every copy has completed.
            info.uploadStatus = UploadStatus.UploadSucceeded;
            info.UploadTime = DateTime.Now;
            OnUploadSuccess(info);
        }
        #endregion

        #endregion		//	CashManagement
    }
}
