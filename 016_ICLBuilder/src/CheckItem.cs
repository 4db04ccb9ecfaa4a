/*
 * Groups one check's records in order: the check detail first, then each image view's type 50 and
 * 52 records, with addenda slotted in right after the detail.
 */
using System.Collections.Generic;

namespace ICLBuilder
{
    public class CheckItem : ICLItem
    {
        private CheckDetail checkHeader;
        public CheckDetail CheckHeader
        {
            get { return checkHeader; }
        }

        private List<ImageView> imageViews;
        public List<ImageView> ImageViews
        {
            get { return imageViews; }
        }

        public void addAddendumA(CheckAddendumA addendum)
        {
            // Index 1 is just after the check detail, so each new A addendum goes ahead of earlier
            // A addenda and ahead of any C addenda.
            records.Insert(1, addendum);
        }

        public void addAddendumC(CheckAddendumC addendum)
        {
            // Walks past the run of A and C addenda that follows the detail, so the C addendum
            // lands after them and before the first image record; for [detail, A, 50, 52] the loop
            // stops at index 2.
            int index = 1;
            while (index < records.Count && (records[index] is CheckAddendumA || records[index] is CheckAddendumC))
            {
                index++;
            }
            records.Insert(index, addendum);
        }

        public CheckItem(CheckDetail checkHeader, List<ImageView> imageViews)
        {
            this.checkHeader = checkHeader;
            this.imageViews = imageViews;
            records.Add(checkHeader);

            foreach (ImageView imageView in imageViews)
            {
                records.Add(imageView.Image50);
                records.Add(imageView.Image52);
            }
        }
    }
}
