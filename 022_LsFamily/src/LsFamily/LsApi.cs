using Miscellaneous;
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using LsFamily;

#if EN_DEBUG
#endif


namespace LsFamily
{
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	public class LsApi
	{
		public static LS515OnCodelineCallBack Ls515CallBack;
		public static LS800OnCodelineCallBack Ls800cCallBack;
		public static LS800OnImageCallBack Ls800iCallBack;
	
		
		public int LSSetIPAddress(Int16 UnitType, string IPaddress, Int16 Net_Port)
		{
			IntPtr FullName;
			int rv;
			unsafe
			{
				sbyte* pszIPAddress;
				FullName = Marshal.StringToHGlobalAnsi(IPaddress);
				pszIPAddress = (sbyte*)FullName;
				rv = Module1.LSSetIPAddress(UnitType, pszIPAddress, (ushort)Net_Port);
				Marshal.FreeHGlobal(FullName);
			}
			return (rv);
		}

		public int LSDisconnect(int hConnect, int hWnd)
		{
			int retValue;
			unsafe
			{
				int rv = Module1.LSDisconnect((Int16)hConnect, hWnd);
				retValue = rv;
			}
			return retValue;

		}
		public int LSCloseCanon()
		{
			Module1.TWAIN_UnloadSourceManager();
			Module1.fScaMode_A4 = 0;
			int retValue = 0;
			
			return retValue;
		}

		public int LSCanonEletro(Int32 val)
		{
			unsafe
			{
				int rv;
				sbyte position = 0;
				rv = Module1.LS200_Open(0, 0, (sbyte)(position + 83));

				if((rv == 0) || (rv == 5))
				{
					Module1.WELVANIXTurnElectromagnet(0, (sbyte)(position + 83), (sbyte)val);
					Module1.LS200_Close(0, (sbyte)(position + 83));
				}
			}
			
			int retValue = 0;
			
			return retValue;
		}

	   
		public int LSLoadString(int hConnect, int hWnd, LsDefines.PrintFont Format, string sPrint, UInt32 StartNumber, Int16 Step)
		{
			IntPtr Str1;
			int rv;
			unsafe
			{
				sbyte* pszStr;

				Str1 = Marshal.StringToHGlobalAnsi(sPrint);
				pszStr = (sbyte*)Str1;
				if (hConnect == 2)
				{
					rv = Module1.LSLoadString((Int16)hConnect, hWnd, (sbyte)Format, (Int16)sPrint.Length, pszStr);
				}
				else
				{
					rv = Module1.LSLoadStringWithCounterEx((Int16)hConnect, hWnd, (sbyte)Format, pszStr, (Int16)sPrint.Length, StartNumber, Step);
				}
				Marshal.FreeHGlobal((IntPtr)pszStr);
				
			}
			return (rv);
		}

		public int LSLoadMultiStrings(int hConnect, int hWnd, LsDefines.PrintFont Font1, string sPrint1, LsDefines.PrintFont Font2, string sPrint2, LsDefines.PrintFont Font3, string sPrint3, LsDefines.PrintFont Font4, string sPrint4)
		{
			IntPtr Str1, Str2, Str3, Str4;
			int rv;
			unsafe
			{
				sbyte* pszStr1;
				sbyte* pszStr2;
				sbyte* pszStr3;
				sbyte* pszStr4;

				Str1 = Marshal.StringToHGlobalAnsi(sPrint1);
				pszStr1 = (sbyte*)Str1;

				Str2 = Marshal.StringToHGlobalAnsi(sPrint2);
				pszStr2 = (sbyte*)Str2;

				Str3 = Marshal.StringToHGlobalAnsi(sPrint3);
				pszStr3 = (sbyte*)Str3;

				Str4 = Marshal.StringToHGlobalAnsi(sPrint4);
				pszStr4 = (sbyte*)Str4;
				 
				rv = Module1.LSLoadMultiStrings((Int16)hConnect, hWnd, (sbyte)Font1, pszStr1, (Int16)sPrint1.Length,
					(sbyte)Font2, pszStr2, (Int16)sPrint2.Length,
					(sbyte)Font3, pszStr3, (Int16)sPrint3.Length,
					(sbyte)Font4, pszStr4, (Int16)sPrint4.Length);

				 Marshal.FreeHGlobal((IntPtr)pszStr4);
				 Marshal.FreeHGlobal((IntPtr)pszStr3);
				 Marshal.FreeHGlobal((IntPtr)pszStr2);
				 Marshal.FreeHGlobal((IntPtr)pszStr1);

			}
			return (rv);
		}

		public int LSDoubleLeafingSensibility(Int32 hConnect, Int32 hWnd, LsDefines.DoubleLeafing Value)
		{
			int retValue;
			unsafe
			{
				int rv = Module1.LSDoubleLeafingSensibility((Int16)hConnect, hWnd, 0, (Byte)Value);
				retValue = rv;
			}
			return retValue;

		}

		public int LSDisableWaitDocument(Int32 hConnect, Int32 hWnd, Int32 fDo)
		{
			int retValue;
			unsafe
			{
				int rv = Module1.LSDisableWaitDocument((Int16)hConnect, hWnd, fDo);
				retValue = rv;
			}
			return retValue;

		}

		public int LSSaveImage(int hConnect, int hWnd, Bitmap hImage, string FileName, LsDefines.FileType FileFormat, Int16 Quality, LsDefines.FileAttribute SaveMode, Int16 PageNumber, LsDefines.Side Side)
		{
			int rv = 0;
			unsafe
			{
				sbyte* Str = null;
				IntPtr FullName = new IntPtr();
				string tmpFileName = null;

				if ((sbyte)Side == 'F')
				{
					if (FileFormat == LsDefines.FileType.FILE_BMP)
					{
						if (!FileName.EndsWith(".bmp", StringComparison.OrdinalIgnoreCase) && !FileName.EndsWith(".dib", StringComparison.OrdinalIgnoreCase))
						{
							tmpFileName = FileName + ".bmp";
						}
						else
						{
							tmpFileName = FileName;
						}
						FullName = Marshal.StringToHGlobalAnsi(tmpFileName);
						Str = (sbyte*)FullName;
						rv = Module1.LSSaveDIB(hWnd, Module1.ffbImage, Str);
					}
					else if (FileFormat == LsDefines.FileType.FILE_JPEG)
					{
						if (!FileName.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase))
						{
							tmpFileName = FileName + ".jpg";
						}
						else
						{
							tmpFileName = FileName;
						}
						FullName = Marshal.StringToHGlobalAnsi(tmpFileName);
						Str = (sbyte*)FullName;
						rv = Module1.LSSaveJPEG(hWnd, Module1.ffbImage, Quality, Str);
					}
					else if ((FileFormat == LsDefines.FileType.FILE_TIF) || (FileFormat == LsDefines.FileType.FILE_CCITT) || (FileFormat == LsDefines.FileType.FILE_CCITT_GROUP3_1DIM) || (FileFormat == LsDefines.FileType.FILE_CCITT_GROUP3_2DIM) || (FileFormat == LsDefines.FileType.FILE_CCITT_GROUP4))
					{
						if (!FileName.EndsWith(".tif", StringComparison.OrdinalIgnoreCase))
						{
							tmpFileName = FileName + ".tif";
						}
						else
						{
							tmpFileName = FileName;
						}
						FullName = Marshal.StringToHGlobalAnsi(tmpFileName);
						Str = (sbyte*)FullName;
						rv = Module1.LSSaveTIFF(hWnd, Module1.ffbImage, Str, (int)FileFormat, (int)SaveMode, PageNumber);
					}
					else
					{
						rv = -51;
					}
					Marshal.FreeHGlobal(FullName);
				}
				else if ((sbyte)Side == 'B')
				{
					if (FileFormat == LsDefines.FileType.FILE_BMP)
					{
						if (!FileName.EndsWith(".bmp", StringComparison.OrdinalIgnoreCase) && !FileName.EndsWith(".dib", StringComparison.OrdinalIgnoreCase))
						{
							tmpFileName = FileName + ".bmp";
						}
						else
						{
							tmpFileName = FileName;
						}
						FullName = Marshal.StringToHGlobalAnsi(tmpFileName);
						Str = (sbyte*)FullName;
						rv = Module1.LSSaveDIB(hWnd, Module1.rrbImage, Str);
					}
					else if (FileFormat == LsDefines.FileType.FILE_JPEG)
					{
						if (!FileName.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase))
						{
							tmpFileName = FileName + ".jpg";
						}
						else
						{
							tmpFileName = FileName;
						}
						FullName = Marshal.StringToHGlobalAnsi(tmpFileName);
						Str = (sbyte*)FullName;
						rv = Module1.LSSaveJPEG(hWnd, Module1.rrbImage, Quality, Str);
					}
					else if ((FileFormat == LsDefines.FileType.FILE_TIF) || (FileFormat == LsDefines.FileType.FILE_CCITT) || (FileFormat == LsDefines.FileType.FILE_CCITT_GROUP3_1DIM) || (FileFormat == LsDefines.FileType.FILE_CCITT_GROUP3_2DIM) || (FileFormat == LsDefines.FileType.FILE_CCITT_GROUP4))
					{
						if (!FileName.EndsWith(".tif", StringComparison.OrdinalIgnoreCase))
						{
							tmpFileName = FileName + ".tif";
						}
						else
						{
							tmpFileName = FileName;
						}
						FullName = Marshal.StringToHGlobalAnsi(tmpFileName);
						Str = (sbyte*)FullName;
						rv = Module1.LSSaveTIFF(hWnd, Module1.rrbImage, Str, (int)FileFormat, (int)SaveMode, PageNumber);
					}
					else
					{
						rv = -51;
					}
					Marshal.FreeHGlobal(FullName);
				}
				if ((sbyte)Side == 'U')
				{
					if (FileFormat == LsDefines.FileType.FILE_BMP)
					{
						if (!FileName.EndsWith(".bmp", StringComparison.OrdinalIgnoreCase) && !FileName.EndsWith(".dib", StringComparison.OrdinalIgnoreCase))
						{
							tmpFileName = FileName + ".bmp";
						}
						else
						{
							tmpFileName = FileName;
						}
						FullName = Marshal.StringToHGlobalAnsi(tmpFileName);
						Str = (sbyte*)FullName;
						rv = Module1.LSSaveDIB(hWnd, Module1.ffnImage, Str);
					}
					else if (FileFormat == LsDefines.FileType.FILE_JPEG)
					{
						if (!FileName.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase))
						{
							tmpFileName = FileName + ".jpg";
						}
						else
						{
							tmpFileName = FileName;
						}
						FullName = Marshal.StringToHGlobalAnsi(tmpFileName);
						Str = (sbyte*)FullName;
						rv = Module1.LSSaveJPEG(hWnd, Module1.ffnImage, Quality, Str);
					}
					else if ((FileFormat == LsDefines.FileType.FILE_TIF) || (FileFormat == LsDefines.FileType.FILE_CCITT) || (FileFormat == LsDefines.FileType.FILE_CCITT_GROUP3_1DIM) || (FileFormat == LsDefines.FileType.FILE_CCITT_GROUP3_2DIM) || (FileFormat == LsDefines.FileType.FILE_CCITT_GROUP4))
					{
						if (!FileName.EndsWith(".tif", StringComparison.OrdinalIgnoreCase))
						{
							tmpFileName = FileName + ".tif";
						}
						else
						{
							tmpFileName = FileName;
						}
						FullName = Marshal.StringToHGlobalAnsi(tmpFileName);
						Str = (sbyte*)FullName;
						rv = Module1.LSSaveTIFF(hWnd, Module1.ffnImage, Str, (int)FileFormat, (int)SaveMode, PageNumber);
					}
					else
					{
						rv = -51;
					}
					Marshal.FreeHGlobal(FullName);
				}

			}

			return (rv);
		}

		public int LSFreeImage(int hWnd, Bitmap hImage)
		{
			int retValue;

			if (hImage != null)
			{
				hImage.Dispose();
			}
			int j = 0;

			retValue = j;
			return retValue;
		}

		public int LSReset(int hConnect, int hWnd, LsDefines.Reset ResetType)
		{
			int retValue;
			unsafe
			{
				int rv = Module1.LSReset((Int16)hConnect, hWnd, (sbyte)ResetType);
				retValue = rv;
			}
			return retValue;
		}

		public int LSStopAutoDocHandle(Int32 hConnect, Int32 hWnd)
		{
			int retValue;
			unsafe
			{
				int rv = Module1.LSStopAutoDocHandle((Int16)hConnect, hWnd);
				retValue = rv;
			}
			return retValue;
		}

		public int LSModifyPWMUltraViolet(Int32 hConnect, Int32 hWnd, Int16 Value, [MarshalAs(UnmanagedType.U1)] bool fHighContrast, Int16 Reserved)
		{
			int retValue;
			unsafe
			{
				int rv;
				Int16 i = 0;
				rv = Module1.LSModifyPWMUltraViolet((Int16)hConnect, hWnd, Value, fHighContrast ? 1 : 0, i);
				retValue = rv;

			}
			return retValue;
		}

		public int LSConfigDoubleLeafingAndDocLength(int hConnect, int hWnd, LsDefines.DoubleLeafing Type, int Value, int DocMin, int DocMax)
		{
			int retValue;
			unsafe
			{
				int rv = Module1.LSConfigDoubleLeafingAndDocLength((Int16)hConnect, hWnd, (int)Type, (Int16)Value, DocMin, DocMax);
				retValue = rv;
			}
			return retValue;
		}

		public int LSSetNetworkName(Int16 UnitType, string New_Network_Node_Name, Int16 New_Net_Port)
		{
			IntPtr FullName;
			int rv;
			unsafe
			{
				sbyte* pszNetworkName;
				FullName = Marshal.StringToHGlobalAnsi(New_Network_Node_Name);
				pszNetworkName = (sbyte*)FullName;
				rv = Module1.LSSetNetworkName(UnitType, pszNetworkName, (ushort)New_Net_Port);
				Marshal.FreeHGlobal(FullName);
			}
			return (rv);
		}

		public void LSDebug(string ss)
		{
			unsafe
			{
				char* pszINIString;
				pszINIString = (char*)Marshal.StringToHGlobalUni(ss);
				Module1.OutputDebugStringW(pszINIString);
				Marshal.FreeHGlobal((IntPtr)pszINIString);
			}

		}
	}
}
