/*
 * Builds an image cash letter file in memory one check at a time and writes it to a stream.
 * addCheck opens the file, cash letter and bundle on demand, validates the MICR line through
 * validateMicr, puts a deposit item at the front of the first bundle, and rolls over to a new
 * bundle or cash letter at the size limits. endBundle, endCashLetter and writeICLFile close one
 * level each, and each first closes the open level beneath it. Their header and control records
 * take totals from children that are already closed. The active file, cash letter and bundle and
 * onFirstBundle are shared state, and writeICLFile clears it once the file is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace ICLBuilder
{
    public class ICLFactoryWF : ICLFactory
    {
        /// <summary>
        /// Limits that addCheck checks before adding each new check. The counts include the deposit
        /// item, so the first bundle holds the deposit plus at most 299 checks.
        /// </summary>
        private const int MAX_ITEMS_BUNDLE = 300;
        private const int MAX_ITEMS_CASHLETTER = 9750;

        /// <summary>
        /// True until the first bundle of a file is ended, and set true again after a file is
        /// written. While it is true, addCheck inserts the deposit item into an empty bundle, so
        /// only the first bundle of a file gets one.
        /// </summary>
        private bool onFirstBundle = true;
        
        /// <summary>
        /// Constructor to create an ICL file
        /// </summary>
        /// <param name="fullPath">file system location to write to</param>
        public ICLFactoryWF(string fullPath) : base (fullPath) { }
        
        /// <summary>
        /// ends the ICL file and writes the contents to disk
        /// </summary>
        public override void writeICLFile(Stream stream)
        {
            // Only addCheck creates the file, so at least one check must be added before writing.
            if (activeICLFile == null)
            {
                throw new InvalidOperationException("Cannot write ICL file.  There is no active ICL file");
            }
            
            // Closing the open cash letter also closes its open bundle, so the totals below
            // include every item.
            if (activeCashLetter != null)
            {
                endCashLetter();
            }

            FileHeaderWF fh = new FileHeaderWF();
            fh.StandardLevel = "03";
            fh.TestFileIndicator = getValue(Section.File, "TestFileIndicator");
            fh.ImmediateDestinationRoutingNumber = "121000248";
            fh.ImmediateOriginRoutingNumber = getValue(Section.File, "ImmediateOriginRoutingNumber");
            fh.FileCreationDate = getDateString();
            fh.FileCreationTime = getTimeString();
            fh.ResendIndicator = "N";
            fh.ImmediateDestinationName = "Wells Fargo Bank  ";
            fh.ImmediateOriginName = getValue(Section.File, "ImmediateOriginName");
            fh.FileIDModifier = "1";
            fh.CountryCode = "US";
            fh.UserField = null;
            fh.CompanionDocumentIndicator = null;

            // File item and amount totals come from each cash letter's control record, which
            // endCashLetter filled. Check and non-check counts come from the type of each item.
            int itemCount = 0, bundleCount = 0, checkCount = 0, dipositItemCount = 0;
            long checkAmountTotal = 0;

            foreach (CashLetter cl in activeICLFile.CashLetters)
            {                
                itemCount += Convert.ToInt32(cl.ClControl.ItemsWithinCashLetterCount);
                checkAmountTotal += Convert.ToInt64(cl.ClControl.CashLetterTotalAmount);

                bundleCount += cl.Bundles.Count;

                foreach (Bundle bnd in cl.Bundles)
                {
                    foreach (ICLItem item in bnd.Items)
                    {
                        if (item is CheckItem)
                        {
                            checkCount++;
                        }
                        else
                        {
                            dipositItemCount++;
                        }
                    }
                }
            }

            // The formula counts five records per check: a detail record and two image views, each
            // writing a 50 and a 52 record. Each bundle and each cash letter adds a header and a
            // control, and the file adds its own pair. For example, one deposit item and three
            // checks in one bundle and one cash letter give 1 + 15 + 2 + 2 + 2 = 22.
            int recordCount = dipositItemCount + checkCount * 5 + bundleCount * 2 + activeICLFile.CashLetters.Count * 2 + 2;
            FileControlWF fc = new FileControlWF();
            fc.CashLetterCount = activeICLFile.CashLetters.Count.ToString();
            fc.TotalRecordCount = recordCount.ToString();
            fc.TotalItemCount = itemCount.ToString();
            fc.FileTotalAmount = checkAmountTotal.ToString();
            fc.ImmediateOriginContactName = getValue(Section.File, "ImmediateOriginContactName");
            fc.ImmediateOriginPhoneNumber = getValue(Section.File, "ImmediateOriginPhoneNumber");
            
            ((DepositItem)activeICLFile.CashLetters[0].Bundles[0].Items[0]).DepositDetails.AmountOfCredit = checkAmountTotal.ToString();

            // The deposit item at the head of the first bundle now carries the check total of the
            // whole file as its credit amount. That cast needs the first item of the first bundle
            // to be the DepositItem that addCheck inserted.
            activeICLFile.Header = fh;
            activeICLFile.Control = fc;

            activeICLFile.writeData(stream);
            
            // Clearing state lets the next addCheck start a fresh file, whose first bundle again
            // gets a deposit item.
            onFirstBundle = true;
            activeICLFile = null;
        }
        
        /// <summary>
        /// ends the current CashLetter and stages it to the active ICLFile
        /// </summary>
        public override void endCashLetter()
        {
            // Precondition: a cash letter must be open, which happens only through addCheck.
            if (activeCashLetter == null)
            {
                throw new InvalidOperationException("Cannot end Cash Letter.  There is no active cash letter");
            }

            // The bundle must be closed first, because the cash letter totals below are summed
            // from each bundle's control record.
            if (activeBundle != null)
            {
                endBundle();
            }

            CashLetterHeaderWF ch = new CashLetterHeaderWF();
            ch.CollectionTypeIndicator = "01";
            ch.DestinationRoutingNumber = "121000248";
            ch.ECEInstitutionRoutingNumber = getValue(Section.CashLetter, "ECEInstitutionRoutingNumber");
            ch.CashLetterBusinessDate = getDateString();
            ch.CashLetterCreationDate = getDateString();
            ch.CashLetterCreationTime = getTimeString();
            ch.CashLetterRecordTypeIndicator = "I";
            ch.CashLetterDocumentationTypeIndicator = "G";
            // The ID is the CashLetterIDPrefix value plus this cash letter's one-based position,
            // padded to four digits. With prefix "CL" and no cash letters staged yet, it is
            // "CL0001".
            ch.CashLetterID = getValue(Section.CashLetter, "CashLetterIDPrefix") + (activeICLFile.CashLetters.Count + 1).ToString("D4");
            ch.OriginatorContactName = getValue(Section.CashLetter, "OriginatorContactName");
            ch.OriginatorContactPhoneNumber = getValue(Section.CashLetter, "OriginatorContactPhoneNumber");
            ch.FedWorkType = "C";

            int itemCount = 0, imageCount = 0;
            long checkAmountTotal = 0;

            // The item count includes the deposit item, while the amount and image totals come
            // from bundle controls that count checks only.
            foreach (Bundle bundle in activeCashLetter.Bundles)
            {
                itemCount += bundle.Items.Count;
                checkAmountTotal += Convert.ToInt64(bundle.BundleControl.BundleTotalAmount);
                imageCount += Convert.ToInt32(bundle.BundleControl.ImagesWithintheBundleCount);
            }

            CashLetterControlWF clc = new CashLetterControlWF();
            clc.BundleCount = activeCashLetter.Bundles.Count.ToString();
            clc.ItemsWithinCashLetterCount = itemCount.ToString();
            clc.CashLetterTotalAmount = checkAmountTotal.ToString();
            clc.ImagesWithinCashLetterCount = imageCount.ToString();
            clc.ECEInstitutionName = getValue(Section.CashLetter, "ECEInstitutionName");
            clc.SettlementDate = null;

            activeCashLetter.ClHeader = ch;
            activeCashLetter.ClControl = clc;

            // The cash letter is staged before the field is cleared, so the next cash letter's ID
            // and the file totals see it.
            activeICLFile.addCashLetter(activeCashLetter);
            activeCashLetter = null;
        }

        /// <summary>
        /// ends the current bundle and stages it to the active cashletter
        /// </summary>
        public override void endBundle()
        {
            // Precondition: a bundle must be open; addCheck and endCashLetter only call this when
            // one is.
            if (activeBundle == null)
            {
                throw new InvalidOperationException("Cannot end bundle.  There is no active bundle");
            }

            BundleHeaderWF bh = new BundleHeaderWF();
            bh.CollectionTypeIndicator = "01";
            bh.DestinationRoutingNumber = "121000248";
            bh.ECEInstitutionRoutingNumber = getValue(Section.Bundle, "ECEInstitutionRoutingNumber");
            bh.BundleBusinessDate = getDateString();
            bh.BundleCreationDate = getDateString();
            bh.BundleID = getValue(Section.Bundle, "BundleID");
            // One-based position of this bundle within its cash letter, taken before the bundle is
            // added to it.
            bh.BundleSequenceNumber = (activeCashLetter.Bundles.Count + 1).ToString();
            bh.CycleNumber = "01";
            bh.UserField = null;
            
            long bundleTotalAmount = 0;
            int imageCount = 0;
            //Bundle total aggregation code
            foreach (ICLItem item in activeBundle.Items)
            {
                // Only checks add an amount and two images, front and back. The deposit item adds
                // neither, but it still counts in ItemsWithintheBundleCount.
                if (item is CheckItem)
                {
                    imageCount +=2;
                    CheckItem ci = (CheckItem)item;
                    // ItemAmount holds the implied-decimal string set by addCheck, so summing it
                    // as a long keeps the total in the same units.
                    long current = Convert.ToInt64(ci.CheckHeader.ItemAmount);
                    bundleTotalAmount += current;
                }
            }
                
            BundleControlWF bc = new BundleControlWF();
            bc.ItemsWithintheBundleCount = activeBundle.Items.Count().ToString();
            bc.BundleTotalAmount = bundleTotalAmount.ToString();
            bc.MICRValidTotalAmount = null;
            bc.ImagesWithintheBundleCount = imageCount.ToString();
            bc.UserField = null;

            activeBundle.BundleHeader = bh;
            activeBundle.BundleControl = bc;

            activeCashLetter.addBundle(activeBundle);
            // Once any bundle is closed, later bundles in this file get no deposit item.
            onFirstBundle = false;
            activeBundle = null;
        }


        /// <summary>
        /// Checks a nine-digit string by weighting the first eight digits 7, 3, 9 in turn; the sum
        /// modulo 10 must equal the ninth digit. For "123456780": 7×(1+4+7)=84, 3×(2+5+8)=45 and
        /// 9×(3+6)=81 sum to 210, and 210 mod 10 = 0, which matches. A shorter string or a
        /// non-digit throws, and validateMicr reports that as a format failure.
        /// </summary>
        public bool mod10(String routingnumber)
        {
            int[] digits = new int[9];
            for (int i = 0; i < 9; i++)
            {
                digits[i] = int.Parse(routingnumber[i].ToString());
            }
            int n = (7 * (digits[0] + digits[3] + digits[6]) + 3 * (digits[1] + digits[4] + digits[7]) + 9 * (digits[2] + digits[5])) % 10;
            return (n == digits[8]);
        }

        /// <summary>
        /// runs checks on the micr line to make sure it will not be rejected during wells fargo validation
        /// </summary>
        /// <param name="micrString">micr line to check</param>
        public override ICLValidation validateMicr(string micrString)
        {
            // An empty reason means the MICR line passed. The first failing test in the chain
            // below sets the reason and skips the rest.
            string reason = "";

            try
            {
                ICLmicr micr = new ICLmicr(micrString);

                // This is read before any test, so an empty routing number throws here and is
                // reported as improperly formatted.
                char c1 = micr.RoutingNumber[0];

                if (micr.RoutingNumber.Contains("-"))
                {
                    reason = "Invalid foreign check.";
                }
                else if (micr.RoutingNumber.StartsWith("0000900"))
                {
                    reason = "Savings Bonds are not not a valid ICL item.";
                }
                else if (micr.OnUs.Length > 19)
                {
                    reason = "OnUs field is greater than 19 characters.";
                }
                else if(!mod10(micr.RoutingNumber + micr.CheckDigit))
                {
                    reason = "Routing Number number check digit is invalid.";
                }
                else if (!(micr.EPC == "4" || micr.EPC == " "))
                {
                    reason = "Invalid External Processing Code";
                }
                else if (!(c1 == '0' || c1 == '1' || c1 == '2' || c1 == '3' || c1 == '8'))
                {
                    reason = "Routing Number begins with invalid digit.";
                }
                else
                {
                    CheckDetailWF cd = new CheckDetailWF();
                    cd.AuxiliaryOnUS = micr.AuxOnUs;
                    cd.ExternalProcessingCode = micr.EPC;
                    cd.PayorBankRoutingNumber = micr.RoutingNumber;
                    cd.PayorBankRoutingNumberCheckDigit = micr.CheckDigit;
                    cd.OnUs = micr.OnUs;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error parsing MICR line.");
                Console.WriteLine(e.Message);
                Console.WriteLine(e.StackTrace);
                reason = "Improperly formatted MICR line.";
            }

            return new ICLValidation(reason == "", reason);
        }

        /// <summary>
        /// Adds the check to the current bundle and builds the check items
        /// </summary>
        /// <param name="micrLine">Micr line of check</param>
        /// <param name="frontImageData">front check image.
        /// Must be a 200x100, 1-bit deep, 1:1 uncompressed tiff</param>
        /// <param name="backImageData">back check image.
        /// Must be a 200x100, 1-bit deep, 1:1 uncompressed tiff</param>
        /// <param name="amount">amount of the check</param>
        /// <param name="imgRefKey">optional field, defaults to an empty string. Reference key for each side of the check</param>
        /// <param name="seqNum">effective image reference.  0-15 character field that is sent
        /// on to the drawer</param>
        public override void addCheck(String micrLine, byte[] frontImageData, byte[] backImageData,
            decimal amount, string imgRefKey, string seqNum)
        {
            // The file, cash letter and bundle are created on demand, so callers only add checks
            // and then call writeICLFile.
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

            // An invalid MICR line throws before the check is added, but any containers opened
            // above stay active.
            ICLValidation validateInfo = validateMicr(micrLine);
            if (!validateInfo.validMicr)
            {
                throw new InvalidDataException(validateInfo.reason);
            }

            // The line is parsed again because validateMicr returns only a pass flag and a reason.
            ICLmicr micr = new ICLmicr(micrLine);

            //If this is the first bundle, create the deposit ticket
            if (onFirstBundle && activeBundle.Items.Count == 0)
            {
                // The deposit item goes in at index 0 so that it leads the first bundle.
                // writeICLFile fills in its credit amount once the check total of the file is
                // known.
                CreditRecordWF deposit = new CreditRecordWF();
                deposit.CreditAccountNumber = this.getValue(Section.Bundle, "CreditAccountNumber");
                deposit.SerialNumber = null; //No requirement to include it.  No validation based on this.
                deposit.ItemSequenceNumber = "0";

                activeBundle.Items.Insert(0, new DepositItem(deposit));
            }

            //finish off and start a new cashletter or bundle if we need to
            if ((activeCashLetter.ItemCount + activeBundle.Items.Count) == MAX_ITEMS_CASHLETTER)
            {
                // The cash letter limit is tested first because endCashLetter also closes the
                // bundle. The open bundle's items are added to the cash letter's count because
                // they are not yet staged into it.
                endCashLetter();
                activeCashLetter = new CashLetter();
                activeBundle = new Bundle();
            }
            if (activeBundle.Items.Count == MAX_ITEMS_BUNDLE)
            {
                // A bundle that already holds exactly 300 items is closed, and the new check goes
                // into a fresh bundle.
                endBundle();
                activeBundle = new Bundle();
            }

            // The front and back views differ only in ViewSideIndicator, data size and image
            // bytes. Each view pairs a 50 record that describes the image with a 52 record that
            // carries it.
            ImageDetail50WF imgDetFront = new ImageDetail50WF();
            imgDetFront.ImageIndicator = "1"; //image and text
            imgDetFront.ImageCreatorRoutingNumber = getValue(Section.ImageView, "ImageCreatorRoutingNumber");
            imgDetFront.ImageCreatorDate = getDateString();
            imgDetFront.ImageViewFormatIndicator = "00"; //1bpp no compression
            imgDetFront.ImageViewCompressionAlgorithmIdentifier = "00"; //uncompressed
            imgDetFront.ImageViewDataSize = frontImageData.Length.ToString();
            imgDetFront.ViewSideIndicator = "0"; //front of document
            imgDetFront.ViewDescriptor = "00"; //normal orientation
            imgDetFront.DigitalSignatureIndicator = "0";
            imgDetFront.DigitalSignatureMethod = null;
            imgDetFront.SecurityKeySize = null;
            imgDetFront.StartofProtectedData = null;
            imgDetFront.LengthofProtectedData = null;
            imgDetFront.ImageRecreateIndicator = getValue(Section.ImageView, "ImageRecreateIndicator");
            imgDetFront.UserField = getValue(Section.ImageView, "UserField");

            ImageDetail52WF imgCls52Front = new ImageDetail52WF();
            imgCls52Front.ECEInstitutionRoutingNumber = getValue(Section.ImageView, "ECEInstitutionRoutingNumber");
            imgCls52Front.BundleBusinessDate = getDateString();
            imgCls52Front.CycleNumber = "01";
            // The same seqNum goes on both views and on the check detail, which ties them to one
            // item.
            imgCls52Front.ECEInstitutionItemSequenceNumber = seqNum.ToString();
            imgCls52Front.SecurityOriginatorName = null;
            imgCls52Front.SecurityAuthenticatorName = null;
            imgCls52Front.SecurityKeyName = null;
            imgCls52Front.ClippingOrigin = "0";
            imgCls52Front.ClippingCoordinateH1 = null;
            imgCls52Front.ClippingCoordinateH2 = null;
            imgCls52Front.ClippingCoordinateV1 = null;
            imgCls52Front.ClippingCoordinateV2 = null;
            // imgRefKey must not be null. An empty string leaves ImageReferenceKey unset.
            if (imgRefKey.Length > 0)
                imgCls52Front.ImageReferenceKey = imgRefKey;
            imgCls52Front.ImageData = frontImageData;

            ImageDetail50WF imgDetBack = new ImageDetail50WF();
            imgDetBack.ImageIndicator = "1"; //image and text
            imgDetBack.ImageCreatorRoutingNumber = getValue(Section.ImageView, "ImageCreatorRoutingNumber");
            imgDetBack.ImageCreatorDate = getDateString();
            imgDetBack.ImageViewFormatIndicator = "00"; //1bpp no compression
            imgDetBack.ImageViewCompressionAlgorithmIdentifier = "00"; //uncompressed
            imgDetBack.ImageViewDataSize = backImageData.Length.ToString();
            imgDetBack.ViewSideIndicator = "1"; //back of document
            imgDetBack.ViewDescriptor = "00"; //normal orientation
            imgDetBack.DigitalSignatureIndicator = "0";
            imgDetBack.DigitalSignatureMethod = null;
            imgDetBack.SecurityKeySize = null;
            imgDetBack.StartofProtectedData = null;
            imgDetBack.LengthofProtectedData = null;
            imgDetBack.ImageRecreateIndicator = getValue(Section.ImageView, "ImageRecreateIndicator");
            imgDetBack.UserField = getValue(Section.ImageView, "UserField");

            ImageDetail52WF imgCls52Back = new ImageDetail52WF();
            imgCls52Back.ECEInstitutionRoutingNumber = getValue(Section.ImageView, "ECEInstitutionRoutingNumber");
            imgCls52Back.BundleBusinessDate = getDateString();
            imgCls52Back.CycleNumber = "01";
            imgCls52Back.ECEInstitutionItemSequenceNumber = seqNum.ToString();
            imgCls52Back.SecurityOriginatorName = null;
            imgCls52Back.SecurityAuthenticatorName = null;
            imgCls52Back.SecurityKeyName = null;
            imgCls52Back.ClippingOrigin = "0";
            imgCls52Back.ClippingCoordinateH1 = null;
            imgCls52Back.ClippingCoordinateH2 = null;
            imgCls52Back.ClippingCoordinateV1 = null;
            imgCls52Back.ClippingCoordinateV2 = null;
            if (imgRefKey.Length > 0)
                imgCls52Back.ImageReferenceKey = imgRefKey;
            imgCls52Back.ImageData = backImageData;

            CheckDetailWF checkDetail = new CheckDetailWF();
            checkDetail.AuxiliaryOnUS = micr.AuxOnUs;
            checkDetail.ExternalProcessingCode = micr.EPC;
            checkDetail.PayorBankRoutingNumber = micr.RoutingNumber;
            checkDetail.PayorBankRoutingNumberCheckDigit = micr.CheckDigit;
            checkDetail.OnUs = micr.OnUs;
            // endBundle later parses this string as a long to total the bundle.
            checkDetail.ItemAmount = amount.ToImpliedDecimal();
            checkDetail.ECEInstitutionItemSequenceNumber = seqNum.ToString();
            checkDetail.DocumentationTypeIndicator = "G";
            checkDetail.ReturnAcceptanceIndicator = null;
            checkDetail.MICRValidIndicator = null;
            checkDetail.BOFDIndicator = "U"; //Unclassified Correspondence
            checkDetail.CheckDetailRecordAddendumCount = "00";
            checkDetail.CorrectionIndicator = null;
            checkDetail.ArchiveTypeIndicator = "B";

            ImageView checkImageFront = new ImageView();
            ImageView checkImageBack = new ImageView();

            checkImageFront.Image50 = imgDetFront;
            checkImageFront.Image52 = imgCls52Front;

            checkImageBack.Image50 = imgDetBack;
            checkImageBack.Image52 = imgCls52Back;

            // The list puts the front view before the back view.
            CheckItem check = new CheckItem(checkDetail, new List<ImageView> { checkImageFront, checkImageBack });

            // The check is added after any rollover above, so it lands in a bundle that has room.
            activeBundle.addItem(check);
        }
    }
}
