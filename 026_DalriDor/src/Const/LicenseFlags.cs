namespace DalriDor.Const
{
	/// <summary>
	/// Summary description for LicenseFlags.
	/// </summary>
	public class LicenseFlags
	{
		/// <summary>
		/// if we are in Grace mode (Demo)
		/// </summary>
		public const int	LICENSE_FLAG_GRACE_MODE			=	0x0000;

		/// <summary>
		/// if we are less then 10 % from limitation
		/// </summary>
		public const int	LICENSE_FLAG_WARNING_NEAR_LIMITATION 	=	0x0001;

		/// <summary>
		/// if we got above LIMITATION
		/// </summary>
		public const int	LICENSE_FLAG_WARNING_QUOTA_EXCEEDED	=	0x0002;

		/// <summary>
		/// if we're high from expected value of check per day
		/// </summary>
		public const int	LICENSE_FLAG_WARNING_HIGH_PROC_RATE	=	0x0004;

		/// <summary>
		/// if we're very high from expected value of check per day
		/// </summary>
		public const int	LICENSE_FLAG_WARNING_VERY_HIGH_PROC_RATE	=	0x0008;	

		/// <summary>
		/// if we are in backup mode - LS has been shut down
		/// </summary>
		public const int	LICENSE_FLAG_WARNING_BACKUP_LS	=	0x0010;

		/// <summary>
		/// Flag for ScanIQA recognition
		/// </summary>
		public const int	LICENSE_FLAG_SCANIQA		=	0x0020;

		/// <summary>
		/// Flag for ImageIQUA recognition
		/// </summary>
		public const int	LICENSE_FLAG_IMAGEIQUA		=	0x0040;

		/// <summary>
		/// Flag for DMR recognition
		/// </summary>
		public const int	LICENSE_FLAG_DMR			=	0x0080;
	}
}
