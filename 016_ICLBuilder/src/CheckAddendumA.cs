/*
 * Describes the check detail addendum A record, type "26", as an ordered list of field objects
 * held by the base Record, with string properties that read and write those fields by position.
 * The constructor builds the whole list and writes the record type into the first field, so every
 * property works straight after construction. The UB factory fills one of these in when its
 * BOFD_Required setting is true and attaches it to a check item.
 */
namespace ICLBuilder
{
    public class CheckAddendumA : Record
    {
        public CheckAddendumA()
            : base()
        {
            // recordType is kept in the base class and also copied into fields[0] at the end of
            // this constructor, so both stay the same only if they are changed together.
            recordType = "26";
            // The order of these Add calls fixes each field's index. Each property below casts
            // fields[n] to the class added at position n, so reordering or inserting a field
            // either throws InvalidCastException or points a property at the wrong data.
            fields.Add(new NField(2, Usage.Mandatory, false));
            fields.Add(new NField(1, Usage.Mandatory, false));
            fields.Add(new NField(9, Usage.Mandatory, false));
            fields.Add(new NField(8, Usage.Mandatory, false));
            fields.Add(new NBField(15, Usage.Mandatory, false));
            fields.Add(new ANSField(18, Usage.Conditional, false));
            fields.Add(new ANSField(5, Usage.Conditional, false));
            fields.Add(new ANSField(15, Usage.Conditional, false));
            fields.Add(new AField(1, Usage.Mandatory, false));
            fields.Add(new ANField(1, Usage.Conditional, false));
            fields.Add(new NField(1, Usage.Conditional, false));
            fields.Add(new ANSField(1, Usage.Conditional, false));
            // The field at index 12 has no property, so it keeps whatever its own constructor
            // gives it.
            fields.Add(new BField(3));
            ((NField)fields[0]).setValue(recordType);
        }

        /// <summary>
        /// Starts at index 1 because index 0 holds the record type and has no property.
        /// </summary>
        public string CheckDetailAddendumARecordNumber
        {
            get
            {
                return ((NField)fields[1]).getValue();
            }
            set { ((NField)fields[1]).setValue(value); }
        }

        public string ReturnLocationRoutingNumber
        {
            get
            {
                return ((NField)fields[2]).getValue();
            }
            set { ((NField)fields[2]).setValue(value); }
        }

        public string EndorsementDate
        {
            get
            {
                return ((NField)fields[3]).getValue();
            }
            set { ((NField)fields[3]).setValue(value); }
        }

        public string BOFDItemSequenceNumber
        {
            get
            {
                return ((NBField)fields[4]).getValue();
            }
            set { ((NBField)fields[4]).setValue(value); }
        }

        public string DepositAccountNumberBOFD
        {
            get
            {
                return ((ANSField)fields[5]).getValue();
            }
            set { ((ANSField)fields[5]).setValue(value); }
        }

        public string BOFDDepositBranch
        {
            get
            {
                return ((ANSField)fields[6]).getValue();
            }
            set { ((ANSField)fields[6]).setValue(value); }
        }

        public string PayeeName
        {
            get
            {
                return ((ANSField)fields[7]).getValue();
            }
            set { ((ANSField)fields[7]).setValue(value); }
        }   
     
        public string TruncationIndicator
        {
            get
            {
                return ((AField)fields[8]).getValue();
            }
            set { ((AField)fields[8]).setValue(value); }
        }   

        public string BOFDConversionIndicator
        {
            get
            {
                return ((ANField)fields[9]).getValue();
            }
            set { ((ANField)fields[9]).setValue(value); }
        }

        /// <summary>
        /// Cast to NField because that is the class added at index 10; a different cast here would
        /// throw.
        /// </summary>
        public string BOFDCorrectionIndicator
        {
            get
            {
                return ((NField)fields[10]).getValue();
            }
            set { ((NField)fields[10]).setValue(value); }
        }

        public string UserField
        {
            get
            {
                return ((ANSField)fields[11]).getValue();
            }
            set { ((ANSField)fields[11]).setValue(value); }
        }
    }  
}
