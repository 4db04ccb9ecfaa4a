/*
 * Gives every added check an A addendum and ends the bundle once it reaches 9998 items. Its credit
 * record is the base one with CreditOnUs blanked.
 */
namespace ICLBuilder
{
    public class ICLFactoryANBT : ICLFactory
    {
        private const int MAX_ITEMS_BUNDLE = 9998;

        public override void addCheck(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, string imgRefKey, string seqNum)
        {
            base.addCheck(micrLine, frontImageData, backImageData, amount, imgRefKey, seqNum);

            AddAddendumAToLastCheck(seqNum);

            // The test is equality, run after the addendum is attached, so the bundle ends exactly
            // when its 9998th item is complete.
            if (activeBundle.Items.Count == MAX_ITEMS_BUNDLE)
            {
                endBundle();
            }
        }

        public ICLFactoryANBT(string fullPath)
            : base(fullPath)
        { }

        protected override CreditRecord BuildCreditRecord(string micrLine, decimal amount, string seqNum)
        {
            CreditRecord cr = base.BuildCreditRecord(micrLine, amount, seqNum);
            cr.CreditOnUs = string.Empty;

            return cr;
        }
    }
}
