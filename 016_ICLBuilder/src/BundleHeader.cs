/*
 * Builds the type 20 bundle header as twelve fields totalling 80 characters: six mandatory numeric
 * fields, five conditional ones and a trailing 12-character BField with no usage and no property.
 * Each property casts fields[i] to the type added at that index, so reordering or retyping a field
 * in the constructor makes the matching property throw an InvalidCastException.
 */
namespace ICLBuilder
{
    public class BundleHeader : Record
    {
        public BundleHeader()
        {
            recordType = "20";
            fields.Add(new NField(2, Usage.Mandatory));
            fields.Add(new NField(2, Usage.Mandatory));
            fields.Add(new NField(9, Usage.Mandatory));
            fields.Add(new NField(9, Usage.Mandatory));
            fields.Add(new NField(8, Usage.Mandatory));
            fields.Add(new NField(8, Usage.Mandatory));
            fields.Add(new ANField(10, Usage.Conditional));
            // Bundle sequence number is an NBField rather than a plain NField; ICLFactoryFC
            // overrides it with an empty string when building headers.
            fields.Add(new NBField(4, Usage.Conditional));
            fields.Add(new ANField(2, Usage.Conditional));
            fields.Add(new NField(9, Usage.Conditional));
            fields.Add(new ANSField(5, Usage.Conditional));
            fields.Add(new BField(12));
            ((NField)fields[0]).setValue(recordType);
        }
        public string CollectionTypeIndicator { get { return ((NField)fields[1]).getValue(); } set { ((NField)fields[1]).setValue(value); } }
        public string DestinationRoutingNumber { get { return ((NField)fields[2]).getValue(); } set { ((NField)fields[2]).setValue(value); } }
        public string ECEInstitutionRoutingNumber { get { return ((NField)fields[3]).getValue(); } set { ((NField)fields[3]).setValue(value); } }
        public string BundleBusinessDate { get { return ((NField)fields[4]).getValue(); } set { ((NField)fields[4]).setValue(value); } }
        public string BundleCreationDate { get { return ((NField)fields[5]).getValue(); } set { ((NField)fields[5]).setValue(value); } }
        public string BundleID { get { return ((ANField)fields[6]).getValue(); } set { ((ANField)fields[6]).setValue(value); } }
        public string BundleSequenceNumber { get { return ((NBField)fields[7]).getValue(); } set { ((NBField)fields[7]).setValue(value); } }
        public string CycleNumber { get { return ((ANField)fields[8]).getValue(); } set { ((ANField)fields[8]).setValue(value); } }
        public string ReturnLocationRoutingNumber { get { return ((NField)fields[9]).getValue(); } set { ((NField)fields[9]).setValue(value); } }
        public string UserField { get { return ((ANSField)fields[10]).getValue(); } set { ((ANSField)fields[10]).setValue(value); } }
    }
}
