// Stand-in for the native layer of the LS check-scanner library (LsFamily's Module1: the LS API
// entry points, the Canon/TWAIN helpers, two Win32 calls and the bitmap helpers). The real one drives
// an LS40/100/150/515 unit over USB; this one is a unit whose hopper is a folder.
//
// The hopper is the folder named by the environment variable LSFAMILY_FEEDER (read at connect; no
// folder, no unit). Each document in it is one codeline file NAME.micr (the E-13B line the MICR reader
// returns, ';' for the amount symbol, '!' for an unreadable character) with its images NAME_front.*
// and, optionally, NAME_back.* (any format System.Drawing reads). Documents feed in name order. A fed
// document gets the loaded endorsement printed on its rear image and its files move to the pocket
// folder "pocket" inside the hopper. A document whose front image is missing or cannot be read jams
// the track: the feed stops there, LSGetDocData reports LS_HARDWARE_ERROR after the documents fed
// before it, and every feed fails the same way until LSReset clears the track into the pocket.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace LsFamily
{
	internal static unsafe class Module1
	{
		public const string FeederVariable = "LSFAMILY_FEEDER";

		/// <summary>One document as the unit hands it over.</summary>
		internal class Document
		{
			public uint Number;
			public Bitmap Front;
			public Bitmap Rear;
			public string Codeline;
		}

		private static readonly object Sync = new object();
		private static short connection;
		private static string hopper;
		private static string endorsement = "";
		private static bool endorsementCounter;
		private static uint counter;
		private static short counterStep;
		private static string jammedDocument;
		private static bool jamReported;
		private static uint documentsFed;
		private static readonly Queue<Document> output = new Queue<Document>();
		private static readonly Dictionary<int, Bitmap> images = new Dictionary<int, Bitmap>();

		public static int fScaMode_A4;
		// Image handles of the last document handed over: front, rear, front ultraviolet (none here).
		public static int ffbImage, rrbImage, ffnImage;
		public static string NetworkAddress, NetworkName;
		public static ushort NetworkPort;

		private static bool Connected(short hConnect)
		{
			return connection != 0 && hConnect == connection;
		}

		public static int LSConnect(int hWnd, short unitType, ref short hConnect, bool fReset)
		{
			lock (Sync)
			{
				string folder = Environment.GetEnvironmentVariable(FeederVariable);
				if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) return LsReply.LS_PERIPHERAL_NOT_FOUND;
				if (connection != 0) return LsReply.LS_PERIPHERAL_RESERVED;
				hopper = folder;
				connection = 1;
				hConnect = connection;
				if (fReset) ClearTrack();
				return LsReply.LS_OKAY;
			}
		}

		public static int LSDisconnect(short hConnect, int hWnd)
		{
			lock (Sync)
			{
				if (!Connected(hConnect)) return LsReply.LS_INVALID_CONNECTION_HANDLE;
				connection = 0;
				return LsReply.LS_OKAY;
			}
		}

		public static int LSUnitStatus(short hConnect, int hWnd)
		{
			lock (Sync)
			{
				if (!Connected(hConnect)) return LsReply.LS_INVALID_CONNECTION_HANDLE;
				return Directory.Exists(hopper) ? LsReply.LS_OKAY : LsReply.LS_USB_ERROR;
			}
		}

		public static int LSReset(short hConnect, int hWnd, sbyte type)
		{
			lock (Sync)
			{
				if (!Connected(hConnect)) return LsReply.LS_INVALID_CONNECTION_HANDLE;
				ClearTrack();
				return LsReply.LS_OKAY;
			}
		}

		private static void ClearTrack()
		{
			if (jammedDocument != null) ToPocket(jammedDocument);
			jammedDocument = null;
			jamReported = false;
		}

		public static int LSLoadString(short hConnect, int hWnd, sbyte format, short length, sbyte* text)
		{
			lock (Sync)
			{
				if (!Connected(hConnect)) return LsReply.LS_INVALID_CONNECTION_HANDLE;
				endorsement = new string(text, 0, length);
				endorsementCounter = false;
				return LsReply.LS_OKAY;
			}
		}

		/// <summary>Loads an endorsement whose "%d" the unit fills with a counter starting at startNumber.</summary>
		public static int LSLoadStringWithCounterEx(short hConnect, int hWnd, sbyte format, sbyte* text, short length, uint startNumber, short step)
		{
			lock (Sync)
			{
				if (!Connected(hConnect)) return LsReply.LS_INVALID_CONNECTION_HANDLE;
				endorsement = new string(text, 0, length);
				endorsementCounter = true;
				counter = startNumber;
				counterStep = step;
				return LsReply.LS_OKAY;
			}
		}

		public static int LSLoadMultiStrings(short hConnect, int hWnd, sbyte font1, sbyte* text1, short length1, sbyte font2, sbyte* text2, short length2,
			sbyte font3, sbyte* text3, short length3, sbyte font4, sbyte* text4, short length4)
		{
			lock (Sync)
			{
				if (!Connected(hConnect)) return LsReply.LS_INVALID_CONNECTION_HANDLE;
				endorsement = string.Join("\n", new[] { new string(text1, 0, length1), new string(text2, 0, length2),
					new string(text3, 0, length3), new string(text4, 0, length4) }.Where(line => line.Length > 0));
				endorsementCounter = false;
				return LsReply.LS_OKAY;
			}
		}

		/// <summary>Feeds the hopper: up to numDocuments documents (0 = all) move to the pocket and queue
		/// for LSGetDocData.</summary>
		public static int LSAutoDocHandle(short hConnect, int hWnd, bool endorse, short numDocuments, LS515OnCodelineCallBack callBack)
		{
			lock (Sync)
			{
				if (!Connected(hConnect)) return LsReply.LS_INVALID_CONNECTION_HANDLE;
				if (!Directory.Exists(hopper)) return LsReply.LS_USB_ERROR;
				if (jammedDocument != null) return LsReply.LS_HARDWARE_ERROR;
				string[] stack = Directory.GetFiles(hopper, "*.micr").OrderBy(f => f, StringComparer.Ordinal).ToArray();
				if (stack.Length == 0) return LsReply.LS_FEEDER_EMPTY;
				foreach (string codelineFile in numDocuments > 0 ? stack.Take(numDocuments) : stack)
				{
					string name = Path.Combine(hopper, Path.GetFileNameWithoutExtension(codelineFile));
					Bitmap front = ReadImage(name + "_front");
					if (front == null)
					{
						jammedDocument = name;
						break;
					}
					Document document = new Document { Number = ++documentsFed, Front = front, Rear = ReadImage(name + "_back") ?? Blank(front),
						Codeline = File.ReadAllText(codelineFile).Trim() };
					string print = endorse ? Endorsement() : null;
					if (callBack != null)
					{
						int pocket = 1;
						LsDefines.PrintFont font = LsDefines.PrintFont.NATIONAL;
						string text = "";
						if (callBack(document.Codeline, (int)document.Number, ref pocket, ref font, ref text)) print = text;
					}
					if (!string.IsNullOrEmpty(print)) Print(document.Rear, print);
					ToPocket(name);
					output.Enqueue(document);
				}
				return LsReply.LS_OKAY;
			}
		}

		public static int LSGetDocData(short hConnect, int hWnd, out Document document)
		{
			lock (Sync)
			{
				document = null;
				if (!Connected(hConnect)) return LsReply.LS_INVALID_CONNECTION_HANDLE;
				if (output.Count == 0)
				{
					if (jammedDocument == null || jamReported) return LsReply.LS_NO_OTHER_DOCUMENT;
					jamReported = true;
					return LsReply.LS_HARDWARE_ERROR;
				}
				document = output.Dequeue();
				images.Clear();
				ffbImage = Handle(document.Front);
				rrbImage = Handle(document.Rear);
				ffnImage = 0;
				return LsReply.LS_OKAY;
			}
		}

		public static int LSStopAutoDocHandle(short hConnect, int hWnd)
		{
			// The feed runs to its end inside LSAutoDocHandle, so there is no feed left to stop.
			lock (Sync)
			{
				return Connected(hConnect) ? LsReply.LS_OKAY : LsReply.LS_INVALID_CONNECTION_HANDLE;
			}
		}

		public static int LSConfigDoubleLeafingAndDocLength(short hConnect, int hWnd, int type, short value, int docMin, int docMax)
		{
			return SettingAccepted(hConnect);
		}

		public static int LSDoubleLeafingSensibility(short hConnect, int hWnd, int reserved, byte value)
		{
			return SettingAccepted(hConnect);
		}

		public static int LSDisableWaitDocument(short hConnect, int hWnd, int fDo)
		{
			return SettingAccepted(hConnect);
		}

		public static int LSModifyPWMUltraViolet(short hConnect, int hWnd, short value, int highContrast, short reserved)
		{
			return SettingAccepted(hConnect);
		}

		private static int SettingAccepted(short hConnect)
		{
			lock (Sync)
			{
				return Connected(hConnect) ? LsReply.LS_OKAY : LsReply.LS_INVALID_CONNECTION_HANDLE;
			}
		}

		public static int LSSetIPAddress(short unitType, sbyte* address, ushort port)
		{
			NetworkAddress = new string(address);
			NetworkPort = port;
			return LsReply.LS_OKAY;
		}

		public static int LSSetNetworkName(short unitType, sbyte* name, ushort port)
		{
			NetworkName = new string(name);
			NetworkPort = port;
			return LsReply.LS_OKAY;
		}

		public static int LSSaveDIB(int hWnd, int image, sbyte* fileName)
		{
			return Save(image, fileName, ImageFormat.Bmp);
		}

		public static int LSSaveJPEG(int hWnd, int image, short quality, sbyte* fileName)
		{
			return Save(image, fileName, ImageFormat.Jpeg);
		}

		public static int LSSaveTIFF(int hWnd, int image, sbyte* fileName, int fileFormat, int saveMode, short pageNumber)
		{
			return Save(image, fileName, ImageFormat.Tiff);
		}

		private static int Save(int image, sbyte* fileName, ImageFormat format)
		{
			lock (Sync)
			{
				Bitmap bitmap;
				if (!images.TryGetValue(image, out bitmap)) return LsReply.LS_INVALID_COMMAND;
				bitmap.Save(new string(fileName), format);
				return LsReply.LS_OKAY;
			}
		}

		// The Canon scanner (LS200) and its electromagnet are not part of this unit.
		public static int LS200_Open(int hWnd, int hInst, sbyte type)
		{
			return LsReply.LS_PERIPHERAL_NOT_FOUND;
		}

		public static int LS200_Close(int hWnd, sbyte type)
		{
			return LsReply.LS_PERIPHERAL_NOT_FOUND;
		}

		public static int WELVANIXTurnElectromagnet(int hWnd, sbyte type, sbyte value)
		{
			return LsReply.LS_PERIPHERAL_NOT_FOUND;
		}

		public static void TWAIN_UnloadSourceManager()
		{
		}

		public static int GlobalAlloc(uint flags, uint size)
		{
			IntPtr memory = Marshal.AllocHGlobal((int)size);
			for (uint i = 0; (flags & 0x40) != 0 && i < size; i++) ((byte*)memory)[i] = 0;
			return (int)memory;
		}

		public static void OutputDebugStringW(char* text)
		{
			System.Diagnostics.Trace.WriteLine(new string(text));
		}

		// Write the BITMAPINFOHEADER (and the colour table Func fills) of a DIB at the given address.
		public static void NSetInfoBmap_BW(int dib, int width, int height)
		{
			SetInfo(dib, width, height, 1);
		}

		public static void NSetInfoBmap_GR16(int dib, int width, int height, short resolution)
		{
			SetInfo(dib, width, height, 4);
		}

		public static void NSetInfoBmap_GR256(int dib, int width, int height, short resolution)
		{
			SetInfo(dib, width, height, 8);
		}

		public static void NSetInfoBmap_Color(int dib, int width, int height, short resolution)
		{
			SetInfo(dib, width, height, 24);
		}

		private static void SetInfo(int dib, int width, int height, ushort bits)
		{
			tagBITMAPINFOHEADER* header = (tagBITMAPINFOHEADER*)dib;
			header->biSize = (uint)sizeof(tagBITMAPINFOHEADER);
			header->biWidth = width;
			header->biHeight = height;
			header->biPlanes = 1;
			header->biBitCount = bits;
			header->biCompression = 0;
			header->biSizeImage = ((width * bits + 31) / 32) * 4 * height;
		}

		private static string Endorsement()
		{
			string text = endorsement;
			if (endorsementCounter)
			{
				text = text.Replace("%d", counter.ToString());
				counter = (uint)(counter + counterStep);
			}
			return text;
		}

		private static void Print(Bitmap rear, string text)
		{
			using (Graphics ink = Graphics.FromImage(rear))
			using (Font font = new Font(FontFamily.GenericMonospace, 10f))
			{
				ink.DrawString(text, font, Brushes.Black, 10f, 10f);
			}
		}

		/// <summary>The image file NAME.*, as a 24-bit bitmap the unit can print on; null when there is
		/// none or it cannot be read.</summary>
		private static Bitmap ReadImage(string name)
		{
			string file = Directory.GetFiles(Path.GetDirectoryName(name), Path.GetFileName(name) + ".*").FirstOrDefault();
			if (file == null) return null;
			try
			{
				using (MemoryStream data = new MemoryStream(File.ReadAllBytes(file)))
				using (Image image = Image.FromStream(data))
				{
					Bitmap copy = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb);
					copy.SetResolution(image.HorizontalResolution, image.VerticalResolution);
					using (Graphics g = Graphics.FromImage(copy)) g.DrawImage(image, 0, 0, image.Width, image.Height);
					return copy;
				}
			}
			catch (Exception)
			{
				return null;
			}
		}

		private static Bitmap Blank(Bitmap front)
		{
			Bitmap rear = new Bitmap(front.Width, front.Height, PixelFormat.Format24bppRgb);
			rear.SetResolution(front.HorizontalResolution, front.VerticalResolution);
			using (Graphics g = Graphics.FromImage(rear)) g.Clear(Color.White);
			return rear;
		}

		private static void ToPocket(string name)
		{
			string folder = Path.GetDirectoryName(name);
			if (!Directory.Exists(folder)) return;
			string pocket = Path.Combine(folder, "pocket");
			Directory.CreateDirectory(pocket);
			string document = Path.GetFileName(name);
			foreach (string file in new[] { document + ".micr", document + "_front.*", document + "_back.*" }.SelectMany(pattern => Directory.GetFiles(folder, pattern)))
			{
				string target = Path.Combine(pocket, Path.GetFileName(file));
				File.Delete(target);
				File.Move(file, target);
			}
		}

		private static int Handle(Bitmap image)
		{
			int handle = images.Count + 1;
			images[handle] = image;
			return handle;
		}
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct tagBITMAPINFOHEADER
	{
		public uint biSize;
		public int biWidth;
		public int biHeight;
		public ushort biPlanes;
		public ushort biBitCount;
		public uint biCompression;
		public int biSizeImage;
		public int biXPelsPerMeter;
		public int biYPelsPerMeter;
		public uint biClrUsed;
		public uint biClrImportant;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	internal struct tagBITMAPFILEHEADER
	{
		public ushort bfType;
		public int bfSize;
		public ushort bfReserved1;
		public ushort bfReserved2;
		public int bfOffBits;
	}
}
