using System;

namespace ICLBuilder
{
    /// <summary>
    /// Image Detail Record. Tag Value = 50.
    /// </summary>
    public class ImageDetail50 : Record
    {
        /// <summary>
        /// Image Detail Record. Tag Value = 50.
        /// </summary>
        public ImageDetail50()
        {
            recordType = "50";
            //0
            fields.Add(new NField(2, Usage.Mandatory, false));
            //1
            fields.Add(new NField(1, Usage.Mandatory, false));
            //2
            fields.Add(new NField(9, Usage.Mandatory, false));
            //3
            fields.Add(new NField(8, Usage.Mandatory, false));
            //4
            fields.Add(new NField(2, Usage.Conditional, false));
            //5
            fields.Add(new NField(2, Usage.Conditional, false));
            //6
            fields.Add(new NField(7, Usage.Conditional, false));
            //7
            fields.Add(new NField(1, Usage.Mandatory, false));
            //8
            fields.Add(new NField(2, Usage.Mandatory, false));
            //9
            fields.Add(new NField(1, Usage.Conditional, false));
            //10
            fields.Add(new NField(2, Usage.Conditional, false));
            //11
            fields.Add(new NField(5, Usage.Conditional, false));
            //12
            fields.Add(new NField(7, Usage.Conditional, false));
            //13
            fields.Add(new NField(7, Usage.Conditional, false));
            //14
            fields.Add(new NField(1, Usage.Conditional, false));
            //15
            fields.Add(new ANSField(8, Usage.Conditional, false));
            //16
            fields.Add(new ANField(1, Usage.Conditional, false));
            //17
            fields.Add(new ANField(1, Usage.Conditional, false));
            //18
            fields.Add(new BField(13));


            //initialize record type
            ((NField)fields[0]).setValue(recordType);
        }

        /// <summary>
        /// Image Indicator. Value = 1
        /// </summary>
        public string ImageIndicator
        {
            get { return ((NField)fields[1]).getValue(); }
            set { ((NField)fields[1]).setValue(value); }
        }

        /// <summary>
        /// Image Creator Routing Number. 1-9 routing number of the bank that created the image.
        /// </summary>
        public string ImageCreatorRoutingNumber
        {
            get { return ((NField)fields[2]).getValue(); }
            set { ((NField)fields[2]).setValue(value); }
        }

        /// <summary>
        /// Image Creator Date. The date the image was created in YYYYMMDD format
        /// </summary>
        public string ImageCreatorDate
        {
            get { return ((NField)fields[3]).getValue(); }
            set { ((NField)fields[3]).setValue(value); }
        }

        /// <summary>
        /// Image View Format Indicator. 00 for uncompressed 1bpp tiff
        /// </summary>
        public string ImageViewFormatIndicator
        {
            get { return ((NField)fields[4]).getValue(); }
            set { ((NField)fields[4]).setValue(value); }
        }

        /// <summary>
        /// Image View Compression Algorithm Identifier.  00 for uncompressed 1bpp tiff
        /// </summary>
        public string ImageViewCompressionAlgorithmIdentifier
        {
            get { return ((NField)fields[5]).getValue(); }
            set { ((NField)fields[5]).setValue(value); }
        }

        /// <summary>
        /// Image View Data Size. Range 000001-9999999
        /// </summary>
        public string ImageViewDataSize
        {
            get { return ((NField)fields[6]).getValue(); }
            set { ((NField)fields[6]).setValue(value); }
        }

        /// <summary>
        /// View Side Indicator.  0 = front, 1 = back
        /// </summary>
        public string ViewSideIndicator
        {
            get { return ((NField)fields[7]).getValue(); }
            set { ((NField)fields[7]).setValue(value); }
        }

        /// <summary>
        /// View Descriptor.  00 for normal orientation
        /// </summary>
        public string ViewDescriptor
        {
            get { return ((NField)fields[8]).getValue(); }
            set { ((NField)fields[8]).setValue(value); }
        }

        /// <summary>
        /// Digital Signature Indicator. 
        /// </summary>
        public string DigitalSignatureIndicator
        {
            get { return ((NField)fields[9]).getValue(); }
            set { ((NField)fields[9]).setValue(value); }
        }

        /// <summary>
        /// Digital Signature Method
        /// </summary>
        public string DigitalSignatureMethod
        {
            get { return ((NField)fields[10]).getValue(); }
            set { ((NField)fields[10]).setValue(value); }
        }

        /// <summary>
        /// Security Key Size
        /// </summary>
        public string SecurityKeySize
        {
            get { return ((NField)fields[11]).getValue(); }
            set { ((NField)fields[11]).setValue(value); }
        }

        /// <summary>
        /// Start of Protected Data
        /// </summary>
        public string StartofProtectedData
        {
            get { return ((NField)fields[12]).getValue(); }
            set { ((NField)fields[12]).setValue(value); }
        }

        /// <summary>
        /// Length of Protected Data
        /// </summary>
        public string LengthofProtectedData
        {
            get { return ((NField)fields[13]).getValue(); }
            set { ((NField)fields[13]).setValue(value); }
        }

        /// <summary>
        /// Image Recreate Indicator.  
        /// </summary>
        public string ImageRecreateIndicator
        {
            get { return ((NField)fields[14]).getValue(); }
            set { ((NField)fields[14]).setValue(value); }
        }

        /// <summary>
        /// User field.  defaults to 8 spaces
        /// </summary>
        public string UserField
        {
            get { return ((ANSField)fields[15]).getValue(); }
            set { ((ANSField)fields[15]).setValue(value); }
        }

        /// <summary>
        /// Image TIFF Variance Indicator. Only required when using a non 1-bpp tiff
        /// </summary>
        public string ImageTIFFVarianceIndicator
        {
            get { return ((ANField)fields[16]).getValue(); }
            set { ((ANField)fields[16]).setValue(value); }
        }

        /// <summary>
        /// Override Indicator.
        /// </summary>
        public string OverrideIndicator
        {
            get { return ((ANField)fields[17]).getValue(); }
            set { ((ANField)fields[17]).setValue(value); }
        }

    }

}
