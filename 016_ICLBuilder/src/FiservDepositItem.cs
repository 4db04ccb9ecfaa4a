/*
 * Groups a check detail record and optional image views as one item, adding records in output
 * order: the check detail first, then for each image view its Image50 record followed by its
 * Image52 record.
 */
using System.Collections.Generic;

namespace ICLBuilder
{
    class FiservDepositItem : ICLItem
    {
        private CheckDetail deposit;

        public CheckDetail DepositDetails { get { return deposit; } }

        public FiservDepositItem(CheckDetail deposit)
        {
            this.deposit = deposit;
            records.Add(deposit);
        }
        public FiservDepositItem(CheckDetail deposit, List<ImageView> imageViews)
        {
            this.deposit = deposit;
            records.Add(deposit);
            foreach (ImageView iv in imageViews)
            {
                records.Add(iv.Image50);
                records.Add(iv.Image52);
            }
        }
    }
}
