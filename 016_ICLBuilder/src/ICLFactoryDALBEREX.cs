/*
 * Specialises the shared factory for the DALBEREX layout. addCheck lets the base build the check,
 * then adjusts the image records of the item just appended and attaches an addendum A. Both the
 * check and the addendum receive a ten-digit zero-padded sequence number. Bundle headers take
 * their ID from the active cash letter's current bundle count. addDepositSlipAsFirstItem builds a
 * credit item with front and back image views from configuration values and the caller's image
 * bytes. It inserts that item ahead of everything already in the active bundle, first creating the
 * file, cash letter and bundle if they are still null.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace ICLBuilder
{
    public class ICLFactoryDALBEREX : ICLFactory
    {
        public override void addCheck(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, string imgRefKey, string seqNum)
        {
            //Add Leading zeros to seqNum
            string zeroed = AddLeadingZeros(seqNum);
            // The padded number is what the base receives, so the check record and the addendum
            // below carry the same ten-digit value.
            base.addCheck(micrLine, frontImageData, backImageData, amount, imgRefKey, zeroed);
            // Depends on the base having appended the new check as the last item of activeBundle;
            // Last throws on an empty bundle and the cast throws if the last item is not a
            // CheckItem.
            CheckItem item = (CheckItem)activeBundle.Items.Last();
            foreach (ImageView img in item.ImageViews)
            {
                // Copies the type 52 image data length into the type 50 view data size so both
                // records report the same byte count.
                img.Image50.ImageViewDataSize = img.Image52.ImageDataLength.ToString();
                // Every view of this check reports a zero-length reference key and signature,
                // overriding whatever the base set.
                img.Image52.ImageReferenceKeyLength = "0000";
                img.Image52.DigitalSignatureLength = "00000";
            }

            // Runs after the image adjustments, using the same padded sequence number.
            AddAddendumAToLastCheck(zeroed);
        }
        public ICLFactoryDALBEREX(string fullPath) : base(fullPath) { }

        /// <summary>
        /// Keeps the base header and replaces only its ID with the active cash letter's bundle
        /// count at that moment, e.g. a cash letter holding no bundles yields "0" and one holding 2
        /// yields "2".
        /// </summary>
        protected override BundleHeader BuildBundleHeader()
        {
            BundleHeader BH = base.BuildBundleHeader();
            //DALBEREX goes by 0,1,2,3...
            BH.BundleID = activeCashLetter.Bundles.Count.ToString();
            return BH;

        }
        /// <summary>
        /// Pads a numeric sequence number to ten digits, e.g. "42" becomes "0000000042". A number
        /// of more than ten digits keeps all of them. Input that does not parse as a ulong, such as
        /// letters, an empty string or null, is returned unchanged.
        /// </summary>
        private string AddLeadingZeros(string seqNum)
        {
            ulong result;            
            if (ulong.TryParse(seqNum, out result))
            {                               
                return result.ToString("D10");

            }
            else
            {
                return seqNum;
            }           
        }

        public void addDepositSlipAsFirstItem(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, string imgRefKey, int seqNum)
        {
            // Creates missing containers on demand so a slip can be added before any check;
            // containers that already exist are reused.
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

            // Rejects the slip before anything is built, appending the validator's reason to the
            // exception message.
            ICLValidation val = validateDepositMicr(micrLine);
            if (!val.validMicr)
            {
                throw new InvalidDataException("Invalid Deposit Slip MICR." + val.reason);
            }

            ICLmicr micr = new ICLmicr(micrLine);

            // The front type 50 record uses side indicator "0" and the front byte count as its
            // size; every other value comes from the ImageView configuration section.
            ImageDetail50 iv_fm = new ImageDetail50();
            iv_fm.ImageIndicator = "1";// (1)';

            iv_fm.ImageCreatorRoutingNumber = getValue(Section.ImageView, "ImageCreatorRoutingNumber");
            iv_fm.ImageCreatorDate = getDateString();
            iv_fm.ImageViewFormatIndicator = getValue(Section.ImageView, "ImageViewFormatIndicator");
            iv_fm.ImageViewCompressionAlgorithmIdentifier = getValue(Section.ImageView, "ImageViewCompressionAlgorithmIdentifier");
            // Written as the decimal byte count, e.g. a 12000-byte image gives "12000".
            iv_fm.ImageViewDataSize = frontImageData.Length.ToString();
            iv_fm.ViewSideIndicator = "0";
            iv_fm.ViewDescriptor = getValue(Section.ImageView, "ViewDescriptor");

            iv_fm.DigitalSignatureIndicator = getValue(Section.ImageView, "DigitalSignatureIndicator");
            iv_fm.DigitalSignatureMethod = getValue(Section.ImageView, "DigitalSignatureMethod");
            iv_fm.SecurityKeySize = getValue(Section.ImageView, "SecurityKeySize");
            iv_fm.StartofProtectedData = getValue(Section.ImageView, "StartofProtectedData");
            iv_fm.LengthofProtectedData = getValue(Section.ImageView, "LengthofProtectedData");
            iv_fm.ImageRecreateIndicator = getValue(Section.ImageView, "ImageRecreateIndicator");
            iv_fm.UserField = getValue(Section.ImageView, "UserField");
            iv_fm.ImageTIFFVarianceIndicator = getValue(Section.ImageView, "ImageTIFFVarianceIndicator");
            iv_fm.OverrideIndicator = getValue(Section.ImageView, "OverrideIndicator");
            // The front type 52 record has no reference key and no signature, with their lengths
            // written as zero-filled strings, and carries the raw front bytes.
            ImageDetail52 iv_fd = new ImageDetail52();
            iv_fd.ECEInstitutionRoutingNumber = getValue(Section.ImageView, "ECEInstitutionRoutingNumber");
            iv_fd.BundleBusinessDate = getDateString();
            iv_fd.CycleNumber = getValue(Section.ImageView, "CycleNumber");
            // seqNum is an int here, so it is not zero-padded the way addCheck pads its string
            // sequence numbers; 42 stays "42".
            iv_fd.ECEInstitutionItemSequenceNumber = seqNum.ToString();
            iv_fd.SecurityOriginatorName = getValue(Section.ImageView, "SecurityOriginatorName");
            iv_fd.SecurityAuthenticatorName = getValue(Section.ImageView, "SecurityAuthenticatorName");
            iv_fd.SecurityKeyName = getValue(Section.ImageView, "SecurityKeyName");
            iv_fd.ClippingOrigin = getValue(Section.ImageView, "ClippingOrigin");
            iv_fd.ClippingCoordinateH1 = getValue(Section.ImageView, "ClippingCoordinateH1");
            iv_fd.ClippingCoordinateH2 = getValue(Section.ImageView, "ClippingCoordinateH2");
            iv_fd.ClippingCoordinateV1 = getValue(Section.ImageView, "ClippingCoordinateV1");
            iv_fd.ClippingCoordinateV2 = getValue(Section.ImageView, "ClippingCoordinateV2");
            iv_fd.ImageReferenceKey = string.Empty;
            iv_fd.ImageReferenceKeyLength = "0000";
            iv_fd.DigitalSignature = new byte[0];
            iv_fd.DigitalSignatureLength = "00000";
            iv_fd.ImageData = frontImageData;

            // The back records mirror the front ones except for side indicator "1" and the back
            // image bytes and size.
            ImageDetail50 iv_bm = new ImageDetail50();
            iv_bm.ImageIndicator = "1";// (1)';

            iv_bm.ImageCreatorRoutingNumber = getValue(Section.ImageView, "ImageCreatorRoutingNumber");
            iv_bm.ImageCreatorDate = getDateString();
            iv_bm.ImageViewFormatIndicator = getValue(Section.ImageView, "ImageViewFormatIndicator");
            iv_bm.ImageViewCompressionAlgorithmIdentifier = getValue(Section.ImageView, "ImageViewCompressionAlgorithmIdentifier");
            iv_bm.ImageViewDataSize = backImageData.Length.ToString();
            iv_bm.ViewSideIndicator = "1";
            iv_bm.ViewDescriptor = getValue(Section.ImageView, "ViewDescriptor");

            iv_bm.DigitalSignatureIndicator = getValue(Section.ImageView, "DigitalSignatureIndicator");
            iv_bm.DigitalSignatureMethod = getValue(Section.ImageView, "DigitalSignatureMethod");
            iv_bm.SecurityKeySize = getValue(Section.ImageView, "SecurityKeySize");
            iv_bm.StartofProtectedData = getValue(Section.ImageView, "StartofProtectedData");
            iv_bm.LengthofProtectedData = getValue(Section.ImageView, "LengthofProtectedData");
            iv_bm.ImageRecreateIndicator = getValue(Section.ImageView, "ImageRecreateIndicator");
            iv_bm.UserField = getValue(Section.ImageView, "UserField");
            iv_bm.ImageTIFFVarianceIndicator = getValue(Section.ImageView, "ImageTIFFVarianceIndicator");
            iv_bm.OverrideIndicator = getValue(Section.ImageView, "OverrideIndicator");

            ImageDetail52 iv_bd = new ImageDetail52();
            iv_bd.ECEInstitutionRoutingNumber = getValue(Section.ImageView, "ECEInstitutionRoutingNumber");
            iv_bd.BundleBusinessDate = getDateString();
            iv_bd.CycleNumber = getValue(Section.ImageView, "CycleNumber");
            iv_bd.ECEInstitutionItemSequenceNumber = seqNum.ToString();
            iv_bd.SecurityOriginatorName = getValue(Section.ImageView, "SecurityOriginatorName");
            iv_bd.SecurityAuthenticatorName = getValue(Section.ImageView, "SecurityAuthenticatorName");
            iv_bd.SecurityKeyName = getValue(Section.ImageView, "SecurityKeyName");
            iv_bd.ClippingOrigin = getValue(Section.ImageView, "ClippingOrigin");
            iv_bd.ClippingCoordinateH1 = getValue(Section.ImageView, "ClippingCoordinateH1");
            iv_bd.ClippingCoordinateH2 = getValue(Section.ImageView, "ClippingCoordinateH2");
            iv_bd.ClippingCoordinateV1 = getValue(Section.ImageView, "ClippingCoordinateV1");
            iv_bd.ClippingCoordinateV2 = getValue(Section.ImageView, "ClippingCoordinateV2");
            iv_bd.ImageReferenceKey = string.Empty;
            iv_bd.ImageReferenceKeyLength = "0000";
            iv_bd.DigitalSignature = new byte[0];
            iv_bd.DigitalSignatureLength = "00000";
            iv_bd.ImageData = backImageData;
            
            //DALBEREX Has Credit on Us.    Normally the Check Number.  Also tolerates missing trailing slash which can happen in the case of no check number.
            string routing = getValue(Section.Item, "PostingBankRoutingNumber");
            string deposit = getValue(Section.Item, "DepositAccountNumberBOFD");

            // CreditOnUs is the configured account followed by "/"; the item sequence number is
            // the unpadded int, and the type and indicator codes are fixed literals.
            CreditRecord credit = new CreditRecord
            {
                AuxiliaryOnUs = " ",
                ExternalProcessingCode = " ",                
                RoutingNumber = routing,
                CreditOnUs = deposit + "/",
                AmountOfCredit = amount.ToImpliedDecimal(),
                ItemSequenceNumber = seqNum.ToString(),
                DocumentationTypeIndicator = "G",
                AccountTpye = " ",
                WorkSource = "3",
                WorkType = " ",
                DebitCreditIndicator = "2"
            };



            // The front view goes first in the list and the back second.
            ImageView frontView = new ImageView();
            ImageView backView = new ImageView();
            frontView.Image50 = iv_fm;
            frontView.Image52 = iv_fd;
            backView.Image50 = iv_bm;
            backView.Image52 = iv_bd;
            List<ImageView> imgViews = new List<ImageView> { frontView, backView };


            DepositItem item = new DepositItem(credit, imgViews);



            // Index 0 places the slip before every item already in the active bundle; a second
            // call would place the newer slip ahead of the first.
            activeBundle.Items.Insert(0,item);


        }
    }
}
