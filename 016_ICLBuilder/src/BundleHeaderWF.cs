/*
 * Adapts the bundle header. It clears writeRecordLength and swaps the fields at indexes 4 and 7
 * for an 8-character numeric-blank business date and a conditional 4-character numeric sequence
 * number.
 */
namespace ICLBuilder
{
    public class BundleHeaderWF : BundleHeader
    {
        public BundleHeaderWF()
        {
            writeRecordLength = false;
            this.fields.RemoveAt(4);
            this.fields.Insert(4, new NBField(8, Usage.Mandatory));
            // Each RemoveAt is paired with an Insert at the same index, so the list length stays
            // the same and index 7 is the same slot as in the base layout.
            this.fields.RemoveAt(7);
            this.fields.Insert(7, new NField(4, Usage.Conditional));

        }

        public string BundleBusinessDate
        {
            get { return ((NBField)fields[4]).getValue(); }
            set { ((NBField)fields[4]).setValue(value); }
        }

        public string BundleSequenceNumber
        {
            get { return ((NField)fields[7]).getValue(); }
            set { ((NField)fields[7]).setValue(value); }
        }
    }
}
