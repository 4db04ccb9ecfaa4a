/*
 * Attaches an A addendum to each check and ends the bundle at 200 items. It builds its own credit
 * record and a plain BundleHeader from configuration values.
 */
using System;

namespace ICLBuilder
{
    public class ICLFactoryBofW : ICLFactory
    {
        private const int MAX_ITEMS_BUNDLE = 200;

        public ICLFactoryBofW(String fullPath)
            : base(fullPath)
        { }

        public override void addCheck(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, string imgRefKey, string seqNum)
        {
            base.addCheck(micrLine, frontImageData, backImageData, amount, imgRefKey, seqNum);

            AddAddendumAToLastCheck(seqNum);

            // Checked after the addendum is attached, so the 200th check is complete in the bundle
            // before the bundle is ended.
            if (activeBundle.Items.Count == MAX_ITEMS_BUNDLE)
            {
                endBundle();
            }
        }

        protected override CreditRecord BuildCreditRecord(string micrLine, decimal amount, string seqNum)
        {
            // Only amount and seqNum come from the call. The routing number and account come from
            // the Item configuration section, and "/" is appended to the account, so "12345"
            // becomes "12345/".
            var cr = new CreditRecord
            {
                AuxiliaryOnUs = "1",
                ExternalProcessingCode = " ",
                RoutingNumber = getValue(Section.Item, "PayerBankRoutingNumber"),
                CreditOnUs = getValue(Section.Item, "CreditAccountNumberOnUs") + "/",
                AmountOfCredit = amount.ToImpliedDecimal(),
                ItemSequenceNumber = seqNum,
                DocumentationTypeIndicator = " ",
                AccountTpye = " ",
                WorkSource = " ",
                WorkType = " ",
                DebitCreditIndicator = "2",
            };
            return cr;
        }

        protected override BundleHeader BuildBundleHeader()
        {
            // BundleID and BundleSequenceNumber both come from the number of bundles already in
            // the active cash letter: with 2 there, they become "3" and "0003". This needs
            // activeCashLetter to be non-null.
            return new BundleHeader
            {
                CollectionTypeIndicator = getValue(Section.Bundle, "CollectionTypeIndicator"),
                DestinationRoutingNumber = getValue(Section.Bundle, "DestinationRoutingNumber"),
                ECEInstitutionRoutingNumber = getValue(Section.Bundle, "ECEInstitutionRoutingNumber"),
                BundleBusinessDate = getDateString(),
                BundleCreationDate = getDateString(),
                BundleID = (activeCashLetter.Bundles.Count + 1).ToString(),
                BundleSequenceNumber = (activeCashLetter.Bundles.Count + 1).ToString("D4"),
                CycleNumber = getValue(Section.Bundle, "CycleNumber"),
                ReturnLocationRoutingNumber = getValue(Section.Bundle, "ReturnLocationRoutingNumber"),
                UserField = getValue(Section.Bundle, "UserFieldHeader"),
            };
        }
    }
}
