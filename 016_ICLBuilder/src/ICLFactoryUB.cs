/*
 * Assembles an image cash letter in memory and writes it to a stream. addCheck and addDepositItem
 * each build one item from a MICR line, an amount and front and back image bytes and append it to
 * the active bundle, creating the active file, cash letter and bundle on first use. endBundle,
 * endCashLetter and writeICLFile close those three levels from the inside out: each computes a
 * control record from the totals of the level below, attaches the finished object to its parent
 * and clears the active reference. writeICLFile then derives the file-wide record count and amount
 * and writes everything out. Most record values come from configuration sections read through
 * getValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace ICLBuilder
{
    /// <summary>
    /// activeICLFile, activeCashLetter and activeBundle are shared with the base class and are the
    /// only link between the add and end methods, so calls run as adds, then endBundle or
    /// endCashLetter as needed, then writeICLFile.
    /// </summary>
    public class ICLFactoryUB : ICLFactory
    {

        /// <summary>
        /// Only passes fullPath to the base; the file, cash letter and bundle are created later by
        /// the first add.
        /// </summary>
        public ICLFactoryUB(string fullPath) : base(fullPath) { }

        /// <summary>
        /// Builds a check item with two image views and, when configured, an addendum A record
        /// whose count is kept in the check detail so writeICLFile can include it in the record
        /// total.
        /// </summary>
        public override void addCheck(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, string imgRefKey, string seqNum)
        {


            // Each missing level is created independently, so the first add after writeICLFile or
            // endCashLetter starts a new file or cash letter without any separate begin call.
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

            // Front view, ViewSideIndicator "0"; the back view below differs only in "1" and its
            // image bytes. ImageViewDataSize is left null rather than computed from the image
            // length here.
            ImageDetail50 frontImage50 = new ImageDetail50()
            {
                ImageIndicator = "1",
                ImageCreatorRoutingNumber = getValue(Section.ImageView, "ImageCreatorRoutingNumber"),
                ImageCreatorDate = getDateString(),
                ImageViewFormatIndicator = getValue(Section.ImageView, "ImageViewFormatIndicator"),
                ImageViewCompressionAlgorithmIdentifier = getValue(Section.ImageView, "ImageViewCompressionAlgorithmIdentifier"),
                ImageViewDataSize = null,
                ViewSideIndicator = "0",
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

            // The 52 record carries the image bytes and imgRefKey. Both views receive the same
            // seqNum and imgRefKey, tying them to one item, and DigitalSignature is an empty
            // array.
            ImageDetail52 frontImage52 = new ImageDetail52()
            {
                ECEInstitutionRoutingNumber = getValue(Section.ImageView, "ECEInstitutionRoutingNumber"),
                BundleBusinessDate = getDateString(),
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
                DigitalSignature = new Byte[0],
                ImageData = frontImageData
            };

            ImageDetail50 backImage50 = new ImageDetail50()
            {
                ImageIndicator = "1",
                ImageCreatorRoutingNumber = getValue(Section.ImageView, "ImageCreatorRoutingNumber"),
                ImageCreatorDate = getDateString(),
                ImageViewFormatIndicator = getValue(Section.ImageView, "ImageViewFormatIndicator"),
                ImageViewCompressionAlgorithmIdentifier = getValue(Section.ImageView, "ImageViewCompressionAlgorithmIdentifier"),
                ImageViewDataSize = null,
                ViewSideIndicator = "1",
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

            ImageDetail52 backImage52 = new ImageDetail52()
            {
                ECEInstitutionRoutingNumber = getValue(Section.ImageView, "ECEInstitutionRoutingNumber"),
                BundleBusinessDate = getDateString(),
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
                DigitalSignature = new Byte[0],
                ImageData = backImageData
            };

            // BuildCheckDetailRecord is virtual and not overridden in this class, so the check
            // detail comes from the base implementation.
            CheckDetail checkDetail = BuildCheckDetailRecord(micrLine, amount, seqNum);

            ImageView frontImageView = new ImageView();
            ImageView backImageView = new ImageView();
            frontImageView.Image50 = frontImage50;
            frontImageView.Image52 = frontImage52;
            backImageView.Image50 = backImage50;
            backImageView.Image52 = backImage52;

            // Front then back; writeICLFile's record total counts two views per item, each holding
            // one 50 and one 52 record.
            CheckItem item = new CheckItem(checkDetail, new List<ImageView> { frontImageView, backImageView });

            // Do we need to build a Check Detail Addendum A record?
            if (Convert.ToBoolean(getValue(Section.Item, "BOFD_Required")))
            {
                // Convert.ToBoolean on the BOFD_Required text accepts only "True" or "False" in
                // any letter case and throws FormatException for text such as "1" or "yes". Only
                // BOFD_RT, the date and seqNum vary; the other addendum values below are fixed.
                CheckAddendumA addendum = new CheckAddendumA();
                // addCheck attaches exactly one addendum per check, so its record number is always
                // "1".
                addendum.CheckDetailAddendumARecordNumber = "1";
                addendum.ReturnLocationRoutingNumber = getValue(Section.Item, "BOFD_RT");
                addendum.EndorsementDate = getDateString();
                addendum.BOFDItemSequenceNumber = seqNum;
                addendum.DepositAccountNumberBOFD = "";
                addendum.BOFDDepositBranch = "";
                addendum.PayeeName = "";
                addendum.TruncationIndicator = "Y";
                addendum.BOFDConversionIndicator = "2";
                addendum.BOFDCorrectionIndicator = "0";
                addendum.UserField = "";
                // Attaching the addendum without the count update below would leave writeICLFile's
                // TotalRecordCount one short for this check.
                item.addAddendumA(addendum);

                // Update the item count in the check header
                int addendumCount = Convert.ToInt32(item.CheckHeader.CheckDetailRecordAddendumCount);
                // The count is parsed, incremented and written back as plain digits, e.g. "00"
                // parses to 0 and is stored as "1".
                addendumCount++;
                item.CheckHeader.CheckDetailRecordAddendumCount = addendumCount.ToString();
            }

            // No bundle size limit is applied here; endBundle computes the bundle totals later
            // from every item present.
            activeBundle.addItem(item);
        }

        /// <summary>
        /// Builds a DepositItem around a CreditRecord with the same four image records as a check;
        /// the MICR line is parsed by ICLmicr instead of BuildCheckDetailRecord, and no addendum is
        /// ever attached.
        /// </summary>
        public void addDepositItem(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, string imgRefKey, string seqNum)
        {


            // Same lazy creation as addCheck, so a deposit item can be the first item of a file.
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

            ImageDetail50 frontImage50 = new ImageDetail50()
            {
                ImageIndicator = "1",
                ImageCreatorRoutingNumber = getValue(Section.ImageView, "ImageCreatorRoutingNumber"),
                ImageCreatorDate = getDateString(),
                ImageViewFormatIndicator = getValue(Section.ImageView, "ImageViewFormatIndicator"),
                ImageViewCompressionAlgorithmIdentifier = getValue(Section.ImageView, "ImageViewCompressionAlgorithmIdentifier"),
                ImageViewDataSize = null,
                ViewSideIndicator = "0",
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

            ImageDetail52 frontImage52 = new ImageDetail52()
            {
                ECEInstitutionRoutingNumber = getValue(Section.ImageView, "ECEInstitutionRoutingNumber"),
                BundleBusinessDate = getDateString(),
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
                DigitalSignature = new Byte[0],
                ImageData = frontImageData
            };

            ImageDetail50 backImage50 = new ImageDetail50()
            {
                ImageIndicator = "1",
                ImageCreatorRoutingNumber = getValue(Section.ImageView, "ImageCreatorRoutingNumber"),
                ImageCreatorDate = getDateString(),
                ImageViewFormatIndicator = getValue(Section.ImageView, "ImageViewFormatIndicator"),
                ImageViewCompressionAlgorithmIdentifier = getValue(Section.ImageView, "ImageViewCompressionAlgorithmIdentifier"),
                ImageViewDataSize = null,
                ViewSideIndicator = "1",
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

            ImageDetail52 backImage52 = new ImageDetail52()
            {
                ECEInstitutionRoutingNumber = getValue(Section.ImageView, "ECEInstitutionRoutingNumber"),
                BundleBusinessDate = getDateString(),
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
                DigitalSignature = new Byte[0],
                ImageData = backImageData
            };

            // The raw micrLine is parsed with no delimiter substitution, so it must already be in
            // the form ICLmicr expects.
            ICLmicr microLine = new ICLmicr(micrLine);

            // Routing number and check digit are joined into the single RoutingNumber field, the
            // amount uses the same ToImpliedDecimal conversion as check amounts, and the last four
            // fields are set to a single space.
            CreditRecord credit61 = new CreditRecord()
            {
                AuxiliaryOnUs = microLine.AuxOnUs,
                ExternalProcessingCode = microLine.EPC,
                RoutingNumber = microLine.RoutingNumber + microLine.CheckDigit,
                CreditOnUs = microLine.OnUs,
                AmountOfCredit = amount.ToImpliedDecimal(),
                ItemSequenceNumber = seqNum.ToString(),
                DocumentationTypeIndicator = " ", // Per the FRB spec: This field No data will be populated in this release of the ICL form and will default to blank
                AccountTpye = " ",
                WorkSource = " ",
                WorkType = " ",
                DebitCreditIndicator = " "
            };

            ImageView frontImageView = new ImageView();
            ImageView backImageView = new ImageView();
            frontImageView.Image50 = frontImage50;
            frontImageView.Image52 = frontImage52;
            backImageView.Image50 = backImage50;
            backImageView.Image52 = backImage52;

            // Holding two views, this item adds five records to writeICLFile's total like a check,
            // but endBundle skips it when summing items and amounts while still counting its two
            // images.
            DepositItem item = new DepositItem(credit61, new List<ImageView> { frontImageView, backImageView });

            activeBundle.addItem(item);
        }

        /// <summary>
        /// Any open cash letter is ended first, which in turn ends an open bundle, so the totals
        /// below include every added item.
        /// </summary>
        public override void writeICLFile(Stream stream)
        {

            if (activeICLFile == null)
            {
                // Thrown when nothing was added since construction or since the previous write,
                // because a successful write clears activeICLFile.
                throw new InvalidOperationException("Cannot write ICL file.  There is no active ICL file");
            }

            // endCashLetter throws when there is no active cash letter, so this guard lets a write
            // follow an explicit endCashLetter.
            if (activeCashLetter != null)
            {
                endCashLetter();
            }

            // Build FileHeader
            FileHeader header = new FileHeader()
            {
                StandardLevel = getValue(Section.File, "StandardLevel"),
                TestFileIndicator = getValue(Section.File, "TestFileIndicator"),
                ImmediateDestinationRoutingNumber = getValue(Section.File, "ImmediateDestinationRoutingNumber"),
                ImmediateOriginRoutingNumber = getValue(Section.File, "ImmediateOriginRoutingNumber"),
                FileCreationDate = getDateString(),
                FileCreationTime = getTimeString(),
                ResendIndicator = getValue(Section.File, "ResendIndicator"),
                ImmediateDestinationName = getValue(Section.File, "ImmediateDestinationName"),
                ImmediateOriginName = getValue(Section.File, "ImmediateOriginName"),
                FileIDModifier = getValue(Section.File, "FileIDModifier"),
                CountryCode = getValue(Section.File, "CountryCode"),
                UserField = getValue(Section.File, "UserField"),
                CompanionDocumentIndicator = getValue(Section.File, "CompanionDocumentIndicator"),
            };

            // Calculate data to be populated in the control file.
            int totalRecords = 0;
            // TotalItemCount comes from the cash letter controls, so it counts only check items,
            // as endBundle does.
            int totalItemCount = 0;
            int cashLetterRecordCount = 0;
            int totalChecksAddendumCount = 0;
            int numBundles = 0;
            // long holds the sum of amounts parsed with Convert.ToInt64, so every
            // CashLetterTotalAmount string must be plain digits.
            long totalCreditAmount = 0;

            foreach (CashLetter cashLetter in activeICLFile.CashLetters)
            {
                // Reads ClControl, which endCashLetter sets on every cash letter before adding it
                // to the file.
                totalItemCount += Convert.ToInt32(cashLetter.ClControl.ItemsWithinCashLetterCount);
                totalCreditAmount += Convert.ToInt64(cashLetter.ClControl.CashLetterTotalAmount);
                // cashLetterRecordCount accumulates the number of bundles across all cash letters.
                cashLetterRecordCount += cashLetter.Bundles.Count;
                // Need to iterate through numChecks addendum records to get the addendumCount for each check
                foreach (Bundle bundle in cashLetter.Bundles)
                {
                    // Only CheckItem details carry an addendum count; deposit items add none.
                    foreach (ICLItem item in bundle.Items)
                    {
                        if (item is CheckItem)
                        {
                            totalChecksAddendumCount += Convert.ToInt32(((CheckItem)item).CheckHeader.CheckDetailRecordAddendumCount);
                        }
                    }
                    // numBundles accumulates the number of items in each bundle, checks and
                    // deposit items alike.
                    numBundles += bundle.Items.Count;
                }
            }

            // Each item is five records (one detail plus a 50 and a 52 record for each of two
            // views), each bundle and cash letter two (header and control), plus the file header
            // and control, plus one per addendum. Example: one cash letter with one bundle of
            // three checks, one having an addendum A, gives 3*5 + 1*2 + 1*2 + 2 + 1 = 22.
            totalRecords = (numBundles * 5) + (cashLetterRecordCount * 2) + (activeICLFile.CashLetters.Count * 2) + 2 + totalChecksAddendumCount;


            // FileTotalAmount is the sum of the cash letter totals, in the same whole-number form
            // the lower controls use.
            FileControl control = new FileControl()
            {
                CashLetterCount = activeICLFile.CashLetters.Count.ToString(),
                TotalRecordCount = totalRecords.ToString(),
                TotalItemCount = totalItemCount.ToString(),
                FileTotalAmount = totalCreditAmount.ToString(),
                ImmediateOriginContactName = getValue(Section.File, "ImmediateOriginContactName"),
                ImmediateOriginPhoneNumber = getValue(Section.File, "ImmediateOriginPhoneNumber")
            };

            // Header and control are attached only here, after every cash letter is in place,
            // because the control totals depend on all of them.
            activeICLFile.Header = header;
            activeICLFile.Control = control;
            activeICLFile.writeData(stream);
            // Clearing the file makes the next add start a new one, and a second write with no new
            // items throws the exception above.
            activeICLFile = null;

        }

        /// <summary>
        /// An open bundle is ended first so it is counted; the header comes from the CashLetter
        /// section and the control from the bundle controls.
        /// </summary>
        public override void endCashLetter()
        {

            if (activeCashLetter == null)
            {
                throw new InvalidOperationException("Cannot end Cash Letter.  There is no active cash letter");
            }

            if (activeBundle != null)
            {
                // Must run before the totals loop, or the open bundle would be missing from
                // activeCashLetter.Bundles and from every count.
                endBundle();
            }

            // Business and creation dates both come from getDateString at the moment the cash
            // letter is ended, not when its first item was added.
            CashLetterHeader header = new CashLetterHeader()
            {
                CollectionTypeIndicator = getValue(Section.CashLetter, "CollectionTypeIndicator"),
                DestinationRoutingNumber = getValue(Section.CashLetter, "DestinationRoutingNumber"),
                ECEInstitutionRoutingNumber = getValue(Section.CashLetter, "ECEInstitutionRoutingNumber"),
                CashLetterBusinessDate = getDateString(),
                CashLetterCreationDate = getDateString(),
                CashLetterCreationTime = getTimeString(),
                CashLetterRecordTypeIndicator = getValue(Section.CashLetter, "CashLetterRecordTypeIndicator"),
                CashLetterDocumentationTypeIndicator = getValue(Section.CashLetter, "CashLetterDocumentationTypeIndicator"),
                CashLetterID = getValue(Section.CashLetter, "CashLetterID"),
                OriginatorContactName = getValue(Section.CashLetter, "OriginatorContactName"),
                OriginatorContactPhoneNumber = getValue(Section.CashLetter, "OriginatorContactPhoneNumber"),
                FedWorkType = getValue(Section.CashLetter, "FedWorkType"),
                ReturnsIndicator = getValue(Section.CashLetter, "ReturnsIndicator"),
                UserField = getValue(Section.CashLetter, "UserField")
            };
            // Calculate data to be populated in the cash letter control.
            int itemsWithinCashLetter = 0;
            // Each total is parsed back from the strings endBundle stored, e.g. bundles with item
            // counts "2" and "3" give 5.
            int imagesWithinCashLetter = 0;
            long cashLetterTotalAmount = 0;

            foreach (Bundle bundle in activeCashLetter.Bundles)
            {
                itemsWithinCashLetter += Convert.ToInt32(bundle.BundleControl.ItemsWithintheBundleCount);
                cashLetterTotalAmount += Convert.ToInt64(bundle.BundleControl.BundleTotalAmount);
                imagesWithinCashLetter += Convert.ToInt32(bundle.BundleControl.ImagesWithintheBundleCount);
            }

            // SettlementDate is also the current getDateString value.
            CashLetterControl control = new CashLetterControl()
            {
                BundleCount = activeCashLetter.Bundles.Count.ToString(),
                ItemsWithinCashLetterCount = itemsWithinCashLetter.ToString(),
                CashLetterTotalAmount = cashLetterTotalAmount.ToString(),
                ImagesWithinCashLetterCount = imagesWithinCashLetter.ToString(),
                ECEInstitutionName = getValue(Section.CashLetter, "ECEInstitutionName"),
                SettlementDate = getDateString()
            };

            activeCashLetter.ClHeader = header;
            activeCashLetter.ClControl = control;
            // Needs activeICLFile to exist; the add methods create it together with the cash
            // letter, so an active cash letter implies an active file.
            activeICLFile.addCashLetter(activeCashLetter);
            // Clearing it lets the next add create a new cash letter within the same file.
            activeCashLetter = null;
        }

        /// <summary>
        /// Takes the header from BuildBundleHeader and the control from the check items held, then
        /// attaches the bundle to the active cash letter.
        /// </summary>
        public override void endBundle()
        {
            if (activeBundle == null)
            {
                throw new InvalidOperationException("Cannot end bundle.  There is no active bundle");
            }

            // BuildBundleHeader is not defined in this class, so the header comes from the base
            // implementation.
            BundleHeader bundleHeader = BuildBundleHeader();

            // Calculate data to populated in the bundle control.
            long bundleTotalAmount = 0;
            long MICRValidTotalAmount = 0;
            int itemsInBundle = 0;

            // Only CheckItem entries add to the counts and amounts; DepositItem entries are
            // skipped.
            foreach (ICLItem item in activeBundle.Items)
            {
                if (item is CheckItem)
                {
                    CheckItem check = (CheckItem)item;
                    // ItemAmount must be a plain integer string; Convert.ToInt64 throws
                    // FormatException on anything else, such as "12.50".
                    long checkAmount = Convert.ToInt64(check.CheckHeader.ItemAmount);
                    bundleTotalAmount += checkAmount;
                    itemsInBundle++;
                    // Only an exact "1" counts toward the MICR-valid total. Example: checks of
                    // 1250 and 500 with indicators "1" and "2" give a bundle total of 1750, a
                    // MICR-valid total of 1250 and an item count of 2.
                    if (check.CheckHeader.MICRValidIndicator == "1")
                    {
                        MICRValidTotalAmount += checkAmount;
                    }
                }
            }

            // ImagesWithintheBundleCount is two per item of any kind, matching the front and back
            // views the add methods create.
            BundleControl control = new BundleControl()
            {
                ItemsWithintheBundleCount = itemsInBundle.ToString(),
                BundleTotalAmount = bundleTotalAmount.ToString(),
                MICRValidTotalAmount = MICRValidTotalAmount.ToString(),
                ImagesWithintheBundleCount = (activeBundle.Items.Count() * 2).ToString(),
                UserField = getValue(Section.Bundle, "UserFieldControl")
            };

            activeBundle.BundleHeader = bundleHeader;
            activeBundle.BundleControl = control;
            // Needs an active cash letter; the add methods create one with the bundle, and
            // endCashLetter calls this while it still holds its cash letter.
            activeCashLetter.addBundle(activeBundle);
            // Clearing it lets the next add start a new bundle in the same cash letter.
            activeBundle = null;
        }
    }
}
