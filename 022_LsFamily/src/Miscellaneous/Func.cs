/*
 * Copies System.Drawing bitmaps into Windows DIB memory and reads DIB headers back. One method
 * copies a Bitmap pixel by pixel into a zero-initialized GlobalAlloc block laid out as a bottom-up
 * DIB. Another reads the pixels-per-metre field of a DIB header to set a Bitmap's DPI, and a third
 * builds the BITMAPFILEHEADER that precedes a DIB in a .bmp file. All three work through raw
 * pointers, so callers must pass valid header and buffer pointers.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

using LsFamily;
using System.Drawing.Imaging;

namespace Miscellaneous
{
    public class Func
    {
    

		/// <summary>
		/// Returns false only when GlobalAlloc returns 0, and writes the handle through pBitmap as
		/// a 32-bit int that the caller then owns. Pixel formats other than 1, 4 and 8 bpp indexed
		/// and 24 bpp RGB allocate nothing, leave *pBitmap unchanged and still return true.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public static bool ConvertClassBitmapToDIB(Bitmap hImage, sbyte** pBitmap)
		{
			byte filler = new byte();
			int widthByte, iBegin, yLgn, xLgn;
			sbyte* rasterData;
			int Modul;
			float xRes;
			bool OK = true;
			System.Drawing.Imaging.PixelFormat hPixelFormat;
			System.Drawing.Color hColorObject = new System.Drawing.Color();

			yLgn = hImage.Height;
			xLgn = hImage.Width;
			hPixelFormat = hImage.PixelFormat;
			if (hPixelFormat == PixelFormat.Format1bppIndexed)
			{
				// Rows are padded to 32 pixels so each row is a multiple of 4 bytes: a width of
				// 100 rounds up to 128, giving 16 bytes.
				iBegin = xLgn;
				Modul = iBegin % 32;
				if (Modul != 0)
				{
					iBegin += 32 - Modul;
				}
				widthByte = iBegin / 8;
				xRes = hImage.HorizontalResolution;
				*(int*)pBitmap = Module1.GlobalAlloc(0x40, (uint)(widthByte * yLgn + 1000));
				if (*(int*)pBitmap != 0)
				{
					// Pixel data starts after the 40-byte BITMAPINFOHEADER and a two-entry
					// palette: 40 + 2*4 = 48.
					rasterData = (sbyte*)(*(int*)pBitmap + 48);
					Module1.NSetInfoBmap_BW(*(int*)pBitmap, xLgn, yLgn);
					// Source rows are read from bottom to top while icounter writes from the start
					// of the buffer, which gives the bottom-up row order of a DIB.
					for (int i = yLgn - 1, icounter = 0; i >= 0; i--, icounter++)
					{
						filler = 0;
						int x;
						for (x = 0; x < xLgn; x++)
						{
							hColorObject = hImage.GetPixel(x, i);
							// Only pixels whose green channel is 255 set a bit, filling each byte
							// from its most significant bit down; every other pixel stays 0.
							if (hColorObject.G == 0xff)
							{
								switch (x % 8)
								{
									case 0:
										filler |= 128;
										break;
									case 1:
										filler |= 64;
										break;
									case 2:
										filler |= 32;
										break;
									case 3:
										filler |= 16;
										break;
									case 4:
										filler |= 8;
										break;
									case 5:
										filler |= 4;
										break;
									case 6:
										filler |= 2;
										break;
									case 7:
										filler |= 1;
										break;
								}
							}
							// After every eighth pixel the byte is stored and reset; the store
							// after the loop writes a partial last byte when the width is not a
							// multiple of 8.
							if (x % 8 == 7)
							{
								*(rasterData + icounter * widthByte + x / 8) = (sbyte)filler;
								filler = 0;
							}
						}
						*(rasterData + icounter * widthByte + x / 8) = (sbyte)filler;
					}
				}
				else
				{
					OK = false;
				}
			}
			else if (hPixelFormat == PixelFormat.Format4bppIndexed)
			{
				// At 4 bpp, rows are padded to 8 pixels (4 bytes): a width of 13 rounds up to 16,
				// giving 8 bytes per row.
				iBegin = xLgn;
				Modul = iBegin % 8;
				if (Modul != 0)
				{
					iBegin += 8 - Modul;
				}
				widthByte = iBegin / 2;
				xRes = hImage.HorizontalResolution;
				*(int*)pBitmap = Module1.GlobalAlloc(0x40, (uint)(widthByte * yLgn + 1000));
				if (*(int*)pBitmap != 0)
				{
					// Pixel data starts after the 40-byte header and 16 palette entries of 4
					// bytes: 40 + 64 = 104.
					rasterData = (sbyte*)(*(int*)pBitmap + 104);
					Module1.NSetInfoBmap_GR16(*(int*)pBitmap, xLgn, yLgn, (short)(int)xRes);
					for (int i = yLgn - 1, icounter = 0; i >= 0; i--, icounter++)
					{
						int x;
						for (x = 0; x < xLgn; x++)
						{
							hColorObject = hImage.GetPixel(x, i);
							// An even x puts green in the high nibble, and an odd x adds the low 4
							// bits of green and stores the byte. With an odd width, the last half
							// byte is left for the store after the loop.
							if (x % 2 != 0)
							{
								filler = (byte)(filler + (hColorObject.G & 0xf));
								*(rasterData + icounter * widthByte + x / 2) = (sbyte)filler;
							}
							else
							{
								filler = (byte)(hColorObject.G << 4);
							}
						}
						*(rasterData + icounter * widthByte + x / 2) = (sbyte)filler;
					}
				}
				else
				{
					OK = false;
				}
			}
			else if (hPixelFormat == PixelFormat.Format8bppIndexed)
			{
				// At 8 bpp, rows are padded to a multiple of 4 bytes: a width of 13 rounds up to
				// 16.
				iBegin = xLgn;
				Modul = iBegin % 4;
				if (Modul != 0)
				{
					iBegin += 4 - Modul;
				}
				xRes = hImage.HorizontalResolution;
				*(int*)pBitmap = Module1.GlobalAlloc(0x40, (uint)(iBegin * yLgn + 2000));
				if (*(int*)pBitmap != 0)
				{
					// Pixel data starts after the header and a 256-entry palette: 40 + 256*4 =
					// 1064.
					rasterData = (sbyte*)(*(int*)pBitmap + 1064);
					Module1.NSetInfoBmap_GR256(*(int*)pBitmap, xLgn, yLgn, (short)(int)xRes);
					for (int i = yLgn - 1, icounter = 0; i >= 0; i--, icounter++)
					{
						for (int x = 0; x < xLgn; x++)
						{
							hColorObject = hImage.GetPixel(x, i);
							*(rasterData + icounter * iBegin + x) = (sbyte)hColorObject.G;
						}
					}
				}
				else
				{
					OK = false;
				}
			}
			else if (hPixelFormat == PixelFormat.Format24bppRgb)
			{
				// At 24 bpp, each pixel takes 3 bytes and the row is padded to 4: a width of 5
				// gives 15 bytes, rounded up to 16.
				iBegin = xLgn * 3;
				Modul = iBegin % 4;
				if (Modul != 0)
				{
					iBegin += 4 - Modul;
				}
				xRes = hImage.HorizontalResolution;
				*(int*)pBitmap = Module1.GlobalAlloc(0x40, (uint)(iBegin * yLgn + 1000));
				if (*(int*)pBitmap != 0)
				{
					// There is no palette, so pixel data starts right after the 40-byte header.
					rasterData = (sbyte*)(*(int*)pBitmap + 40);
					Module1.NSetInfoBmap_Color(*(int*)pBitmap, xLgn, yLgn, (short)(int)xRes);
					for (int i = yLgn - 1, icounter = 0; i >= 0; i--, icounter++)
					{
						for (int x = 0; x < xLgn; x++)
						{
							// Each pixel is stored in blue, green, red byte order, as a DIB
							// expects.
							hColorObject = hImage.GetPixel(x, i);
							*(rasterData + icounter * iBegin + x * 3) = (sbyte)hColorObject.B;
							*(rasterData + icounter * iBegin + x * 3 + 1) = (sbyte)hColorObject.G;
							*(rasterData + icounter * iBegin + x * 3 + 2) = (sbyte)hColorObject.R;
						}
					}
				}
				else
				{
					OK = false;
				}
			}
			return OK;

		}

		/// <summary>
		/// Reads the int at byte 24 of the DIB header, its horizontal pixels-per-metre field, and
		/// uses one DPI for both axes of the Bitmap. The values 3937, 7874 and 11811 give 100, 200
		/// and 300, and any other value gives 200.
		/// </summary>
		unsafe public static void SetResolution(void* hImage, Bitmap bImage)
		{
			float resolution;
			int WhichRes = *(int*)((byte*)hImage + 24);
			switch (WhichRes)
			{
				case 3937:
					resolution = 100f;
					break;
				case 7874:
					resolution = 200f;
					break;
				case 11811:
					resolution = 300f;
					break;
				default:
					resolution = 200f;
					break;
			}
			bImage.SetResolution(resolution, resolution);
		}


		/// <summary>
		/// Fills the file header at bfh for the DIB at pImage and writes the total file size to
		/// DimImage. The size is taken from biSizeImage, so that header field has to be set first.
		/// </summary>
		unsafe public static void CreateBitmapFileHeader(void* pImage, byte* bfh, int* DimImage)
		{
			int widthbyte, bits, plus4;
			tagBITMAPINFOHEADER* p;
			tagBITMAPFILEHEADER* tagBITFM;
			tagBITFM = (tagBITMAPFILEHEADER*)bfh;
			p = (tagBITMAPINFOHEADER*)pImage;
			bits = p->biBitCount;
			plus4 = p->biHeight;
			widthbyte = p->biWidth;

			int iBegin, Modul;
			int bitss;
			if (bits == 1)
			{
				iBegin = widthbyte;
				Modul = iBegin % 32;
				if (Modul != 0)
				{
					iBegin += 32 - Modul;
				}
				widthbyte = iBegin / 8;
			}
			else if (bits == 4)
			{
				iBegin = widthbyte;
				Modul = iBegin % 8;
				if (Modul != 0)
				{
					iBegin += 8 - Modul;
				}
				widthbyte = iBegin / 2;
			}
			else if (bits == 8)
			{
				iBegin = widthbyte;
				Modul = iBegin % 4;
				if (Modul != 0)
				{
					iBegin += 4 - Modul;
				}
			}
			else if (bits == 0)
			{
				iBegin = widthbyte;
				Modul = iBegin % 4;
				if (Modul != 0)
				{
					iBegin += 4 - Modul;
				}
			}
			// Bit depths up to 8 count 1 << bits palette entries of 4 bytes each, so 8 bpp gives
			// 256 entries or 1024 bytes. Higher depths have no palette, and a depth of 0 counts
			// one entry.
			if (bits <= 8)
			{
				bitss = 1 << p->biBitCount;
			}
			else
			{
				bitss = 0;
			}

			*DimImage = bitss * 4 + 54 + p->biSizeImage;
			tagBITFM->bfType = 19778;//42M--b
			tagBITFM->bfSize = *DimImage;
			tagBITFM->bfReserved1 = 0;
			tagBITFM->bfReserved2 = 0;
			// Pixel data begins after the 54 bytes of the two headers plus the palette: 8 bpp
			// gives 1078 and 24 bpp gives 54.
			tagBITFM->bfOffBits = bitss * 4 + 54;
		}



    }
}
