namespace ICLBuilder
{
    /// <summary>
    /// Created for building ICL files for BB&T
    /// 
    /// Issues for BBT
    /// Dates & Times: ICL requires UTC time
    /// Bundle Header: Some optional fields are needed and some not as well as different 
    ///                formatting (30)
    /// Images:        Extra addendum record A required (11)
    /// 
    /// </summary>
    public class ICLFactoryBBT : ICLFactory
    {
        /// <summary>
        /// Not ideal but for BB&T they require adding an addendum A record for every check
        /// </summary>
        /// <param name="micrLine">micr line</param>
        /// <param name="frontImageData">front image</param>
        /// <param name="backImageData">Back image; can be null</param>
        /// <param name="amount">Amount of check; should reflect amount being cleared by POS</param>
        /// <param name="imgRefKey">other seaquence id</param>
        /// <param name="seqNum">seqNumber</param>
        public override void addCheck(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, string imgRefKey, string seqNum)
        {
            base.addCheck(micrLine, frontImageData, backImageData, amount, imgRefKey, seqNum);
            AddAddendumAToLastCheck(seqNum);
        }

        public ICLFactoryBBT(string fullPath) :
            base(fullPath)
        {
        }

        /// <summary>
        /// Use the parents with a custom bundle header
        /// </summary>
        protected override BundleHeader BuildBundleHeader()
        {
            string ascii = this.getValue(Section.Bundle, "UseAscii");
            BundleHeaderBBT header = new BundleHeaderBBT(bool.Parse(ascii))
            {
                CollectionTypeIndicator = getValue(Section.Bundle, "CollectionTypeIndicator"),
                DestinationRoutingNumber = getValue(Section.Bundle, "DestinationRoutingNumber"),
                ECEInstitutionRoutingNumber = getValue(Section.Bundle, "ECEInstitutionRoutingNumber"),
                BundleBusinessDate = getDateString(),
                BundleCreationDate = getDateString(),
                BundleID = getValue(Section.Bundle, "BundleID"),
                BundleSequenceNumber = (this.activeCashLetter.Bundles.Count + 1).ToString("D4"),
                CycleNumber = getValue(Section.Bundle, "CycleNumber"),
                ReturnLocationRoutingNumber = getValue(Section.Bundle, "ReturnLocationRoutingNumber"),
                UserField = getValue(Section.Bundle, "UserFieldHeader"),
                WorkAndClientID = getValue(Section.Bundle, "WorkAndClientID")
            };

            return header;
        }

        /// <summary>
        /// Need to use UTC time
        /// </summary>
        protected override string getTimeZoneID()
        {
            return "UTC";
        }
    }
}
