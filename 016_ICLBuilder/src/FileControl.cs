/*
 * Lays out the type-99 file control record as eight fields totalling 80 characters
 * (2+6+8+8+16+14+10+16) and writes the record type into field 0 at construction. Each property
 * reads or writes one fixed index through a cast to the type added there, so the Add order, the
 * indexes and the casts must be kept in step. The trailing 16-character blank filler has no
 * property.
 */
using System;

namespace ICLBuilder
{
    public class FileControl : Record
    {
        public FileControl()
        {
            this.recordType = "99";
            fields.Add (new NField (2, Usage.Mandatory)); // '99'
            fields.Add(new NField(6, Usage.Mandatory)); // number of cash letters
            fields.Add(new NField(8, Usage.Mandatory)); // total record count
            fields.Add(new NField(8, Usage.Mandatory)); // total item count of first cash letter
            fields.Add(new NField(16, Usage.Mandatory)); // total amount of first cash letter
            fields.Add(new ANSField(14, Usage.Conditional)); // immediate origin contact name
            fields.Add(new NField(10, Usage.Conditional)); // immediate origin phone number
            fields.Add(new BField(16)); // reserved. blanks.

            ((NField)this.fields[0]).setValue(this.recordType);
        }

        /// <summary>
        /// Counts and amounts are strings, so any padding or digit checks come from
        /// NField.setValue.
        /// </summary>
        public String CashLetterCount
        {
            get { return ((NField)this.fields[1]).getValue(); }
            set { ((NField)this.fields[1]).setValue(value); }
        }

        public String TotalRecordCount
        {
            get { return ((NField)this.fields[2]).getValue(); }
            set { ((NField)this.fields[2]).setValue(value); }
        }

        public String TotalItemCount
        {
            get { return ((NField)this.fields[3]).getValue(); }
            set { ((NField)this.fields[3]).setValue(value); }
        }
        public String FileTotalAmount
        {
            get { return ((NField)this.fields[4]).getValue(); }
            set { ((NField)this.fields[4]).setValue(value); }
        }

        public String ImmediateOriginContactName
        {
            get { return ((ANSField)this.fields[5]).getValue(); }
            set { ((ANSField)this.fields[5]).setValue(value); }
        }

        public String ImmediateOriginPhoneNumber
        {
            get { return ((NField)this.fields[6]).getValue(); }
            set { ((NField)this.fields[6]).setValue(value); }
        }
    }
}
