using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Ini;

namespace ICLBuilder
{
    /// <summary>
    /// This class can be used to the read and write ICL files.  
    /// This classes allows several partial ICL objects to be stored and formated into an ICL Format on a step by step basis. 
    /// This class is used to store the default ICL values for ICL required fields.
    /// </summary>
    public class ICLFactory
    {
        public enum Section
        {
            File,
            CashLetter,
            Bundle,
            Item,
            ImageView
        }
        protected ICLFile activeICLFile;
        protected CashLetter activeCashLetter;
        protected Bundle activeBundle;
        protected IniFile iniFile;
        private Dictionary<Section, Dictionary<String, String>> cachedValues = new Dictionary<Section, Dictionary<string, string>>();

        /// <summary>
        /// Creates a new ICLFactory.
        /// </summary>
        /// <param name="fullPath">The full path of the ICL factory.ini file.</param>
        public ICLFactory(String fullPath)
        {
            iniFile = new IniFile(fullPath);

            if (!cachedValues.ContainsKey(Section.Bundle))
                cachedValues[Section.Bundle] = new Dictionary<string, string>();

            if (!cachedValues.ContainsKey(Section.CashLetter))
                cachedValues[Section.CashLetter] = new Dictionary<string, string>();

            if (!cachedValues.ContainsKey(Section.File))
                cachedValues[Section.File] = new Dictionary<string, string>();

            if (!cachedValues.ContainsKey(Section.Item))
                cachedValues[Section.Item] = new Dictionary<string, string>();

            if (!cachedValues.ContainsKey(Section.ImageView))
                cachedValues[Section.ImageView] = new Dictionary<string, string>();
        }

        /// <summary>
        /// Clears any objects that are currently being added to.
        /// </summary>
        public void clear()
        {
            activeBundle = null;
            activeCashLetter = null;
            activeICLFile = null;
        }

        /// <summary>
        /// Writes an ICLFile and closes all open objects.
        /// </summary>
        /// <param name="stream">The stream to write the ICLFile to.</param>
        public virtual void writeICLFile(Stream stream)
        {
            if (activeICLFile == null)
            {
                throw new System.InvalidOperationException("Cannot write ICL file.  There is no active ICL file");
            }
            else
            {
                //Just in case not closed
                if (activeCashLetter != null)
                    endCashLetter();
                //File header
                FileHeader fileHeaderRec = new FileHeader();
                fileHeaderRec.StandardLevel = getValue(Section.File, "StandardLevel");
                fileHeaderRec.TestFileIndicator = getValue(Section.File, "TestFileIndicator");
                fileHeaderRec.ImmediateDestinationRoutingNumber = getValue(Section.File, "ImmediateDestinationRoutingNumber");
                fileHeaderRec.ImmediateOriginRoutingNumber = getValue(Section.File, "ImmediateOriginRoutingNumber");
                fileHeaderRec.FileCreationDate = getDateString();
                fileHeaderRec.FileCreationTime = getTimeString();
                fileHeaderRec.ResendIndicator = getValue(Section.File, "ResendIndicator");
                fileHeaderRec.ImmediateDestinationName = getValue(Section.File, "ImmediateDestinationName");
                fileHeaderRec.ImmediateOriginName = getValue(Section.File, "ImmediateOriginName");
                fileHeaderRec.FileIDModifier = getValue(Section.File, "FileIDModifier");
                fileHeaderRec.CountryCode = getValue(Section.File, "CountryCode");
                fileHeaderRec.UserField = getValue(Section.File, "UserField");
                fileHeaderRec.CompanionDocumentIndicator = getValue(Section.File, "CompanionDocumentIndicator");

                //File Control
                int totalFileRecords = 0;//total number of records
                int totalFileItems = 0;
                int totalBundles = 0;
                int totalCheckAddendumARecords = 0;
                long fileTotalAmount = 0;
                //Count all the items
                foreach (CashLetter cl in activeICLFile.CashLetters)
                {
                    totalFileItems += Convert.ToInt32(cl.ClControl.ItemsWithinCashLetterCount);
                    fileTotalAmount += Convert.ToInt64(cl.ClControl.CashLetterTotalAmount);
                    totalBundles += cl.Bundles.Count;
                    //Count all the check addendum A records
                    foreach (Bundle bundle in cl.Bundles)
                    {
                        //Count all the check items
                        foreach (ICLItem item in bundle.Items)
                        {
                            if (item is CheckItem)
                            {
                                totalCheckAddendumARecords += Convert.ToInt32(((CheckItem)item).CheckHeader.CheckDetailRecordAddendumCount);
                            }
                        }
                    }
                }

                //All the records in the ICL File: five records per item, a header and control record per bundle and per cash letter,
                //the file header and file control records, plus the check addendum records
                totalFileRecords = (totalFileItems * 5) + (totalBundles * 2) + (activeICLFile.CashLetters.Count * 2) + 2 + totalCheckAddendumARecords;

                FileControl fileControlRec = new FileControl();
                fileControlRec.CashLetterCount = activeICLFile.CashLetters.Count.ToString();
                fileControlRec.TotalRecordCount = totalFileRecords.ToString();
                fileControlRec.TotalItemCount = totalFileItems.ToString();
                fileControlRec.FileTotalAmount = fileTotalAmount.ToString();
                fileControlRec.ImmediateOriginContactName = getValue(Section.File, "ImmediateOriginContactName");
                fileControlRec.ImmediateOriginPhoneNumber = getValue(Section.File, "ImmediateOriginPhoneNumber");

                activeICLFile.Header = fileHeaderRec;
                activeICLFile.Control = fileControlRec;

                activeICLFile.writeData(stream);

                activeICLFile = null;
            }
        }

        /// <summary>
        /// Reads an ICLFile from a stream.
        /// </summary>
        /// <param name="stream">The stream that represents the ICLFile.</param>
        public virtual void readICLFile(Stream stream)
        {
            activeICLFile = new ICLFile();
            activeICLFile.Header = new FileHeader();
            activeICLFile.Header.readData(stream);

            while (readAssistant.peakNextRecordTypeE(stream, activeICLFile.Header.readLength).Equals("10"))
            {
                CashLetter cl = new CashLetter();
                cl.ClHeader = new CashLetterHeader();
                cl.ClHeader.readData(stream);

                while (readAssistant.peakNextRecordTypeE(stream, activeICLFile.Header.readLength).Equals("20"))
                {
                    Bundle b = new Bundle();
                    b.BundleHeader = new BundleHeader();
                    b.BundleHeader.readData(stream);

                    String recordType = readAssistant.peakNextRecordTypeE(stream, activeICLFile.Header.readLength);
                    while (!recordType.Equals("70"))//Stop when 70 which is end of the bundle item
                    {
                        if (recordType.Equals("25"))//Check Item
                        {
                            CheckDetail cd = new CheckDetail();
                            cd.readData(stream);

                            //Addendum records (26 and 28) come between the check detail and its images
                            List<Record> addenda = new List<Record>();
                            for (String next = readAssistant.peakNextRecordTypeE(stream, activeICLFile.Header.readLength); next.Equals("26") || next.Equals("28");
                                 next = readAssistant.peakNextRecordTypeE(stream, activeICLFile.Header.readLength))
                            {
                                Record addendum = next.Equals("26") ? (Record)new CheckAddendumA() : new CheckAddendumC();
                                addendum.readData(stream);
                                addenda.Add(addendum);
                            }

                            ImageView frontImgVw = new ImageView();
                            ImageView backImgVw = new ImageView();

                            //First
                            ImageDetail50 frontImgDtl50 = new ImageDetail50();
                            frontImgDtl50.readData(stream);

                            ImageDetail52 frontImgDta52 = new ImageDetail52();
                            frontImgDta52.readData(stream);

                            byte[] frontImageData = new byte[frontImgDta52.ImageDataLength];
                            readAssistant.readFully(stream, frontImageData);
                            frontImgDta52.ImageData = frontImageData;

                            frontImgVw.Image50 = frontImgDtl50;
                            frontImgVw.Image52 = frontImgDta52;

                            //Second
                            ImageDetail50 backImgDtl50 = new ImageDetail50();
                            backImgDtl50.readData(stream);

                            ImageDetail52 backImgDta52 = new ImageDetail52();
                            backImgDta52.readData(stream);

                            byte[] backImageData = new byte[backImgDta52.ImageDataLength];
                            readAssistant.readFully(stream, backImageData);
                            backImgDta52.ImageData = backImageData;

                            backImgVw.Image50 = backImgDtl50;
                            backImgVw.Image52 = backImgDta52;

                            CheckItem chkItem = new CheckItem(cd, new List<ImageView> { frontImgVw, backImgVw });
                            foreach (Record addendum in addenda)
                            {
                                if (addendum is CheckAddendumA)
                                    chkItem.addAddendumA((CheckAddendumA)addendum);
                                else
                                    chkItem.addAddendumC((CheckAddendumC)addendum);
                            }

                            b.addItem(chkItem);
                        }
                        else if (recordType.Equals("61"))//Deposit Item, with the images that follow it
                        {
                            CreditRecord cr = new CreditRecord();
                            cr.readData(stream);

                            List<ImageView> imgVws = new List<ImageView>();
                            while (readAssistant.peakNextRecordTypeE(stream, activeICLFile.Header.readLength).Equals("50"))
                            {
                                ImageView imgVw = new ImageView { Image50 = new ImageDetail50(), Image52 = new ImageDetail52() };
                                imgVw.Image50.readData(stream);
                                imgVw.Image52.readData(stream);
                                byte[] imageData = new byte[imgVw.Image52.ImageDataLength];
                                readAssistant.readFully(stream, imageData);
                                imgVw.Image52.ImageData = imageData;
                                imgVws.Add(imgVw);
                            }

                            b.addItem(new DepositItem(cr, imgVws));
                        }

                        recordType = readAssistant.peakNextRecordTypeE(stream, activeICLFile.Header.readLength);
                    }
                    b.BundleControl = new BundleControl();
                    b.BundleControl.readData(stream);

                    cl.Bundles.Add(b);
                }
                //Read the cash letter control
                cl.ClControl = new CashLetterControl();
                cl.ClControl.readData(stream);

                //Add the cash letter
                activeICLFile.CashLetters.Add(cl);
            }

            activeICLFile.Control = new FileControl();
            activeICLFile.Control.readData(stream);
        }

        /// <summary>
        /// Ends the current cash letter with.
        /// </summary>
        public virtual void endCashLetter()
        {
            if (activeCashLetter == null)
            {
                throw new System.InvalidOperationException("Cannot end Cash Letter.  There is no active cash letter");
            }

            //Just in case not already closed
            if (activeBundle != null)
                endBundle();

            //Cash Letter Header
            CashLetterHeader cashLetterHeader = new CashLetterHeader();
            cashLetterHeader.CollectionTypeIndicator = getValue(Section.CashLetter, "CollectionTypeIndicator");
            cashLetterHeader.DestinationRoutingNumber = getValue(Section.CashLetter, "DestinationRoutingNumber");
            cashLetterHeader.ECEInstitutionRoutingNumber = getValue(Section.CashLetter, "ECEInstitutionRoutingNumber");
            cashLetterHeader.CashLetterBusinessDate = getDateString();//These are the same until there is another applicaiton use case
            cashLetterHeader.CashLetterCreationDate = getDateString();
            cashLetterHeader.CashLetterCreationTime = getTimeString();
            cashLetterHeader.CashLetterRecordTypeIndicator = getValue(Section.CashLetter, "CashLetterRecordTypeIndicator");
            cashLetterHeader.CashLetterDocumentationTypeIndicator = getValue(Section.CashLetter, "CashLetterDocumentationTypeIndicator");
            cashLetterHeader.CashLetterID = getValue(Section.CashLetter, "CashLetterID");
            cashLetterHeader.OriginatorContactName = getValue(Section.CashLetter, "OriginatorContactName");
            cashLetterHeader.OriginatorContactPhoneNumber = getValue(Section.CashLetter, "OriginatorContactPhoneNumber");
            cashLetterHeader.FedWorkType = getValue(Section.CashLetter, "FedWorkType");
            cashLetterHeader.ReturnsIndicator = getValue(Section.CashLetter, "ReturnsIndicator");
            cashLetterHeader.UserField = getValue(Section.CashLetter, "UserField");

            //Cash Letter Control
            int totalItems = 0;
            int totalImgs = 0;
            long totalCashLetterAmount = 0;
            foreach (Bundle bundle in activeCashLetter.Bundles)
            {
                totalItems += bundle.Items.Count;
                totalCashLetterAmount += Convert.ToInt64(bundle.BundleControl.BundleTotalAmount);
                totalImgs += Convert.ToInt32(bundle.BundleControl.ImagesWithintheBundleCount);
            }
            CashLetterControl cashLetterControl = new CashLetterControl();
            cashLetterControl.BundleCount = activeCashLetter.Bundles.Count.ToString();
            cashLetterControl.ItemsWithinCashLetterCount = totalItems.ToString();
            cashLetterControl.CashLetterTotalAmount = totalCashLetterAmount.ToString();
            cashLetterControl.ImagesWithinCashLetterCount = totalImgs.ToString();
            cashLetterControl.ECEInstitutionName = getValue(Section.CashLetter, "ECEInstitutionName");
            cashLetterControl.SettlementDate = getDateString();

            activeCashLetter.ClHeader = cashLetterHeader;
            activeCashLetter.ClControl = cashLetterControl;
            activeICLFile.addCashLetter(activeCashLetter);
            activeCashLetter = null;


        }

        /// <summary>
        /// Ends the current bundle with a control and header record.
        /// </summary>
        public virtual void endBundle()
        {
            if (activeBundle == null)
            {
                throw new System.InvalidOperationException("Cannot end bundle.  There is no active bundle");
            }


            BundleHeader bundleHeader = BuildBundleHeader();

            long bundleTotalAmount = 0;
            long bundleMICRAmount = 0;
            foreach (ICLItem item in activeBundle.Items)
            {
                if (item is CheckItem)
                {
                    CheckItem ci = (CheckItem)item;
                    long amt = Convert.ToInt64(ci.CheckHeader.ItemAmount);
                    bundleTotalAmount += amt;
                    if (ci.CheckHeader.MICRValidIndicator == "1")
                    {
                        bundleMICRAmount += amt;
                    }
                }
            }

            BundleControl bundleControl = new BundleControl();
            bundleControl.ItemsWithintheBundleCount = activeBundle.Items.Count().ToString();
            bundleControl.BundleTotalAmount = bundleTotalAmount.ToString();
            bundleControl.MICRValidTotalAmount = bundleMICRAmount.ToString();
            bundleControl.ImagesWithintheBundleCount = (activeBundle.Items.Count() * 2).ToString();
            bundleControl.UserField = getValue(Section.Bundle, "UserFieldControl");



            activeBundle.BundleHeader = bundleHeader;
            activeBundle.BundleControl = bundleControl;
            activeCashLetter.addBundle(activeBundle);
            activeBundle = null;
        }

        /// <summary>
        /// This method builds a default bundle header using the factory ini file.
        /// </summary>
        /// <exception cref="System.ArgumentNullException"/>
        protected virtual BundleHeader BuildBundleHeader()
        {
            return new BundleHeader
            {
                CollectionTypeIndicator = getValue(
                Section.Bundle, "CollectionTypeIndicator"),
                DestinationRoutingNumber = getValue(Section.Bundle, "DestinationRoutingNumber"),
                ECEInstitutionRoutingNumber = getValue(Section.Bundle, "ECEInstitutionRoutingNumber"),
                BundleBusinessDate = getDateString(),//These are the same until there is another applicaiton use case
                BundleCreationDate = getDateString(),//These are the same until there is another applicaiton use case
                BundleID = getValue(Section.Bundle, "BundleID"),
                BundleSequenceNumber = (activeCashLetter.Bundles.Count+1).ToString("D4"),
                CycleNumber = getValue(Section.Bundle, "CycleNumber"),
                ReturnLocationRoutingNumber = getValue(Section.Bundle, "ReturnLocationRoutingNumber"),
                UserField = getValue(Section.Bundle, "UserFieldHeader")
            };
        }

        /// <summary>
        /// Adds a check to a bundle.  The bundle is automatically opened if previously not opened and is closed when the endBundle method is called.
        /// </summary>
        /// <param name="micrLine">The MICR line of the check.  The USA standard for parsing the MICR line is used.  The Service Coding Position is the 38th character of the MICR line.If there is no On Us at the end of the MICR line an "*", "/","&", or "~" is used instead.</param>
        /// <param name="frontImageData">The front check image.  Bank of America allows TIFF Group 4 or JPEG images.  RR-R compression should be 0.  X-X resolution can be 100 x 100 or 150 x 150 for front images. V-V resolution  can be 64 for 100 x100 or 200 x 200 and 32 for 150 x 150 or 200 x 200.</param>
        /// <param name="backImageData">The back check image. Bank of America allows TIFF Group 4 or JPEG images. RR-R compression should be 0. X-X resolution can be 150 x 150 for back images. V-V resolution  can be 100 x100 and 200 x 200.</param>
        /// <param name="amount">The check amount.</param>
        /// <param name="imgRefKey">The ImageRefererenceKey of the check.  Spaces are converted to underscores.</param>
        /// <param name="seqNum">The sequence number of the check.</param>
        public virtual void addCheck(String micrLine, Byte[] frontImageData, Byte[] backImageData, decimal amount, String imgRefKey, String seqNum)
        {
            if (activeICLFile == null)
            {
                activeICLFile = new ICLFile();
            }
            if (activeCashLetter == null)
            {
                activeCashLetter = new CashLetter();
            }
            if (activeBundle == null)
            {
                activeBundle = new Bundle();
            }

            //Build the ImageView
            List<ImageView> imageViews = BuildImageViewList(frontImageData, backImageData, imgRefKey, seqNum);

            //Check Detail
            CheckDetail cdRec = BuildCheckDetailRecord(micrLine, amount, seqNum);

            CheckItem checkItem = new CheckItem(cdRec, imageViews);
            activeBundle.addItem(checkItem);
        }

        /// <summary>
        /// Builds list of images for the check item to contain.
        /// </summary>
        /// <exception cref="System.ArgumentNullException"/>
        private List<ImageView> BuildImageViewList(byte[] frontImageData, byte[] backImageData, String imgRefKey, String seqNum)
        {
            //Front
            ImageDetail50 frontImageDetail50 = BuildImageDetail50("0", frontImageData);
            ImageDetail52 frontImageDetail52 = BuildImageDetail52(frontImageData, imgRefKey, seqNum);
            //Back
            ImageDetail50 backImageDetail50 = BuildImageDetail50("1", backImageData);
            ImageDetail52 backImageDetail52 = BuildImageDetail52(backImageData, imgRefKey, seqNum);

            ImageView frontImageView = new ImageView { Image50 = frontImageDetail50, Image52 = frontImageDetail52 };
            ImageView backImageView = new ImageView { Image50 = backImageDetail50, Image52 = backImageDetail52 };

            return new List<ImageView> { frontImageView, backImageView };
        }

        /// <summary>
        /// This builds a default image detail for an image view.
        /// </summary>
        /// <exception cref="System.ArgumentNullException"/>
        /// <param name="viewSideIndicator">The side of the check "0" indicates front from the Payee end, "1" indicates Back from the Payee end, and "2" indicates Front from the Payor end and "3" to indicate Back from the Payor end.  Payee end is the same as the bottom of an endorsement.  Do not repeat the view side indicator when using multiple tifs for a single check.</param>
        /// <param name="imageData">The image data of the check.</param>
        protected virtual ImageDetail50 BuildImageDetail50(String viewSideIndicator, Byte[] imageData)
        {
            ImageDetail50 id50 = new ImageDetail50
            {
                /// <summary>
                /// Image Indicator value “1” indicates that an image immediately follows this set of ICL.Factory Records.Only the first Image View for a multiple tiff or multiple Image View file needs to have a 1 in this field, the other instances are not evaluated.
                /// </summary>
                ImageIndicator = "1",
                ImageCreatorRoutingNumber = getValue(Section.ImageView, "ImageCreatorRoutingNumber"),
                ImageCreatorDate = getDateString(),//These are the same until there is another applicaiton use case
                ImageViewFormatIndicator = getValue(Section.ImageView, "ImageViewFormatIndicator"),
                ImageViewCompressionAlgorithmIdentifier = getValue(Section.ImageView, "ImageViewCompressionAlgorithmIdentifier"),
                ImageViewDataSize = null,//Will be set when writing to the stream
                /// <summary>
                /// A≈0≈; Indicates a view of the Front from the Payee end
                ///A≈1≈; Indicates a view of the Back from the Payee end
                ///A≈2≈; Indicates a view of the Front from the Payor end
                ///A≈3≈; indicates a view of the Back from the Payor end
                ///Payee end is the same as the bottom of an endorsement
                ///Do not repeat the view side indicator when using multiple tifs for a single check
                /// </summary>
                ViewSideIndicator = viewSideIndicator,
                ViewDescriptor = getValue(Section.ImageView, "ViewDescriptor"),
                DigitalSignatureIndicator = getValue(Section.ImageView, "DigitalSignatureIndicator"),
                DigitalSignatureMethod = getValue(Section.ImageView, "DigitalSignatureMethod"),
                SecurityKeySize = getValue(Section.ImageView, "SecurityKeySize"),
                StartofProtectedData = getValue(Section.ImageView, "StartofProtectedData"),
                LengthofProtectedData = getValue(Section.ImageView, "LengthofProtectedData"),
                ImageRecreateIndicator = getValue(Section.ImageView, "ImageRecreateIndicator"),
                UserField = getValue(Section.ImageView, "UserField"),
                ImageTIFFVarianceIndicator = getValue(Section.ImageView, "ImageTIFFVarianceIndicator"),
                OverrideIndicator = getValue(Section.ImageView, "OverrideIndicator")
            };
            return id50;
        }

        /// <summary>
        /// Builds a default Image view datum based on the factory ini file.
        /// </summary>
        /// <exception cref="System.ArgumentNullException"/>
        /// <param name="frontImageData">The image data for the ImageView.</param>
        /// <param name="imgRefKey">The ImageReferenceKey where spaces are converted to underscores.</param>
        /// <param name="seqNum">The sequence number for the check the ImageView belongs to.</param>
        protected virtual ImageDetail52 BuildImageDetail52(Byte[] frontImageData, String imgRefKey, String seqNum)
        {
            ImageDetail52 id52 = new ImageDetail52
            {
                ECEInstitutionRoutingNumber = getValue(Section.ImageView, "ECEInstitutionRoutingNumber"),
                BundleBusinessDate = getDateString(),//These are the same until there is another applicaiton use case
                CycleNumber = getValue(Section.ImageView, "CycleNumber"),
                ECEInstitutionItemSequenceNumber = seqNum.ToString(),
                SecurityOriginatorName = getValue(Section.ImageView, "SecurityOriginatorName"),
                SecurityAuthenticatorName = getValue(Section.ImageView, "SecurityAuthenticatorName"),
                SecurityKeyName = getValue(Section.ImageView, "SecurityKeyName"),
                ClippingOrigin = getValue(Section.ImageView, "ClippingOrigin"),
                ClippingCoordinateH1 = getValue(Section.ImageView, "ClippingCoordinateH1"),
                ClippingCoordinateH2 = getValue(Section.ImageView, "ClippingCoordinateH2"),
                ClippingCoordinateV1 = getValue(Section.ImageView, "ClippingCoordinateV1"),
                ClippingCoordinateV2 = getValue(Section.ImageView, "ClippingCoordinateV2"),
                ImageReferenceKey = imgRefKey,
                DigitalSignature = new Byte[0],//NOT USED IN ICL AS FAR AS WE KNOW
                ImageData = frontImageData //The image data can only be 99999 bytes long as of Standard Level 4
            };

            return id52;
        }

        /// <summary>
        /// This builds a credit record using the default factory ini file.
        /// </summary>
        /// <exception cref="System.ArgumentNullException"/>
        /// <exception cref="System.IO.InvalidDataException"/>
        /// <param name="micrLine">The MICR line of the deposit item.</param>
        /// <param name="amount">The amount of the deposit item.</param>
        /// <param name="seqNum">The sequence number of the item.  Must match the ImageView item reference key.</param>
        protected virtual CreditRecord BuildCreditRecord(String micrLine, decimal amount, String seqNum)
        {
            ICLValidation valideResult = validateMicr(micrLine);
            if (!valideResult.validMicr)
            {
                throw new System.IO.InvalidDataException(valideResult.reason);
            }
            ICLmicr micr = new ICLmicr(micrLine);
            CreditRecord crRec = new CreditRecord
            {
                AuxiliaryOnUs = micr.AuxOnUs,
                ExternalProcessingCode = micr.EPC,
                RoutingNumber = micr.RoutingNumber + micr.CheckDigit,
                CreditOnUs = micr.OnUs,
                AmountOfCredit = amount.ToImpliedDecimal(),
                ItemSequenceNumber = seqNum.ToString(),
                DocumentationTypeIndicator = " ",
                AccountTpye = " ",
                WorkSource = " ",
                WorkType = " ",
                DebitCreditIndicator = " "//0 if credit 1 if debit.  This field is used for future platform applications.
            };
            return crRec;
        }

        /// <summary>
        /// This builds a check detail record using the default factory ini file.
        /// </summary>
        /// <exception cref="System.ArgumentNullException"/>
        /// <exception cref="System.IO.InvalidDataException"/>
        /// <param name="micrLine">The MICR line of the check.</param>
        /// <param name="amount">The amount of the check.</param>
        /// <param name="seqNum">The sequence number of the check.  Must match the ImageView item referece key.</param>
        protected virtual CheckDetail BuildCheckDetailRecord(String micrLine, decimal amount, String seqNum)
        {
            ICLValidation valideResult = validateMicr(micrLine);
            if (!valideResult.validMicr)
            {
                throw new System.IO.InvalidDataException(valideResult.reason);
            }
            ICLmicr micr = new ICLmicr(micrLine);
            CheckDetail cdRec = new CheckDetail
            {
                AuxiliaryOnUS = micr.AuxOnUs,
                ExternalProcessingCode = micr.EPC,
                PayorBankRoutingNumber = micr.RoutingNumber,
                PayorBankRoutingNumberCheckDigit = micr.CheckDigit,
                OnUs = micr.OnUs,
                ItemAmount = amount.ToImpliedDecimal(),
                ECEInstitutionItemSequenceNumber = seqNum,
                DocumentationTypeIndicator = getValue(Section.Item, "DocumentationTypeIndicator "),
                ReturnAcceptanceIndicator = getValue(Section.Item, "ReturnAcceptanceIndicator"),
                MICRValidIndicator = getValue(Section.Item, "MICRValidIndicator"),
                BOFDIndicator = getValue(Section.Item, "BOFDIndicator"),
                CheckDetailRecordAddendumCount = "00",
                CorrectionIndicator = getValue(Section.Item, "CorrectionIndicator"),
                ArchiveTypeIndicator = getValue(Section.Item, "ArchiveTypeIndicator")
            };
            return cdRec;
        }

        /// <summary>
        /// Adds an Addendum A record to the end of the check item.  Must be called after all ImageViews were added to the check item.
        /// </summary>
        /// <exception cref="System.ArgumentNullException"/>
        /// <param name="seqNum">The sequence number of the Addendum  A record.</param>
        protected void AddAddendumAToLastCheck(String seqNum)
        {
            //Add a check detail addendum record A
            CheckItem lastCheck = (CheckItem)activeBundle.Items.Last();
            lastCheck.CheckHeader.CheckDetailRecordAddendumCount = "1";
            CheckAddendumA cAr = new CheckAddendumA();
            cAr.CheckDetailAddendumARecordNumber = "1";//There is no need to ad more than one
            cAr.ReturnLocationRoutingNumber = getValue(Section.Item, "ReturnLocationRoutingNumber");
            cAr.EndorsementDate = getDateString();
            cAr.BOFDItemSequenceNumber = seqNum;
            cAr.DepositAccountNumberBOFD = getValue(Section.Item, "DepositAccountNumberBOFD");
            cAr.BOFDDepositBranch = getValue(Section.Item, "BOFDDepositBranch");
            cAr.PayeeName = getValue(Section.Item, "PayeeName");
            cAr.TruncationIndicator = getValue(Section.Item, "TruncationIndicator");
            cAr.BOFDConversionIndicator = getValue(Section.Item, "BOFDConversionIndicator");
            cAr.BOFDCorrectionIndicator = getValue(Section.Item, "BOFDCorrectionIndicator");
            cAr.UserField = getValue(Section.Item, "UserField");

            lastCheck.addAddendumA(cAr);
        }

        /// <summary>
        /// Adds an Addendum C record to the end of the check item.  Must be called after all ImageViews were added to the check item.
        /// </summary>
        /// <exception cref="System.ArgumentNullException"/>
        /// <param name="seqNum">The sequence number of the Addendum  C record.</param>
        protected void AddAddendumCToLastCheck(String seqNum)
        {
            //Add a check detail addendum record C
            CheckItem lastCheck = (CheckItem)activeBundle.Items.Last();
            lastCheck.CheckHeader.CheckDetailRecordAddendumCount = "2";
            CheckAddendumC cAr = new CheckAddendumC();
            cAr.CheckDetailAddendumCRecordNumber = "1";
            cAr.EndorsingBankRoutingNumber = getValue(Section.Item, "EndorsingBankRoutingNumber");
            cAr.EndorsingBankEndorsementDate = getDateString();
            cAr.EndorsingBankItemSequenceNumber = seqNum;
            cAr.TruncationIndicator = getValue(Section.Item, "TruncationIndicator");
            cAr.EndorsingBankConversionIndicator = getValue(Section.Item, "EndorsingBankConversionIndicator");
            cAr.EndorsingBankCorrectionIndicator = getValue(Section.Item, "EndorsingBankCorrectionIndicator");
            cAr.ReturnReason = getValue(Section.Item, "ReturnReason");
            cAr.UserField = getValue(Section.Item, "UserField");
            cAr.EndorsingBankIdentifier = getValue(Section.Item, "EndorsingBankIdentifier");

            lastCheck.addAddendumC(cAr);
        }

        /// <summary>
        /// Adds a deposit item to the bundle.  The bundle will automatically be opened if not previously opened and will be closed when endBundle is called.
        /// </summary>
        /// <param name="micrLine">The MICR line of the Credit item.  The USA standard for parsing the MICR line is used.  The Service Coding Position is the 38th character of the MICR line.If there is no On Us at the end of the MICR line an "*", "/","&", or "~" is used instead.</param>
        /// <param name="frontImageData">The front check image.  Bank of America allows TIFF Group 4 or JPEG images.  If JPEG then 0xFF/0xD8 and 0xFF/0xD9 are stripped from the beginning and end images. RR-R compression should be 0.  X-R resolution can be 150x150 or 200x150 (TIFF Group 4), 100x100 or 100x150 (JPEG).</param>
        /// <param name="backImageData">The back check image. Images are not recommended for the back of deposit items but they are required by the file spec.</param>
        /// <param name="amount">The amount of the deposit item. Deposits should always be zero.</param>
        /// <param name="seqNum">The sequence number of this deposit item.</param>
        public virtual void AddDepositSlip(String micrLine, Byte[] frontImageData, Byte[] backImageData, decimal amount, String imgRefKey, String seqNum)
        {
            if (activeICLFile == null)
            {
                activeICLFile = new ICLFile();
            }
            if (activeCashLetter == null)
            {
                activeCashLetter = new CashLetter();
            }
            if (activeBundle == null)
            {
                activeBundle = new Bundle();
            }

            //Build the ImageView
            List<ImageView> imageViews = BuildImageViewList(frontImageData, backImageData, imgRefKey, seqNum);

            //Credit Record
            CreditRecord cdRec = BuildCreditRecord(micrLine, amount, seqNum);

            DepositItem depositItem = new DepositItem(cdRec, imageViews);
            activeBundle.addItem(depositItem);
        }

        /// <summary>
        /// This method can be used to validate a MICR against ICL requirements.
        /// </summary>
        /// <param name="micrString">The MICR string potentially containing a transit symbols for routing and accounts.</param>
        public virtual ICLValidation validateMicr(String micrString)
        {
            String error = "";
            try
            {
                ICLmicr micr = new ICLmicr(micrString);
                CheckDetail tcd = new CheckDetail
                {
                    AuxiliaryOnUS = micr.AuxOnUs,
                    ExternalProcessingCode = micr.EPC,
                    PayorBankRoutingNumber = micr.RoutingNumber,
                    PayorBankRoutingNumberCheckDigit = micr.CheckDigit,
                    OnUs = micr.OnUs
                };
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error parsing MICR line.");
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.StackTrace);
                error = "Improperly formatted MICR line.";
            }
            return new ICLValidation(error == "", error);
        }

        /// <summary>
        /// This method can be used to validate a MICR against ICL requirements.
        /// Validation specific for a deposit item.
        /// </summary>
        /// <param name="micrString">The MICR string potentially containing a transit symbols for routing and accounts.</param>
        public virtual ICLValidation validateDepositMicr(String micrString)
        {
            String error = "";
            try
            {
                ICLmicr micr = new ICLmicr(micrString);
                CreditRecord tcd = new CreditRecord
                {
                    AuxiliaryOnUs = micr.AuxOnUs,
                    ExternalProcessingCode = micr.EPC,
                    RoutingNumber = micr.RoutingNumber + micr.CheckDigit,
                    CreditOnUs = micr.OnUs
                };
            }
            catch (Exception)
            {
                error = "Improperly formatted MICR line.";
            }
            return new ICLValidation(error == "", error);
        }

        /// <summary>
        /// Gets a date string.  Intended for date fields in the ICL file in Eastern Time.
        /// </summary>
        protected String getDateString()
        {
            DateTime date = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, getTimeZoneID());
            return string.Format("{0:yyyyMMdd}", date);
        }

        /// <summary>
        /// Gets a time string.  Intended for time fields in the ICL file in Eastern Time.
        /// </summary>
        protected String getTimeString()
        {
            DateTime date = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, getTimeZoneID());
            return string.Format("{0:HHmm}", date);
        }

        protected virtual String getTimeZoneID()
        {
            // the Windows zone id; systems with IANA zone ids know it as America/New_York
            return TimeZoneInfo.GetSystemTimeZones().Any(z => z.Id == "Eastern Standard Time") ? "Eastern Standard Time" : "America/New_York";
        }

        /// <summary>
        /// This method sets a value in the factory ini file and will update the value to set it to.
        /// </summary>
        /// <param name="section">The section of the ICL file the key values apply to.</param>
        /// <param name="key">The key of the value to be set.</param>
        /// <param name="value">The value to set in the ini file.</param>
        public void setValue(Section section, String key, String value)
        {
            iniFile.IniWriteValue(section.ToString(), key, value);
            //Cache it if it is already cached
            if (cachedValues[section].ContainsKey(key))
            {
                cachedValues[section][key] = iniFile.IniReadValue(section.ToString(), key);
            }
        }

        /// <summary>
        /// This method gets a value from the ini file and caches that value.
        /// </summary>
        /// <returns>The a value from the ini factory method possed with certain default values.</returns>
        public String getValue(Section section, String key)
        {
            if (!cachedValues[section].ContainsKey(key))
                cachedValues[section][key] = iniFile.IniReadValue(section.ToString(), key);
            String value = cachedValues[section][key];
            if (value == String.Empty)
            {
                Console.WriteLine("empty ICL ini value " + section + ", " + key);
            }
            //Getting null back here is cool.  The ICLBuilder handles empty and null strings
            if (value == String.Empty || value.Trim().ToLower() == "null")
                return null;
            return value;
        }
        /// <summary>
        /// This method does nothing.  It is present in case it makes sense to automatically add a balance credit item to a bundle for balance assurance.
        /// </summary>
        public virtual void AddCreditItem(String micrLine, Byte[] frontImageData, Byte[] backImageData, decimal amount, String imgRefKey, String seqNum)
        {
        }
    }
}
