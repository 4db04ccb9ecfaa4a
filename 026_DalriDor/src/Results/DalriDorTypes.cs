using System;

namespace DalriDor.Results
{
	public delegate void refine_function(s_recodoc recodoc);
}


namespace DalriDor.Types
{
	public enum e_vldtref
	{
		REF_MIN_PAY = 1,        
		REF_FULL_PAY = 2,       
		REF_MAN_CHK = 3,	    
		REF_MAN_STUB = 4,	    
		REF_COMP_STUB = 5	    
	};

	public enum RunMode
	{
		ORBOCAR_RESET_RUNMODE = 0       
		,ORBOCAR_RUNMODE_MULTI = 0x10      
		,PIPE_MODE_IQA = ORBOCAR_RUNMODE_MULTI	/* several documents in the pipe at once */
	};

	public enum e_doc_sign
	{
		DOC_SIGN_UNSIGNED = 0,			 
		DOC_SIGN_DEBIT	= 1,			 
		DOC_SIGN_CREDIT	= 2			 
	};

	public enum AppType
	{
		ORBOCAR_APPTYPE_POD = 1,        
		ORBOCAR_APPTYPE_RPS = 2,        
		ORBOCAR_APPTYPE_IC = 3,         
		ORBOCAR_APPTYPE_DMR = 4,        
		ORBOCAR_APPTYPE_POD_ORBOCAR_ONLY = 5, 
		ORBOCAR_APPTYPE_RPS_ORBOCAR_ONLY = 6, 
		ORBOCAR_APPTYPE_IQA_ONLY = 7,    
		ORBOCAR_APPTYPE_LAST = 8,        
		APP_TYPE_CHECK = ORBOCAR_APPTYPE_POD	/* checks taken at the deposit desk */
	};

	public enum e_cour_grades
	{
		COUR_CORRECT = 0x01,
		COUR_SUBST   = 0x02,
		COUR_FTF     = 0x04,
		COUR_NO_REF  = 0x08,
		COUR_LOW_READ = 0x10,
		COUR_HIGH_READ = 0x20,
		COUR_LOW_MIS = 0x40,
		COUR_HIGH_MIS = 0x80,
		COUR_NEAR     = 0x100,
		COUR_FAR      = 0x200,
		COUR_FAIL    = 0x400,
		COUR_IERR     = 0x800,
		COUR_IGNORE  =  0x1000,
		COUR_IGNORE_BY_VOLUME = 0x2000,
		COUR_REJECT = (COUR_LOW_READ | COUR_HIGH_READ | COUR_LOW_MIS | COUR_HIGH_MIS | COUR_NEAR | COUR_FAR | COUR_FAIL | COUR_IERR)
	};

	public enum e_InClearingMode
	{
		INCLEARING_MODE_OFF=0,
        INCLEARING_MODE_SUSPECT,
        INCLEARING_MODE_FULL
	}


	public enum e_ApexMode
	{
		APEX_MODE_OFF = 0,				/* APEX OFF: No interface with APEX! (APEX is
										       set to start by functions' flag) */
		APEX_MODE_STUB,					/* Fully detain to Stub Inputter upon APEX
										       result other then "Not Verified". */
		APEX_MODE_LOCAL_KEYING,			/* Discontinued, will be mapped to FULL */
		APEX_MODE_FULL,					/* Fully interface with APEX. (APEX is set to
										       start by functions' flag; Default) */
		APEX_MODE_FORCE_LOCAL,			/* Discontinued, will be mapped to FORCE_FULL */
		APEX_MODE_FORCE_FULL,			/* Always interface with APEX, even if there's
										       no need to (Testing only...) */
		APEX_MODE_FORCE_OFF,			/* All checks will be treated by APEX as MICR Data Missing. */
		APEX_MODE_OFFLINE,				/* Check will be sent (in Offline mode) to the Offline APEX Server to be keyed on the background.
											Flag of APEX to "try start always" is disabled (just like the "APEX_MODE_OFF").*/
		APEX_MODE_FORCE_OFFLINE			/* Check will be sent (in Offline mode) to the Offline APEX Server to be keyed on the background.
											Flag of APEX to "try start always" is enabled.*/
	}


	public enum e_IQAMode
	{
		IQA_MODE_OFF = 0,		/* Don't use image quality here... */
		IQA_MODE_SUSPECT = 1,	/* ... or just for suspecious */
		IQA_MODE_FULL = 2,		/* Default... */
		NONE = IQA_MODE_OFF,
		IQA_MODE_DISABLE = IQA_MODE_OFF,
		E_IQAM_DETAILED = IQA_MODE_FULL
	}


	public enum e_IQADetectionMode
	{
		IQA_DETECTION_LIGHT_MODE	= 0,
		IQA_DETECTION_STANDARD_MODE	= 1,
		IQA_DETECTION_FULL_MODE		= 2,
		E_IQADM_AUTO = IQA_DETECTION_STANDARD_MODE
	}


	public enum e_IQAPerformanceMode
	{
		IQA_PERFORMANCE_COST_EFFECTIVE_MODE	= 0,
		IQA_PERFORMANCE_FAST_MODE			= 1,
		IQA_PERFORMANCE_ACCURATE_MODE		= 2,
		E_IQAP_SPEED = IQA_PERFORMANCE_FAST_MODE
	}


	public enum e_IQADocCnfgFlags
	{
		e_IQADocCfg_ForceKey_NotInspected      = 0x01,
		e_IQADocCfg_ForceKey_EngUnknown        = 0x02,
		e_IQADocCfg_ForceKey_EngClear          = 0x04,
		e_IQADocCfg_ForceKey_InternalError     = 0x08,
		e_IQADocCfg_Front_Image                = 0x10,
		e_IQADocCfg_Back_Image                 = 0x20,
		e_IQADocCfg_FSTC_support               = 0x40,
		e_IQADocCfg_Cleared_By_Cross_Field_Logic = 0x80,
		e_IQADocCfg_Cleared_By_Internal_Logic	= 0x100,
		e_IQADocCfg_Cleared_By_Cross_Field_Logic2 = 0x200,
		e_IQADocCfg_Backward_Compatibility_6_2 = 0x400,
        e_IQADocCfg_FED_support                = 0x800,
		e_IQADocCfg_Iqa_On_Non_Checks		   = 0x1000    /* Run Iqa also on non-checks documents */
	};

	public enum e_IQADocResultFlags
	{
		e_IQADocRes_CAR_FIRST					= 0x0001,
		e_IQADocRes_CAR_RECO					= 0x0002,
		e_IQADocRes_NotInspected				= 0x0004,
		e_IQADocRes_EngInspected				= 0x0008,
		e_IQADocRes_EngClear       				= 0x0010,
		e_IQADocRes_EngSuspect     				= 0x0020,
		e_IQADocRes_EngUnknown     				= 0x0040,
		e_IQADocRes_InternalError  				= 0x0080,
		e_IQADocRes_OfflineApexSent   			= 0x0100,
		e_IQADocRes_OfflineApexFailedToSend		= 0x0200,
		e_IQADocRes_ApexCleared    				= 0x0400,
		e_IQADocRes_ApexRejected   				= 0x0800,
		e_IQADocRes_ApexVerified   				= 0x1000,
		e_IQADocRes_Second_Page_Failure			= 0x2000,
		e_IQADocRes_Bad_Image					= 0x4000,
		e_IQADocRes_Expired						= 0x8000,
		e_IQADocRes_Cleared_By_Internal_Logic	= 0x10000,
		e_IQADocRes_Cleared_By_Cross_Field_Logic = 0x20000,
		e_IQADocRes_Cleared_By_Min_Amount		= 0x40000
	};

	public enum e_OfflineApexStatus
	{
		OFFLINE_APEX_STATUS_OK					= 0,
		OFFLINE_APEX_STATUS_INCOMPLETE_DOC		= 1,
		OFFLINE_APEX_STATUS_FULL_STORAGE		= 2,
		OFFLINE_APEX_STATUS_DB_EXECUTE			= 4,
		OFFLINE_APEX_STATUS_NO_RESULT			= 8
	};

	public enum e_OfflineApexRecvMode
	{
		OFFLINE_APEX_RECV_MODE_FULL_DOC	= 0,
		OFFLINE_APEX_RECV_MODE_FLUSH	= 1
	};

    public enum e_ThreshType
	{
		THRESH_PERS = 0,
		THRESH_BUSN,
		THRESH_CASHIN,
		THRESH_CASHOUT,
		THRESH_DPST,
		THRESH_OTHERS,
		THRESH_MICR,
		THRESH_MONEY_ORDER,
		THRESH_TRAVELER_CHECK,
		THRESH_PAYEE,
		THRESH_CAR_IQA,
		THRESH_LAR_IQA,
		THRESH_AMOUNT_IQA,
		THRESH_MICR_IQA,
		THRESH_PAYER_IQA,
		THRESH_PAYEE_IQA,
		THRESH_SIGNATURE_IQA,
		THRESH_DOCUMENT_IQA,
		THRESH_DATE_IQA,
		THRESH_GENERAL_IQA,
		THRESH_END,           /* Must be last */
		THRESH_TEXT = 21, /* Ignored. For backwared compatibility only. */
		THRESH_SIZE = 100      /* must remain after all regular thresholds */
	};

	[Flags]
	public enum e_IQAField
	{
		IQ_FIELD_CAR                     = 0x0001,
		IQ_FIELD_LAR                     = 0x0002,
		IQ_FIELD_AMOUNT                  = 0x0004,
		IQ_FIELD_MICR                    = 0x0008,
		IQ_FIELD_PAYEE                   = 0x0010,
		IQ_FIELD_PAYER                   = 0x0020,
		IQ_FIELD_SIGNATURE               = 0x0040,
		IQ_DOCUMENT                      = 0x0080,
		IQ_FIELD_DATE                    = 0x0100,
		IQ_FIELD_REAR_ENDORSEMENT        = 0x0200,
		IQ_FIELD_ALL                     = (IQ_FIELD_CAR | IQ_FIELD_LAR | IQ_FIELD_MICR |
											IQ_FIELD_PAYEE | IQ_FIELD_PAYER | IQ_FIELD_SIGNATURE |
											IQ_DOCUMENT | IQ_FIELD_DATE | IQ_FIELD_REAR_ENDORSEMENT),
		E_IQAF_NONE                      = 0,
		E_IQAF_AMOUNT                    = IQ_FIELD_CAR,
		E_IQAF_LEGAL_AMOUNT              = IQ_FIELD_LAR,
		E_IQAF_MICR                      = IQ_FIELD_MICR,
		E_IQAF_PAYEE                     = IQ_FIELD_PAYEE,
		E_IQAF_PAYER                     = IQ_FIELD_PAYER,
		E_IQAF_SIGNATURE                 = IQ_FIELD_SIGNATURE,
		E_IQAF_QUALITY                   = IQ_DOCUMENT,
		E_IQAF_DATE                      = IQ_FIELD_DATE,
		E_IQAF_ENDORSEMENT               = IQ_FIELD_REAR_ENDORSEMENT
	};

	public enum e_IQAFieldCfgFlags
	{
		eFieldAllowPrintedSignatureSubstitute = 0x00000001,
		eFieldBottom_MICR_Requested           = 0x00000002
	};

	public enum e_IQADetectionStatus
	{
		eEngineNotInspected          = 0x0001,
		eEngineInspected             = 0x0002,
		eEngineCleared               = 0x0004,
		eEngineSuspect               = 0x0008,
		eEngineUnknown               = 0x0010,
		eEngineInternalError         = 0x0020,
		eApexCleared                 = 0x0040,
		eApexRejected                = 0x0080,
		eApexVerified                = 0x0100,
		eMonitorCleared              = 0x0200,
		eMonitorVerified             = 0x0400,
		eClearedByMinAmount			 = 0x0800
	};

	public enum e_IQAFieldFlags
	{
		eFieldNotInspected = 0x0001,
		eFieldEngineInspected = 0x0002,
		eFieldEngineCleared = 0x0004,
		eFieldEngineSuspect = 0x0008,
		eFieldEngineUnknown = 0x0010,
		eFieldInternalError = 0x0020,
		eFieldApexCleared = 0x0040,
		eFieldApexRejected = 0x0080,
		eFieldApexVerified = 0x0100,
		eFieldMonitorCleared = 0x0200,
		eFieldMonitorVerified = 0x0400,
		eFieldExpired = 0x0800,
		eFieldPadExist = 0x1000,
		eFieldClearedByMinAmount = 0x2000
	};

	public enum e_IQAProblemType
	{
		IQA_USABILITY_GOOD = 0,
        IQA_READABILITY_PROBLEM,
	    IQA_EMPTINESS_PROBLEM,
        IQA_VALIDITY_PROBLEM,
		IQA_RELEVANCY_PROBLEM
	};

	public enum MultiResultFunctions
	{
		IcrRecv = 0x01,
		PPayRecv = 0x02,
		AiqaAdv = 0x03,
		AdvRecv = 0x04,
		AiqaRecv = 0x05,		
		OfflineApexAiqaAdvRecv = 0x06,
		OfflineApexAdvRecv = 0x07,		
		OfflineApexAiqaRecv = 0x08,		
		OfflineApexPPayRecv = 0x09,
		OfflineApexMicrMatch = 0x10,
		AdvMultiRecv = 0x20,
        Orbocar_adv_micr = 0x40
	}
}
