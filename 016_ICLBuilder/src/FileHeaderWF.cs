/*
 * Holds the file header, clearing writeRecordLength and replacing field 9 with a conditional
 * 18-character alphanumeric field exposed as ImmediateOriginName.
 */
namespace ICLBuilder
{
    public class FileHeaderWF : FileHeader
    {
        public FileHeaderWF()
        {
            writeRecordLength = false;
            this.fields.RemoveAt(9);
            this.fields.Insert(9, new ANField(18, Usage.Conditional));
        }

        public string ImmediateOriginName
        {
            get { return ((ANField)fields[9]).getValue(); }
            set { ((ANField)fields[9]).setValue(value); }
        }
    }
}
