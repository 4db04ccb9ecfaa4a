/*
 * Defines a "90" record of five fields on top of CashLetterControl, replacing the field list the
 * base constructor built. Field 0 holds the record type, properties map fields 1 to 3 by index,
 * and the last two-length field has no property.
 */
using System;

namespace ICLBuilder
{
    internal class BofAACKCashLetterControl : CashLetterControl
    {
        public BofAACKCashLetterControl()
        {
            this.writeRecordLength = false;
            // This runs after the CashLetterControl constructor, so clearing here discards its
            // fields and makes the property indices below count from this list.
            this.fields.Clear();
            this.recordType = "90";
            fields.Add(new ASCIINField(2, Usage.Mandatory));
            fields.Add(new ASCIINField(8, Usage.Mandatory));
            fields.Add(new ASCIINField(14, Usage.Mandatory));
            fields.Add(new ASCIIANField(56, Usage.Mandatory));
            fields.Add(new ASCIIANSField(2, Usage.Mandatory));

            ((ASCIINField) fields[0]).setValue(this.recordType);
        }

        public String RejectedItemsCount
        {
            get { return ((ASCIINField) fields[1]).getValue(); }
            set { ((ASCIINField) fields[1]).setValue(value); }
        }

        public String RejectedItemsAmount
        {
            get { return ((ASCIINField) fields[2]).getValue(); }
            set { ((ASCIINField) fields[2]).setValue(value); }
        }

        public String Reserved
        {
            get { return ((ASCIIANField) fields[3]).getValue(); }
            set { ((ASCIIANField) fields[3]).setValue(value); }
        }
    }
}
