/*
 * Each public TiffCompress method takes a whole TIFF file as a byte array and opens it over a
 * MemoryStream with LibTiff.NET. It reads every strip into one flat buffer, then writes a new
 * single-strip TIFF into a second MemoryStream and returns that stream's bytes. The methods share
 * no state and can be called in any order. compress and depress hand back the very same input
 * array when the image is not in the form they expect. Pixel work happens on the flat buffer:
 * invertColors flips bits, and the private rotate overload reverses it using a per-byte lookup
 * table built by TranslateBytes.
 */
namespace PribeDex
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using BitMiracle.LibTiff.Classic;


    //---------------------------------------------------------------
    // Compression class
    //
    //---------------------------------------------------------------
    public class TiffCompress
    {
        
        //---------------------------------------------------------------
        // compress
        //
        //---------------------------------------------------------------
        public static Byte[] compress(Byte[] buff)
        {
            using(Tiff inTiffImage = Tiff.ClientOpen("in", "r", new MemoryStream(buff), new TiffStream()))
            {
                // If reading the COMPRESSION tag throws, the empty catch swallows it and
                // compression goes ahead, unlike depress, which gives up in that case.
                int compression_in;
                try
                {
                    compression_in = inTiffImage.GetField(TiffTag.COMPRESSION)[0].ToInt();
                    if(compression_in == (int)Compression.CCITTFAX4)
                        return buff;
                }
                catch
                {
                }
                // Only 1-bit images are packed; any other depth returns the caller's own array
                // untouched, so callers cannot tell from the result whether anything changed.
                int bitsPerPixel_In = inTiffImage.GetField(TiffTag.BITSPERSAMPLE)[0].ToInt();
                if(bitsPerPixel_In != 1)
                    return buff;
                int numStrips = inTiffImage.NumberOfStrips();
                int offset = 0;
                // The buffer is sized for every strip at full StripSize. offset then counts the
                // bytes actually read, which can be fewer when the last strip is short, so only
                // the first offset bytes are written later.
                Byte[] rawBuffer = new Byte[numStrips * inTiffImage.StripSize()];
                for(int strip = 0; strip < numStrips; strip++)
                {
                    // ReadEncodedStrip runs each strip through its decoder, so the buffer
                    // receives plain 1-bit rows whatever the input compression is.
                    int read = inTiffImage.ReadEncodedStrip(strip, rawBuffer, offset, rawBuffer.Length - offset);
                    offset += read;
                }
                // Unless the input is already MINISWHITE, every pixel bit is flipped before
                // encoding. Combined with the MINISWHITE tag below, a pixel stored as 1 in such an
                // input is written as 0, which that tag reads as white.
                FieldValue[] photometric_in = inTiffImage.GetField(TiffTag.PHOTOMETRIC);
                if(photometric_in == null || photometric_in[0].ToInt() != (int)Photometric.MINISWHITE)
                    rawBuffer = invertColors(rawBuffer);
                MemoryStream ms = new MemoryStream();
                using(Tiff outTiffImage = Tiff.ClientOpen("out", "w", ms, new TiffStream()))
                {
                    outTiffImage.SetField(TiffTag.IMAGEWIDTH, inTiffImage.GetField(TiffTag.IMAGEWIDTH)[0]);
                    outTiffImage.SetField(TiffTag.IMAGELENGTH, inTiffImage.GetField(TiffTag.IMAGELENGTH)[0]);
                    outTiffImage.SetField(TiffTag.SAMPLESPERPIXEL, inTiffImage.GetField(TiffTag.SAMPLESPERPIXEL)[0]);
                    outTiffImage.SetField(TiffTag.BITSPERSAMPLE, inTiffImage.GetField(TiffTag.BITSPERSAMPLE)[0]);
                    // Setting rows per strip to the full image height makes strip 0 hold the whole
                    // image, which is why a single WriteEncodedStrip call below is enough.
                    outTiffImage.SetField(TiffTag.ROWSPERSTRIP, inTiffImage.GetField(TiffTag.IMAGELENGTH)[0]);
                    outTiffImage.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
                    CopyField(inTiffImage, outTiffImage, TiffTag.ORIENTATION);
                    CopyField(inTiffImage, outTiffImage, TiffTag.XRESOLUTION);
                    CopyField(inTiffImage, outTiffImage, TiffTag.YRESOLUTION);
                    CopyField(inTiffImage, outTiffImage, TiffTag.RESOLUTIONUNIT);
                    outTiffImage.SetField(TiffTag.COMPRESSION, Compression.CCITTFAX4);
                    outTiffImage.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                    outTiffImage.SetField(TiffTag.FILLORDER, FillOrder.MSB2LSB);
                    // A fixed software string replaces whatever the input carried.
                    outTiffImage.SetField(TiffTag.SOFTWARE, "Sample Imaging Co");
                    // The directory is checkpointed after all tags are set and before strip data
                    // is written.
                    outTiffImage.CheckpointDirectory();
                    outTiffImage.WriteEncodedStrip(0, rawBuffer, offset);
                    outTiffImage.WriteDirectory();
                }
                // ToArray is read after the inner using block has disposed the writer, so the
                // finished directory is already in ms.
                return ms.ToArray();
            }
        }

        //---------------------------------------------------------------
        // depress 
        //
        //---------------------------------------------------------------
        public static Byte[] depress(Byte[] buff)
        {
            using(Tiff inTiffImage = Tiff.ClientOpen("in", "r", new MemoryStream(buff), new TiffStream()))
            {
                // Here a COMPRESSION tag that cannot be read means the input is returned as is,
                // rather than being processed.
                try
                {
                    int compression_in = inTiffImage.GetField(TiffTag.COMPRESSION)[0].ToInt();
                    if(compression_in != (int)Compression.CCITTFAX4)
                        return buff;
                }
                catch
                {
                    return buff;
                }
                int bitsPerPixel_In = inTiffImage.GetField(TiffTag.BITSPERSAMPLE)[0].ToInt();
                if(bitsPerPixel_In != 1)
                    return buff;
                int numStrips = inTiffImage.NumberOfStrips();
                int offset = 0;
                Byte[] rawBuffer = new Byte[numStrips * inTiffImage.StripSize()];
                for(int strip = 0; strip < numStrips; strip++)
                {
                    // ReadEncodedStrip runs the fax 4 decoder, so the buffer receives plain 1-bit
                    // rows, not the compressed bytes.
                    int read = inTiffImage.ReadEncodedStrip(strip, rawBuffer, offset, rawBuffer.Length - offset);
                    offset += read;
                }
                MemoryStream ms = new MemoryStream();
                using(Tiff outTiffImage = Tiff.ClientOpen("out", "w", ms, new TiffStream()))
                {
                    outTiffImage.SetField(TiffTag.IMAGEWIDTH, inTiffImage.GetField(TiffTag.IMAGEWIDTH)[0]);
                    outTiffImage.SetField(TiffTag.IMAGELENGTH, inTiffImage.GetField(TiffTag.IMAGELENGTH)[0]);
                    outTiffImage.SetField(TiffTag.SAMPLESPERPIXEL, inTiffImage.GetField(TiffTag.SAMPLESPERPIXEL)[0]);
                    outTiffImage.SetField(TiffTag.BITSPERSAMPLE, inTiffImage.GetField(TiffTag.BITSPERSAMPLE)[0]);
                    outTiffImage.SetField(TiffTag.ROWSPERSTRIP, inTiffImage.GetField(TiffTag.IMAGELENGTH)[0]);
                    outTiffImage.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
                    outTiffImage.SetField(TiffTag.STRIPOFFSETS, 1);
                    CopyField(inTiffImage, outTiffImage, TiffTag.ORIENTATION);
                    CopyField(inTiffImage, outTiffImage, TiffTag.XRESOLUTION);
                    CopyField(inTiffImage, outTiffImage, TiffTag.YRESOLUTION);
                    CopyField(inTiffImage, outTiffImage, TiffTag.RESOLUTIONUNIT);
                    // The decoded rows are re-encoded with PackBits. No inversion is applied, so
                    // pixel bits and the MINISWHITE meaning carry over unchanged.
                    outTiffImage.SetField(TiffTag.COMPRESSION, Compression.PACKBITS);
                    outTiffImage.SetField(TiffTag.STRIPBYTECOUNTS, 1);
                    // The software tag is copied only when the input has one, guarded by the null
                    // check.
                    FieldValue[] makeattr = inTiffImage.GetField(TiffTag.SOFTWARE);
                    if(makeattr != null)
                    {
                        outTiffImage.SetField(TiffTag.SOFTWARE, makeattr[0]);
                    }
                    outTiffImage.WriteEncodedStrip(0, rawBuffer, offset);
                    outTiffImage.WriteDirectory();
                }
                return ms.ToArray();
            }
        }

        //---------------------------------------------------------------
        // invertColors 
        //
        //---------------------------------------------------------------
        public static Byte[] invertColors(Byte[] buffer)
        {
            // A new array is returned and the input is left unchanged. Example: 0x0F becomes 0xF0.
            Byte[] xwBuffer = new Byte[buffer.Length];
            for(int i = 0; i < buffer.Length; i++)
                xwBuffer[i] = (Byte)~buffer[i];
            return xwBuffer;
        }

        //---------------------------------------------------------------
        // CopyField 
        //
        //---------------------------------------------------------------
        private static void CopyField(Tiff inTif, Tiff outTif, TiffTag tag)
        {
            FieldValue[] val = inTif.GetField(tag);
            if(val != null)
                outTif.SetField(tag, val[0]);
        }

        //---------------------------------------------------------------
        // rotatePixels 
        //
        //---------------------------------------------------------------
        private static Byte[] rotatePixels(Byte[] buffer, int width, int bitsPerPixel)
        {
            // Rows and the pixels within each row are reversed, while each row keeps its padding
            // at the end and the bits inside a pixel keep their order.
            int rowBytes = (width * bitsPerPixel + 7) / 8;
            int rowBits = rowBytes * 8;
            int rows = buffer.Length / rowBytes;
            Byte[] result = new Byte[buffer.Length];
            for(int y = 0; y < rows; y++)
                for(int x = 0; x < width; x++)
                    for(int b = 0; b < bitsPerPixel; b++)
                    {
                        int src = y * rowBits + x * bitsPerPixel + b;
                        int dst = (rows - 1 - y) * rowBits + (width - 1 - x) * bitsPerPixel + b;
                        if((buffer[src >> 3] & (0x80 >> (src & 7))) != 0)
                            result[dst >> 3] |= (Byte)(0x80 >> (dst & 7));
                    }
            return result;
        }

        //---------------------------------------------------------------
        // rotate 
        //
        //---------------------------------------------------------------
        private static Byte[] rotate(Byte[] buffer, int bpp)
        {
            // Reversing the whole byte array reverses the order of rows and of bytes within each
            // row. The lookup step below then reverses the pixels inside each byte. Together these
            // reverse the order of every pixel, which for a packed raster is a half turn.
            Byte[] rotBuffer = buffer.Reverse().ToArray();

            // At 1 bpp a byte holds eight pixels, so its bits are mirrored. At 4 bpp it holds two,
            // so its nibbles are swapped. Any other depth is left as reversed bytes, which suits
            // one byte per pixel.
            if(bpp == 1)
            { // TransltateBits
                TranslateBytes(rotBuffer, ReverseBits);
            }
            else if(bpp == 4)
            { // TranslateNibles
                TranslateBytes(rotBuffer, ReverseNibles);
            }
            return rotBuffer;
        }

        //---------------------------------------------------------------
        // TranslateBytes 
        //
        //---------------------------------------------------------------
        private static void TranslateBytes(Byte[] buffer, Func<Byte, Byte> translator)
        {
            // The translator is called once for each of the 256 byte values to fill a lookup
            // table. The buffer is then rewritten in place through that table, so the array passed
            // in is modified.
            Byte[] trans = new Byte[256];
            for(int bt = 0; bt < 256; bt++)
                trans[bt] = translator((Byte)bt);
            for(int i = 0; i < buffer.Length; i++)
                buffer[i] = trans[buffer[i]];
        }

        //---------------------------------------------------------------
        // ReverseBits 
        //
        //---------------------------------------------------------------
        private static Byte ReverseBits(Byte b)
        {
            // Bits are mirrored in three swaps: nibbles, then bit pairs, then single bits.
            // Example: 0x01 becomes 0x10, then 0x40, then 0x80.
            int v = ((b & 0xF0) >> 4) | ((b & 0x0F) << 4);
            v = ((v & 0xCC) >> 2) | ((v & 0x33) << 2);
            v = ((v & 0xAA) >> 1) | ((v & 0x55) << 1);
            return (Byte)v;
        }

        //---------------------------------------------------------------
        // ReverseNibles 
        //
        //---------------------------------------------------------------
        private static Byte ReverseNibles(Byte b)
        {
            // Only the two halves of the byte are exchanged. Example: 0xAB becomes 0xBA.
            int v = ((b & 0xF0) >> 4) | ((b & 0x0F) << 4);
            return (Byte)v;
        }

        //---------------------------------------------------------------
        // rotate 
        //
        //---------------------------------------------------------------
        public static Byte[] rotate(Byte[] buff)
        {
            Byte[] rotBuffer;
            using(Tiff inTiffImage = Tiff.ClientOpen("in", "r", new MemoryStream(buff), new TiffStream()))
            {
                // Starts at 0 so that an unreadable COMPRESSION tag is treated as not fax 4,
                // sending the image down the non-fax path below.
                int compression_in = 0;
                try
                {
                    compression_in = inTiffImage.GetField(TiffTag.COMPRESSION)[0].ToInt();
                }
                catch
                {
                }
                // The initial 8 is always overwritten by one of the two branches that follow.
                int bitsPerPixel_In = 8;
                if(compression_in == (int)Compression.CCITTFAX4)
                { // needs depression first
                    // The depth is fixed at 1 because fax 4 data is decoded below into 1-bit rows.
                    bitsPerPixel_In = 1;
                }
                else
                {
                    bitsPerPixel_In = inTiffImage.GetField(TiffTag.BITSPERSAMPLE)[0].ToInt();
                }
                int numStrips = inTiffImage.NumberOfStrips();
                int offset = 0;
                Byte[] rawBuffer = new Byte[numStrips * inTiffImage.StripSize()];
                for(int strip = 0; strip < numStrips; strip++)
                {
                    // Every strip is decoded, fax 4 or not, so that the bytes can be rearranged
                    // pixel by pixel.
                    offset += inTiffImage.ReadEncodedStrip(strip, rawBuffer, offset, rawBuffer.Length - offset);
                }

                Array.Resize(ref rawBuffer, offset);
                int width = inTiffImage.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();
                FieldValue[] samples = inTiffImage.GetField(TiffTag.SAMPLESPERPIXEL);
                int samplesPerPixel = samples != null ? samples[0].ToInt() : 1;
                if(samplesPerPixel == 1 && (width * bitsPerPixel_In) % 8 == 0)
                    rawBuffer = rotate(rawBuffer, bitsPerPixel_In);
                else
                    rawBuffer = rotatePixels(rawBuffer, width, bitsPerPixel_In * samplesPerPixel);
                MemoryStream ms = new MemoryStream();
                using(Tiff outTiffImage = Tiff.ClientOpen("out", "w", ms, new TiffStream()))
                {
                    // Each tag is copied separately inside its own try, so one missing or rejected
                    // tag does not stop the rest. ORIENTATION is copied unchanged because the turn
                    // is applied to the pixels themselves.
                    var tags = new List<TiffTag>
                                      {
                                          TiffTag.IMAGEWIDTH, TiffTag.IMAGELENGTH, TiffTag.SAMPLESPERPIXEL,
                                          TiffTag.BITSPERSAMPLE, TiffTag.ORIENTATION, TiffTag.XRESOLUTION,
                                          TiffTag.YRESOLUTION, TiffTag.RESOLUTIONUNIT, TiffTag.SOFTWARE
                                      };
                    foreach(var tag in tags)
                    {
                        try
                        {
                            outTiffImage.SetField(tag, inTiffImage.GetField(tag)[0]);
                        }
                        catch
                        {
                        }
                    }
                    // handled individually
                    outTiffImage.SetField(TiffTag.ROWSPERSTRIP, inTiffImage.GetField(TiffTag.IMAGELENGTH)[0]);
                    outTiffImage.SetField(TiffTag.STRIPOFFSETS, 1);
                    // Fax 4 input is re-encoded as fax 4 with MINISWHITE. Other input gets no
                    // COMPRESSION tag here and keeps its own photometric, or MINISBLACK if it has none.
                    if(compression_in == (int)Compression.CCITTFAX4)
                    {
                        outTiffImage.SetField(TiffTag.COMPRESSION, Compression.CCITTFAX4);
                        outTiffImage.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
                    }
                    else
                    {
                        FieldValue[] photometric_in = inTiffImage.GetField(TiffTag.PHOTOMETRIC);
                        outTiffImage.SetField(TiffTag.PHOTOMETRIC, photometric_in != null ? photometric_in[0].ToInt() : (int)Photometric.MINISBLACK);
                    }
                    outTiffImage.SetField(TiffTag.STRIPBYTECOUNTS, 1);
                    // offset is the byte count gathered by the read loop, so the half-turned
                    // buffer is written as a single strip of that length.
                    outTiffImage.WriteEncodedStrip(0, rawBuffer, offset); // writing it as one strip
                    outTiffImage.WriteDirectory();
                }
                rotBuffer = ms.ToArray();
            }
            return rotBuffer;
        }
        //---------------------------------------------------------------
        // MakeSingleStrip 
        //
        //---------------------------------------------------------------
        public static Byte[] MakeSingleStrip(Byte[] buff)
        {
            Byte[] singleBuffer;
            using(Tiff inTif = Tiff.ClientOpen("in", "r", new MemoryStream(buff), new TiffStream()))
            {
                // Every strip is decoded by ReadEncodedStrip whatever the input compression is,
                // and the results are joined end to end in strip order.
                int numStrips = inTif.NumberOfStrips();
                int offset = 0;
                var rawBuffer = new Byte[numStrips * inTif.StripSize()];
                for(int strip = 0; strip < numStrips; strip++)
                {
                    offset += inTif.ReadEncodedStrip(strip, rawBuffer, offset, rawBuffer.Length - offset);
                }
                var ms = new MemoryStream();
                using(Tiff outTiffImage = Tiff.ClientOpen("out", "w", ms, new TiffStream()))
                {
                    var tags = new List<TiffTag>
                                      {
                                          TiffTag.IMAGEWIDTH, TiffTag.IMAGELENGTH, TiffTag.SAMPLESPERPIXEL,
                                          TiffTag.BITSPERSAMPLE, TiffTag.ORIENTATION, TiffTag.XRESOLUTION,
                                          TiffTag.YRESOLUTION, TiffTag.RESOLUTIONUNIT, TiffTag.SOFTWARE
                                      };
                    foreach(var tag in tags)
                    {
                        try
                        {
                            var val = inTif.GetField(tag);
                            // A tag is copied only when it returned at least one value. A tag that
                            // throws is skipped by the empty catch.
                            if (val != null && val.Count() > 0)
                                outTiffImage.SetField(tag, val[0]);
                        }
                        catch
                        {
                        }
                    }
                    // handled individually
                    outTiffImage.SetField(TiffTag.ROWSPERSTRIP, inTif.GetField(TiffTag.IMAGELENGTH)[0]);
                    outTiffImage.SetField(TiffTag.STRIPOFFSETS, 1);
                    // A bitonal image is written as fax 4 with MINISWHITE and no inversion, so decoded
                    // bits are encoded exactly as read. Fax 4 takes one bit per sample only, so a
                    // grayscale or colour image keeps its photometric and is written uncompressed.
                    bool bitonal = inTif.GetFieldDefaulted(TiffTag.BITSPERSAMPLE)[0].ToInt() == 1;
                    outTiffImage.SetField(TiffTag.COMPRESSION, bitonal ? Compression.CCITTFAX4 : Compression.NONE);
                    outTiffImage.SetField(TiffTag.PHOTOMETRIC, bitonal ? Photometric.MINISWHITE : (Photometric)inTif.GetField(TiffTag.PHOTOMETRIC)[0].ToInt());
                    outTiffImage.SetField(TiffTag.STRIPBYTECOUNTS, 1);
                    // These lines come after the copy loop, so they override the copied resolution
                    // and orientation: 200 in both directions and orientation 1 in every result.
                    outTiffImage.SetField(TiffTag.XRESOLUTION, 200);
                    outTiffImage.SetField(TiffTag.YRESOLUTION, 200);
                    outTiffImage.SetField(TiffTag.ORIENTATION, 1);
                    outTiffImage.WriteEncodedStrip(0, rawBuffer, offset); // writing it as one strip
                    outTiffImage.WriteDirectory();
                }
                // Read after the writer is disposed, so the directory written by WriteDirectory is
                // included.
                singleBuffer = ms.ToArray();
            }
            return singleBuffer;
        }
    }

    //---------------------------------------------------------------
    // DocumentDataBlock 
    //
    //---------------------------------------------------------------
    public struct DocumentDataBlock
    {
        /// <summary>
        /// As a struct, this is copied by value on assignment. The strings and the orgDocument
        /// array are references, so copies share the same array and a change to its bytes shows in
        /// every copy.
        /// </summary>
        public string AuxOnUs;
        public string AccountNumber;
        public string RoutingNumber;
        public string completeMicr;
        public string Name;
        public string AddLine1;
        public string AddLine2;
        public string AddLine3;
        public string Payee;
        public string LogoFile;
        public string ReasonLineOne;
        public string ReasonLineTwo;
        public string Location;
        /// <summary>
        /// decimal keeps the deposit amount exact in base ten, avoiding binary rounding.
        /// </summary>
        public decimal DepositAmount;
        /// <summary>
        /// Holds a byte array, so two copies of the struct refer to the same bytes.
        /// </summary>
        public Byte[] orgDocument;
    }

    //---------------------------------------------------------------
    // VirtualDocument 
    //
    //---------------------------------------------------------------
    public struct VirtualDocument
    {
        /// <summary>
        /// Like DocumentDataBlock, this struct is copied by value. Its image arrays are references,
        /// so copies share the same front and back image bytes.
        /// </summary>
        public decimal Amount;
        public string MICR;
        /// <summary>
        /// frontImage and backImage are independent arrays, and either may be null because struct
        /// fields start as default.
        /// </summary>
        public Byte[] frontImage;
        public Byte[] backImage;
    }
}
