namespace DalriDor.Const
{
	/// <summary>
	/// Summary description for MicrReturnCodes.
	/// </summary>
	public class MicrReturnCodes
	{
		// Retun Code definitions for MicrAux class methods
		// Some members of return code may be used in combination
		/// <summary>
		/// Defines when the Validation is ok
		/// </summary>
		public const int  MICR_VALID_OK				=	0x0000;

		/// <summary>
		/// Defines that AUX field defects
		/// </summary>
		public const int  MICR_VALID_AUX				=	0x0001;

		/// <summary>
		/// Defines that EPC field defects
		/// </summary>
		public const int  MICR_VALID_EPC				=	0x0002;

		/// <summary>
		/// Defines that Route(Transit) field defects
		/// </summary>
		public const int  MICR_VALID_ROUTING			=	0x0004;

		/// <summary>
		/// Defines that Account number field defects
		/// </summary>
		public const int  MICR_VALID_ACCOUNT			=	0x0008;

		/// <summary>
		/// Defines that Check number field defects
		/// </summary>
		public const int  MICR_VALID_CHECK			=	0x0010;

		/// <summary>
		/// Defines that Transaction number field defects
		/// </summary>
		public const int  MICR_VALID_TRANS			=	0x0020;

		/// <summary>
		/// Defines that amount field defects
		/// </summary>
		public const int  MICR_VALID_AMOUNT			=	0x0040;

		/// <summary>
		/// Defines parsing error
		/// </summary>
		public const int  MICR_VALID_PARSING			=	0x0080;

		/// <summary>
		/// Defines invalid character(s) detected on the MICR line
		/// </summary>
		public const int  MICR_VALID_INVALID_CHAR	=	0x0100;

		/// <summary>
		/// Defines not compliance with permitted MICR line length
		/// </summary>
		public const int  MICR_VALID_INVALID_LENGTH	=	0x0200;

		/// <summary>
		/// Defines validity characters check was failed
		/// </summary>
		public const int  MICR_VALID_VALIDITY_CHAR_FAILED=	0x0400;

		/// <summary>
		/// Defines that the MICR line has invalid format
		/// </summary>
		public const int  MICR_VALID_INVALID_FORMAT	=	0x0800;

		/// <summary>
		/// Defines missing field detection
		/// </summary>
		public const int  MICR_VALID_FIELD_NOT_FOUND	=	0x1000;

		/// <summary>
		/// Defines magnetic and spacial MICR strings conflicts
		/// </summary>
		public const int  MICR_VALID_FIELDS_CONFLICT	=	0x2000;

		/// <summary>
		/// Fields order does not correspond to standard
		/// </summary>
		public const int  MICR_VALID_FIELDS_ORDER		=	0x4000;

		/// <summary>
		/// the output Micr string size is less then needed
		/// </summary>
		public const int  MICR_VALID_BUFFER_SIZE		=	0x8000;

		/// <summary>
		/// possible to repair the Route(Transit) field
		/// </summary>
		public const int  MICR_REPAIR_FAR			=	0x00010000;

		/// <summary>
		/// fields mismatch detected (in the Front/Rare modes)
		/// </summary>
		public const int  MICR_REPAIR_MISMATCH		=	0x00020000;

		/// <summary>
		/// MICR match is not conducted - spot ahead on the MICR line detectd
		/// </summary>
		public const int  MICR_MATCH_NOT_CONDUCTED       =	0x00040000;		
	}
}
