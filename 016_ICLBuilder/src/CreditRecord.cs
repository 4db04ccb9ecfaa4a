/*
 * Defines the "61" credit record as thirteen ordered fields whose lengths add up to 80. Field 0
 * holds the record type, and properties map fields 1 to 11 by list index. Each property casts its
 * field to the exact type added at that position, so changing a field type in the constructor
 * means changing the matching casts. RoutingNumber and AmountOfCredit are virtual, so a subclass
 * can redirect how those two values are read and written. The final three-length field has no
 * property.
 */
using System;

namespace ICLBuilder
{
    /// <summary>
    /// Creates a 61 record which is the Credit detail
    /// </summary>
    public class CreditRecord : Record
    {
        public CreditRecord()
        {
            // This must be assigned before the last constructor line copies it into field 0.
            recordType = "61";

            fields.Add(new NField(2, Usage.Mandatory, false));
            fields.Add(new NBSMField(15, Usage.Conditional, false));
            fields.Add(new ANSField(1, Usage.Conditional, false));
            fields.Add(new NSField(9, Usage.Mandatory, false));
            fields.Add(new NBSMOSField(20, Usage.Mandatory, false));
            fields.Add(new NField(10, Usage.Mandatory, false));
            fields.Add(new NBField(15, Usage.Mandatory, false));
            fields.Add(new ANField(1, Usage.Mandatory, false));
            fields.Add(new ANField(1, Usage.Conditional, false));
            fields.Add(new ANField(1, Usage.Conditional, false));
            fields.Add(new ANField(1, Usage.Conditional, false));
            fields.Add(new ANField(1, Usage.Conditional, false));
            // This closing three-length field has no property; it brings the summed lengths to 80.
            fields.Add(new BField(3));

            ((NField)fields[0]).setValue(this.recordType);
        }

        public String AuxiliaryOnUs
        {
            get { return ((NBSMField)fields[1]).getValue(); }
            set { ((NBSMField)fields[1]).setValue(value); }
        }

        public String ExternalProcessingCode
        {
            get { return ((ANSField)fields[2]).getValue(); }
            set { ((ANSField)fields[2]).setValue(value); }
        }

        /// <summary>
        /// ABA
        /// </summary>
        public virtual String RoutingNumber
        {
            get { return ((NSField)fields[3]).getValue(); }
            set { ((NSField)fields[3]).setValue(value); }
        }
        
        public String CreditOnUs
        {
            get { return ((NBSMOSField)fields[4]).getValue(); }
            set { ((NBSMOSField)fields[4]).setValue(value); }
        }

        /// <summary>
        /// Like RoutingNumber, this is virtual; an override replaces both accessors' link to field
        /// 5, a ten-length field.
        /// </summary>
        public virtual String AmountOfCredit
        {
            get { return ((NField)fields[5]).getValue(); }
            set { ((NField)fields[5]).setValue(value); }
        }

        public String ItemSequenceNumber
        {
            get { return ((NBField)fields[6]).getValue(); }
            set { ((NBField)fields[6]).setValue(value); }
        }

        public String DocumentationTypeIndicator
        {
            get { return ((ANField)fields[7]).getValue(); }
            set { ((ANField)fields[7]).setValue(value); }
        }

        /// <summary>
        /// The property name is spelled AccountTpye, and callers must use that spelling to reach
        /// field 8.
        /// </summary>
        public String AccountTpye
        {
            get { return ((ANField)fields[8]).getValue(); }
            set { ((ANField)fields[8]).setValue(value); }
        }

        public String WorkSource
        {
            get { return ((ANField)fields[9]).getValue(); }
            set { ((ANField)fields[9]).setValue(value); }
        }

        public String WorkType
        {
            get { return ((ANField)fields[10]).getValue(); }
            set { ((ANField)fields[10]).setValue(value); }
        }

        public String DebitCreditIndicator
        {
            get { return ((ANField)fields[11]).getValue(); }
            set { ((ANField)fields[11]).setValue(value); }
        }
    }
}
