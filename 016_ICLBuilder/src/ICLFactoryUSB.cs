/*
 * Factory variant that attaches addenda A and C to every check and closes a bundle once it reaches
 * 250 items. Its credit record is built from a validated, parsed MICR line, with a blank item
 * sequence number and a blank debit/credit indicator.
 */
using System.IO;


namespace ICLBuilder
{
    public class ICLFactoryUSB : ICLFactory
    {
        /// <summary>
        /// Compared with == after each addCheck, so a bundle already past this count by other means
        /// is not closed here.
        /// </summary>
        const int MAX_ITEMS_BUNDLE = 250;

        public ICLFactoryUSB(string fullPath) : base(fullPath) { }

        
        public override void addCheck(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, string imgRefKey, string seqNum)
        {
            base.addCheck(micrLine, frontImageData, backImageData, amount, imgRefKey, seqNum);
            AddAddendumAToLastCheck(seqNum);
            AddAddendumCToLastCheck(seqNum);
            if (activeBundle.Items.Count == MAX_ITEMS_BUNDLE)
                endBundle();

        }


        /// <summary>
        /// The MICR line is validated first and the reason is thrown on failure; the routing number
        /// is the parsed routing digits followed by the check digit.
        /// </summary>
        protected override CreditRecord BuildCreditRecord(string micrLine, decimal amount, string seqNum)
        {
            ICLValidation val = validateMicr(micrLine);
            if (!val.validMicr)
            {
                throw new System.IO.InvalidDataException(val.reason);
            }




            ICLmicr micr = new ICLmicr(micrLine);

            CreditRecord cr = new CreditRecord
            {
                AuxiliaryOnUs = micr.AuxOnUs,
                ExternalProcessingCode = micr.EPC,                
                RoutingNumber = micr.RoutingNumber + micr.CheckDigit,
                CreditOnUs = micr.OnUs,
                AmountOfCredit = amount.ToImpliedDecimal(),
                ItemSequenceNumber = " ",
                DocumentationTypeIndicator = "G",
                AccountTpye = " ",
                WorkSource = "3",
                WorkType = " ",
                DebitCreditIndicator = " "
            };




            return cr;
        }




    }



}
