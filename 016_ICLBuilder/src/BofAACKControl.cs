/*
 * Defines a record of type "99" as nine fixed-width positional fields whose widths add up to 82
 * characters (2+6+8+8+16+8+14+18+2). The constructor discards the fields the base class set up and
 * replaces them with this layout. It then stamps the record type into field 0. Each string
 * property reads and writes one field by its index, so the order of the Add calls is what ties a
 * property to its slot. The last, two-character field has no accessor in this class.
 */
using System;

namespace ICLBuilder
{
  public class BofAACKControl : FileControl
    {
        public BofAACKControl()
        {
            // Sets the inherited writeRecordLength flag off for this record before the field list
            // is rebuilt.
            writeRecordLength = false;
            // Clears whatever the base constructor added so that indices 0 to 8 are exactly the
            // fields below; without this, every property index would land on a base field instead.
            this.fields.Clear();
            recordType = "99";//'99'    
            this.fields.Add(new ASCIINField(2, Usage.Mandatory));  //RecordType                              
            this.fields.Add(new ASCIINField(6, Usage.Mandatory));  //CashLetterCount
            this.fields.Add(new ASCIINField(8, Usage.Mandatory));  //TotalRecordCount            
            this.fields.Add(new ASCIINField(8, Usage.Mandatory));  //TotalItemCount
            this.fields.Add(new ASCIINField(16, Usage.Mandatory));  //FileTotalAmount
            this.fields.Add(new ASCIINField(8, Usage.Mandatory));  //RejectedItemsTotal
            this.fields.Add(new ASCIINField(14, Usage.Mandatory));  //FileTotalAdjustment
            this.fields.Add(new ASCIIANField(18, Usage.Mandatory));
            // Only field 0 gets a value here, "99"; the others keep whatever their field class
            // starts with until a property sets them.
            this.fields.Add(new ASCIIANSField(2, Usage.Mandatory));
            ((ASCIINField)fields[0]).setValue(recordType);


        }


        /// <summary>
        /// Each property casts its slot back to the type added in the constructor, so changing a
        /// field's type there without changing the cast here throws InvalidCastException on access.
        /// </summary>
        public String CashLetterCount
        {

            get
            {
                return ((ASCIINField)fields[1]).getValue();
            }

            set
            {

                ((ASCIINField)fields[1]).setValue(value);
            }

        }

        public String TotalRecordCount
        {

            get
            {
                return ((ASCIINField)fields[2]).getValue();
            }

            set
            {

                ((ASCIINField)fields[2]).setValue(value);
            }

        }

        public String TotalItemCount
        {

            get
            {
                return ((ASCIINField)fields[3]).getValue();
            }

            set
            {

                ((ASCIINField)fields[3]).setValue(value);
            }

        }

        public String FileTotalAmount
        {

            get
            {
                return ((ASCIINField)fields[4]).getValue();
            }

            set
            {

                ((ASCIINField)fields[4]).setValue(value);
            }

        }

        public String RejectedItemsTotal
        {

            get
            {
                return ((ASCIINField)fields[5]).getValue();
            }

            set
            {

                ((ASCIINField)fields[5]).setValue(value);
            }

        }

        public String FileTotalAdjustment
        {

            get
            {
                return ((ASCIINField)fields[6]).getValue();
            }

            set
            {

                ((ASCIINField)fields[6]).setValue(value);
            }

        }


        /// <summary>
        /// Reads and writes field 7, the 18-character alphanumeric field, which is why it casts to
        /// ASCIIANField rather than ASCIINField.
        /// </summary>
        public String Rejected
        {

            get
            {
                return ((ASCIIANField)fields[7]).getValue();
            }

            set
            {

                ((ASCIIANField)fields[7]).setValue(value);
            }

        }


    }
}
