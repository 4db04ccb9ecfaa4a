using DalriDor.Const;

// Flag and code sets the result parsers and printers test against, each given the values of the
// matching constants in Const/OrbocarConst.cs and the e_* enums in Results/DalriDorTypes.cs.
namespace DalriDor.Types
{
	/// <summary>s_advres.wintype: the RECOWIN_* window kinds.</summary>
	public enum e_wintype
	{
		Wt_Amt = OrbocarConst.RECOWIN_CAR,
		Wt_LAAmt = OrbocarConst.RECOWIN_LEGSUM,
		Wt_Date = OrbocarConst.RECOWIN_DATE,
		Wt_Num = OrbocarConst.RECOWIN_DIGITS_ONLY,
		Wt_MICR = OrbocarConst.RECOWIN_MICR,
		Wt_Payer = OrbocarConst.RECOWIN_PAYER_DETAILS,
		Wt_PayTo = OrbocarConst.RECOWIN_PAYEE,
		Wt_Sign1 = OrbocarConst.RECOWIN_SIGNATURE,
		Wt_Doc = OrbocarConst.RECOWIN_FULL
	}

	/// <summary>s_advres.grade: the grade bits of e_cour_grades.</summary>
	public enum e_advres_grades : uint
	{
		Gd_Correct = e_cour_grades.COUR_CORRECT,
		Gd_Subst = e_cour_grades.COUR_SUBST,
		Gd_CorrectSubst_Mask = OrbocarConst.COUR_CERTAIN,
		Gd_FTF = e_cour_grades.COUR_FTF,
		Gd_NoRef = e_cour_grades.COUR_NO_REF,
		Gd_LowReadMask = e_cour_grades.COUR_LOW_READ,
		Gd_HighLowReadMask = e_cour_grades.COUR_HIGH_READ,
		Gd_LowMissMask = e_cour_grades.COUR_LOW_MIS,
		Gd_HighLowMissMask = e_cour_grades.COUR_HIGH_MIS,
		Gd_LowMask = OrbocarConst.COUR_LOW,
		Gd_HighLowMask = OrbocarConst.COUR_HIGH,
		Gd_NearAccept_Mask = e_cour_grades.COUR_NEAR,
		Gd_FarReject_Mask = e_cour_grades.COUR_FAR,
		Gd_Fail = e_cour_grades.COUR_FAIL,
		Gd_InternalErr = e_cour_grades.COUR_IERR,
		Gd_Impossible = e_cour_grades.COUR_IGNORE,
		Gd_IgnoreVolumeViolation = e_cour_grades.COUR_IGNORE_BY_VOLUME,
		Gd_Reject_Basic_Mask = OrbocarConst.COUR_REJECT
	}

	/// <summary>s_advres.flags (ADVRES_FLAGS_*).</summary>
	public enum e_advres_flags : uint
	{
		DOUBLE_STRIKE_FOUND = OrbocarConst.ADVRES_FLAGS_DUAL_LINE_MICR
	}

	/// <summary>s_ppay_result.flags (ADVRES_FLAGS_*).</summary>
	public enum e_abcd_flags : uint
	{
		RES_NOT_ACCEPTED = OrbocarConst.ADVRES_FLAGS_PAYEE_REF_SUBSTRING
	}

	public enum e_ppay_flags : uint
	{
		ENGINE_CLASS_INSPCTD = OrbocarConst.ADVRES_FLAGS_INSPECTED
	}

	/// <summary>s_aiqa_detector_res.status: the e_IQADetectionStatus bits.</summary>
	public enum e_IQAEngineState : uint
	{
		IQ_ENGINE_NOT_INSPCTD = e_IQADetectionStatus.eEngineNotInspected,
		IQ_ENGINE_INSPCTD = e_IQADetectionStatus.eEngineInspected,
		IQ_ENGINE_CLR = e_IQADetectionStatus.eEngineCleared,
		IQ_ENGINE_SUSPCT = e_IQADetectionStatus.eEngineSuspect,
		IQ_ENGINE_UNK = e_IQADetectionStatus.eEngineUnknown,
		IQ_ENGINE_SUSPCT_CLR = e_IQADetectionStatus.eApexCleared,
		IQ_ENGINE_SUSPCT_REJ = e_IQADetectionStatus.eApexRejected,
		IQ_ENGINE_SUSPCT_VER = e_IQADetectionStatus.eApexVerified
	}

	/// <summary>Detector masks (IQA_*_DETECTOR) as s_aiqa_detector_cnfg/_res.detector_type holds them.</summary>
	public enum e_IQADetectorType
	{
		MISSING = OrbocarConst.IQA_MISS_FIELD_DETECTOR,
		TOODARK = OrbocarConst.IQA_TOO_DARK_DETECTOR,
		TOOBRIGHT = OrbocarConst.IQA_TOO_BRIGHT_DETECTOR,
		PIGGYBACK = OrbocarConst.IQA_PIGGY_BACK_DETECTOR,
		DIMS_MIN = OrbocarConst.IQA_MIN_SIZE_DETECTOR,
		DIMS_MAX = OrbocarConst.IQA_MAX_SIZE_DETECTOR,
		SKEW = OrbocarConst.IQA_SKEW_DETECTOR,
		FRONT_STREAK = OrbocarConst.IQA_LONG_STREAKS_DETECTOR,
		UPSIDEDOWN = OrbocarConst.IQA_UPSIDE_DOWN_DETECTOR,
		DOGEAR = OrbocarConst.IQA_DOGS_EAR_DETECTOR,
		UNREADABLE = OrbocarConst.IQA_GEN_UNREADABILITY_DETECTOR,
		TORN = OrbocarConst.IQA_TORN_EDGES_DETECTOR,
		FRAMINGERROR = OrbocarConst.IQA_FRAMING_ERROR_DETECTOR,
		FRONT_SPOT_TOOBIG = OrbocarConst.IQA_EXCESSIVE_SPOT_DETECTOR,
		POOR_FRONTREAR_MATCH = OrbocarConst.IQA_FRONT_REAR_DETECTOR,
		CARBONSTRIP = OrbocarConst.IQA_CARBON_STRIP_DETECTOR,
		FILESIZE_MIN = OrbocarConst.IQA_MIN_COMPRESSED_SIZE_DETECTOR,
		FILESIZE_MAX = OrbocarConst.IQA_MAX_COMPRESSED_SIZE_DETECTOR,
		REAR_TOODARK = OrbocarConst.IQA_BACKSIDE_TOO_DARK_DETECTOR,
		REAR_TOOBRIGHT = OrbocarConst.IQA_BACKSIDE_TOO_BRIGHT_DETECTOR,
		REAR_STREAK = OrbocarConst.IQA_BACKSIDE_LONG_STREAKS_DETECTOR,
		REAR_SPOT_TOOBIG = OrbocarConst.IQA_BACKSIDE_EXCESSIVE_SPOT_DETECTOR
	}
}
