/*
 * Holds one file's header, its cash letters and its control record, and writes them to a stream in
 * that order, with the cash letters in the order they were added.
 */
using System.Collections.Generic;
using System.IO;

namespace ICLBuilder
{
    public class ICLFile
    {
        private FileHeader header;
        public FileHeader Header
        {
            get { return header; }
            set { header = value; }
        }

        private List<CashLetter> cashLetters = new List<CashLetter> ();
        public List<CashLetter> CashLetters
        {
            get { return cashLetters; }
        }

        private FileControl control;
        public FileControl Control
        {
            get { return control; }
            set { control = value; }
        }

        public ICLFile()
        { }

        public void writeData(Stream stream)
        {
            // Header and Control must both be set first, since writeData uses them without a null
            // check.
            this.header.writeData(stream);
            foreach (CashLetter cl in cashLetters)
            {
                cl.writeData(stream);
            }
            this.control.writeData(stream);
        }

        public void addCashLetter(CashLetter cashLetter)
        {
            this.cashLetters.Add(cashLetter);
        }
    }
}
