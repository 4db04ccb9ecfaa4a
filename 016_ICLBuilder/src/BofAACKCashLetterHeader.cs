/*
 * Builds an ASCII type-10 cash letter header by discarding the base class's fields and laying out
 * its own seven, with no record-length prefix. The widths sum to 82 characters (2+8+25+8+14+23+2).
 * Each property casts a fixed index of fields to the type placed there in the constructor, so
 * reordering the Add calls means updating those indexes and casts as well.
 */
namespace ICLBuilder
{
    class BofAACKCashLetterHeader : CashLetterHeader
    {
        public BofAACKCashLetterHeader() : base()
        {
            this.writeRecordLength = false;

            // Clear must come before the Adds; otherwise the new fields would follow the base
            // layout instead of replacing it.
            this.fields.Clear();
            this.recordType = "10";
            fields.Add(new ASCIINField(2, Usage.Mandatory)); // '10'
            fields.Add(new ASCIIANField(8, Usage.Mandatory)); // Cash letter reconciliation ID
            fields.Add(new ASCIIANField(25, Usage.Mandatory)); // Cash letter status
            fields.Add(new ASCIINField(8, Usage.Mandatory)); // Cash letter item count
            fields.Add(new ASCIINField(14, Usage.Mandatory)); // Cash letter amount 
            fields.Add(new ASCIIANField(23, Usage.Mandatory)); // Reserved
            // The X12DataSet field at index 6 has no property in this class and is reachable only
            // through fields[6].
            fields.Add(new ASCIIANSField(2, Usage.Mandatory)); // X12DataSet
            

            ((ASCIINField)this.fields[0]).setValue(this.recordType);
        }

        public string CashLetterID
        {
            get
            {
                return ((ASCIIANField)this.fields[1]).getValue();
            }
            set
            {
                ((ASCIIANField)this.fields[1]).setValue(value);
            }
        }

        public string CashLetterStatus
        {
            get
            {
                return ((ASCIIANField)this.fields[2]).getValue();
            }
            set
            {
                ((ASCIIANField)this.fields[2]).setValue(value);
            }
        }

        /// <summary>
        /// The count and the amount are passed as strings, so any padding or digit checks come from
        /// ASCIINField.setValue.
        /// </summary>
        public string CashLetterItemCount
        {
            get
            {
                return ((ASCIINField)this.fields[3]).getValue();
            }
            set
            {
                ((ASCIINField)this.fields[3]).setValue(value);
            }
        }

        public string CashLetterAmount
        {
            get
            {
                return ((ASCIINField)this.fields[4]).getValue();
            }
            set
            {
                ((ASCIINField)this.fields[4]).setValue(value);
            }
        }

        /// <summary>
        /// Reservered maps to the 23-character filler at index 5.
        /// </summary>
        public string Reservered
        {
            get
            {
                return ((ASCIIANField)this.fields[5]).getValue();
            }
            set
            {
                ((ASCIIANField)this.fields[5]).setValue(value);
            }
        }
    }
}
