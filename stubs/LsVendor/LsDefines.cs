// Stand-in for the LS scanner vendor layer: the constants class of the LS API (LsFamily.LsDefines).
// Only the members the callers name are here. Values are this stand-in's own; Module1 reads them.
namespace LsFamily
{
	public class LsDefines
	{
		public enum LsUnitType { LS40 = 40, LS100 = 100, LS150 = 150, LS515 = 515 }

		public enum PrintFont : sbyte { NATIONAL = (sbyte)'N' }

		public enum DoubleLeafing { DL_ACTIVATED = 1 }

		public enum Reset : sbyte { RSETALIMENT = (sbyte)'1' }

		public enum Stamp { OPTION_STAMP_DOC_NONE = 0 }

		public enum PrintValidate { NONE = 0, ENDORSEMENT = 1 }

		public enum CodelineToRead { MICR = 1 }

		/// <summary>Compared with 'F' (front), 'B' (back) and 'U' (ultraviolet) by LsApi.LSSaveImage.</summary>
		public enum Side : sbyte { SIDE_RECTO_VERSO = (sbyte)'X' }

		public enum ScanMode { IMAGE_FLOW_SCAN = 1 }

		public enum Sorter { ATTR_FEEDER_ACTIVE = 1 }

		public enum ClearBlack { CODELINE_CLEARBANDWIDTH_2MM = 2 }

		public enum ImageSave { SAVE_NONE = 0 }

		public enum Unit { AUTODETECTION = 0 }

		public enum FileType
		{
			FILE_BMP = 0,
			FILE_JPEG = 1,
			FILE_TIF = 2,
			FILE_CCITT = 3,
			FILE_CCITT_GROUP3_1DIM = 4,
			FILE_CCITT_GROUP3_2DIM = 5,
			FILE_CCITT_GROUP4 = 6,
			fileTIFF = FILE_TIF
		}

		public enum FileAttribute { SINGLE_TIFF_PER_SIDE = 0 }

		public enum Wait { ASYNCHRONOUS_ALL_DOCS = 1 }

		public enum Beep { BEEP_HIGHSPEED_SORT_ACTIVATED = 1 }

		public enum ScanDocType { FEED = 0 }
	}
}
