/*
 * Customizes the ICL factory in three ways: each check gets an addendum A carrying its sequence
 * number, a bundle is ended when it holds exactly 250 items, and image detail records carry zero
 * digital-signature and image-reference-key lengths. Deposit slips go straight to the base
 * addCheck and skip both the addendum and the bundle limit.
 */
using ICLBuilder.IclData;

namespace ICLBuilder
{
    public class ICLFactoryHNB : ICLFactory
    {
        private const int MAX_ITEMS_BUNDLE = 250;

        public override void addCheck(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount,
                             string imgRefKey, string seqNum)
        {
            base.addCheck(micrLine, frontImageData, backImageData, amount, imgRefKey, seqNum);

            AddAddendumAToLastCheck(seqNum.ToString());

            // The bundle ends when the item count reaches exactly 250 after this check and its
            // addendum have been added.
            if (activeBundle.Items.Count == MAX_ITEMS_BUNDLE)
            {
                endBundle();
            }
        }

        public override void AddDepositSlip(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount,
                          string imgRefKey, string seqNum)
        {
            // This calls the base method directly, not the override above, so no addendum is added
            // and no bundle count check runs.
            base.addCheck(micrLine, frontImageData, backImageData, amount, imgRefKey, seqNum);
        }

        public ICLFactoryHNB(string fullPath) : base(fullPath)
        {
            
        }

        protected override ImageDetail52 BuildImageDetail52(byte[] frontImageData, string imgRefKey, string seqNum)
        {
            var imageDetail52 = base.BuildImageDetail52(frontImageData, imgRefKey, seqNum);
            // Overwrites the base values with zero-filled strings of widths 5 and 4.
            imageDetail52.DigitalSignatureLength = "00000";
            imageDetail52.ImageReferenceKeyLength = "0000";
            return imageDetail52;
        }
    }
}
