using System;

namespace ICLBuilder
{
    /// <summary>
    /// Check Detail Addendum Record 'C'. Tag Value = 28.
    /// </summary>
    public class CheckAddendumC : Record
    {
        /// <summary>
        /// Check Detail Addendum Record 'C'. Tag Value = 28.
        /// </summary>
        public CheckAddendumC()
        {
            recordType = "28";
            //0
            fields.Add(new NField(2, Usage.Mandatory, false));
            //1
            fields.Add(new NField(2, Usage.Mandatory, false));
            //2
            fields.Add(new NField(9, Usage.Mandatory, false));
            //3
            fields.Add(new NField(8, Usage.Mandatory, false));
            //4
            fields.Add(new NBField(15, Usage.Mandatory, false));
            //5
            fields.Add(new AField(1, Usage.Mandatory, false));
            //6
            fields.Add(new ANField(1, Usage.Mandatory, false));
            //7
            fields.Add(new NField(1, Usage.Conditional, false));
            //8
            fields.Add(new ANField(1, Usage.Conditional, false));
            //9
            fields.Add(new ANSField(19, Usage.Conditional, false));
            //10
            fields.Add(new NField(1, Usage.Conditional, false));
            //11
            fields.Add(new BField(20));

            //Initialize Record Type
            ((NField)fields[0]).setValue(recordType);
        }

        /// <summary>
        /// Check Detail Addendum C Record Number.  Begins at 01 and increments for each Addendum C
        /// </summary>
        public string CheckDetailAddendumCRecordNumber
        {
            get { return ((NField)fields[1]).getValue(); }
            set { ((NField)fields[1]).setValue(value); }
        }

        /// <summary>
        /// Endorsing Bank Routing Number. 1-9 routing number of the bank endorsing the check.
        /// </summary>
        public string EndorsingBankRoutingNumber
        {
            get { return ((NField)fields[2]).getValue(); }
            set { ((NField)fields[2]).setValue(value); }
        }

        /// <summary>
        /// Endorsing Bank Endorsement Date. Date of endorsement in YYYYMMDD format.
        /// </summary>
        public string EndorsingBankEndorsementDate
        {
            get { return ((NField)fields[3]).getValue(); }
            set { ((NField)fields[3]).setValue(value); }
        }

        /// <summary>
        /// Endorsing Bank Item Sequence Number. ECE institution-assigned number used to 
        /// group Check Detail Addendum 'C' to Item Detail Record
        /// </summary>
        public string EndorsingBankItemSequenceNumber
        {
            get { return ((NBField)fields[4]).getValue(); }
            set { ((NBField)fields[4]).setValue(value); }
        }

        /// <summary>
        /// Truncation Indicator. Y for truncated items.  N for hosted ICL items.
        /// </summary>
        public string TruncationIndicator
        {
            get { return ((AField)fields[5]).getValue(); }
            set { ((AField)fields[5]).setValue(value); }
        }

        /// <summary>
        /// Endorsing Bank Conversion Indicator. 2 for ICL item converted by bank
        /// </summary>
        public string EndorsingBankConversionIndicator
        {
            get { return ((ANField)fields[6]).getValue(); }
            set { ((ANField)fields[6]).setValue(value); }
        }

        /// <summary>
        /// Usage is Conditional. Indicates the correction action the endorsing bank has taken
        /// on the item
        /// </summary>
        public string EndorsingBankCorrectionIndicator
        {
            get { return ((NField)fields[7]).getValue(); }
            set { ((NField)fields[7]).setValue(value); }
        }

        /// <summary>
        /// Return Reason. Required for return checks
        /// </summary>
        public string ReturnReason
        {
            get { return ((ANField)fields[8]).getValue(); }
            set { ((ANField)fields[8]).setValue(value); }
        }

        /// <summary>
        /// User Field.  Defaults to 19 spaces
        /// </summary>
        public string UserField
        {
            get { return ((ANSField)fields[9]).getValue(); }
            set { ((ANSField)fields[9]).setValue(value); }
        }

        /// <summary>
        /// Endorsing Bank Identifier. 
        /// </summary>
        public string EndorsingBankIdentifier
        {
            get { return ((NField)fields[10]).getValue(); }
            set { ((NField)fields[10]).setValue(value); }
        }

    }
}
