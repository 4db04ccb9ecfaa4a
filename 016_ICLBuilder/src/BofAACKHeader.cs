/*
 * Redefines FileHeader as an 82-character type 01 record written without a record length, exposing
 * customer ID, file name, creation date and time, resend indicator, file ID modifier and
 * validation status through properties that index into the field list. The final conditional
 * 2-character field has no property.
 */
namespace ICLBuilder
{
    public class BofAACKHeader : FileHeader
    {
        public BofAACKHeader()
        {
            writeRecordLength = false;
            // Clearing drops any fields the FileHeader constructor added, so the indexes used by
            // the properties below refer only to the layout built here.
            fields.Clear();
            recordType = "01";
            fields.Add(new ASCIINField(2, Usage.Mandatory));
            fields.Add(new ASCIINField(6, Usage.Mandatory));
            fields.Add(new ASCIIANField(40, Usage.Mandatory));
            fields.Add(new ASCIINField(8, Usage.Mandatory));
            fields.Add(new ASCIINField(4, Usage.Mandatory));
            fields.Add(new ASCIIANField(1, Usage.Mandatory));
            fields.Add(new ASCIIANField(1, Usage.Mandatory));
            fields.Add(new ASCIIANField(18, Usage.Mandatory));
            fields.Add(new ASCIIANSField(2, Usage.Conditional));
            ((ASCIINField)fields[0]).setValue(recordType);
        }
        public string CustomerID { get { return ((ASCIINField)fields[1]).getValue(); } set { ((ASCIINField)fields[1]).setValue(value); } }
        public string FileName { get { return ((ASCIIANField)fields[2]).getValue(); } set { ((ASCIIANField)fields[2]).setValue(value); } }
        public string FileCreationDate { get { return ((ASCIINField)fields[3]).getValue(); } set { ((ASCIINField)fields[3]).setValue(value); } }
        public string FileCreationTime { get { return ((ASCIINField)fields[4]).getValue(); } set { ((ASCIINField)fields[4]).setValue(value); } }
        public string ResendIndicator { get { return ((ASCIIANField)fields[5]).getValue(); } set { ((ASCIIANField)fields[5]).setValue(value); } }
        public string FileIDModifier { get { return ((ASCIIANField)fields[6]).getValue(); } set { ((ASCIIANField)fields[6]).setValue(value); } }
        public string FileValidationStatus { get { return ((ASCIIANField)fields[7]).getValue(); } set { ((ASCIIANField)fields[7]).setValue(value); } }

    }
}
