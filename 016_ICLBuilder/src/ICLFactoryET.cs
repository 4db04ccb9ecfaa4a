/*
 * Specializes the base ICL factory for MICR lines that use '<' and '=' as delimiters. addCheck
 * normalizes each line, closes and replaces the active bundle once it holds 249 items, and then
 * hands the check to the base addCheck. The overridden BuildCheckDetailRecord parses the
 * normalized line with '/' and '-' as separators into a CheckDetailET, and validateMicr accepts
 * any string.
 */
using System;

namespace ICLBuilder
{
    public class ICLFactoryET : ICLFactory
    {
        /// <summary>
        /// Compared with ==, so only a bundle holding exactly this many items triggers a rollover.
        /// </summary>
        private const int MAX_ITEMS_BUNDLE = 249;
        public override void addCheck(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, string imgRefKey, string seqNum)
        {
            // Runs first so that everything after it sees '/' and '-' in place of '<' and '='.
            micrLine = ScrubMicr(micrLine);
            // A full bundle is ended and a new one started before the check is added, so the
            // incoming check becomes the first item of the new bundle; a null bundle skips this
            // step.
            if(activeBundle != null && activeBundle.Items.Count == MAX_ITEMS_BUNDLE ) {
                endBundle(); 
                activeBundle = new Bundle();            
            }
            base.addCheck(micrLine, frontImageData, backImageData, amount, imgRefKey, seqNum);
        }

        public ICLFactoryET(string fullPath) : base(fullPath) { }

        public override ICLValidation validateMicr(string micrString)
        {
            // Reports every MICR string as valid with an empty message, so this factory rejects no
            // MICR content.
            return new ICLValidation(true, String.Empty);
        }

        protected override CheckDetail BuildCheckDetailRecord(string micrLine, decimal amount, string seqNum)
        {

            // '/' and '-' are exactly the characters ScrubMicr substitutes for '<' and '='.
            MICRLine mrcLine = new MICRLine(micrLine, '/', '-');

            // The addendum count starts at "00", the amount goes through ToImpliedDecimal, and the
            // indicators are read from the Item configuration section.
            CheckDetailET chkDetail = new CheckDetailET()
            {
                AuxiliaryOnUS = mrcLine.AuxOnUs,
                ExternalProcessingCode = mrcLine.EPC,
                PayorBankRoutingNumber = mrcLine.RoutingNumber,
                PayorBankRoutingNumberCheckDigit = mrcLine.CheckDigit,
                OnUs = mrcLine.OnUs,
                ItemAmount = amount.ToImpliedDecimal(),
                ECEInstitutionItemSequenceNumber = seqNum,
                DocumentationTypeIndicator = getValue(Section.Item, "DocumentationTypeIndicator"),
                ReturnAcceptanceIndicator = getValue(Section.Item, "ReturnAcceptanceIndicator"),
                MICRValidIndicator = getValue(Section.Item, "MICRValidIndicator"),
                BOFDIndicator = getValue(Section.Item, "BOFDIndicator"),
                CheckDetailRecordAddendumCount = "00",
                CorrectionIndicator = getValue(Section.Item, "CorrectionIndicator"),
                ArchiveTypeIndicator = getValue(Section.Item, "ArchiveTypeIndicator")
            };

            return chkDetail;
        }

        private string ScrubMicr(string micrLine) 
        {
            // Spaces are removed before the swaps; for example " <12=34<" becomes "<12=34<", then
            // "/12=34/", then "/12-34/".
            micrLine = micrLine.Replace(" ", "");
            micrLine = micrLine.Replace("<", "/");
            micrLine = micrLine.Replace("=", "-");
            return micrLine;
        }
    }
}
