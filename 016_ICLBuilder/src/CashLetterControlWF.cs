using System;

namespace ICLBuilder
{
    /// <summary>
    /// This is a control for a ICL Wells Fargo Cash Letter control record.
    /// </summary>
    public class CashLetterControlWF : CashLetterControl
    {
        public CashLetterControlWF()
        {
            writeRecordLength = false;

            fields.RemoveAt(5);
            fields.Insert(5, new AField(18, Usage.Conditional, false));
        }

        /// <summary>
        /// ECE Institution Name
        /// </summary>
        public new String ECEInstitutionName
        {
            get { return ((AField)fields[5]).getValue(); }
            set { ((AField)fields[5]).setValue(value); }
        }
    }
}
