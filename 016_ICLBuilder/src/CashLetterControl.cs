using System;

namespace ICLBuilder
{
    /// <summary>
    /// This represents a cash letter control ICL record.
    /// </summary>
    public class CashLetterControl : Record
    {
        public CashLetterControl()
        {
            recordType = "90";
            //Record Type
            fields.Add(new NField(2, Usage.Mandatory, false));
            //Bundle Count
            fields.Add(new NField(6, Usage.Mandatory, false));
            //Items Within Cash Letter Count
            fields.Add(new NField(8, Usage.Mandatory, false));
            //Cash Letter Total Amount
            fields.Add(new NField(14, Usage.Mandatory, false));
            //Images Within the Cash Letter Count
            fields.Add(new NField(9, Usage.Mandatory, false));
            //EC Institution Name
            fields.Add(new ANSField(18, Usage.Conditional, false));
            //Settlement Date
            fields.Add(new NField(8, Usage.Conditional, false));
            //Reserved
            fields.Add(new BField(15));

            ((NField)fields[0]).setValue(recordType);
        }

        /// <summary>
        /// Bundle Count
        /// </summary>
        public String BundleCount
        {
            get { return ((NField)fields[1]).getValue(); }
            set { ((NField)fields[1]).setValue(value); }
        }

        /// <summary>
        /// Items Within Cash Letter Count
        /// </summary>
        public String ItemsWithinCashLetterCount
        {
            get { return ((NField)fields[2]).getValue(); }
            set { ((NField)fields[2]).setValue(value); }
        }

        /// <summary>
        /// Cash Letter Total Amount
        /// </summary>
        public String CashLetterTotalAmount
        {
            get { return ((NField)fields[3]).getValue(); }
            set { ((NField)fields[3]).setValue(value); }
        }

        /// <summary>
        /// Images Within Cash Letter Count
        /// </summary>
        public String ImagesWithinCashLetterCount
        {
            get { return ((NField)fields[4]).getValue(); }
            set { ((NField)fields[4]).setValue(value); }
        }

        /// <summary>
        /// ECE Institution Name
        /// </summary>
        public String ECEInstitutionName
        {
            get { return ((ANSField)fields[5]).getValue(); }
            set { ((ANSField)fields[5]).setValue(value); }
        }

        /// <summary>
        /// Settlement Date
        /// </summary>
        public String SettlementDate
        {
            get { return ((NField)fields[6]).getValue(); }
            set { ((NField)fields[6]).setValue(value); }
        }
    }
}
