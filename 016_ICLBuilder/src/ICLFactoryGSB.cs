/*
 * Caps bundles at 249 items before each check is added, and can also add deposit slips.
 * addDepositSlip makes sure a file, a cash letter and a bundle exist, then validates and parses
 * the MICR line. It builds front and back image records from ImageView configuration values and a
 * credit record from the MICR fields. Finally it appends the resulting DepositItem to the active
 * bundle, which deposit slips share with checks.
 */
using System.Collections.Generic;
using System.IO;

namespace ICLBuilder
{
    public class ICLFactoryGSB : ICLFactory
    {
        private const int MAX_ITEMS_BUNDLE = 249;

        public override void addCheck(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, string imgRefKey, string seqNum)
        {
            // With no active bundle the size check is skipped and the call goes straight to the
            // base method.
            if (activeBundle != null)
            {
                // The test runs before the check is added, so a bundle already holding 249 items
                // is ended and replaced, and the 250th check lands in the new bundle.
                if (activeBundle.Items.Count >= MAX_ITEMS_BUNDLE)
                {
                    endBundle();
                    // Assigned right after endBundle, so activeBundle is a fresh, non-null bundle
                    // when base.addCheck runs.
                    activeBundle = new Bundle();
                }
            }
            
            base.addCheck(micrLine, frontImageData, backImageData, amount, imgRefKey, seqNum);
        }

        public ICLFactoryGSB(string fullPath)
            : base(fullPath)
        { }

        /// <summary>
        /// Here the sequence number is an int, turned into text with ToString and no padding, so 42
        /// becomes "42" in the 52 records and in the credit record.
        /// </summary>
        public void addDepositSlip(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, string imgRefKey, int seqNum)
        {
            // Missing containers are created on demand, so a deposit slip may be the first thing
            // added to the factory.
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

            // validateDepositMicr's result decides whether to go on; on failure its reason text is
            // appended straight after "MICR." in the exception message.
            ICLValidation val = validateDepositMicr(micrLine);

            if (!val.validMicr)
            {
                throw new InvalidDataException("Invalid Deposit Slip MICR." + val.reason);
            }

            // Parsed once; its AuxOnUs, EPC, routing number, check digit and OnUs fields feed the
            // credit record below.
            ICLmicr micr = new ICLmicr(micrLine);
            // The front and back 50 records carry the same configured values and differ only in
            // ViewSideIndicator, "0" for the front and "1" for the back; ImageViewDataSize is left
            // null.
            ImageDetail50 id50Front = new ImageDetail50
            {
                ImageIndicator = "1",
                ImageCreatorRoutingNumber = getValue(Section.ImageView, "ImageCreatorRoutingNumber"),
                ImageCreatorDate = getDateString(),
                ImageViewFormatIndicator = getValue(Section.ImageView, "ImageViewFormatIndicator"),
                ImageViewCompressionAlgorithmIdentifier = getValue(Section.ImageView, "ImageViewCompressionAlgorithmIdentifier"),
                ImageViewDataSize = null,
                ViewSideIndicator = "0", //front
                ViewDescriptor = getValue(Section.ImageView, "ViewDescriptor"),
                DigitalSignatureIndicator = getValue(Section.ImageView, "DigitalSignatureIndicator"),
                DigitalSignatureMethod = getValue(Section.ImageView, "DigitalSignatureMethod"),
                SecurityKeySize = getValue(Section.ImageView, "SecurityKeySize"),
                StartofProtectedData = getValue(Section.ImageView, "StartofProtectedData"),
                LengthofProtectedData = getValue(Section.ImageView, "LengthofProtectedData"),
                ImageRecreateIndicator = getValue(Section.ImageView, "ImageRecreateIndicator"),
                UserField = getValue(Section.ImageView, "UserField"),
                ImageTIFFVarianceIndicator = getValue(Section.ImageView, "ImageTIFFVarianceIndicator"),
                OverrideIndicator = getValue(Section.ImageView, "OverrideIndicator"),
                                                                                  // No DigitalSignature for Deposit Tickets ...
            };

            // Both 52 records take the date from getDateString, an empty DigitalSignature array
            // and the caller's image reference key; front and back differ only in ImageData.
            ImageDetail52 id52Front = new ImageDetail52
            {
                ECEInstitutionRoutingNumber = getValue(Section.ImageView, "ECEInstitutionRoutingNumber"),
                BundleBusinessDate = getDateString(),// always date generated 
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
                DigitalSignature = new byte[0],
                ImageData = frontImageData,
            };

            ImageDetail50 id50Back = new ImageDetail50
            {
                ImageIndicator = "1",
                ImageCreatorRoutingNumber = getValue(Section.ImageView, "ImageCreatorRoutingNumber"),
                ImageCreatorDate = getDateString(),
                ImageViewFormatIndicator = getValue(Section.ImageView, "ImageViewFormatIndicator"),
                ImageViewCompressionAlgorithmIdentifier = getValue(Section.ImageView, "ImageViewCompressionAlgorithmIdentifier"),
                ImageViewDataSize = null,
                ViewSideIndicator = "1", //back
                ViewDescriptor = getValue(Section.ImageView, "ViewDescriptor"),
                DigitalSignatureIndicator = getValue(Section.ImageView, "DigitalSignatureIndicator"),
                DigitalSignatureMethod = getValue(Section.ImageView, "DigitalSignatureMethod"),
                SecurityKeySize = getValue(Section.ImageView, "SecurityKeySize"),
                StartofProtectedData = getValue(Section.ImageView, "StartofProtectedData"),
                LengthofProtectedData = getValue(Section.ImageView, "LengthofProtectedData"),
                ImageRecreateIndicator = getValue(Section.ImageView, "ImageRecreateIndicator"),
                UserField = getValue(Section.ImageView, "UserField"),
                ImageTIFFVarianceIndicator = getValue(Section.ImageView, "ImageTIFFVarianceIndicator"),
                OverrideIndicator = getValue(Section.ImageView, "OverrideIndicator"),
                // No DigitalSignature for Deposit Tickets ...
            };

            ImageDetail52 id52Back = new ImageDetail52
            {
                ECEInstitutionRoutingNumber = getValue(Section.ImageView, "ECEInstitutionRoutingNumber"),
                BundleBusinessDate = getDateString(),// always date generated 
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
                DigitalSignature = new byte[0],
                ImageData = backImageData,
            };

            // The routing number is the MICR routing number with its check digit appended;
            // DebitCreditIndicator, documentation type, account type and work fields are single
            // blanks.
            CreditRecord cd = new CreditRecord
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
                DebitCreditIndicator = " ",
            };

            // The views are listed front first, then back, and handed to DepositItem along with
            // the credit record.
            ImageView ivFront = new ImageView();
            ImageView ivBack = new ImageView();

            ivFront.Image50 = id50Front;
            ivFront.Image52 = id52Front;
            ivBack.Image50 = id50Back;
            ivBack.Image52 = id52Back;

            DepositItem di = new DepositItem(cd, new List<ImageView> { ivFront, ivBack });
            // No bundle-size check is made here, unlike addCheck, so deposit items go into
            // whatever bundle is active.
            activeBundle.addItem(di);
        }
    }
}
