using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using BitMiracle.LibTiff.Classic;

namespace PribeDex
{
    /// <summary>
    /// Draws endorsement text onto check images and writes bitmaps as 1-bpp TIFF through LibTiff.NET
    /// (libgdiplus cannot encode 1-bpp TIFF).
    /// </summary>
    public static class Converter
    {
        /// <summary>
        /// Draws the lines in one font of the given point size; orient 1 turns the text a quarter turn.
        /// </summary>
        public static void drawText(Bitmap image, string[] lines, int x, int y, int orient, int size)
        {
            drawText(image, lines.Select(l => new Endorsement { text = l, fontName = "Arial", fontSize = size }).ToArray(), x, y, orient);
        }

        /// <summary>
        /// Draws each endorsement line below the previous one, starting at (x, y); a centered line is
        /// centered on the widest line. orient 1 turns the text a quarter turn clockwise about (x, y).
        /// </summary>
        public static void drawText(Bitmap image, Endorsement[] lines, int x, int y, int orient)
        {
            PaintOver(image, g =>
            {
                Font[] fonts = lines.Select(l => new Font(string.IsNullOrEmpty(l.fontName) ? "Arial" : l.fontName, l.fontSize > 0 ? l.fontSize : 10, GraphicsUnit.Point)).ToArray();
                float width = lines.Select((l, i) => g.MeasureString(l.text ?? "", fonts[i]).Width).DefaultIfEmpty(0).Max();
                g.TranslateTransform(x, y);
                if (orient == 1)
                    g.RotateTransform(90);
                float top = 0;
                for (int i = 0; i < lines.Length; i++)
                {
                    string text = lines[i].text ?? "";
                    SizeF measured = g.MeasureString(text, fonts[i]);
                    float left = lines[i].center ? (width - measured.Width) / 2 : 0;
                    g.DrawString(text, fonts[i], Brushes.Black, left, top);
                    top += fonts[i].GetHeight(g);
                    fonts[i].Dispose();
                }
            });
        }

        /// <summary>
        /// Runs the drawing on the image itself, or for an indexed 1-bpp image on a colour copy whose
        /// dark pixels are then set black in the image.
        /// </summary>
        internal static void PaintOver(Bitmap image, Action<Graphics> draw)
        {
            if ((image.PixelFormat & PixelFormat.Indexed) == 0)
            {
                using (Graphics g = Graphics.FromImage(image))
                {
                    g.SmoothingMode = SmoothingMode.None;
                    draw(g);
                }
                return;
            }
            using (Bitmap overlay = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb))
            {
                overlay.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                using (Graphics g = Graphics.FromImage(overlay))
                {
                    g.Clear(Color.White);
                    draw(g);
                }
                bool[] dark = ReadDarkPixels(overlay);
                int black = Array.FindIndex(image.Palette.Entries, c => c.GetBrightness() < 0.5f);
                BitmapData data = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadWrite, PixelFormat.Format1bppIndexed);
                byte[] bits = new byte[data.Stride * image.Height];
                Marshal.Copy(data.Scan0, bits, 0, bits.Length);
                for (int row = 0; row < image.Height; row++)
                    for (int col = 0; col < image.Width; col++)
                        if (dark[row * image.Width + col])
                        {
                            int mask = 0x80 >> (col & 7), at = row * data.Stride + (col >> 3);
                            bits[at] = (byte)(black == 1 ? bits[at] | mask : bits[at] & ~mask);
                        }
                Marshal.Copy(bits, 0, data.Scan0, bits.Length);
                image.UnlockBits(data);
            }
        }

        /// <summary>
        /// Thresholds the image at half brightness: true where a pixel is dark.
        /// </summary>
        private static bool[] ReadDarkPixels(Bitmap image)
        {
            using (Bitmap argb = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(argb))
                {
                    g.Clear(Color.White);
                    g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height));
                }
                BitmapData data = argb.LockBits(new Rectangle(0, 0, argb.Width, argb.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                byte[] pixels = new byte[data.Stride * argb.Height];
                Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
                argb.UnlockBits(data);
                bool[] dark = new bool[argb.Width * argb.Height];
                for (int row = 0; row < argb.Height; row++)
                    for (int col = 0; col < argb.Width; col++)
                    {
                        int p = row * data.Stride + col * 4;
                        dark[row * argb.Width + col] = pixels[p] * 114 + pixels[p + 1] * 587 + pixels[p + 2] * 299 < 128000;
                    }
                return dark;
            }
        }

        /// <summary>
        /// Writes the image as an uncompressed 1-bpp MINISBLACK TIFF, the form TiffCompress.compress packs into G4.
        /// </summary>
        public static byte[] ConvertBitmapToTiff(Bitmap image)
        {
            return WriteBitonalTiff(image, false);
        }

        /// <summary>
        /// Writes the image as an uncompressed 1-bpp TIFF; blackIsOne selects MINISWHITE (1 = black)
        /// over MINISBLACK (0 = black).
        /// </summary>
        internal static byte[] WriteBitonalTiff(Bitmap image, bool blackIsOne)
        {
            bool[] dark = ReadDarkPixels(image);
            int stride = (image.Width + 7) / 8;
            byte[] bits = new byte[stride * image.Height];
            for (int row = 0; row < image.Height; row++)
                for (int col = 0; col < image.Width; col++)
                    if (dark[row * image.Width + col] == blackIsOne)
                        bits[row * stride + (col >> 3)] |= (byte)(0x80 >> (col & 7));
            float dpiX = image.HorizontalResolution > 1 ? image.HorizontalResolution : 200;
            float dpiY = image.VerticalResolution > 1 ? image.VerticalResolution : 200;
            MemoryStream ms = new MemoryStream();
            using (Tiff tiff = Tiff.ClientOpen("out", "w", ms, new TiffStream()))
            {
                tiff.SetField(TiffTag.IMAGEWIDTH, image.Width);
                tiff.SetField(TiffTag.IMAGELENGTH, image.Height);
                tiff.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                tiff.SetField(TiffTag.BITSPERSAMPLE, 1);
                tiff.SetField(TiffTag.ROWSPERSTRIP, image.Height);
                tiff.SetField(TiffTag.PHOTOMETRIC, blackIsOne ? Photometric.MINISWHITE : Photometric.MINISBLACK);
                tiff.SetField(TiffTag.COMPRESSION, Compression.NONE);
                tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                tiff.SetField(TiffTag.FILLORDER, FillOrder.MSB2LSB);
                tiff.SetField(TiffTag.ORIENTATION, Orientation.TOPLEFT);
                tiff.SetField(TiffTag.XRESOLUTION, dpiX);
                tiff.SetField(TiffTag.YRESOLUTION, dpiY);
                tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
                tiff.WriteEncodedStrip(0, bits, bits.Length);
                tiff.WriteDirectory();
            }
            return ms.ToArray();
        }
    }

    /// <summary>
    /// Bitmap to TIFF for scanner images; the 1-bpp MINISWHITE form that TiffCompress.MakeSingleStrip re-encodes as G4.
    /// </summary>
    public static class BitmapTiffExtensions
    {
        public static byte[] ConvertToTiff(this Bitmap image)
        {
            return Converter.WriteBitonalTiff(image, true);
        }
    }
}
