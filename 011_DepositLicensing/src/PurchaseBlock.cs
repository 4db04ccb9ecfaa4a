using System;

namespace DepositLicensing
{
    internal class PurchaseBlock
    {
        private int documentCount;
        private DateTime purchaseDate;

        public PurchaseBlock(string line)
        {
            string[] entries = line.Split(':');

            documentCount = int.Parse(entries[0]);
            purchaseDate = DateTime.Parse(entries[1]);
        }

        public PurchaseBlock(int documentCount, DateTime purchaseDate)
        {
            this.documentCount = documentCount;
            this.purchaseDate = purchaseDate;
        }

        public DateTime PurchaseDate
        {
            get { return purchaseDate; }
        }

        public int DocumentCount
        {
            get { return documentCount; }
        }

        public override string ToString()
        {
            return documentCount + ":" + purchaseDate.ToShortDateString();
        }
    }
}
