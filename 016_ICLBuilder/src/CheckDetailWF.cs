/*
 * Adapts the check detail record: it drops the record-length prefix and swaps the fields at
 * indexes 2 and 10 for a one-character ANSField and NBField. The overriding properties cast to
 * those new types, so the constructor and the casts must change together.
 */
namespace ICLBuilder
{
    public class CheckDetailWF : CheckDetail
    {
        public CheckDetailWF() : base()
        {
            this.writeRecordLength = false;
            this.fields.RemoveAt(2);
            // Inserting at the removed index keeps all later fields at their positions.
            this.fields.Insert(2, new ANSField(1, Usage.Conditional));

            this.fields.RemoveAt(10);
            this.fields.Insert(10, new NBField(1, Usage.Conditional));
        }
        
        public override string ExternalProcessingCode
        {
            get
            {
                return ((ANSField)this.fields[2]).getValue();
            }
            set
            {
                ((ANSField)this.fields[2]).setValue(value);
            }
        }

        public override string MICRValidIndicator
        {
            get
            {
                return ((NBField)this.fields[10]).getValue();
            }
            set
            {
                ((NBField)this.fields[10]).setValue(value);
            }
        }
    }
}
