using System.Collections.Generic;
using System.IO;

namespace ICLBuilder
{
    /// <summary>
    /// Holds the information for an ICL CashLetter
    /// </summary>
    public class CashLetter
    {
        private CashLetterHeader clHeader;
        private CashLetterControl clControl;
        public CashLetterHeader ClHeader
        {
            get { return clHeader; }
            set { clHeader = value; }
        }
        /// <summary>
        /// Gets the Bundles of this class
        /// </summary>
        public List<Bundle> Bundles
        {
            get
            {
                return bundles;
            }
        }
        private List<Bundle> bundles = new List<Bundle>();

        /// <summary>
        /// CashLetter item count = counts each item inside the CashLetter's bundles
        /// </summary>
        public int ItemCount
        {
            get
            {
                int count = 0;
                foreach (Bundle bundle in bundles)
                {
                    count += bundle.Items.Count;
                }
                return count;
            }
        }

        public CashLetterControl ClControl
        {
            get { return clControl; }
            set { clControl = value; }
        }

        /// <summary>
        /// Initializes a new instance of the CashLetter class
        /// </summary>
        public CashLetter() { }

        public void writeData(System.IO.Stream stream)
        {
            clHeader.writeData(stream);
            foreach (Bundle bundle in bundles)
            {
                bundle.writeData(stream);
            }
            clControl.writeData(stream);
        }

        public void addBundle(Bundle bundle)
        {
            bundles.Add(bundle);
        }

    }
}
