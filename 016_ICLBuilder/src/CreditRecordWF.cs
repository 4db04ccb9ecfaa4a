using System;

namespace ICLBuilder
{
    public class CreditRecordWF : CreditRecord
    {
        #region Fields

        #endregion

        #region Properties
        public override String AmountOfCredit
        {
            set
            {
                ((NField)fields[1]).setValue(value);
            }
            get
            {
                return ((NField)fields[1]).getValue();
            }
        }

        #region Nonstandard items

        public String CreditAccountNumber
        {
            get
            {
                return ((NBSField)fields[2]).getValue();
            }
            set
            {
                ((NBSField)fields[2]).setValue(value);
            }
        }

        public String SerialNumber
        {
            get
            {
                return ((NBField)fields[5]).getValue();
            }
            set
            {
                ((NBField)fields[5]).setValue(value);
            }
        }

        public String ItemSequenceNumber
        {
            get
            {
                return ((NBField)fields[6]).getValue();
            }
            set
            {
                ((NBField)fields[6]).setValue(value);
            }
        }
        #endregion

        #endregion

        #region Methods

        //Wells Fargo credit record 61
        public CreditRecordWF()
            : base()
        {
            writeRecordLength = false;
            recordType = "61";

            fields.Clear();
            fields.Add(new NField(2, Usage.Mandatory, false));              //pos 1-2
            fields.Add(new NField(12, Usage.Mandatory, false));             //pos 3-14
            fields.Add(new NBSField(17, Usage.Mandatory, false));           //pos 15-31
            fields.Add(new NBSField(6, Usage.Mandatory, false));            //pos 32-37
            fields.Add(new NField(9, Usage.Mandatory, false));              //pos 38-46
            fields.Add(new NBField(15, Usage.Conditional, false));          //pos 47-61    - Serial Number - OPTIONAL
            fields.Add(new NBField(15, Usage.Conditional, false));          //pos 62-76    - Item Sequence Number - you assigned this
            fields.Add(new BField(1));                                      //pos 77       - Reiterated Amount Indicator
            fields.Add(new BField(1));                                      //pos 78       - Blank Space 1
            fields.Add(new NField(1, Usage.Mandatory, false));              //pos 79       - ICL Version indicator - set to 3
            fields.Add(new BField(1));                                      //pos 80       - blank space2

            //set some obvious fields
            ((NField)fields[0]).setValue(recordType);
            ((NBSField)fields[3]).setValue("  6586");       //hardcoded WF creditor account
            ((NField)fields[4]).setValue("500000377");      //hardcoded WF creditor routing number

            //always the case when this record is made - reiterate these flags here...
            ((NField)fields[9]).setValue("3");          // indicating v3 of the icl   (only stays 3 if we use the 61 Credit Record Format*

        }
        #endregion
    }
}
