using DalriDor.Const;

// Flag and code sets the result parsers and printers test against, each given the values of the
// matching constants in Const/OrbocarConst.cs and the e_* enums in Results/DalriDorTypes.cs.
namespace DalriDor.Types
{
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
