/*
 * Replaces the CreditRecord layout with an 80-character type 61 record of twelve fields,
 * presetting four of them and exposing six through properties. Because fields is cleared after the
 * base constructor runs, anything CreditRecord added is dropped and only the indexes built here
 * apply.
 */
namespace ICLBuilder
{
    class CreditRecordSyviRia : CreditRecord
    {
        public CreditRecordSyviRia() : base()
        {
            recordType = "61";
            fields.Clear();
            fields.Add(new NField(2, Usage.Mandatory));
            fields.Add(new ANField(1, Usage.Conditional));
            fields.Add(new NBSField(15, Usage.Conditional));
            fields.Add(new ANSField(1, Usage.Conditional));
            fields.Add(new NBSField(9, Usage.Mandatory));
            fields.Add(new NBSMOSField(20, Usage.Conditional));
            fields.Add(new NField(10, Usage.Mandatory));
            fields.Add(new NBField(15, Usage.Mandatory));
            fields.Add(new ANField(1, Usage.Conditional));
            fields.Add(new NField(1, Usage.Conditional));
            fields.Add(new NField(2, Usage.Conditional));
            // The closing 3-character BField has no property.
            fields.Add(new BField(3));
            ((NField)fields[0]).setValue(recordType);

            ((ANSField)fields[3]).setValue(" ");
            ((ANField)fields[8]).setValue("G");
            ((NField)fields[9]).setValue("0");
            ((NField)fields[10]).setValue("02");
        }
        public string RecordUsageIndicator { get { return ((ANField)fields[1]).getValue(); } set { ((ANField)fields[1]).setValue(value); } }


        public string AuxiliaryOnUs { get { return ((NBSField)fields[2]).getValue(); } set { ((NBSField)fields[2]).setValue(value); } }


        public string PostingAccountRoutingNumber { get { return ((NBSField)fields[4]).getValue(); } set { ((NBSField)fields[4]).setValue(value); } }

        public string PostingAccountBankOnUs { get { return ((NBSMOSField)fields[5]).getValue(); } set { ((NBSMOSField)fields[5]).setValue(value); } }

        public string Amount { get { return ((NField)fields[6]).getValue(); } set { ((NField)fields[6]).setValue(value); } }

        public string ItemID { get { return ((NBField)fields[7]).getValue(); } set { ((NBField)fields[7]).setValue(value); } }
    }
}
