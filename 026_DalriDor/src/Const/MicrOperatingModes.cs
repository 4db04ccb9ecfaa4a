namespace DalriDor.Const
{
	/// <summary>
	/// Summary description for MicrOperatingModes.
	/// </summary>
	public class MicrOperatingModes
	{
				public const int ORBOCAR_MICRMODE_REJECT_REPAIR	=	0x00000001;
		/// <summary>
		/// MICR string validation ON
		/// </summary>
		public const int ORBOCAR_MICRMODE_VALIDATE		=	0x00000002;

		/// <summary>
		/// Ignore magnetic Aux on Us field
		/// </summary>
		public const int ORBOCAR_MICRMODE_IGNORE_MAGNETIC_AUX=	0x00000004;

		/// <summary>
		/// Ignore magnetic Routing Transit number
		/// </summary>
		public const int ORBOCAR_MICRMODE_IGNORE_MAGNETIC_ROUTING=	0x00000008;

		/// <summary>
		/// Ignore magnetic Account number
		/// </summary>
		public const int ORBOCAR_MICRMODE_IGNORE_MAGNETIC_ACCOUNT=	0x00000010;

		/// <summary>
		/// Ignore magnetic Check number
		/// </summary>
		public const int ORBOCAR_MICRMODE_IGNORE_MAGNETIC_CHECK=	0x00000020;

		/// <summary>
		/// Ignore magnetic Transaction number
		/// </summary>
		public const int ORBOCAR_MICRMODE_IGNORE_MAGNETIC_TRANS=	0x00000040;

		/// <summary>
		/// Ignore magnetic amount field
		/// </summary>
		public const int ORBOCAR_MICRMODE_IGNORE_MAGNETIC_AMOUNT=	0x00000080;

		/// <summary>
		///  Disable E13B Courtesy Amount (in old versions)
		/// </summary>
		public const int ORBOCAR_MICRMODE_DISABLE_COURTESY_AMOUNT =0x00000100;

		/// <summary>
		/// Disable OCR Serial number (in old versions)
		/// </summary>
		public const int ORBOCAR_MICRMODE_DISABLE_SERIAL_NUMBER	=	0x00000200;

		/// <summary>
		/// replace MICR by OCR
		/// </summary>
		public const int ORBOCAR_MICRMODE_MATCH	=	0x00000400;
	}
}
