/*
 * Alters two base ICLFactory build steps. Each image record gets its byte count as its view data
 * size, and each check detail record gets an on-us value with the spaces removed.
 */
using System;

namespace ICLBuilder
{
    public class ICLFactoryKeyB : ICLFactory
    {
        public ICLFactoryKeyB(string fullPath) :
            base(fullPath)
        {
        }

        protected override ImageDetail50 BuildImageDetail50(string viewSideIndicator, byte[] imageData)
        {
            var i = base.BuildImageDetail50(viewSideIndicator, imageData);
            i.ImageViewDataSize = imageData.Length.ToString();
            return i; 
        }

        protected override CheckDetail BuildCheckDetailRecord(string micrLine, decimal amount, string seqNum)
        {
            ICLmicr micr = new ICLmicr(micrLine);
            var i = base.BuildCheckDetailRecord(micrLine, amount, seqNum);
            // For example, "123 4567" becomes "1234567", replacing whatever the base record set.
            string onUs = micr.OnUs.Replace(" ", "");
            i.OnUs = onUs;
            return i;
        }
    }
}
