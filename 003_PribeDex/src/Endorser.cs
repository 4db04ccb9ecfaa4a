/*
 * Decodes an image from bytes, draws endorsement text on it and returns it as a compressed TIFF.
 * The caller's offsets in inches become pixels using the image's own resolution, with X measured
 * back from the right edge. Both overloads then follow the same path: Converter.drawText,
 * Converter.ConvertBitmapToTiff, then TiffCompress.compress.
 */
using System;
using BitMiracle.LibTiff.Classic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace PribeDex
{
    public static class Endorser
    {
        /// <summary>
        /// Converts the inputImage byte array into a tiff using MemoryStream and Bitmap classes.
        /// The endorsment is then drawn by calling drawText in Tiff converter. At the very end,
        /// the image is then compressed using the tiff compression library.
        /// </summary>
        public static byte[] endorse(byte[] inputImage, string[] endorsements, Single inchesX, Single inchesY, int endOrnt, int endSize)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream(inputImage))
                {
                    // The Bitmap is nested inside the stream's using because GDI+ needs the source
                    // stream to stay open for the Bitmap's lifetime.
                    using (Bitmap image = new Bitmap(ms))
                    {
                        // The cast truncates: at 200 dpi, 1.5 inches gives 300 pixels.
                        int pointsX = (int)(image.HorizontalResolution * inchesX);
                        int pointsY = (int)(image.VerticalResolution * inchesY);

                        // With a width of 1700 pixels, that 300-pixel offset becomes x = 1400, so
                        // inchesX is a distance from the right edge.
                        pointsX = image.Width - pointsX;

                        Converter.drawText(image, endorsements, pointsX, pointsY, endOrnt, endSize);

                        byte[] resultImage = Converter.ConvertBitmapToTiff(image);

                        return TiffCompress.compress(resultImage);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Works like the string overload but takes Endorsement objects and no size argument.
        /// </summary>
        public static byte[] endorse(byte[] inputImage, Endorsement[] endorsements, Single inchesX, Single inchesY, int endOrnt)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream(inputImage))
                {
                    using (Bitmap image = new Bitmap(ms))
                    {
                        int pointsX = (int)(image.HorizontalResolution * inchesX);
                        int pointsY = (int)(image.VerticalResolution * inchesY);

                        pointsX = image.Width - pointsX;

                        Converter.drawText(image, endorsements, pointsX, pointsY, endOrnt);

                        byte[] resultImage = Converter.ConvertBitmapToTiff(image);

                        return TiffCompress.compress(resultImage);
                    }
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
