/*
 * Builds the "10" cash letter header as sixteen ordered fields whose lengths sum to 80. The record
 * type is stored in field 0, and fields 1 to 14 each have a property that casts fields[i] to the
 * type added at that position. CashLetterHeaderWF starts from the finished base list and edits it
 * in place. It swaps the business date field for another field type and merges the last two data
 * fields into one two-length field, which keeps the total at 80. Its hiding properties make the
 * removed fields read as null.
 */
using System;

namespace ICLBuilder
{
    /// <summary>
    /// Creates a 10 record which is a cash letter header
    /// </summary>
    public class CashLetterHeader : Record
    {
        public CashLetterHeader()
        {
            // This is set before the list is built because the last constructor line copies it
            // into field 0.
            recordType = "10";

            // Position in this list is the only link to the properties below, so inserting or
            // reordering a field shifts every later index.
            fields.Add(new NField(2, Usage.Mandatory, false));
            fields.Add(new NField(2, Usage.Mandatory, false));
            fields.Add(new NField(9, Usage.Mandatory, false));
            fields.Add(new NField(9, Usage.Mandatory, false));
            fields.Add(new NField(8, Usage.Mandatory, false));
            fields.Add(new NField(8, Usage.Mandatory, false));
            fields.Add(new NField(4, Usage.Mandatory, false));
            fields.Add(new AField(1, Usage.Mandatory, false));
            fields.Add(new ANField(1, Usage.Conditional, false));
            fields.Add(new ANField(8, Usage.Mandatory, false));
            fields.Add(new ANSField(14, Usage.Conditional, false));
            fields.Add(new NField(10, Usage.Conditional, false));
            fields.Add(new ANField(1, Usage.Conditional, false));
            fields.Add(new AField(1, Usage.Conditional, false));
            fields.Add(new ANSField(1, Usage.Conditional, false));
            fields.Add(new BField(1));

            ((NField)fields[0]).setValue(this.recordType);
        }

        public String CollectionTypeIndicator
        {
            get { return ((NField)fields[1]).getValue(); }
            set { ((NField)fields[1]).setValue(value); }
        }

        public String DestinationRoutingNumber
        {
            get { return ((NField)fields[2]).getValue(); }
            set { ((NField)fields[2]).setValue(value); }
        }

        public String ECEInstitutionRoutingNumber
        {
            get { return ((NField)fields[3]).getValue(); }
            set { ((NField)fields[3]).setValue(value); }
        }

        public String CashLetterBusinessDate
        {
            get { return ((NField)fields[4]).getValue(); }
            set { ((NField)fields[4]).setValue(value); }
        }

        public String CashLetterCreationDate
        {
            get { return ((NField)fields[5]).getValue(); }
            set { ((NField)fields[5]).setValue(value); }
        }

        public String CashLetterCreationTime
        {
            get { return ((NField)fields[6]).getValue(); }
            set { ((NField)fields[6]).setValue(value); }
        }

        public String CashLetterRecordTypeIndicator
        {
            get { return ((AField)fields[7]).getValue(); }
            set { ((AField)fields[7]).setValue(value); }
        }

        public String CashLetterDocumentationTypeIndicator
        {
            get { return ((ANField)fields[8]).getValue(); }
            set { ((ANField)fields[8]).setValue(value); }
        }

        public String CashLetterID
        {
            get { return ((ANField)fields[9]).getValue(); }
            set { ((ANField)fields[9]).setValue(value); }
        }

        public String OriginatorContactName
        {
            get { return ((ANSField)fields[10]).getValue(); }
            set { ((ANSField)fields[10]).setValue(value); }
        }

        public String OriginatorContactPhoneNumber
        {
            get { return ((NField)fields[11]).getValue(); }
            set { ((NField)fields[11]).setValue(value); }
        }

        public String FedWorkType
        {
            get { return ((ANField)fields[12]).getValue(); }
            set { ((ANField)fields[12]).setValue(value); }
        }

        public String ReturnsIndicator
        {
            get { return ((AField)fields[13]).getValue(); }
            set { ((AField)fields[13]).setValue(value); }
        }

        public String UserField
        {
            get { return ((ANSField)fields[14]).getValue(); }
            set { ((ANSField)fields[14]).setValue(value); }
        }
    }

    /// <summary>
    /// Workflow has records as NBS
    /// </summary>
    public class CashLetterHeaderWF : CashLetterHeader
    {
        public CashLetterHeaderWF()
        {
            // The base constructor has already run, so the list holds all sixteen base fields at
            // this point.
            this.writeRecordLength = false;

            // RemoveAt followed by Insert at the same index changes the type of field 4, while its
            // length of 8 and all later indices stay the same.
            fields.RemoveAt(4);
            fields.Insert(4, new NBField(8, Usage.Mandatory, false));

            // Removing index 13 twice drops the original fields 13 and 14, because the second call
            // sees field 14 shifted down to 13. Inserting a two-length field there leaves 15
            // entries, still totalling 80, with the original last field now at index 14.
            fields.RemoveAt(13);
            fields.RemoveAt(13);
            fields.Insert(13, new BField(2));
        }

        /// <summary>
        /// The new keyword hides rather than overrides, so code holding this object as a
        /// CashLetterHeader reaches the base accessor and its NField cast of fields[4].
        /// </summary>
        public new String CashLetterBusinessDate
        {
            get { return ((NBField)fields[4]).getValue(); }
            set { ((NBField)fields[4]).setValue(value); }
        }
        /// <summary>
        /// Field is not part of this format
        /// </summary>
        public new String ReturnsIndicator
        {
            // There is no setter and no field behind this property, because index 13 now holds the
            // merged two-length field.
            get { return null; }
        }

        /// <summary>
        /// Field is not part of this format
        /// </summary>
        public new String UserField
        {
            // Index 14 now holds the last field carried over from the base layout, so this returns
            // null without reading the list.
            get { return null; }
        }
    }
}
