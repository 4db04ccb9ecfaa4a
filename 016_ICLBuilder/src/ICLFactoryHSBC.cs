/*
 * Zero-pads item sequence numbers to 15 digits in check details, 52 records and each check's A
 * addendum. It also writes a deposit account into its bundle header, adjusts the 50 records, and
 * ends cash letters with its own header and totals. endCashLetter closes any open bundle and sums
 * the bundles' control counts and amounts into the cash letter control. It then attaches both
 * records and hands the cash letter to the active file.
 */
using System;

namespace ICLBuilder
{
    public class ICLFactoryHSBC : ICLFactory
    {
        public ICLFactoryHSBC(string fullPath)
            : base(fullPath)
        { }

        public override void addCheck(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, string imgRefKey, string seqNum)
        {
            base.addCheck(micrLine, frontImageData, backImageData, amount, imgRefKey, seqNum);

            // "123" becomes "000000000000123"; longer values are kept whole, since PadLeft never
            // truncates.
            AddAddendumAToLastCheck(seqNum.PadLeft(15,'0').ToString()); // zero pad to 15
        }

        protected override BundleHeader BuildBundleHeader()
        {
            // The deposit account comes from the Bundle configuration section and fills the
            // numeric-blank field that BundleHeaderHSBC places at index 11. ID and sequence number
            // follow the bundle count, so a third bundle gets "3" and "0003".
            return new BundleHeaderHSBC
            {
                CollectionTypeIndicator             = getValue(Section.Bundle, "CollectionTypeIndicator"),
                DestinationRoutingNumber            = getValue(Section.Bundle, "DestinationRoutingNumber"),
                ECEInstitutionRoutingNumber         = getValue(Section.Bundle, "ECEInstitutionRoutingNumber"),
                BundleBusinessDate                  = getDateString(),
                BundleCreationDate                  = getDateString(),
                BundleID                            = (activeCashLetter.Bundles.Count + 1).ToString(),
                BundleSequenceNumber                = (activeCashLetter.Bundles.Count + 1).ToString("D4"),
                CycleNumber                         = getValue(Section.Bundle, "CycleNumber"),
                ReturnLocationRoutingNumber         = getValue(Section.Bundle, "ReturnLocationRoutingNumber"),
                UserField                           = getValue(Section.Bundle, "UserFieldHeader"),
                HSBCDepositAccountNumber            = getValue(Section.Bundle, "DepositAccountNumber"),
            };
        }

        public override void endCashLetter()
        {
            if (activeCashLetter == null)
            {
                throw new InvalidOperationException("Cannot end Cash Letter.  There is no active cash letter");
            }

            // Ended before the totals loop, which reads each bundle's BundleControl.
            if (activeBundle != null)
            {
                endBundle();
            }

            CashLetterHeader clHeader = new CashLetterHeader
            {
                CollectionTypeIndicator = getValue(Section.CashLetter, "CollectionTypeIndicator"),
                DestinationRoutingNumber = getValue(Section.CashLetter, "DestinationRoutingNumber"),
                ECEInstitutionRoutingNumber = getValue(Section.CashLetter, "ECEInstitutionRoutingNumber"),
                CashLetterBusinessDate = getDateString(),
                CashLetterCreationDate = getDateString(),
                CashLetterCreationTime = getTimeString(),
                CashLetterRecordTypeIndicator = getValue(Section.CashLetter, "CashLetterRecordTypeIndicator"),
                CashLetterDocumentationTypeIndicator = getValue(Section.CashLetter, "CashLetterDocumentationTypeIndicator"),
                CashLetterID = getCashLetterTime(),
                OriginatorContactName = getValue(Section.CashLetter, "OriginatorContactName"),
                OriginatorContactPhoneNumber = getValue(Section.CashLetter, "OriginatorContactPhoneNumber"),
                FedWorkType = getValue(Section.CashLetter, "FedWorkType"),
                ReturnsIndicator = getValue(Section.CashLetter, "ReturnsIndicator"),
                UserField = getValue(Section.CashLetter, "UserField"),
            };

            var itemCount = 0;
            var imageCount = 0;
            var totalAmt = 0L;

            // Amounts and image counts are parsed from each control. For bundles of 10 and 5 items
            // with amounts 1500 and 250, the control gets 15 items and a total of "1750"; text
            // that is not numeric makes Convert throw.
            foreach (Bundle b in activeCashLetter.Bundles)
            {
                itemCount += b.Items.Count;
                totalAmt += Convert.ToInt64(b.BundleControl.BundleTotalAmount);
                imageCount += Convert.ToInt32(b.BundleControl.ImagesWithintheBundleCount);
            }

            CashLetterControl clControl = new CashLetterControl
            {
                BundleCount = activeCashLetter.Bundles.Count.ToString(),
                ItemsWithinCashLetterCount = itemCount.ToString(),
                CashLetterTotalAmount = totalAmt.ToString(),
                ImagesWithinCashLetterCount = imageCount.ToString(),
                ECEInstitutionName = getValue(Section.CashLetter, "ECEInstitutionName"),
                SettlementDate = getDateString(),
            };

            // The cash letter moves into the active file and activeCashLetter is cleared, so
            // calling this again before another cash letter starts throws
            // InvalidOperationException.
            activeCashLetter.ClHeader = clHeader;
            activeCashLetter.ClControl = clControl;
            activeICLFile.addCashLetter(activeCashLetter);
            activeCashLetter = null;
        }

        /// <summary>
        /// The addendum count is fixed at "01" to match the single A addendum that addCheck
        /// attaches, and the sequence number gets the same 15-digit padding.
        /// </summary>
        protected override CheckDetail BuildCheckDetailRecord(string micrLine, decimal amount, string seqNum)  //because we're adding an addendum with this in ICLFactory
        {
            CheckDetail cd = base.BuildCheckDetailRecord(micrLine, amount, seqNum);
            cd.CheckDetailRecordAddendumCount = "01";
            cd.ECEInstitutionItemSequenceNumber = seqNum.PadLeft(15, '0');  // hsbc zero pad to 15
            return cd;
        }

        /// <summary>
        /// The data size is set to seven zeros, and LengthofProtectedData becomes the image byte
        /// count, so a 48213-byte image gives "48213".
        /// </summary>
        protected override ImageDetail50 BuildImageDetail50(string viewSideIndicator, byte[] imageData) // because HSBC Image Details use a data size field
        {
            ImageDetail50 id50 = base.BuildImageDetail50(viewSideIndicator, imageData);
            id50.ImageViewDataSize = "0000000";
            id50.LengthofProtectedData = imageData.Length.ToString();
            return id50;
        }

        /// <summary>
        /// Pads the sequence number to 15 digits, matching the check detail and the addendum.
        /// </summary>
        protected override ImageDetail52 BuildImageDetail52(byte[] frontImageData, string imgRefKey, string seqNum) // needed because HSBC Image 52 has ZeroPaddedItemSeqNum field (on some items)
        {
            ImageDetail52 id52 = base.BuildImageDetail52(frontImageData, imgRefKey, seqNum);
            id52.ECEInstitutionItemSequenceNumber = seqNum.PadLeft(15, '0');  // hsbc zero pad to 15
            return id52;
        }

        /// <summary>
        /// Converts the current UTC time into the zone named by getTimeZoneID and formats hours,
        /// minutes, seconds and hundredths, so 14:05:09.37 becomes "14050937". An unknown zone ID
        /// makes the conversion throw TimeZoneNotFoundException.
        /// </summary>
        protected string getCashLetterTime()
        {
            DateTime cltimestamp;
            cltimestamp = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, getTimeZoneID());
            return String.Format("{0:HHmmssff}", cltimestamp);  //00-99 hundredths
        }
    }
}
