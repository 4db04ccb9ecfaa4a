using System;

namespace ICLBuilder
{
    /// <summary>
    /// This is a Bank of America ACK ICL Record.
    /// </summary>
    class BofAACKDetailRecord : Record
    {
        public BofAACKDetailRecord()
        {
            writeRecordLength = false;
            recordType = "25";
            //Record Type 2N M 25
            fields.Add(new ASCIINField(2, Usage.Mandatory));
            //Item Sequence Number 15an C
            fields.Add(new ASCIIANField(15, Usage.Conditional));
            //Bundle ID 10an C
            fields.Add(new ASCIIANField(10, Usage.Conditional));
            //Amount of Item 10N M
            fields.Add(new ASCIINField(10, Usage.Mandatory));
            //Item Error Reason 30an M
            fields.Add(new ASCIIANField(30, Usage.Mandatory));
            //IQA Score 3N C
            fields.Add(new ASCIINField(3, Usage.Conditional));
            //Addendum Record Count 3N M 005
            fields.Add(new ASCIINField(3, Usage.Mandatory));
            //Reserved 7an M
            fields.Add(new ASCIIANField(7, Usage.Mandatory));
            //User Field 2an C
            fields.Add(new ASCIIANSField(2, Usage.Conditional));
            ((ASCIINField)fields[0]).setValue(recordType);
        }

        public String ItemSequenceNumber
        {
            get { return ((ASCIIANField)fields[1]).getValue(); }
            set { ((ASCIIANField)fields[1]).setValue(value); }
        }
        public String BundleID
        {
            get { return ((ASCIIANField)fields[2]).getValue(); }
            set { ((ASCIIANField)fields[2]).setValue(value); }
        }
        public String AmountOfItem
        {
            get { return ((ASCIINField)fields[3]).getValue(); }
            set { ((ASCIINField)fields[3]).setValue(value); }
        }
        public String ItemErrorReason
        {
            get { return ((ASCIIANField)fields[4]).getValue(); }
            set { ((ASCIIANField)fields[4]).setValue(value); }
        }
        public String IQAScore
        {
            get { return ((ASCIINField)fields[5]).getValue(); }
            set { ((ASCIINField)fields[5]).setValue(value); }
        }
        public String AddendumRecordCount
        {
            get { return ((ASCIINField)fields[6]).getValue(); }
            set { ((ASCIINField)fields[6]).setValue(value); }
        }
        public String Reserved
        {
            get { return ((ASCIIANField)fields[7]).getValue(); }
            set { ((ASCIIANField)fields[7]).setValue(value); }
        }
    }
}
