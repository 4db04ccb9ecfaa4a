using System.Drawing;
using System.IO;

namespace PribeDex
{
    /// <summary>
    /// Overlays a logo on a check image.
    /// </summary>
    public static class Stamper
    {
        /// <summary>
        /// Draws the logo with its top-left corner inchesX from the image's right edge and inchesY from
        /// its top (the position convention of Endorser), and returns the result as a G4 TIFF.
        /// </summary>
        public static byte[] Stamp(byte[] inputImage, byte[] logo, float inchesX, float inchesY)
        {
            using (Bitmap image = new Bitmap(new MemoryStream(inputImage)))
            using (Bitmap logoImage = new Bitmap(new MemoryStream(logo)))
            {
                int pointsX = image.Width - (int)(image.HorizontalResolution * inchesX);
                int pointsY = (int)(image.VerticalResolution * inchesY);
                float width = logoImage.Width * image.HorizontalResolution / logoImage.HorizontalResolution;
                float height = logoImage.Height * image.VerticalResolution / logoImage.VerticalResolution;
                Converter.PaintOver(image, g => g.DrawImage(logoImage, pointsX, pointsY, width, height));
                return TiffCompress.compress(Converter.ConvertBitmapToTiff(image));
            }
        }
    }
}
