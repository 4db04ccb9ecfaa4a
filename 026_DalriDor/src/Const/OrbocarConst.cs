namespace DalriDor.Const
{
	/// <summary>
	/// Summary description for OrbocarConst.
	/// </summary>
	public class OrbocarConst
	{
		// for ICR just for Orboplus sake
		public const int MAX_ADV_DOCNAME	=	32;

		public const int MAX_ADV_REXP		=	1024;

		public const int MAX_ADV_REF		=	64;

		// Extra Information
		public const int MAX_ADV_CBUF		=	64;

		//*********** EltalinInfo - RecoDoc ********
		public const int DOCNAME_SIZE		=	32;

		public const int DOCNAME_SIZE2		=	64;

		public const int FMASK_SIZE			=	32;

		public const int RECOWIN_REF_SIZE	=	32;

		public const int MAX_IQA_FIELDS_NUMBER	=	15;		//for getFailedFields

		public const int MAX_DETECTORS_NUMBER	=	22;

		//*******************************
		// Maximum number of Ord-Post to be supported by the Document Writer 
		// must be adjusted for gemini only
		public const int MAX_KEYERS			=	3;		// for EltalinInfo(DalriDor)

		// Version Identification
		public const int VERSION_ID_SIZE	=	8;		// for EltalinInfo

		public const int INFO_RESV_SIZE		=	512;	// for EltalinInfo(Info)
		public const int LICENSE_RESV_SIZE	=	1024;	// for EltalinInfo(License)

		public const int AIQA_RES_SIZE		=	32;		// for ICR just for Orboplus sake
		public const int AIQA_CNFG_SIZE		=	64;		// for AIQA result

		//***************EltalinInfo - RecoWin ************
		public const int MICR_SIZE			=	128;	// for EltalinInfo(clear_string)
		public const int MAX_AIQA_CFG_SIZE	=	32;		// for EltalinInfo

		public const int	DFLT_HIGH_WATERMARK		=	24;
		public const int	DFLT_LOW_WATERMARK		=	16;

		/// <summary>
		/// Maximum Number of async thread should be started
		/// </summary>
		public const int	MAX_FIELDS_NUMBER		=	32;	// for EltalinInfo

		/// <summary>
		/// RecoDoc blocking mode
		/// </summary>
		public const int ORBOCAR_RECV_BLOCKING		=	0;

		/// <summary>
		/// RecoDoc non-blocking mode
		/// </summary>
		public const int ORBOCAR_RECV_NON_BLOCKING	=	1;			// not supported in this version

		/// <summary>
		/// Check
		/// </summary>
		public const int DOCTYPE_CHEK		=	0;

		/// <summary>
		/// Payer (stub)
		/// </summary>
		public const int DOCTYPE_STUB		=	1;

		/// <summary>
		/// Personal
		/// </summary>
		public const int DOCTYPE_PERS		=	2;

		/// <summary>
		/// Business
		/// </summary>
		public const int DOCTYPE_BUSN		=	3;

		/// <summary>
		/// CashIn
		/// </summary>
		public const int DOCTYPE_CASHIN		=	4;

		/// <summary>
		/// CashOut
		/// </summary>
		public const int DOCTYPE_CASHOUT	=	5;

		/// <summary>
		/// Deposit-Slip
		/// </summary>
		public const int DOCTYPE_DEPOSIT	=	6;

		/// <summary>
		/// Numeric string
		/// </summary>
		public const int DOCTYPE_NUMERIC	=	7;

		/// <summary>
		/// MICR
		/// </summary>
		public const int DOCTYPE_MICR		=	8;

		/// <summary>
		/// Ignore
		/// </summary>
		public const int DOCTYPE_IGNORE		=	9;

		/// <summary>
		/// Miscellaneous
		/// </summary>
		public const int DOCTYPE_MISC		=	10;

		/// <summary>
		/// Other
		/// </summary>
		public const int DOCTYPE_UNKNOWN	=	11;

		/// <summary>
		/// MONEY_ORDER
		/// </summary>
		public const int DOCTYPE_MONEY_ORDER=	12;

		/// <summary>
		/// TRAVELER_CHECK
		/// </summary>
		public const int DOCTYPE_TRAVELER_CHECK=	13;

		/// <summary>
		/// ATM_ENDORSEMENT_STRING
		/// </summary>
		public const int DOCTYPE_ATM_ENDORSEMENT_STRING=	14;

		/// <summary>
		/// INTERNAL_RESERVED
		/// </summary>
		public const int DOCTYPE_INTERNAL_RESERVED=	15;

		/// <summary>
		/// FORM - F100
		/// </summary>
		public const int DOCTYPE_FORM		=	16;

		/// <summary>
		/// General IRD Document type (Image Replacement Document)
		/// </summary>
		public const int DOCTYPE_IRD		=	17;

		/// <summary>
		/// IQ Test
		/// </summary>
		public const int DOCTYPE_IQ_TEST		=	90;

		/// <summary>
		/// Test Document
		/// </summary>
		public const int DOCTYPE_TEST		=	99;

		/// <summary>
		/// Align to the right
		/// </summary>
		public const int DOCALIGN_RHT		=	1;

		/// <summary>
		/// Align to the left
		/// </summary>
		public const int DOCALIGN_LFT		=	2;

		/// <summary>
		/// Align to top
		/// </summary>
		public const int DOCALIGN_TOP		=	4;

		/// <summary>
		/// Align to bottom
		/// </summary>
		public const int DOCALIGN_BOT		=	8;

		/// <summary>
		/// OMR SIB format
		/// </summary>
		public const int IMGFRMT_SIB		=	0;

		/// <summary>
		/// EltalinCR format
		/// </summary>
		public const int IMGFRMT_ORBOCR		=	1;

		/// <summary>
		/// TIFF G4 format
		/// </summary>
		public const int IMGFRMT_TIFF		=	2;

		/// <summary>
		/// NCR Format
		/// </summary>
		public const int IMGFRMT_NCR		=	3;

		/// <summary>
		/// JPEG Format
		/// </summary>
		public const int IMGFRMT_JPEG		=	4;

		/// <summary>
		/// EltalinCCR Format
		/// </summary>
		public const int IMGFRMT_ORBOCCR	=	5;

		/// <summary>
		/// DSI Format
		/// </summary>
		public const int IMGFRMT_DSI	=	6;

		/// <summary>
		/// IOCA Format
		/// </summary>
		public const int IMGFRMT_IOCA	=	7;

		/// <summary>
		/// BTI Format
		/// </summary>
		public const int IMGFRMT_BTI	=	8;

		/// <summary>
		/// PGM Format
		/// </summary>
		public const int IMGFRMT_PGM	=	9;

		/// <summary>
		/// GIF Format
		/// </summary>
		public const int IMGFRMT_GIF	=	10;

		/// <summary>
		/// PNG Format (Deprecated)
		/// </summary>
		public const int IMGFRMT_PNG	=	11;

		/// <summary>
		/// recognition of Courtesy Amount Recognition
		/// </summary>
		public const int RECOWIN_CAR			=	0;

		/// <summary>
		/// Legal Amount Recognition
		/// </summary>
		public const int RECOWIN_LEGSUM			=	1;

		/// <summary>
		/// Date Amount Recognition
		/// </summary>
		public const int RECOWIN_DATE			=	2;

		/// <summary>
		/// Decimal digits
		/// </summary>
		public const int RECOWIN_DIGITS_ONLY	=	3;

		/// <summary>
		/// MICR recognition
		/// </summary>
		public const int RECOWIN_MICR			=	4;

		/// <summary>
		/// Check's Serial number recognition
		/// </summary>
		public const int RECOWIN_AMOUNT_DECIMAL	=	5;

		/// <summary>
		/// Check Number Recognition
		/// </summary>
		public const int RECOWIN_ALNUM	=	6;

		/// <summary>
		/// Referrence field recognition
		/// </summary>
		public const int RECOWIN_MICR_REF		=	7;

		/// <summary>
		/// Pers-Clip text recognition
		/// </summary>
		public const int RECOWIN_TARGET_TEXT	=	8;

		/// <summary>
		/// Payer's name and address recognition
		/// </summary>
		public const int RECOWIN_PAYER_DETAILS	=	9;

		/// <summary>
		/// Payee name recognition
		/// </summary>
		public const int RECOWIN_PAYEE			=	11;

		/// <summary>
		/// Signature recognition
		/// </summary>
		public const int RECOWIN_SIGNATURE		=	12;

		/// <summary>
		/// Document serial number recognition
		/// </summary>
		public const int RECOWIN_SERIAL			=	13;

		/// <summary>
		/// Account Number recognition
		/// </summary>
		public const int RECOWIN_ACCOUNT		=	14;

		/// <summary>
		/// CAR-LAR consistency check
		/// </summary>
		public const int RECOWIN_AMOUNT_VERIFICATION=	15;

		/// <summary>
		/// IQ Test recognition
		/// </summary>
		public const int RECOWIN_IQ_TEST		=	16;

		/// <summary>
		/// IQA result recognition
		/// </summary>
		public const int RECOWIN_IQA			=	17;

		/// <summary>
		/// complete recognition
		/// </summary>
		public const int RECOWIN_FULL			=	18;

		/// <summary>
		/// Payee verification
		/// </summary>
		public const int RECOWIN_PAYEE_VERIFICATION=	19;


		/// <summary>
		/// Maximal amount image width in inches
		/// </summary>
		public const int MAX_IMAGE_WIDTH	=	15;

		/// <summary>
		/// Maximal amount image height in inches
		/// </summary>
		public const int MAX_IMAGE_HEIGHT	=	5;

		/// <summary>
		/// To be used for a strict reference field recognition
		/// </summary>
		public const string RECOWIN_MULTI_REF_STRING	=	"0123456789?, ";

		// Maximal magnetic string length to be produced by EltalinCAR
		/// <summary>
		/// Mamimal length of the string read from the MICR line
		/// </summary>
		public const int MAX_MICR_STRING	=	128;

		/// <summary>
		/// The number of MICR field
		/// </summary>
		public const int MICR_FIELDS_COUNT	=	7;

		/// <summary>
		/// MICR field separator
		/// </summary>
		public const string MICR_SEPARATOR	=	".";

		/// <summary>
		/// Maximum defined for dictionary size
		/// </summary>
		public const int MAX_DICTIONARY_LENGTH	=	65536;

		/// <summary>
		/// BatchId Size
		/// </summary>
		public const int MAX_BATCHID_SIZE	=	64;

		/// <summary>
		/// Defines that DPI should be changed in image header/TAG in order to fit the value set by programmer
		/// </summary>
		public const int RECODOC_FLAGS_SET_DPI		=	0x0001;

		/// <summary>
		/// Defines the changing orientation in image header/TAG in order to fit the value set by programmer
		/// </summary>
		public const int RECODOC_FLAGS_SET_ORIENT		=	0x0002;

		/// <summary>
		/// Defines that Photometric Interpretation should be changed in image header/TAG in order to fit the 
		/// value set by programmer
		/// </summary>
		public const int RECODOC_FLAGS_SET_PHOTOMETRIC		=	0x0004;

		/// <summary>
		/// Specifies that Photometric Interpretation should be reversed after processing is finished
		/// </summary>
		public const int RECODOC_FLAGS_REVERSE_PHOTOMETRIC		=	0x0008;

		/// <summary>
		/// Defines that ALR (White=0, Black=1) represents the Back Image
		/// </summary>
		public const int RECODOC_FLAGS_SET_ALR		=	0x0010;

		/// <summary>
		/// Defines that ALR (White=0, Black=1) represents the Front Image
		/// </summary>
		public const int RECODOC_FLAGS_SET_ALR2		=	0x0020;

		/// <summary>
		/// Specifies that ALR should be restored to the initial state after processing is finished
		/// </summary>
		public const int RECODOC_FLAGS_REVERSE_ALR	=	0x0040;

		/// <summary>
		/// EltalinCAR interpreted the document as Credit(EltalinScan2 flag)
		/// </summary>
		public const int RECODOC_FLAGS_CREDIT			=	0x0080;

		/// <summary>
		/// EltalinCAR interpreted the document as Debit(EltalinScan2 flag)
		/// </summary>
		public const int RECODOC_FLAGS_DEBIT			=	0x0100;

		/// <summary>
		/// the specified document is processed in the Intermediate Host (EltalinScan2 flag)
		/// </summary>
		public const int RECODOC_FLAGS_INTERMEDIATE		=	0x0200;

		/// <summary>
		/// Defines that Application mode should be changed in image header/TAG (z030=1) in order to fit the 
		/// value set by programmer
		/// </summary>
		public const int RECODOC_FLAGS_SET_APP_MODE		=	0x0400;

		/// <summary>
		/// Specified that Application mode should be restored to the initial state after processing is finished
		/// </summary>
		public const int RECODOC_FLAGS_REVERSE_APP_MODE	=	0x0800;

		// EltalinScan2 specific, concerned with MICR method.
		/// <summary>
		/// Specifies real time MICR reoking (EltalinScan2 flag)
		/// </summary>
		public const int RECODOC_FLAGS_REAL_TIME_MICR	=	0x1000;

		// EltalinScan2 specific, concerned with MICR method3.
		/// <summary>
		/// Specifies MICR method3 invoke (after real time MICR failed)(EltalinScan2 flag)
		/// </summary>
		public const int RECODOC_FLAGS_NOT_PREDEFINED	=	0x2000;

		/// <summary>
		/// Treat images as General IRD (Image Replacement Document)
		/// </summary>
		public const int RECODOC_FLAGS_IRD				=	0x4000;

		public const int RECODOC_FLAGS_ALL = RECODOC_FLAGS_SET_DPI |
			RECODOC_FLAGS_SET_ORIENT |
			RECODOC_FLAGS_SET_PHOTOMETRIC |
			RECODOC_FLAGS_REVERSE_PHOTOMETRIC |
			RECODOC_FLAGS_SET_ALR |
			RECODOC_FLAGS_SET_ALR2 |
			RECODOC_FLAGS_REVERSE_ALR |
			RECODOC_FLAGS_CREDIT |
			RECODOC_FLAGS_DEBIT |
			RECODOC_FLAGS_INTERMEDIATE |
			RECODOC_FLAGS_SET_APP_MODE |
			RECODOC_FLAGS_REVERSE_APP_MODE |
			RECODOC_FLAGS_REAL_TIME_MICR |
			RECODOC_FLAGS_NOT_PREDEFINED |
			RECODOC_FLAGS_IRD;

		public const int RECOWIN_FLAGS_DOLLAR				=	0x0001;
		public const int RECOWIN_FLAGS_FRAME				=	0x0002;
		public const int RECOWIN_FLAGS_UNDRLN				=	0x0004;
		public const int RECOWIN_FLAGS_PERS_CLIP			=	0x0008;
		public const int RECOWIN_FLAGS_DFLT_CENT			=	0x0010;
		public const int RECOWIN_FLAGS_FLTR_BKGD			=	0x0020;
		public const int RECOWIN_FLAGS_CONSTRAIN				=	0x0040;		//obsolete
		public const int RECOWIN_FLAGS_MACH_PRNT			=	0x0080;
		public const int RECOWIN_FLAGS_HAND_PRNT			=	0x0100;
		public const int RECOWIN_FLAGS_SET_WIN				=	0x0200;
		public const int RECOWIN_FLAGS_INVERSE_VIDEO			=	0x0400;		//obsolete


		public const int RECOWIN_FLAGS_BOTTOM_MICR_REQUEST				=	0x0800;
		public const int RECOWIN_FLAGS_ADVRES			=	0x1000;		//gemini only
		public const int RECOWIN_FLAGS_GEMINI_INACTIVE		=	0x2000;		//gemini only
		public const int RECOWIN_FLAGS_LAR_INACTIVE	=	0x4000;		//gemini only
		public const int RECOWIN_FLAGS_KEYING_INACTIVE		=	0x8000;		//gemini only

		public const int RECOWIN_FLAGS_ALL = RECOWIN_FLAGS_DOLLAR |
			RECOWIN_FLAGS_FRAME |
			RECOWIN_FLAGS_UNDRLN |
			RECOWIN_FLAGS_PERS_CLIP |
			RECOWIN_FLAGS_DFLT_CENT |
			RECOWIN_FLAGS_FLTR_BKGD |
			RECOWIN_FLAGS_CONSTRAIN |
			RECOWIN_FLAGS_MACH_PRNT |
			RECOWIN_FLAGS_HAND_PRNT |
			RECOWIN_FLAGS_SET_WIN |
			RECOWIN_FLAGS_INVERSE_VIDEO |
			RECOWIN_FLAGS_BOTTOM_MICR_REQUEST |
			RECOWIN_FLAGS_ADVRES |
			RECOWIN_FLAGS_GEMINI_INACTIVE |
			RECOWIN_FLAGS_LAR_INACTIVE |
			RECOWIN_FLAGS_KEYING_INACTIVE;


		//********** EO - RecoDoc

		//********** EO - RecoWin

		//*****************************
		// EltalinIndx size define in "ImgDescI.h"
		//*****************************
		public const int NDOC_SIZE				=40;

		/// <summary>
		/// In order to be used in RecoWin 
		/// </summary>
		public const int RECOWIN_MULTI_REF_SIZE	=	512;

		///<summary>
		// ColorMsg constants
		///</summary>
		public const int SUBSET_SIZE	=	32;
		
		// ValidMethods
		public const int VALID_METHODS_LOW		=	0x0001;
		public const int VALID_METHODS_HIGH		=	0x0002;
		public const int VALID_METHODS_SUBSET	=	0x0004;
		public const int VALID_METHODS_PATTERN	=	0x0008;
		public const int VALID_METHODS_COUNT		=	0x0010;
		public const int VALID_METHODS_ALL		=	VALID_METHODS_LOW |
			VALID_METHODS_HIGH |
			VALID_METHODS_SUBSET |
			VALID_METHODS_PATTERN |
			VALID_METHODS_COUNT;

		/// <summary>
		/// Image Cleanup/Flip image 180 degree
		/// </summary>
		public const int NRECODOC_FLAGS_FLIP		=	0x00010000;

		/// <summary>
		/// Defines skew correction operations (standard/non standard)
		/// </summary>
		public const int NRECODOC_FLAGS_SKEW		=	0x00020000;

		/// <summary>
		/// all flags used in ReconitionDocumentNR interface
		/// </summary>
		public const int NRECODOC_FLAGS_ALL =
			RECODOC_FLAGS_SET_DPI |
			RECODOC_FLAGS_SET_ORIENT |
			RECODOC_FLAGS_SET_PHOTOMETRIC |
			RECODOC_FLAGS_REVERSE_PHOTOMETRIC |
			RECODOC_FLAGS_SET_ALR2 |
			RECODOC_FLAGS_SET_ALR |
			RECODOC_FLAGS_REVERSE_ALR |
			RECODOC_FLAGS_CREDIT |
			RECODOC_FLAGS_DEBIT |
			RECODOC_FLAGS_INTERMEDIATE |
			RECODOC_FLAGS_SET_APP_MODE |
			RECODOC_FLAGS_REVERSE_APP_MODE |
			RECODOC_FLAGS_REAL_TIME_MICR |
			RECODOC_FLAGS_NOT_PREDEFINED |
			RECODOC_FLAGS_IRD |
			NRECODOC_FLAGS_FLIP |
			NRECODOC_FLAGS_SKEW |
			NRECOWIN_IQA_MODE_GENERAL;

		/// <summary>
		/// Remove noise/Dropout color from the specified area window
		/// </summary>
		public const int NRECOWIN_FLAGS_RM_NOISES			=	0x00010000;

		/// <summary>
		/// Vertical line removal in Large Amount window
		/// </summary>
		public const int NRECOWIN_FLAGS_RM_VLINE				=	0x00020000;

		/// <summary>
		///Connectivity factor
		/// </summary>
		public const int NRECOWIN_FLAGS_CONNECTIVITY			=	0x00040000;

		/// <summary>
		/// Text field removal in Large Amount window
		/// </summary>
		public const int NRECOWIN_FLAGS_RM_TEXT			=	0x00080000;

		/// <summary>
		/// Image which serves as backside in the recognition
		/// </summary>
		public const int NRECOWIN_FLAGS_BACK_IMAGE		=	0x00100000;

		/// <summary>
		/// Recognition engine image processing
		/// </summary>
		public const int NRECOWIN_FLAGS_SKIP_ENGINE		=	0x00200000;

		/// <summary>
		/// Apex Engine flag
		/// </summary>
		public const int NRECOWIN_FLAGS_APEX_INTERNAL		=	0x00400000;

		/// <summary>
		/// Image which serves as front side in the recognition
		/// </summary>
		public const int NRECOWIN_FLAGS_FRONT_IMAGE		=	0x00800000;

		/// <summary>
		// Image which serves as front side in the recognition
		/// </summary>
		public const int NRECOWIN_FLAGS_DROP_IMAGE		=	0x01000000;

		/// <summary>
		/// negative image skew in the Target line
		/// </summary>
		public const int NRECOWIN_FLAGS_TARGET			=	0x02000000;

		/// <summary>
		/// all windows flags
		/// </summary>
		public const int NRECOWIN_FLAGS_ALL =
			RECOWIN_FLAGS_DOLLAR |
			RECOWIN_FLAGS_FRAME |
			RECOWIN_FLAGS_UNDRLN |
			RECOWIN_FLAGS_PERS_CLIP |
			RECOWIN_FLAGS_DFLT_CENT |
			RECOWIN_FLAGS_FLTR_BKGD |
			RECOWIN_FLAGS_CONSTRAIN |
			RECOWIN_FLAGS_MACH_PRNT |
			RECOWIN_FLAGS_HAND_PRNT |
			RECOWIN_FLAGS_SET_WIN |
			RECOWIN_FLAGS_INVERSE_VIDEO |
			RECOWIN_FLAGS_BOTTOM_MICR_REQUEST |
			RECOWIN_FLAGS_ADVRES |
			RECOWIN_FLAGS_GEMINI_INACTIVE |
			RECOWIN_FLAGS_LAR_INACTIVE |
			RECOWIN_FLAGS_KEYING_INACTIVE |
			NRECOWIN_FLAGS_RM_NOISES |
			NRECOWIN_FLAGS_RM_VLINE |
			NRECOWIN_FLAGS_CONNECTIVITY |
			NRECOWIN_FLAGS_RM_TEXT |
			NRECOWIN_FLAGS_BACK_IMAGE |
			NRECOWIN_FLAGS_SKIP_ENGINE |
			NRECOWIN_FLAGS_APEX_INTERNAL |
			NRECOWIN_FLAGS_FRONT_IMAGE |
			NRECOWIN_FLAGS_DROP_IMAGE |
			NRECOWIN_FLAGS_TARGET;

		/// <summary>
		/// IQA Mode: OFF
		/// </summary>
		public const int NRECOWIN_IQA_MODE_OFF			=	0x00000000;

		/// <summary>
		/// IQA mode: general
		/// </summary>
		public const int NRECOWIN_IQA_MODE_GENERAL		=	0x00000001;		// not supported

		/// <summary>
		/// This flag is passed in the RecognitionWindowNR::getFailedFields, when
		/// MICR Repair has to be included into the returned result. In that case 
		/// reco status of the MICR field should be OCR_S_USER_SPECIFIED_.
		/// </summary>
		public const int NRECOWIN_IQA_RECO_DISABLED		=	0x00000002;		// not supported

		/// <summary>
		/// IQA Detectors are enabled on the corresponding window
		/// </summary>
		public const int NRECOWIN_IQA_ENABLED_ON_FIELD	=	0x00000004;		// not supported

		/// <summary>
		/// Verified Payer algorithm(Payee, Signature) has failed to validate field.
		/// </summary>
		public const int NRECOWIN_IQA_VERFIED_ENABLED	=	0x00000008;		// not supported

		/// <summary>
		/// Car LAR as first detector in IQA Test
		/// </summary>
		public const int NRECOWIN_IQA_CAR_FIRST			=	0x00000010;

		/// <summary>
		/// Fast mode for Front and back sides - no full outline and first segmentation
		/// </summary>
		public const int NRECOWIN_IQA_FAST_MODE			=	0x00000020;

		/// <summary>
		/// Post LAR on CAR for advanced settings
		/// </summary>
		public const int NRECOWIN_IQA_LAR_ON_CAR			=	0x00000040;

		/// <summary>
		/// Post Rear MICR match on CAR for advanced settings
		/// </summary>
		public const int NRECOWIN_IQA_MICR_ON_CAR		=	0x00000080;

		/// <summary>
		/// Post Payer on CAR for advanced settings
		/// </summary>
		public const int NRECOWIN_IQA_PAYER_ON_CAR		=	0x00000100;

		/// <summary>
		/// Post Signature on CAR for advanced settings
		/// </summary>
		public const int NRECOWIN_IQA_SIGNATURE_ON_CAR	=	0x00000200;

		/// <summary>
		/// Post Signature on CAR for advanced settings 
		/// </summary>
		public const int NRECOWIN_IQA_DATE_ON_CAR		=	0x00000400;

		/// <summary>
		/// inteligence flags
		/// </summary>
		public const int NRECOWIN_IQA_ALL =
			NRECOWIN_IQA_MODE_GENERAL |
			NRECOWIN_IQA_RECO_DISABLED |
			NRECOWIN_IQA_ENABLED_ON_FIELD |
			NRECOWIN_IQA_VERFIED_ENABLED |
			NRECOWIN_IQA_CAR_FIRST |
			NRECOWIN_IQA_FAST_MODE |
			NRECOWIN_IQA_LAR_ON_CAR |
			NRECOWIN_IQA_MICR_ON_CAR |
			NRECOWIN_IQA_PAYER_ON_CAR |
			NRECOWIN_IQA_SIGNATURE_ON_CAR |
			NRECOWIN_IQA_DATE_ON_CAR;

		// CharResult
		public const int  COUR_REJECT		=	0x0ff0;
		public const int  COUR_CERTAIN		=	0x0003;
		public const int  COUR_HIGH			=	0x00a0;
		public const int  COUR_LOW			=	0x0050;
		public const int  COUR_GEN_READ		=	0x0031;
		public const int  COUR_GEN_MIS		=	0x00c2;

		public const int  MAX_CONF			=	0x0064;
		public const int  MIN_CONF			=	0x0001;
		public const int  NO_CONF			=	0x0000;

		public const int MAX_ICRES_DOCNAME	=	32;
		public const int MAX_ICRES_REGEXP	=	32;
		public const int MAX_ICRES_CNFEXP	=	32;
		public const int MAX_ICRES_SGRADE	=	32;
		public const int MAX_ICRES_SCORE		=	4;
		public const int MAX_ICRES_STIME		=	6;	// Not predifined documents
		public const int MAX_ICRES_EXTRA		=	64;

		public const int MAX_DOCNAME_SIZE2	=	64;
		
		// Maximal length of MICR field				
		public const int MICR_MAX_FIELD_LENGTH	=	16;		

		// Maximal length of filed in ICRMICR::getResult
		public const int MICR_MAX_LENGTH		=	64;		

		// ICRCharacter::Flags
		
		/// <summary>
		/// coordinates specified
		/// </summary>
		public const int	ICRCHAR_FLAGS_COORDINATES	=	0x0001;

		/// <summary>
		/// printed 
		/// </summary>
		public const int	ICRCHAR_FLAGS_PRINTED		=	0x0002;

		/// <summary>
		/// rejected or not
		/// </summary>
		public const int	ICRCHAR_FLAGS_REJECT		=	0x0004;		

		/// <summary>
		/// flags
		/// </summary>
		public const int ICRCHAR_FLAGS_ALL = ICRCHAR_FLAGS_COORDINATES | 
			ICRCHAR_FLAGS_PRINTED | 
			ICRCHAR_FLAGS_REJECT;

		// Extra Info saved in "EltalinCCR Format" concerned with Advanced Info
		/// <summary>
		/// coordinates specified
		/// </summary>
		public const uint	ADVRES_FLAGS_COORDINATES		=	0x00000001;

		/// <summary>
		/// Check is intermediate
		/// </summary>
		public const uint	ADVRES_FLAGS_INTERMEDIATE		=	0x00000002;

		/// <summary>
		/// Check is defined as a Credit
		/// </summary>
		public const uint	ADVRES_FLAGS_CREDIT				=	0x00000004;

		/// <summary>
		/// Check is defined as a Debit
		/// </summary>
		public const uint	ADVRES_FLAGS_DEBIT				=	0x00000008;

		/// POD is marked
		public const uint	ADVRES_FLAGS_POD				=	0x00000010;

		/// <summary>
		/// RPS is marked
		/// </summary>
		public const uint	ADVRES_FLAGS_RPS				=	0x00000020;

		/// <summary>
		/// Document is identified as not predefined
		/// </summary>
		public const uint	ADVRES_FLAGS_NOT_PREDEFINED		=	0x00000040;

		
		/// <summary>
		/// For Fast Forward only
		/// </summary>
		public const uint	ADVRES_FLAGS_UNIFORM				=	0x00000080;

		/// <summary>
		/// for Fast forward only
		/// </summary>
		public const uint	ADVRES_FLAGS_UPSIDE_DOWN			=	0x00000100;

		/// <summary>
		/// Dual Line MICR.
		/// </summary>
		public const uint	ADVRES_FLAGS_DUAL_LINE_MICR		=	0x00000200;

		/// <summary>
		/// Bottom MICR.
		/// </summary>
		public const uint	ADVRES_FLAGS_BOTTOM_MICR			=	0x00000400;

		/// <summary>
		/// for fast Forward only
		/// </summary>
		public const uint	ADVRES_FLAGS_SKEWED_ITEM			=	0x00000800;

		/// <summary>
		/// for fast Forward only
		/// </summary>
		public const uint	ADVRES_FLAGS_LOCAL_KEY			=	0x00001000;

		/// <summary>
		/// for fast Forward only
		/// </summary>
		public const uint	ADVRES_FLAGS_REMOTE_KEY			=	0x00002000;

		/// <summary>
		/// for fast Forward only
		/// </summary>
		public const uint	ADVRES_FLAGS_UNREADABLE			=	0x00004000;

		/// <summary>
		/// Unscheduled check
		/// </summary>
		public const uint	ADVRES_FLAGS_UNSCHEDULED			=	0x00008000;

		/// <summary>
		/// Printed Proof
		/// </summary>
		public const uint	ADVRES_FLAGS_PRINTED				=	0x00010000;


		// MicroKeyer Settings
		/// <summary>
		/// Bypass MicroKeyer marks
		/// </summary>
		public const uint	ADVRES_FLAGS_IGNORE_CBUF			=	0x00020000;

		/// <summary>
		/// Defines if ADVRES_FLAGS_PAYEE_REF_SUBSTRING flag is set in C/B line.
		/// </summary>
		public const uint	ADVRES_FLAGS_PAYEE_REF_SUBSTRING	=	0x00040000;

		/// <summary>
		/// MICR fields are verified by OCR
		/// </summary>
		public const uint	ADVRES_FLAGS_SUSPECT				=	0x00080000;

		/// <summary>
		/// LAR comes from depositTable
		/// </summary>
		public const uint	ADVRES_FLAGS_FROM_DEPOSIT_TABLE	=	0x00100000;

		/// <summary>
		/// Defines whether check transit/routing number is in the state to be repaired in the final export
		/// </summary>
		public const uint	ADVRES_FLAGS_MISENCODE			=	0x00200000;

		/// <summary>
		/// Defines whether check is in the state to be forwarded unprocessed
		/// </summary>
		public const uint	ADVRES_FLAGS_EXPIRED				=	0x00400000;

		// sorting mark for Rapd Deposit
		/// <summary>
		/// Defines whether check has been inspected by operator at the end of batch in SCAN&BAG mode
		/// </summary>
		public const uint	ADVRES_FLAGS_INSPECTED			=	0x00800000;

		/// <summary>
		/// the image is back image 
		/// </summary>
		public const uint	ADVRES_FLAGS_BACK_IMAGE			=	0x01000000;

		/// <summary>
		///	The image has been flushed. 
		/// </summary>
		public const uint	ADVRES_FLAGS_FLUSHED				=	0x02000000;

		/// <summary>
		/// The document considered as difficult recognition  
		/// </summary>
		public const uint	ADVRES_FLAGS_DIFFICULT_RECO		=	0x04000000;

		/// <summary>
		/// The document is IRD (EltalinScan2 internal)
		/// </summary>
		public const uint	ADVRES_FLAGS_IRD					=	0x08000000;

		/// <summary>
		/// The document has been recognized offline by EltalinCAR/Apex (EltalinScan2 internal)
		/// </summary>
		public const uint	ADVRES_FLAGS_OFFLINE_APEX		=	0x10000000;

		/// <summary>
		/// The image is bad for recognition engine (EltalinScan2 flag)
		/// </summary>
		public const uint	ADVRES_FLAGS_BAD_IMAGE			=	0x20000000;

		/// <summary>
		/// The image is recognized by the separate IE & RE controling layers (EltalinScan2 flag)
		/// </summary>
		public const uint	ADVRES_FLAGS_INTERNAL_ERROR		=	0x40000000;

		/// <summary>
		/// The image is CAR-LAR discrepancy for the separate IE & RE controling layers (EltalinScan2 flag)
		/// </summary>
		public const uint	ADVRES_FLAGS_CAR_LAR_DISCREPANCY	=	0x80000000;

		/// <summary>
		/// all flags
		/// </summary>
		public const uint ADVRES_FLAGS_ALL =
			ADVRES_FLAGS_COORDINATES | 
			ADVRES_FLAGS_INTERMEDIATE |
			ADVRES_FLAGS_CREDIT |
			ADVRES_FLAGS_DEBIT |
			ADVRES_FLAGS_POD |
			ADVRES_FLAGS_RPS |
			ADVRES_FLAGS_NOT_PREDEFINED|
			ADVRES_FLAGS_UNIFORM |
			ADVRES_FLAGS_UPSIDE_DOWN |
			ADVRES_FLAGS_DUAL_LINE_MICR |
			ADVRES_FLAGS_BOTTOM_MICR |
			ADVRES_FLAGS_SKEWED_ITEM |
			ADVRES_FLAGS_LOCAL_KEY |
			ADVRES_FLAGS_REMOTE_KEY |
			ADVRES_FLAGS_UNREADABLE |
			ADVRES_FLAGS_UNSCHEDULED|
			ADVRES_FLAGS_PRINTED|
			ADVRES_FLAGS_IGNORE_CBUF |
			ADVRES_FLAGS_PAYEE_REF_SUBSTRING |	
			ADVRES_FLAGS_SUSPECT |
			ADVRES_FLAGS_FROM_DEPOSIT_TABLE |	
			ADVRES_FLAGS_MISENCODE |
			ADVRES_FLAGS_EXPIRED |
			ADVRES_FLAGS_INSPECTED |
			ADVRES_FLAGS_BACK_IMAGE |
			ADVRES_FLAGS_FLUSHED|
			ADVRES_FLAGS_DIFFICULT_RECO |
			ADVRES_FLAGS_IRD |
			ADVRES_FLAGS_OFFLINE_APEX |
			ADVRES_FLAGS_BAD_IMAGE |
			ADVRES_FLAGS_INTERNAL_ERROR |
			ADVRES_FLAGS_CAR_LAR_DISCREPANCY;

		//*********** MicrFlags

		/// <summary>
		/// document has been scanned upside down 
		/// </summary>
		public const int	MICR_FLAGS_UPSIDE_DOWN		=	0x0001;

		/// <summary>
		/// defines that check has two MICR lines  
		/// </summary>
		public const int	MICR_FLAGS_DUAL_LINE_MICR	=	0x0002;

		/// <summary>
		/// defines that check has bottom MICR  
		/// </summary>
		public const int	MICR_FLAGS_BOTTOM_MICR		=	0x0004;

		/// <summary>
		/// the documnet is skewed 
		/// </summary>
		public const int	MICR_FLAGS_SKEWED_ITEM		=	0x0008;

		/// <summary>
		/// Suspiced MICR field 
		/// </summary>
		public const int	MICR_FLAGS_MATCH_UNCERTAIN	=	0x0010;

		/// <summary>
		/// all flags 
		/// </summary>
		public const int MICR_FLAGS_ALL =
			MICR_FLAGS_UPSIDE_DOWN |
			MICR_FLAGS_DUAL_LINE_MICR |
			MICR_FLAGS_BOTTOM_MICR |
			MICR_FLAGS_SKEWED_ITEM |
			MICR_FLAGS_MATCH_UNCERTAIN;

		/// <summary>
		/// Parsing code for the Auxilary ONUS field
		/// </summary>
		public const char	MICR_PARSING_CODE_AUX		=	'X';

		/// <summary>
		/// Parsing code for the EPC field
		/// </summary>
		public const char	MICR_PARSING_CODE_EPC		=	'E';

		/// <summary>
		/// Parsing code for the Transit number of the check
		/// </summary>
		public const char	MICR_PARSING_CODE_ROUT		=	'T';

		/// <summary>
		/// Parsing code for the External ONUS field
		/// </summary>
		public const char	MICR_PARSING_CODE_ONUS_ACC	=	'U';

		/// <summary>
		/// Parsing code for the Check number
		/// </summary>
		public const char	MICR_PARSING_CODE_ONUS_CHK	=	'C';

		/// <summary>
		/// Parsing code for the Internal ONUS field
		/// </summary>
		public const char	MICR_PARSING_CODE_ONUS_TRN	=	'N';

		/// <summary>
		/// Parsing code for the Amounr printed in the E13B on the Check
		/// </summary>
		public const char	MICR_PARSING_CODE_AMOUNT	=	'A';

		///*********************** Images Areas **********/

		/// <summary>
		/// Defines absence of IqTest operation
		/// </summary>
		public const int IQARES_FLAGS_IQA_NOT_REQUESTED		=	0x0001;

		// Total amount of Detectors
		public const int IQA_N_DETECTORS						=	23;

		// Detectors flags
		/// <summary>
		/// "Field missing" detector
		/// </summary>
		public const int IQA_MISS_FIELD_DETECTOR				=	0x00000001;

		/// <summary>						
		/// "Too Dark" detector
		/// </summary>
		public const int IQA_TOO_DARK_DETECTOR				=	0x00000002;

		/// <summary>
		/// "Too Bright" detector (Not used in Orboplus version)
		/// </summary>
		public const int IQA_TOO_BRIGHT_DETECTOR				=	0x00000004;

		/// <summary>
		/// Extra documents detector
		/// </summary>
		public const int IQA_PIGGY_BACK_DETECTOR				=	0x00000008;

		/// <summary>
		/// "Image too small" detector
		/// </summary>
		public const int IQA_MIN_SIZE_DETECTOR				=	0x00000010;

		/// <summary>
		/// "Image too large" detector
		/// </summary>
		public const int IQA_MAX_SIZE_DETECTOR				=	0x00000020;

		/// <summary>
		/// "Skew" detector
		/// </summary>
		public const int IQA_SKEW_DETECTOR					=	0x00000040;

		/// <summary>
		/// "Long streaks" detector
		/// </summary>
		public const int IQA_LONG_STREAKS_DETECTOR			=	0x00000080;

		/// <summary>
		/// "Upside down" detector
		/// </summary>
		public const int IQA_UPSIDE_DOWN_DETECTOR			=	0x00000100;

		/// <summary>
		/// "Dog's ear" detector
		/// </summary>
		public const int IQA_DOGS_EAR_DETECTOR				=	0x00000200;

		/// <summary>
		/// "General unreadability" detector
		/// </summary>
		public const int IQA_GEN_UNREADABILITY_DETECTOR		=	0x00000400;

		/// <summary>
		/// "torn edges" detector
		/// </summary>
		public const int IQA_TORN_EDGES_DETECTOR				=	0x00000800;

		/// <summary>
		/// "Framing error" detector
		/// </summary>
		public const int IQA_FRAMING_ERROR_DETECTOR			=	0x00001000;

		/// <summary>
		/// "Excessive wpots" detector
		/// </summary>
		public const int IQA_EXCESSIVE_SPOT_DETECTOR			=	0x00002000;

		/// <summary>
		/// "Front/Rear Misalignment" detector
		/// </summary>
		public const int IQA_FRONT_REAR_DETECTOR				=	0x00004000;

		/// <summary>
		/// "Carbon Strip" detector
		/// </summary>
		public const int IQA_CARBON_STRIP_DETECTOR			=	0x00008000;

		/// <summary>
		/// "Low compression" detector
		/// </summary>
		public const int IQA_MIN_COMPRESSED_SIZE_DETECTOR	=	0x00010000;

		/// <summary>
		/// "High compression" detector
		/// </summary>
		public const int IQA_MAX_COMPRESSED_SIZE_DETECTOR	=	0x00020000;

		/// <summary>
		/// "Too Dark" detector on the backside of the document
		/// </summary>
		public const int IQA_BACKSIDE_TOO_DARK_DETECTOR		=	0x00040000;

		/// <summary>
		/// "Too Bright" detector on the backside of the document
		/// </summary>
		public const int IQA_BACKSIDE_TOO_BRIGHT_DETECTOR	=	0x00080000;

		/// <summary>
		/// "Long streaks" detector on the backside of the document
		/// </summary>
		public const int IQA_BACKSIDE_LONG_STREAKS_DETECTOR	=	0x00100000;

		/// <summary>
		/// "Excessive wpots" detector on the backside of the document
		/// </summary>
		public const int IQA_BACKSIDE_EXCESSIVE_SPOT_DETECTOR=	0x00200000;

		/// <summary>
		/// EltalinScan2 flag, related to Apex Unreadablity
		/// </summary>
		public const int IQA_APEX_MICR_MATCH					=	0x00400000;

		public const int IQADOC_BACKWARD_COMPTABILITY	=	0x00000001;

		public const int IQA_FILTER_OFF					=	0x00000000;
		public const int IQA_FILTER_IQ_SCORE				=	0x00000001;
		public const int IQA_FILTER_METRIC				=	0x00000002;
		public const int IQA_FILTER_AMOUNT				=	0x00000004;
		public const int IQA_FILTER_DOCTYPE				=	0x00000008;

		// For IQA
		public const int IQA_DOCTYPE_CHEK				=	0x00000001;
		public const int IQA_DOCTYPE_STUB				=	0x00000002;
		public const int IQA_DOCTYPE_PERS				=	0x00000004;
		public const int IQA_DOCTYPE_BUSN				=	0x00000008;
		public const int IQA_DOCTYPE_CASHIN				=	0x00000010;
		public const int IQA_DOCTYPE_CASHOUT				=	0x00000020;
		public const int IQA_DOCTYPE_DEPOSIT				=	0x00000040;
		public const int IQA_DOCTYPE_NUMERIC				=	0x00000080;
		public const int IQA_DOCTYPE_MICR				=	0x00000100;
		public const int IQA_DOCTYPE_MISC				=	0x00000200;
		public const int IQA_DOCTYPE_MONEY_ORDER			=	0x00000400;
		public const int IQA_DOCTYPE_TRAVELER_CHECK		=	0x00000800;
		public const int IQA_DOCTYPE_ATM_ENDORSEMENT_STRING=	    0x00001000;
		public const int IQA_DOCTYPE_INTERNAL_RESERVED	=	0x00002000;
		public const int IQA_DOCTYPE_FORM				=	0x00004000;
		public const int IQA_DOCTYPE_IRD					=	0x00008000;

		/// <summary>
		/// Maximal sizes for all Payer fields
		/// </summary>
		public const int	P_MAX_PAYER_NAME =	64;
		public const int	P_MAX_SSN_SIZE	=	32;		// defined in bytes
		public const int	P_MAX_LICENSE	=	24;
		public const int	P_MAX_DOB		=	24;
		public const int	P_MAX_STREET_SIZE=	64;
		public const int	P_MAX_APT_SIZE	=	8;
		public const int	P_MAX_TOWN_SIZE	=	32;
		public const int	P_MAX_STATE_SIZE=	32;
		public const int	P_MAX_ZIP_SIZE	=	16;
		public const int	P_MAX_PO_BOX		=	16;
		public const int	P_MAX_PHONE_SIZE	=	32;
		public const int	P_MAX_FAX_SIZE	=	32;
		public const int	P_MAX_EMAIL_SIZE	=	32;
		public const int	P_MAX_UNPARSED	=	255;
	}
}
