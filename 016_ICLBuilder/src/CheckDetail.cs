/*
 * Builds the type 25 check detail record as fifteen fields totalling 80 characters, with one
 * property for every field after the record type. Field kinds mix numeric, numeric-blank,
 * numeric-special and alphanumeric types, and each property casts fields[i] to the exact type
 * added at that index, so a subclass replacing a field must insert the same type at the same
 * position, as CheckDetailET does. ExternalProcessingCode and MICRValidIndicator are virtual, so
 * subclasses can change how those two values are read or stored.
 */
namespace ICLBuilder
{
    public class CheckDetail : Record
    {
        public CheckDetail()
        {
            recordType = "25";
            fields.Add(new NField(2, Usage.Mandatory));
            // Indexes 1 to 5 hold the MICR-derived parts: auxiliary on-us (15), external
            // processing code (1), routing number (8), check digit (1) and on-us (20).
            fields.Add(new NBSMField(15, Usage.Conditional));
            fields.Add(new NSField(1, Usage.Conditional));
            // Routing number and check digit are separate fields; MICRLine.RoutingNumber and
            // MICRLine.CheckDigit give these two parts from one transit segment, for example
            // "12345678" and "0".
            fields.Add(new NField(8, Usage.Mandatory));
            fields.Add(new NField(1, Usage.Mandatory));
            fields.Add(new NBSMOSField(20, Usage.Conditional));
            fields.Add(new NField(10, Usage.Mandatory));
            fields.Add(new NBField(15, Usage.Mandatory));
            fields.Add(new ANField(1, Usage.Conditional));
            fields.Add(new ANField(1, Usage.Conditional));
            fields.Add(new NField(1, Usage.Conditional));
            // BOFDIndicator is the only alphabetic-only field in this record, and it is mandatory.
            fields.Add(new AField(1, Usage.Mandatory));
            // Addendum count is two digits wide and mandatory.
            fields.Add(new NField(2, Usage.Mandatory));
            fields.Add(new NField(1, Usage.Conditional));
            fields.Add(new ANField(1, Usage.Conditional));
            ((NField)fields[0]).setValue(recordType);
        }
        public string AuxiliaryOnUS { get { return ((NBSMField)fields[1]).getValue(); } set { ((NBSMField)fields[1]).setValue(value); } }
        public virtual string ExternalProcessingCode { get { return ((NSField)fields[2]).getValue(); } set { ((NSField)fields[2]).setValue(value); } }
        public string PayorBankRoutingNumber { get { return ((NField)fields[3]).getValue(); } set { ((NField)fields[3]).setValue(value); } }
        public string PayorBankRoutingNumberCheckDigit { get { return ((NField)fields[4]).getValue(); } set { ((NField)fields[4]).setValue(value); } }
        public string OnUs { get { return ((NBSMOSField)fields[5]).getValue(); } set { ((NBSMOSField)fields[5]).setValue(value); } }
        public string ItemAmount { get { return ((NField)fields[6]).getValue(); } set { ((NField)fields[6]).setValue(value); } }
        public string ECEInstitutionItemSequenceNumber { get { return ((NBField)fields[7]).getValue(); } set { ((NBField)fields[7]).setValue(value); } }
        public string DocumentationTypeIndicator { get { return ((ANField)fields[8]).getValue(); } set { ((ANField)fields[8]).setValue(value); } }
        public string ReturnAcceptanceIndicator { get { return ((ANField)fields[9]).getValue(); } set { ((ANField)fields[9]).setValue(value); } }
        public virtual string MICRValidIndicator { get { return ((NField)fields[10]).getValue(); } set { ((NField)fields[10]).setValue(value); } }
        public string BOFDIndicator { get { return ((AField)fields[11]).getValue(); } set { ((AField)fields[11]).setValue(value); } }
        public string CheckDetailRecordAddendumCount { get { return ((NField)fields[12]).getValue(); } set { ((NField)fields[12]).setValue(value); } }
        public string CorrectionIndicator { get { return ((NField)fields[13]).getValue(); } set { ((NField)fields[13]).setValue(value); } }
        public string ArchiveTypeIndicator { get { return ((ANField)fields[14]).getValue(); } set { ((ANField)fields[14]).setValue(value); } }
    }
}
