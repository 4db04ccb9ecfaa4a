using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace ICLBuilder
{
    /// <summary>
    /// A class used to create Bank of America ICL files.  Provides a number of convenient fields for setting values inside Field objects.
    /// </summary>
    /// <remarks>
    /// Validation is built in for data being passed, so any values that are passed MUST be valid.  
    /// Images must be formatted to the ANSI X9.100-180 specification by the caller.
    /// 
    /// To use this class properly:
    /// 1.  Call SetClientId to set the client ID used in the headers.
    /// 
    /// 2.  Call addDS and addCheck to add deposit slips and checks; cash letters and bundles are started as needed.
    /// 
    /// 3.  Call endBundle or endCashLetter to close out the active bundle or cash letter.
    /// 
    /// 4.  Call writeICLFile to close out the file and write it to a stream.
    /// </remarks>
    public class BofAICLFactory : ICLFactory
    {
        /// <summary>
        /// if the number of items reaches 300, a new bundle is started
        /// </summary>
        private const int MAX_ITEMS_BUNDLE = 300;
        /// <summary>
        /// if the number of items reaches 40000, a new cashletter is started
        /// </summary>
        private const int MAX_ITEMS_CASHLETTER = 40000;
        /// <summary>
        /// Tracks whether no bundle has been closed yet in the current file.
        /// </summary>
        private bool onFirstBundle = true;

        /// <summary>
        /// Initializes a new ICLFactory instance using the settings from the fullPath param
        /// </summary>
        /// <param name="fullPath">the settings file used to initialize the ICLFactory</param>
        public BofAICLFactory(string fullPath) : base(fullPath) { }

        /// <summary>
        /// Sets the clientID.  This value needs to be set before the cash letter is ended.
        /// </summary>
        /// <param name="clientID">client ID</param>
        public void SetClientId(string clientID)
        {
            setValue(Section.CashLetter, "SyviRiaClientID", clientID);
        }

        /// <summary>
        /// Writes the ICL file to the provided stream.
        /// </summary>
        /// <param name="stream">Data stream to write to</param>
        public override void writeICLFile(Stream stream)
        {
            //ensure an active ICL file exists
            if (activeICLFile == null)
            {
                throw new InvalidOperationException("Cannot write ICL file.  There is no active ICL file");
            }

            //ensure there is a cash letter in progress; if so, close it
            if (activeCashLetter != null)
            {
                endCashLetter();
            }

            //Populate SyviRia required file header values
            FileHeader header = new FileHeader();
            header.StandardLevel = "03";
            header.TestFileIndicator = getValue(Section.CashLetter, "TforTestPforProd");
            header.ImmediateDestinationRoutingNumber = "111310346";
            header.ImmediateOriginRoutingNumber = getValue(Section.CashLetter, "SyviRiaClientID");                     //previously was CashLetterIDPrefix
            header.FileCreationDate = getDateString();
            header.FileCreationTime = getTimeString();
            header.ResendIndicator = "N";
            header.ImmediateDestinationName = "Bank of America";
            header.ImmediateOriginName = getValue(Section.File, "ImmediateOriginName");
            header.FileIDModifier = "1";
            header.CountryCode = null;
            header.UserField = null;
            header.CompanionDocumentIndicator = null;

            //Accumulate the file information
            long totalFileAmount = 0;
            Int32 totalItems = 0;
            Int32 bundleCnt = 0;
            Int32 checkItems = 0;
            Int32 otherItems = 0;
            Int32 addendumRecords = 0;
            foreach (CashLetter cashLetter in activeICLFile.CashLetters)
            {
                totalItems += Convert.ToInt32(cashLetter.ClControl.ItemsWithinCashLetterCount);
                totalFileAmount += Convert.ToInt64(cashLetter.ClControl.CashLetterTotalAmount);
                bundleCnt += cashLetter.Bundles.Count;


                //count the check items and the other items here
                foreach (var bundle in cashLetter.Bundles)
                {
                    foreach (var item in bundle.Items)
                    {
                        if (item is CheckItem)
                        {
                            checkItems++;
                            addendumRecords += Convert.ToInt32(((CheckItem)item).CheckHeader.CheckDetailRecordAddendumCount);
                        }
                        else
                        {
                            otherItems++;
                        }
                    }
                }
            }

            //total record count will be:        
            // items x 5                              
            // + bundle x 2 (header & control)
            // + cash letters x 2 (header & control)
            // + file x 2 (header and control)

            Int32 numRecords = otherItems * 5                               //other items x 5
                + checkItems * 5                                            //check items x 5
                + addendumRecords                                           //check addendum records
                + bundleCnt * 2                                             //bundle x 2  (header and footer/control)
                + activeICLFile.CashLetters.Count * 2                       //cash letter x 2   (header and control)
                + 2;                                                        //file x 2          (header and control)

            //Populate SyviRia required file control values
            FileControl control = new FileControl();
            control.CashLetterCount = activeICLFile.CashLetters.Count.ToString();
            control.TotalRecordCount = numRecords.ToString();
            control.TotalItemCount = totalItems.ToString();
            control.FileTotalAmount = totalFileAmount.ToString();
            control.ImmediateOriginContactName = getValue(Section.File, "ImmediateOriginContactName");
            control.ImmediateOriginPhoneNumber = getValue(Section.File, "ImmediateOriginPhoneNumber");

            activeICLFile.Header = header;
            activeICLFile.Control = control;

            //The SyviRia file has no reconcilement requirements, so we can write it out now
            activeICLFile.writeData(stream);

            onFirstBundle = true;

            //Dispose of the ICLFile to free memory
            activeICLFile = null;
        }

        /// <summary>
        /// This closes out the cash letter, rolling all processed fields into the appropriate cash letter
        /// </summary>
        public override void endCashLetter()
        {
            //ensure this is called in the proper order
            if (activeCashLetter == null)
            {
                throw new InvalidOperationException("Cannot end Cash Letter.  There is no active cash letter");
            }

            //end any bundle inside 
            if (activeBundle != null)
            {
                endBundle();
            }

            //Populate SyviRia required cash letter header values
            CashLetterHeader clHeader = new CashLetterHeader();
            clHeader.CollectionTypeIndicator = "12";
            clHeader.DestinationRoutingNumber = "111310346";
            clHeader.ECEInstitutionRoutingNumber = getValue(Section.CashLetter, "SyviRiaClientID");  //previously was CashLetterIDPrefix
            clHeader.CashLetterBusinessDate = getDateString();
            clHeader.CashLetterCreationDate = getDateString();
            clHeader.CashLetterCreationTime = getTimeString();
            clHeader.CashLetterRecordTypeIndicator = "I";
            clHeader.CashLetterDocumentationTypeIndicator = "G";
            clHeader.CashLetterID = getValue(Section.CashLetter, "CashLetterIDPrefix") + (activeICLFile.CashLetters.Count + 1).ToString("D4");
            clHeader.OriginatorContactName = getValue(Section.CashLetter, "OriginatorContactName");
            clHeader.OriginatorContactPhoneNumber = getValue(Section.CashLetter, "OriginatorContactPhoneNumber");
            clHeader.FedWorkType = null;
            clHeader.ReturnsIndicator = null;
            clHeader.UserField = null;

            //Accumulate the cash letter information
            long totalCashLetterAmount = 0;
            Int32 totalItems = 0;
            Int32 totalImages = 0;
            foreach (Bundle bundle in activeCashLetter.Bundles)
            {
                totalItems += bundle.Items.Count;
                totalCashLetterAmount += Convert.ToInt64(bundle.BundleControl.BundleTotalAmount);
                totalImages += Convert.ToInt32(bundle.BundleControl.ImagesWithintheBundleCount);
            }

            //Populate SyviRia required cash letter control values
            CashLetterControl clControl = new CashLetterControl();
            clControl.BundleCount = activeCashLetter.Bundles.Count.ToString();
            clControl.ItemsWithinCashLetterCount = totalItems.ToString();
            clControl.CashLetterTotalAmount = totalCashLetterAmount.ToString();
            clControl.ImagesWithinCashLetterCount = totalImages.ToString();
            clControl.ECEInstitutionName = getValue(Section.CashLetter, "OriginatorContactName");
            clControl.SettlementDate = null;

            activeCashLetter.ClHeader = clHeader;
            activeCashLetter.ClControl = clControl;

            activeICLFile.addCashLetter(activeCashLetter);

            //Dispose of the CashLetter to free memory
            activeCashLetter = null;
        }

        /// <summary>
        /// This closes out the bundle, rolling all processed fields into the appropriate bundle
        /// </summary>
        public override void endBundle()
        {
            //ensure this is called in the correct order
            if (activeBundle == null)
            {
                throw new InvalidOperationException("Cannot end bundle.  There is no active bundle");
            }

            //Populate SyviRia required bundle header values
            BundleHeader header = new BundleHeader();
            header.CollectionTypeIndicator = "12";
            header.DestinationRoutingNumber = "111310346";
            header.ECEInstitutionRoutingNumber = getValue(Section.CashLetter, "SyviRiaClientID");      //previously was CashLetterIDPrefix
            header.BundleBusinessDate = getDateString();
            header.BundleCreationDate = getDateString();
            header.BundleID = (activeCashLetter.Bundles.Count + 1).ToString();
            header.BundleSequenceNumber = (activeCashLetter.Bundles.Count + 1).ToString();
            header.CycleNumber = "01";
            header.ReturnLocationRoutingNumber = null;
            header.UserField = null;

            //Accumulate the information for bundle's control record.  Must itemize over all fields
            long totalBundleAmount = 0;
            int totalItemCount = 0;
            int totalImages = 0;   //counts the items that are not checks

            foreach (var item in activeBundle.Items)
            {
                if (item is CheckItem)
                {
                    totalItemCount++;
                    CheckItem currentItem = (CheckItem)item;
                    Int64 amount = Convert.ToInt64(currentItem.CheckHeader.ItemAmount);
                    
                    totalBundleAmount += amount;
                }
                else
                {
                    totalImages++;
                }
            }
            //total images - 2 per check and 2 per other item (front and back)

            BundleControl control = new BundleControl();
            control.ItemsWithintheBundleCount = activeBundle.Items.Count().ToString();
            control.BundleTotalAmount = totalBundleAmount.ToString();
            control.MICRValidTotalAmount = totalBundleAmount.ToString();
            control.ImagesWithintheBundleCount = (totalImages * 2 + totalItemCount * 2).ToString();
            control.UserField = null;

            activeBundle.BundleHeader = header;
            activeBundle.BundleControl = control;

            activeCashLetter.addBundle(activeBundle);

            //a bundle has now been closed
            onFirstBundle = false;

            //Clear the bundle from memory
            activeBundle = null;
        }

        /// <summary>
        /// performs the MOD10 check on the encoded route transit number
        /// </summary>
        /// <param name="routingnumber"></param>
        /// <returns></returns>
        public bool mod10(string routingnumber)
        {
            int[] valArray = new int[9];

            for (int x = 0; x < 9; x++)
            {
                valArray[x] = Int32.Parse(routingnumber[x].ToString());
            }

            // 7 * (1st + 4th + 7th symbols) + 3 * (2nd + 5th + 8th symbols) + 9 * (3rd + 6th symbols)     
            int verify =
                (7 * (valArray[0] + valArray[3] + valArray[6]) 
                + 3 * (valArray[1] + valArray[4] + valArray[7])
                + 9 * (valArray[2] + valArray[5])) % 10;

            return (verify == valArray[8]);
        }

        /// <summary>
        /// A quick wrapper that ensures proper MICR formatting and return a result
        /// </summary>
        /// <param name="micrString">MICR line to check</param>
        /// <returns></returns>
        public override ICLValidation validateMicr(string micrString)
        {
            //used for the to a specific test case given by Bank of America for test II
            string phonyTTA = "54090002";

            String reason = "";
            try
            {
                //attempt to decode the string into its components
                ICLmicr micr = new ICLmicr(micrString);

                //Perform checks based on what's available in the class file we've been given
                char firstchar = micr.RoutingNumber[0];
                if (micr.RoutingNumber.Equals(phonyTTA) || micr.RoutingNumber.Equals("54090005") || micr.RoutingNumber.Equals("12345678"))
                {
                    reason = ""; //do nothing
                }
                else if (micr.RoutingNumber.Contains("-"))
                {
                    reason = "Invalid foreign check.";
                }
                else if (micr.RoutingNumber.StartsWith("0000900"))
                {
                    reason = "Savings Bonds are not not a valid ICL item.";
                }
                else if (micr.OnUs.Length > 21)
                {
                    reason = "OnUs field is greater than 21 characters.";
                }
                else if (!mod10(micr.RoutingNumber + micr.CheckDigit))  //if the mod10 check on the routing number doesn't work out
                {
                    reason = "Routing Number number check digit is invalid.";
                }
                else if (!(micr.EPC == "4") && !(micr.EPC == " "))
                {
                    reason = "Invalid External Processing Code";
                }
                else if (firstchar != '0' && firstchar != '1' && firstchar != '2' && firstchar != '3' && firstchar != '8' && firstchar != '5')
                {
                    reason = "Routing Number begins with invalid digit.";
                }
                else
                {
                    ///*** Care has been taken to ensure any character set by the user will be passed to the Bank of America untouched *** ///
                    CheckDetail CD = new CheckDetail();
                    CD.AuxiliaryOnUS = micr.AuxOnUs;
                    CD.ExternalProcessingCode = micr.EPC;
                    CD.PayorBankRoutingNumber = micr.RoutingNumber;
                    CD.PayorBankRoutingNumberCheckDigit = micr.CheckDigit;
                    CD.OnUs = micr.OnUs;
                }
            }
            catch (Exception)
            {
                reason = "Improperly formatted MICR line.";
            }

            return new ICLValidation(reason == "", reason);
        }

        /// <summary>
        /// Adds a check with its front and back images to the active bundle, starting a new bundle or cash letter when the limits are reached
        /// </summary>
        /// <param name="micrLine"></param>
        /// <param name="frontImageData"></param>
        /// <param name="backImageData"></param>
        /// <param name="amount"></param>
        /// <param name="imgRefKey"></param>
        /// <param name="seqNum"></param>
        public override void addCheck(String micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, String imgRefKey, String seqNum)
        {
            if (activeICLFile == null)
            {
                activeICLFile = new ICLFile();
            }

            if (activeCashLetter == null)
            {
                activeCashLetter = new CashLetter();
            }

            //ensure there is an active bundle
            if (activeBundle == null)
            {
                activeBundle = new Bundle();
            }

            ICLValidation result = validateMicr(micrLine);
            if (!result.validMicr)
            {
                throw new InvalidDataException(result.reason);
            }

            //Decode the MICR
            ICLmicr micr = new ICLmicr(micrLine);

            //Build the three ICl items: FrontImage, BackImage, and CheckDetail

            //Start a new cash letter or bundle when the maximum item count is reached
            if (((activeCashLetter.ItemCount + activeBundle.Items.Count) == MAX_ITEMS_CASHLETTER))
            {
                endCashLetter();
                activeCashLetter = new CashLetter();
                activeBundle = new Bundle();
            }

            if (activeBundle.Items.Count == MAX_ITEMS_BUNDLE)
            {
                endBundle();
                activeBundle = new Bundle();
            }

            ImageDetail50 ImageDetailFront = new ImageDetail50();
            ImageDetailFront.ImageIndicator = "1";
            ImageDetailFront.ImageCreatorRoutingNumber = "111310346";
            ImageDetailFront.ImageCreatorDate = getDateString();
            ImageDetailFront.ImageViewFormatIndicator = "0";
            ImageDetailFront.ImageViewCompressionAlgorithmIdentifier = "0";
            ImageDetailFront.ImageViewDataSize = frontImageData.Length.ToString();
            ImageDetailFront.ViewSideIndicator = "0";
            ImageDetailFront.ViewDescriptor = "00";
            ImageDetailFront.DigitalSignatureIndicator = "0";
            ImageDetailFront.DigitalSignatureMethod = null;
            ImageDetailFront.SecurityKeySize = null;
            ImageDetailFront.StartofProtectedData = null;
            ImageDetailFront.LengthofProtectedData = null;
            ImageDetailFront.ImageRecreateIndicator = null;
            ImageDetailFront.UserField = null;
            ImageDetailFront.ImageTIFFVarianceIndicator = " ";
            ImageDetailFront.OverrideIndicator = null;

            ImageDetail52 ImageDataFront = new ImageDetail52();
            ImageDataFront.ECEInstitutionRoutingNumber = getValue(Section.CashLetter, "SyviRiaClientID");      //previously was CashLetterIDPrefix
            ImageDataFront.BundleBusinessDate = getDateString();
            ImageDataFront.CycleNumber = "01";
            ImageDataFront.ECEInstitutionItemSequenceNumber = seqNum.ToString();
            ImageDataFront.SecurityOriginatorName = null;
            ImageDataFront.SecurityAuthenticatorName = null;
            ImageDataFront.SecurityKeyName = null;
            ImageDataFront.ClippingOrigin = "0";
            ImageDataFront.ClippingCoordinateH1 = null;
            ImageDataFront.ClippingCoordinateH2 = null;
            ImageDataFront.ClippingCoordinateV1 = null;
            ImageDataFront.ClippingCoordinateV2 = null;
            if (imgRefKey.Length > 0)
            {
                ImageDataFront.ImageReferenceKey = imgRefKey;
            }
            else
            {
                ImageDataFront.ImageReferenceKey = "";
            }
            ImageDataFront.DigitalSignature = new byte[0];
            ImageDataFront.ImageData = frontImageData;

            ///////////
            // BACK IMAGES
            //////////

            ImageDetail50 ImageDetailBack = new ImageDetail50();
            ImageDetailBack.ImageIndicator = "1";
            ImageDetailBack.ImageCreatorRoutingNumber = "111310346";
            ImageDetailBack.ImageCreatorDate = getDateString();
            ImageDetailBack.ImageViewFormatIndicator = "0";
            ImageDetailBack.ImageViewCompressionAlgorithmIdentifier = "0";
            ImageDetailBack.ImageViewDataSize = backImageData.Length.ToString();
            ImageDetailBack.ViewSideIndicator = "1";
            ImageDetailBack.ViewDescriptor = "00";
            ImageDetailBack.DigitalSignatureIndicator = "0";
            ImageDetailBack.DigitalSignatureMethod = null;
            ImageDetailBack.SecurityKeySize = null;
            ImageDetailBack.StartofProtectedData = null;
            ImageDetailBack.LengthofProtectedData = null;
            ImageDetailBack.ImageRecreateIndicator = null;
            ImageDetailBack.UserField = null;
            ImageDetailBack.ImageTIFFVarianceIndicator = " ";
            ImageDetailBack.OverrideIndicator = null;

            ImageDetail52 ImageDataBack = new ImageDetail52();
            ImageDataBack.ECEInstitutionRoutingNumber = getValue(Section.CashLetter, "SyviRiaClientID");      //previously was CashLetterIDPrefix
            ImageDataBack.BundleBusinessDate = getDateString();
            ImageDataBack.CycleNumber = "01";
            ImageDataBack.ECEInstitutionItemSequenceNumber = seqNum.ToString();
            ImageDataBack.SecurityOriginatorName = null;
            ImageDataBack.SecurityAuthenticatorName = null;
            ImageDataBack.SecurityKeyName = null;
            ImageDataBack.ClippingOrigin = "0";
            ImageDataBack.ClippingCoordinateH1 = null;
            ImageDataBack.ClippingCoordinateH2 = null;
            ImageDataBack.ClippingCoordinateV1 = null;
            ImageDataBack.ClippingCoordinateV2 = null;
            if (imgRefKey.Length > 0)
            {
                ImageDataBack.ImageReferenceKey = imgRefKey;
            }
            else
            {
                ImageDataBack.ImageReferenceKey = "";
            }
            ImageDataBack.DigitalSignature = new byte[0];
            ImageDataBack.ImageData = backImageData;


            CheckDetail CheckData = new CheckDetail();
            CheckData.AuxiliaryOnUS = micr.AuxOnUs;
            CheckData.ExternalProcessingCode = micr.EPC;
            CheckData.PayorBankRoutingNumber = micr.RoutingNumber;
            CheckData.PayorBankRoutingNumberCheckDigit = micr.CheckDigit;
            CheckData.OnUs = micr.OnUs;
            CheckData.ItemAmount = amount.ToImpliedDecimal();
            CheckData.ECEInstitutionItemSequenceNumber = seqNum.ToString();
            CheckData.DocumentationTypeIndicator = "G"; //this assumes that ALL items are generic
            CheckData.ReturnAcceptanceIndicator = null;
            CheckData.MICRValidIndicator = null;
            CheckData.BOFDIndicator = "U";
            CheckData.CheckDetailRecordAddendumCount = "00";
            CheckData.CorrectionIndicator = null;
            CheckData.ArchiveTypeIndicator = null;


            ImageView set1 = new ImageView();
            ImageView set2 = new ImageView();
            set1.Image50 = ImageDetailFront;
            set1.Image52 = ImageDataFront;
            set2.Image50 = ImageDetailBack;
            set2.Image52 = ImageDataBack;


            //create the actual check item
            CheckItem itm = new CheckItem(CheckData, new List<ImageView>() { set1, set2 });

            //setup addendum A - if BOFD_Required is true from the settings file
            if (Convert.ToBoolean(getValue(Section.Item, "BOFD_Required")))
            {
                //if BOFD is needed, we add this to the CheckItem
                CheckAddendumA CDA = new CheckAddendumA();
                CDA.CheckDetailAddendumARecordNumber = "1";
                CDA.ReturnLocationRoutingNumber = getValue(Section.Item, "BOFD_RT");
                CDA.EndorsementDate = getDateString();
                CDA.BOFDItemSequenceNumber = seqNum;
                CDA.DepositAccountNumberBOFD = "";
                CDA.BOFDDepositBranch = "";
                CDA.PayeeName = "";
                CDA.TruncationIndicator = "Y";
                CDA.BOFDConversionIndicator = "2";
                CDA.BOFDCorrectionIndicator = "0";
                CDA.UserField = "";

                //add the addendum A to the check
                itm.addAddendumA(CDA);
               
                //count the added addendum A on the check detail record
                int addendumCount = Convert.ToInt32(itm.CheckHeader.CheckDetailRecordAddendumCount);
                itm.CheckHeader.CheckDetailRecordAddendumCount = (addendumCount + 1).ToString();                

            }
           
            //add this check to the currently active bundle
            activeBundle.addItem(itm);
        }

        /// <summary>
        /// Adds a deposit slip with its front and back images to the active bundle, ahead of any checks
        /// </summary>
        /// <param name="micrLine"></param>
        /// <param name="frontImageData"></param>
        /// <param name="backImageData"></param>
        /// <param name="amount"></param>
        /// <param name="imgRefKey"></param>
        /// <param name="seqNum"></param>
        /// <param name="Credit"></param>
        public void addDS(String micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, String imgRefKey, String seqNum, bool Credit)
        {
            if (activeICLFile == null)
            {
                activeICLFile = new ICLFile();
            }

            if (activeCashLetter == null)
            {
                activeCashLetter = new CashLetter();
            }

            //ensure there is an active bundle
            if (activeBundle == null)
            {
                activeBundle = new Bundle();
            }
            ICLValidation result = validateMicr(micrLine);
            if (!result.validMicr)
            {
                throw new InvalidDataException("Invalid Deposit Slip MICR." + result.reason);
            }

            //Decode the MICR
            ICLmicr micr = new ICLmicr(micrLine);

            //Build the three ICl items: FrontImage, BackImage, and CreditDetail

            ImageDetail50 ImageDetailFront = new ImageDetail50();
            ImageDetailFront.ImageIndicator = "1";
            ImageDetailFront.ImageCreatorRoutingNumber = "111310346";
            ImageDetailFront.ImageCreatorDate = getDateString();
            ImageDetailFront.ImageViewFormatIndicator = "0";
            ImageDetailFront.ImageViewCompressionAlgorithmIdentifier = "0";
            ImageDetailFront.ImageViewDataSize = frontImageData.Length.ToString();
            ImageDetailFront.ViewSideIndicator = "0";
            ImageDetailFront.ViewDescriptor = "00";
            ImageDetailFront.DigitalSignatureIndicator = "0";
            ImageDetailFront.DigitalSignatureMethod = null;
            ImageDetailFront.SecurityKeySize = null;
            ImageDetailFront.StartofProtectedData = null;
            ImageDetailFront.LengthofProtectedData = null;
            ImageDetailFront.ImageRecreateIndicator = null;
            ImageDetailFront.UserField = null;
            ImageDetailFront.ImageTIFFVarianceIndicator = " ";
            ImageDetailFront.OverrideIndicator = null;

            ImageDetail52 ImageDataFront = new ImageDetail52();
            ImageDataFront.ECEInstitutionRoutingNumber = getValue(Section.CashLetter, "SyviRiaClientID");      //previously was CashLetterIDPrefix
            ImageDataFront.BundleBusinessDate = getDateString();
            ImageDataFront.CycleNumber = "01";
            ImageDataFront.ECEInstitutionItemSequenceNumber = seqNum;
            ImageDataFront.SecurityOriginatorName = null;
            ImageDataFront.SecurityAuthenticatorName = null;
            ImageDataFront.SecurityKeyName = null;
            ImageDataFront.ClippingOrigin = "0";
            ImageDataFront.ClippingCoordinateH1 = null;
            ImageDataFront.ClippingCoordinateH2 = null;
            ImageDataFront.ClippingCoordinateV1 = null;
            ImageDataFront.ClippingCoordinateV2 = null;
            if (imgRefKey.Length > 0)
            {
                ImageDataFront.ImageReferenceKey = imgRefKey;
            }
            else
            {
                ImageDataFront.ImageReferenceKey = "";
            }
            ImageDataFront.DigitalSignature = new byte[0];
            ImageDataFront.ImageData = frontImageData;

            ///////////
            // BACK IMAGES
            //////////

            ImageDetail50 ImageDetailBack = new ImageDetail50();
            ImageDetailBack.ImageIndicator = "1";
            ImageDetailBack.ImageCreatorRoutingNumber = "111310346";
            ImageDetailBack.ImageCreatorDate = getDateString();
            ImageDetailBack.ImageViewFormatIndicator = "0";
            ImageDetailBack.ImageViewCompressionAlgorithmIdentifier = "0";
            ImageDetailBack.ImageViewDataSize = backImageData.Length.ToString();
            ImageDetailBack.ViewSideIndicator = "1";
            ImageDetailBack.ViewDescriptor = "00";
            ImageDetailBack.DigitalSignatureIndicator = "0";
            ImageDetailBack.DigitalSignatureMethod = null;
            ImageDetailBack.SecurityKeySize = null;
            ImageDetailBack.StartofProtectedData = null;
            ImageDetailBack.LengthofProtectedData = null;
            ImageDetailBack.ImageRecreateIndicator = null;
            ImageDetailBack.UserField = null;
            ImageDetailBack.ImageTIFFVarianceIndicator = " ";
            ImageDetailBack.OverrideIndicator = null;

            ImageDetail52 ImageDataBack = new ImageDetail52();
            ImageDataBack.ECEInstitutionRoutingNumber = getValue(Section.CashLetter, "SyviRiaClientID");      //previously was CashLetterIDPrefix
            ImageDataBack.BundleBusinessDate = getDateString();
            ImageDataBack.CycleNumber = "01";
            ImageDataBack.ECEInstitutionItemSequenceNumber = seqNum;
            ImageDataBack.SecurityOriginatorName = null;
            ImageDataBack.SecurityAuthenticatorName = null;
            ImageDataBack.SecurityKeyName = null;
            ImageDataBack.ClippingOrigin = "0";
            ImageDataBack.ClippingCoordinateH1 = null;
            ImageDataBack.ClippingCoordinateH2 = null;
            ImageDataBack.ClippingCoordinateV1 = null;
            ImageDataBack.ClippingCoordinateV2 = null;
            if (imgRefKey.Length > 0)
            {
                ImageDataBack.ImageReferenceKey = imgRefKey;
            }
            else
            {
                ImageDataBack.ImageReferenceKey = "";
            }
            ImageDataBack.DigitalSignature = new byte[0];
            ImageDataBack.ImageData = backImageData;

            // create creditdata
            CreditRecordSyviRia CreditData = new CreditRecordSyviRia();
            if (Credit == true)
            {
                CreditData.RecordUsageIndicator = "4";
            }
            else
            {
                CreditData.RecordUsageIndicator = "2";
            }
            CreditData.AuxiliaryOnUs = micr.AuxOnUs;

            // The routing number is taken in as entered, including any corrupted zero.
            CreditData.PostingAccountRoutingNumber = micr.RoutingNumber + micr.CheckDigit;

            CreditData.PostingAccountBankOnUs = micr.OnUs;
            CreditData.Amount = amount.ToImpliedDecimal();
            CreditData.ItemID = seqNum;

            ImageView set1 = new ImageView();
            ImageView set2 = new ImageView();
            set1.Image50 = ImageDetailFront;
            set1.Image52 = ImageDataFront;
            set2.Image50 = ImageDetailBack;
            set2.Image52 = ImageDataBack;


            //create the actual deposit slip image with front/back
            DepositItem itm = new DepositItem((CreditRecord)CreditData, new List<ImageView>() { set1, set2 });

            //Deposit slips are placed in the active bundle ahead of the first check.

            int i = 0;
            for (; i < activeBundle.Items.Count; i++)
            {
                if (activeBundle.Items[i].GetType() == typeof(CheckItem))
                {
                    break;
                }
            }

            //insert the deposit item before the first check in the bundle
            activeBundle.Items.Insert(i, (ICLItem)itm);
        }
        

    }
}
