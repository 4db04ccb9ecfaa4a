/*
 * Pairs an image detail 50 record with its 52 record for one side of a check; writeData writes the
 * 50 before the 52, and both must be set first.
 */
using System.IO;

namespace ICLBuilder
{
    public class ImageView
    {
        ImageDetail50 image50;
        ImageDetail52 image52;

        public ImageDetail50 Image50
        {
            set { image50 = value; }
            get { return image50; }
        }

        public ImageDetail52 Image52
        {
            set { image52 = value; }
            get { return image52; }
        }

        public ImageView()
        {
        }

        public void writeData(Stream stream)
        {
            image50.writeData(stream);
            image52.writeData(stream);
        }
    }
}
