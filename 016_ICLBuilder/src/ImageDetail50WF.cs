using System.Linq;

namespace ICLBuilder
{
    public class ImageDetail50WF : ImageDetail50
    {
        public ImageDetail50WF()
        {
            //remove the record length field
            writeRecordLength = false;
            //change the fields that Wells Fargo differs from the standard
            fields.RemoveAt(16);
            fields.RemoveAt(17);
            fields.RemoveAt(16);
            fields.Insert(16, new BField(15));
        }

        public new string ImageTIFFVarianceIndicator
        {
            get { return null; }
        }

        public new string OverrideIndicator
        {
            get { return null; }
        }
    }
}
