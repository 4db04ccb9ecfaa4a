using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DepositLicensing
{
    internal class PurchaseBlockList
    {
        private List<PurchaseBlock> purchaseBlocks = new List<PurchaseBlock>();

        public List<PurchaseBlock> PurchaseBlocks
        {
            get { return purchaseBlocks; }
        }

        public void parse(string line)
        {
            purchaseBlocks.Clear();
            if (line != null && line != "")
            {
                string[] entries = line.Split(',');

                foreach (string entry in entries)
                {
                    purchaseBlocks.Add(new PurchaseBlock(entry));
                }
            }
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            string delimiter = "";
            foreach (PurchaseBlock block in purchaseBlocks)
            {
                builder.Append(delimiter);
                builder.Append(block.ToString());
                delimiter = ",";
            }

            return builder.ToString();
        }
    }
}
