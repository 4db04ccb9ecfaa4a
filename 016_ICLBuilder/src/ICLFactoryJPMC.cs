/*
 * Extends the factory so every added check gets addendum A and then addendum C, both keyed by its
 * sequence number. The active bundle is ended once it holds 300 items.
 */
using System;

namespace ICLBuilder
{
    class ICLFactoryJPMC : ICLFactory
    {
        const int MAX_ITEMS_BUNDLE = 300;

        public ICLFactoryJPMC(string fullPath)
            : base(fullPath)
        {

        }

        public override void addCheck(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount,
                             String imgRefKey, string seqNum)
        {
            base.addCheck(micrLine, frontImageData, backImageData, amount, imgRefKey, seqNum);

            // Both addenda follow the base call, and A is added before C.
            AddAddendumAToLastCheck(seqNum);
            AddAddendumCToLastCheck(seqNum);

            if (activeBundle.Items.Count == MAX_ITEMS_BUNDLE)
            {
                endBundle();
            }
        }
    }
}
