/*
 * Lays out the "52" image detail record as nineteen ordered fields, three of them variable: an
 * image reference key, a digital signature and the image bytes. Each variable part sits right
 * after a length field. Its setter writes the length before the data, so the pair stay matched
 * when set through these properties. The other properties read and write one field by index,
 * casting to the type added at that position. ImageDetail52WF clears writeRecordLength and starts
 * with an empty signature.
 */
using System;

namespace ICLBuilder
{
    /// <summary>
    /// Createa an 52 record which holds image detail
    /// </summary>
    public class ImageDetail52 : Record
    {
        public ImageDetail52()
        {
            recordType = "52";

            fields.Add(new NField(2, Usage.Mandatory, false));
            fields.Add(new NField(9, Usage.Mandatory, false));
            fields.Add(new NField(8, Usage.Mandatory, false));
            fields.Add(new ANField(2, Usage.Conditional, false));
            fields.Add(new NBField(15, Usage.Mandatory, false));
            fields.Add(new ANSField(16, Usage.Conditional, false));
            fields.Add(new ANSField(16, Usage.Conditional, false));
            fields.Add(new ANSField(16, Usage.Conditional, false));
            fields.Add(new NBField(1, Usage.Mandatory, false));
            fields.Add(new NField(4, Usage.Conditional, false));
            fields.Add(new NField(4, Usage.Conditional, false));
            fields.Add(new NField(4, Usage.Conditional, false));
            fields.Add(new NField(4, Usage.Conditional, false));
            fields.Add(new NBField(4, Usage.Conditional, false));
            // This field is created with length 0, and the ImageReferenceKey setter resizes it to
            // fit each key.
            fields.Add(new ANSField(0, Usage.Conditional, false));
            fields.Add(new NBField(5, Usage.Mandatory, false));
            // This holds the digital signature bytes and is preceded by their five-length size
            // field.
            fields.Add(new BinaryField());
            fields.Add(new NBField(7, Usage.Mandatory, false));
            // This holds the image bytes and is preceded by the seven-length size field at index
            // 17.
            fields.Add(new BinaryField());

            ((NField)fields[0]).setValue(this.recordType);
        }

        public String ECEInstitutionRoutingNumber
        {
            get { return ((NField)fields[1]).getValue(); }
            set { ((NField)fields[1]).setValue(value); }
        }

        public String BundleBusinessDate
        {
            get { return ((NField)fields[2]).getValue(); }
            set { ((NField)fields[2]).setValue(value); }
        }

        public String CycleNumber
        {
            get { return ((ANField)fields[3]).getValue(); }
            set { ((ANField)fields[3]).setValue(value); }
        }

        public String ECEInstitutionItemSequenceNumber
        {
            get { return ((NBField)fields[4]).getValue(); }
            set { ((NBField)fields[4]).setValue(value); }
        }

        public String SecurityOriginatorName
        {
            get { return ((ANSField)fields[5]).getValue(); }
            set { ((ANSField)fields[5]).setValue(value); }
        }

        public String SecurityAuthenticatorName
        {
            get { return ((ANSField)fields[6]).getValue(); }
            set { ((ANSField)fields[6]).setValue(value); }
        }

        public String SecurityKeyName
        {
            get { return ((ANSField)fields[7]).getValue(); }
            set { ((ANSField)fields[7]).setValue(value); }
        }

        public String ClippingOrigin
        {
            get { return ((NBField)fields[8]).getValue(); }
            set { ((NBField)fields[8]).setValue(value); }
        }

        public String ClippingCoordinateH1
        {
            get { return ((NField)fields[9]).getValue(); }
            set { ((NField)fields[9]).setValue(value); }
        }

        public String ClippingCoordinateH2
        {
            get { return ((NField)fields[10]).getValue(); }
            set { ((NField)fields[10]).setValue(value); }
        }

        public String ClippingCoordinateV1
        {
            get { return ((NField)fields[11]).getValue(); }
            set { ((NField)fields[11]).setValue(value); }
        }

        public String ClippingCoordinateV2
        {
            get { return ((NField)fields[12]).getValue(); }
            set { ((NField)fields[12]).setValue(value); }
        }

        /// <summary>
        /// Setting this directly does not resize field 14; only the ImageReferenceKey setter keeps
        /// the two consistent.
        /// </summary>
        public String ImageReferenceKeyLength
        {
            get { return ((NBField)fields[13]).getValue(); }
            set { ((NBField)fields[13]).setValue(value); }
        }

        public String ImageReferenceKey
        {
            get { return ((ANSField)fields[14]).getValue(); }
            set { 
                ((NBField)fields[13]).setValue(value.Length.ToString());
                ((ANSField)fields[14]).setLength((uint)value.Length);
                ((ANSField)fields[14]).setValue(value); 
            }
        }

        public String DigitalSignatureLength
        {
            get { return ((NBField)fields[15]).getValue(); }
            set { ((NBField)fields[15]).setValue(value); }
        }

        public byte[] DigitalSignature
        {
            get { return ((BinaryField)fields[16]).getBytes(); }
            set { 
                ((NBField)fields[15]).setValue(value.Length.ToString());
                ((BinaryField)fields[16]).setBytes(value); 
            }
        }

        public int ImageDataLength
        {
            // This parses the text in field 17, which only the ImageData setter writes here, so a
            // 20480-byte image yields 20480. Int32.Parse throws if the field holds text it cannot
            // read.
            get { return Int32.Parse(((NBField)fields[17]).getValue()); }
        }

        public byte[] ImageData
        {
            get { return ((BinaryField)fields[18]).getBytes(); }
            set { 
                ((NBField)fields[17]).setValue(value.Length.ToString());
                ((BinaryField)fields[18]).setBytes(value); 
            }
        }
    }

    public class ImageDetail52WF : ImageDetail52
    {
        public ImageDetail52WF()
        {
            this.writeRecordLength = false;
            // This setter stores "0" in field 15 and an empty array in field 16, and field 15 is
            // then overwritten with "00000", its full five-character width.
            DigitalSignature = new byte[0];
            ((NBField)fields[15]).setValue("00000");
        }
    }
}
