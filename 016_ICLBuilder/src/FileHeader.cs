/*
 * Models the file header record, type "01", which the UB factory's writeICLFile fills from the
 * File configuration section just before writing. Field objects are added in a fixed order in the
 * constructor, and each property reaches its field by index and casts it to the class added there,
 * so construction must finish before any property is used. Values go in and come out as strings.
 * The record type is written into the first field once, and no property sets fields[0].
 */
namespace ICLBuilder
{
    public class FileHeader : Record
    {
        /// <summary>
        /// Runs the base constructor first so the inherited fields list exists before anything is
        /// added to it.
        /// </summary>
        public FileHeader()
            : base()
        {
            recordType = "01";
            // Index 0 receives the record type once the list is complete; the remaining Add calls
            // define indexes 1 to 13 in the order the properties below use.
            fields.Add(new NField(2, Usage.Mandatory, false));
            fields.Add(new NField(2, Usage.Mandatory, false));
            fields.Add(new AField(1, Usage.Mandatory, false));
            fields.Add(new NField(9, Usage.Mandatory, false));
            fields.Add(new NField(9, Usage.Mandatory, false));
            fields.Add(new NField(8, Usage.Mandatory, false));
            fields.Add(new NField(4, Usage.Mandatory, false));
            fields.Add(new AField(1, Usage.Mandatory, false));
            fields.Add(new ANSField(18, Usage.Conditional, false));
            fields.Add(new ANSField(18, Usage.Conditional, false));
            fields.Add(new ANField(1, Usage.Conditional, false));
            fields.Add(new AField(2, Usage.Conditional, false));
            fields.Add(new ANSField(4, Usage.Conditional, false));
            // This is index 13. Adding a field anywhere above it shifts every later index, and the
            // casts in the properties would no longer match the classes stored.
            fields.Add(new ANField(1, Usage.Conditional, false));
            ((NField)fields[0]).setValue(recordType);
        }

        public string StandardLevel
        {
            get
            {
                return ((NField)fields[1]).getValue();
            }
            set { ((NField)fields[1]).setValue(value); }
        }

        public string TestFileIndicator
        {
            get
            {
                return ((AField)fields[2]).getValue();
            }
            set { ((AField)fields[2]).setValue(value); }
        }

        public string ImmediateDestinationRoutingNumber
        {
            get
            {
                return ((NField)fields[3]).getValue();
            }
            set { ((NField)fields[3]).setValue(value); }
        }

        public string ImmediateOriginRoutingNumber
        {
            get
            {
                return ((NField)fields[4]).getValue();
            }
            set { ((NField)fields[4]).setValue(value); }
        }

        /// <summary>
        /// writeICLFile fills this from getDateString at write time rather than from configuration,
        /// so it reflects when the file is produced.
        /// </summary>
        public string FileCreationDate
        {
            get
            {
                return ((NField)fields[5]).getValue();
            }
            set { ((NField)fields[5]).setValue(value); }
        }

        /// <summary>
        /// Filled from getTimeString in the same call that sets FileCreationDate, so the two
        /// describe one moment of writing.
        /// </summary>
        public string FileCreationTime
        {
            get
            {
                return ((NField)fields[6]).getValue();
            }
            set { ((NField)fields[6]).setValue(value); }
        }

        public string ResendIndicator
        {
            get
            {
                return ((AField)fields[7]).getValue();
            }
            set { ((AField)fields[7]).setValue(value); }
        }   

        public string ImmediateDestinationName
        {
            get
            {
                return ((ANSField)fields[8]).getValue();
            }
            set { ((ANSField)fields[8]).setValue(value); }
        }   

        public string ImmediateOriginName
        {
            get
            {
                return ((ANSField)fields[9]).getValue();
            }
            set { ((ANSField)fields[9]).setValue(value); }
        }

        public string FileIDModifier
        {
            get
            {
                return ((ANField)fields[10]).getValue();
            }
            set { ((ANField)fields[10]).setValue(value); }
        }

        public string CountryCode
        {
            get
            {
                return ((AField)fields[11]).getValue();
            }
            set { ((AField)fields[11]).setValue(value); }
        }

        public string UserField
        {
            get
            {
                return ((ANSField)fields[12]).getValue();
            }
            set { ((ANSField)fields[12]).setValue(value); }
        }

        /// <summary>
        /// The last property maps to index 13, the final field added by the constructor.
        /// </summary>
        public string CompanionDocumentIndicator
        {
            get
            {
                return ((ANField)fields[13]).getValue();
            }
            set { ((ANField)fields[13]).setValue(value); }
        }
    }  
}
