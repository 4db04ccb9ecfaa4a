// Stand-in for the LS scanner vendor layer: the reply codes of the LS API (LsFamily.LsReply) and the
// unit status record LSUnitStatus fills. Errors are below zero; 0 and the positive codes are replies
// a scan can end with normally. LsScanner names an error by reflecting over these fields.
namespace LsFamily
{
	public class LsReply
	{
		public const int LS_OKAY = 0;
		public const int LS_FEEDER_EMPTY = 1;
		public const int LS_NO_OTHER_DOCUMENT = 2;
		public const int LS_PERIPHERAL_RESERVED = 3;
		public const int LS_PERIPHERAL_NOT_FOUND = -1;
		public const int LS_USB_ERROR = -2;
		public const int LS_INVALID_COMMAND = -3;
		public const int LS_INVALID_CONNECTION_HANDLE = -4;
		public const int LS_HARDWARE_ERROR = -5;
		public const int LS_PC_HW_ERROR = -6;
	}

	public class LsUnitStatus
	{
	}
}
