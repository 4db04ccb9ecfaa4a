// Stand-in for the LS scanner vendor layer: the four LsApi calls the LS40-LS515 document loop uses
// (LSConnect, LSUnitStatus, LSAutoDocHandle, LSGetDocData), missing from the LsApi class in the tree.
// They are extension methods on LsApi so that LsApi.cs stays as it is; like the rest of LsApi they
// only convert arguments and hand over to Module1.
using System.Drawing;

namespace LsFamily
{
	public static class LsApiDocHandling
	{
		public static int LSConnect(this LsApi api, int hWnd, LsDefines.LsUnitType UnitType, ref int hConnect, bool fReset)
		{
			short connection = 0;
			int rv = Module1.LSConnect(hWnd, (short)UnitType, ref connection, fReset);
			if (rv == LsReply.LS_OKAY)
			{
				hConnect = connection;
			}
			return rv;
		}

		public static int LSUnitStatus(this LsApi api, int hConnect, int hWnd, LsUnitStatus lpStatus)
		{
			return Module1.LSUnitStatus((short)hConnect, hWnd);
		}

		public static int LSAutoDocHandle(this LsApi api, int hConnect, int hWnd, LsDefines.Stamp Stamp, LsDefines.PrintValidate Validate,
			LsDefines.CodelineToRead CodeLine, LsDefines.Side Side, LsDefines.ScanMode ScanMode, LsDefines.Sorter Sorter,
			short NumDocument, LsDefines.ClearBlack ClearBlack, LsDefines.ImageSave SaveImage, string DirectoryFile, string BaseFilename,
			LsDefines.Unit UnitMeasure, double pos_x, double pos_y, double sizeW, double sizeH, LsDefines.FileType FileFormat,
			short Quality, LsDefines.FileAttribute SaveMode, short PageNumber, LsDefines.Wait WaitTimeout, LsDefines.Beep Beep,
			LS515OnCodelineCallBack pCallBack, LsDefines.ScanDocType ScanDocType)
		{
			return Module1.LSAutoDocHandle((short)hConnect, hWnd, Validate == LsDefines.PrintValidate.ENDORSEMENT, NumDocument, pCallBack);
		}

		/// <summary>Hands over the next scanned document: its images and the codeline the MICR reader read
		/// (CodelineHW). No image is saved to file (the file names stay empty), there is no second image
		/// pair and no software codeline reading.</summary>
		public static int LSGetDocData(this LsApi api, int hConnect, int hWnd, ref uint NrDoc,
			ref string FilenameFront, ref string FilenameRear, ref string FilenameFront2, ref string FilenameRear2,
			ref Bitmap FrontImage, ref Bitmap RearImage, ref Bitmap FrontImage2, ref Bitmap RearImage2,
			ref string CodelineSW, ref string CodelineHW)
		{
			Module1.Document document;
			int rv = Module1.LSGetDocData((short)hConnect, hWnd, out document);
			if (document != null)
			{
				NrDoc = document.Number;
				FilenameFront = FilenameRear = FilenameFront2 = FilenameRear2 = "";
				FrontImage = document.Front;
				RearImage = document.Rear;
				FrontImage2 = RearImage2 = null;
				CodelineSW = "";
				CodelineHW = document.Codeline;
			}
			return rv;
		}
	}
}
