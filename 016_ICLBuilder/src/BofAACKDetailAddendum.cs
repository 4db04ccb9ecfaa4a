/*
 * Defines an 82-character type 26 record written without a record length: record type, a 3-digit
 * addendum record number, a 2-digit adjustment reason number, a 73-character reason text and a
 * trailing 2-character field that no property exposes. Properties reach fields by list index, so
 * the order of the Add calls must stay as is.
 */
namespace ICLBuilder
{
    class BofAACKDetailAddendum : Record
    {
        public BofAACKDetailAddendum()
        {
            writeRecordLength = false;
            recordType = "26";
            fields.Add(new ASCIINField(2, Usage.Mandatory));
            fields.Add(new ASCIINField(3, Usage.Mandatory));
            fields.Add(new ASCIINField(2, Usage.Mandatory));
            fields.Add(new ASCIIANField(73, Usage.Mandatory));
            fields.Add(new ASCIIANSField(2, Usage.Mandatory));
            ((ASCIINField)fields[0]).setValue(recordType);

        }
        public string AddendumRecordNumber { get { return ((ASCIINField)fields[1]).getValue(); } set { ((ASCIINField)fields[1]).setValue(value); } }
        public string AdjustmentReasonNumber { get { return ((ASCIINField)fields[2]).getValue(); } set { ((ASCIINField)fields[2]).setValue(value); } }
        public string ReasonForAdjustment { get { return ((ASCIIANField)fields[3]).getValue(); } set { ((ASCIIANField)fields[3]).setValue(value); } }
    }
}
