using System.Collections.Generic;
using System.IO;

namespace ICLBuilder
{
    /// <summary>
    /// Is a group of iCL records
    /// </summary>
    public class ICLItem
    {
        /// <summary>
        /// groupings of records
        /// </summary>
        protected List<Record> records;

        public ICLItem()
        {
            this.records = new List<Record>();
        }

        /// <summary>
        /// When asked will write the data of any records added to the stream
        /// </summary>
        /// <param name="stream"></param>
        public void writeData(Stream stream)
        {
            foreach (Record record in this.records)
            {
                record.writeData(stream);
            }
        }
    }

    /// <summary>
    /// A deposit is made of one 61 record, optionally followed by its images
    /// </summary>
    public class DepositItem : ICLItem
    {
        /// <summary>
        /// Credit record of the deposit
        /// </summary>
        private CreditRecord deposit;

        /// <summary>
        /// Credit details of the deposit
        /// </summary>
        public CreditRecord DepositDetails
        {
            get { return this.deposit; }
        }

        /// <summary>
        /// Create a 61 without images
        /// </summary>
        /// <param name="deposit">Holds the Credit details</param>
        public DepositItem(CreditRecord deposit)
        {
            this.deposit = deposit;
            this.records.Add(deposit);
        }

        /// <summary>
        /// Create a 61 with images
        /// </summary>
        /// <param name="deposit">Holds the credit details</param>
        /// <param name="imageViews">List of images</param>
        public DepositItem(CreditRecord deposit, List<ImageView> imageViews)
        {
            this.deposit = deposit;
            this.records.Add(deposit);

            foreach (ImageView record in imageViews)
            {
                this.records.Add(record.Image50);
                this.records.Add(record.Image52);
            }
        }
    }
}
