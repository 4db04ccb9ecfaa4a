/*
 * Adds a deposit item to the active bundle for this factory variant. addDepositItem builds front
 * and back image views from ImageView configuration values, the caller's image bytes and the
 * caller's reference key. It gets the detail record from the inherited BuildCheckDetailRecord and
 * wraps the record and both views in a FiservDepositItem. The item is handed to the bundle's
 * addItem rather than inserted directly. The file, cash letter and bundle are created on first use
 * if they are still null, and reused after that.
 */
using System.Collections.Generic;

namespace ICLBuilder
{
    public class ICLFactoryFiserv : ICLFactory
    {
        /// <summary>
        /// Passes the output path straight to the base factory.
        /// </summary>
        public ICLFactoryFiserv(string fullPath) : base(fullPath) { }

        /// <summary>
        /// The MICR line is used only by BuildCheckDetailRecord, which runs after both views are
        /// assembled; if it throws, nothing is added to the bundle, though any containers created
        /// above remain.
        /// </summary>
        public void addDepositItem(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, string imgRefKey, string seqNum)
        {
            // Lazy creation lets the first call work on a fresh factory.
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

            ImageDetail50 iv_fm = new ImageDetail50();
            iv_fm.ImageIndicator = "1";// (1)';

            iv_fm.ImageCreatorRoutingNumber = getValue(Section.ImageView, "ImageCreatorRoutingNumber");
            iv_fm.ImageCreatorDate = getDateString();
            iv_fm.ImageViewFormatIndicator = getValue(Section.ImageView, "ImageViewFormatIndicator");
            iv_fm.ImageViewCompressionAlgorithmIdentifier = getValue(Section.ImageView, "ImageViewCompressionAlgorithmIdentifier");            
            // The size is left null here instead of being taken from the image length, so the type
            // 50 record gets no size value from this method.
            iv_fm.ImageViewDataSize = null;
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
            ImageDetail52 iv_fd = new ImageDetail52();
            iv_fd.ECEInstitutionRoutingNumber = getValue(Section.ImageView, "ECEInstitutionRoutingNumber");
            iv_fd.BundleBusinessDate = getDateString();
            iv_fd.CycleNumber = getValue(Section.ImageView, "CycleNumber");
            // seqNum is already a string, so ToString returns it unchanged with no zero padding; a
            // null seqNum throws here.
            iv_fd.ECEInstitutionItemSequenceNumber = seqNum.ToString();
            iv_fd.SecurityOriginatorName = getValue(Section.ImageView, "SecurityOriginatorName");
            iv_fd.SecurityAuthenticatorName = getValue(Section.ImageView, "SecurityAuthenticatorName");
            iv_fd.SecurityKeyName = getValue(Section.ImageView, "SecurityKeyName");
            iv_fd.ClippingOrigin = getValue(Section.ImageView, "ClippingOrigin");
            iv_fd.ClippingCoordinateH1 = getValue(Section.ImageView, "ClippingCoordinateH1");
            iv_fd.ClippingCoordinateH2 = getValue(Section.ImageView, "ClippingCoordinateH2");
            iv_fd.ClippingCoordinateV1 = getValue(Section.ImageView, "ClippingCoordinateV1");
            iv_fd.ClippingCoordinateV2 = getValue(Section.ImageView, "ClippingCoordinateV2");
            // The caller's reference key is stored as given; this method sets neither its length
            // nor the signature length.
            iv_fd.ImageReferenceKey = imgRefKey;
            iv_fd.DigitalSignature = new byte[0];
            iv_fd.ImageData = frontImageData;

            // The back records repeat the front setup with side indicator "1" and the back image
            // bytes.
            ImageDetail50 iv_bm = new ImageDetail50();
            iv_bm.ImageIndicator = "1";// (1)';

            iv_bm.ImageCreatorRoutingNumber = getValue(Section.ImageView, "ImageCreatorRoutingNumber");
            iv_bm.ImageCreatorDate = getDateString();
            iv_bm.ImageViewFormatIndicator = getValue(Section.ImageView, "ImageViewFormatIndicator");
            iv_bm.ImageViewCompressionAlgorithmIdentifier = getValue(Section.ImageView, "ImageViewCompressionAlgorithmIdentifier");
            iv_bm.ImageViewDataSize = null;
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
            iv_bd.ImageReferenceKey = imgRefKey;
            iv_bd.DigitalSignature = new byte[0];
            iv_bd.ImageData = backImageData;



            // Built from the MICR line, amount and sequence number by the inherited method.
            CheckDetail check = BuildCheckDetailRecord(micrLine, amount, seqNum);



            ImageView frontView = new ImageView();
            ImageView backView = new ImageView();
            frontView.Image50 = iv_fm;
            frontView.Image52 = iv_fd;
            backView.Image50 = iv_bm;
            backView.Image52 = iv_bd;
            List<ImageView> imgViews = new List<ImageView> { frontView, backView };


            // Pairs the detail record with the front-then-back view list.
            FiservDepositItem item = new FiservDepositItem(check, imgViews);



            // Goes through addItem, so any bookkeeping the bundle does on add applies here.
            activeBundle.addItem(item);




        }

    }
}
