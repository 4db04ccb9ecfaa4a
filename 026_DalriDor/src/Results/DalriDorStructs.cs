using System;
using System.Runtime.InteropServices;
using DalriDor.Const;
using DalriDor.Types;

// The engine API structures. Every one is a class (the callers pass them by reference and test them
// against null) laid out sequentially, so the ones handed to orbocapi marshal field for field into
// the C structures of the same names (stubs/orbocapi/orbocapi.h holds the C side).
namespace DalriDor.Results
{
	[StructLayout(LayoutKind.Sequential)]
	public class Rect
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public class s_icrchar
	{
		public char value;
		public float score;
		public Rect win = new Rect();
		public ushort flags;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public class s_advres
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = OrbocarConst.MAX_ADV_DOCNAME)]
		public string docname;
		public ushort dpi;
		public ushort imgformat;
		public ushort doctype;
		public ushort wintype;
		public ushort bpp;
		public ushort imgquality;
		public ushort imgalign;
		public ushort imgorient;
		public ushort lockscore;
		public ushort winorient;
		public float score;
		public uint engnmask;
		public uint flags;
		public uint grade;
		public int ptime;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = OrbocarConst.MAX_ADV_REF)]
		public string m_ref;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = OrbocarConst.MAX_ADV_REXP)]
		public string rexp;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = OrbocarConst.MAX_ADV_REXP)]
		public string reserved;
		public Rect win = new Rect();
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = OrbocarConst.MAX_ADV_REXP)]
		public short[] cmap = new short[OrbocarConst.MAX_ADV_REXP];
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = OrbocarConst.MAX_ADV_CBUF)]
		public s_icrchar[] cbuf = NewArray<s_icrchar>(OrbocarConst.MAX_ADV_CBUF);

		internal static T[] NewArray<T>(int size) where T : new()
		{
			T[] items = new T[size];
			for (int i = 0; i < size; i++)
			{
				items[i] = new T();
			}
			return items;
		}
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public class s_recowin
	{
		public int origin;
		public int start_pixel;
		public int num_pixels;
		public int start_scan;
		public int num_scans;
		public int orient;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = OrbocarConst.RECOWIN_REF_SIZE)]
		public string reference;
		public int wintype;
		public int winflags;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public class s_recodoc
	{
		public uint imglen;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = OrbocarConst.DOCNAME_SIZE)]
		public string docname;
		public ushort dpi;
		public ushort nrows;
		public ushort ncols;
		public ushort doctype;
		public ushort docalign;
		public ushort imgorient;
		public ushort imgformat;
		public ushort flags;
		public ushort num_wins;
		public IntPtr win;
		public string img;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = OrbocarConst.FMASK_SIZE)]
		public string fmask;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public class s_ppay_params
	{
		public string batch_id;
		public string docname;
		public int doctype;
		public int flags;
		public string img;
		public uint imglen;
		public string issued_name;
		public string scan_name;
		public int thresh;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public class s_ppay_result
	{
		public string docname;
		public ushort doctype;
		public ushort imgformat;
		public ushort dpi;
		public ushort lockscore;
		public string payee;
		public int accept;
		public string m_ref;
		public int match_threshold;
		public int fraud_threshold;
		public int match_confidence;
		public int fraud_confidence;
		public ulong engnmask;
		public ulong flags;
		public float payee_score;
		public uint grade;
		public Rect win = new Rect();
	}

	[StructLayout(LayoutKind.Sequential)]
	public class s_aiqa_filter
	{
		/// <summary>Room for the metric thresholds of one detector (the dogs-ear and torn detectors use eight).</summary>
		public const int MAX_METRIC_THRESHOLDS = 8;

		public int metric_threshold_num;
		public int metric_threshold1;
		public int doctype_filter_mask;
		public int filter_mask;
		public uint flags;
		public int iqa_threshold;
		public int min_amount_threshold;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_METRIC_THRESHOLDS)]
		public short[] metric_thresholds = new short[MAX_METRIC_THRESHOLDS];
	}

	[StructLayout(LayoutKind.Sequential)]
	public class s_aiqa_detector_cnfg
	{
		public int detector_type;
		public e_IQAMode proc_mode;
		public uint flags;
		public s_aiqa_filter filter = new s_aiqa_filter();
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
		public short[] parameters = new short[2];
	}

	public class s_aiqa_field_cnfg
	{
		public e_IQAField field_type;
		public int num_active_detectors;
		public e_IQAPerformanceMode perf_mode;
		public int high_amount_threshold;
		public int flags;
		public int micr_exp;
		public int reserved;
		public s_aiqa_detector_cnfg[] detectors_buf = s_advres.NewArray<s_aiqa_detector_cnfg>(OrbocarConst.MAX_DETECTORS_NUMBER);
	}

	public class s_aiqadoc_cnfg
	{
		public int doctype;
		public int flags;
		public e_IQAField iqa_field_mask;
		public e_IQAField iqa_reco_disabled_mask;
		public e_IQAMode iqa_mode;
		public int reserved;
		public s_aiqa_field_cnfg[] fields_buf = s_advres.NewArray<s_aiqa_field_cnfg>(OrbocarConst.MAX_IQA_FIELDS_NUMBER);
	}

	/// <summary>s_aiqa_field_cnfg as orbocapi takes it: the detector array as MAX_DETECTORS_NUMBER fields
	/// (Orbocar.Convert_s_aiqa_field_cnfg copies them by name).</summary>
	[StructLayout(LayoutKind.Sequential)]
	public class inner_s_aiqa_field_cnfg
	{
		public e_IQAField field_type;
		public int num_active_detectors;
		public e_IQAPerformanceMode perf_mode;
		public int high_amount_threshold;
		public int flags;
		public int micr_exp;
		public int reserved;
		public s_aiqa_detector_cnfg detectors_buf0 = new s_aiqa_detector_cnfg(), detectors_buf1 = new s_aiqa_detector_cnfg(),
			detectors_buf2 = new s_aiqa_detector_cnfg(), detectors_buf3 = new s_aiqa_detector_cnfg(), detectors_buf4 = new s_aiqa_detector_cnfg(),
			detectors_buf5 = new s_aiqa_detector_cnfg(), detectors_buf6 = new s_aiqa_detector_cnfg(), detectors_buf7 = new s_aiqa_detector_cnfg(),
			detectors_buf8 = new s_aiqa_detector_cnfg(), detectors_buf9 = new s_aiqa_detector_cnfg(), detectors_buf10 = new s_aiqa_detector_cnfg(),
			detectors_buf11 = new s_aiqa_detector_cnfg(), detectors_buf12 = new s_aiqa_detector_cnfg(), detectors_buf13 = new s_aiqa_detector_cnfg(),
			detectors_buf14 = new s_aiqa_detector_cnfg(), detectors_buf15 = new s_aiqa_detector_cnfg(), detectors_buf16 = new s_aiqa_detector_cnfg(),
			detectors_buf17 = new s_aiqa_detector_cnfg(), detectors_buf18 = new s_aiqa_detector_cnfg(), detectors_buf19 = new s_aiqa_detector_cnfg(),
			detectors_buf20 = new s_aiqa_detector_cnfg(), detectors_buf21 = new s_aiqa_detector_cnfg();
	}

	/// <summary>s_aiqadoc_cnfg as orbocapi takes it: the field array as MAX_IQA_FIELDS_NUMBER fields
	/// (Orbocar.Convert_s_aiqadoc_cnfg copies them by name).</summary>
	[StructLayout(LayoutKind.Sequential)]
	public class inner_s_aiqadoc_cnfg
	{
		public int doctype;
		public int flags;
		public e_IQAField iqa_field_mask;
		public e_IQAField iqa_reco_disabled_mask;
		public e_IQAMode iqa_mode;
		public int reserved;
		public inner_s_aiqa_field_cnfg fields_buf0 = new inner_s_aiqa_field_cnfg(), fields_buf1 = new inner_s_aiqa_field_cnfg(),
			fields_buf2 = new inner_s_aiqa_field_cnfg(), fields_buf3 = new inner_s_aiqa_field_cnfg(), fields_buf4 = new inner_s_aiqa_field_cnfg(),
			fields_buf5 = new inner_s_aiqa_field_cnfg(), fields_buf6 = new inner_s_aiqa_field_cnfg(), fields_buf7 = new inner_s_aiqa_field_cnfg(),
			fields_buf8 = new inner_s_aiqa_field_cnfg(), fields_buf9 = new inner_s_aiqa_field_cnfg(), fields_buf10 = new inner_s_aiqa_field_cnfg(),
			fields_buf11 = new inner_s_aiqa_field_cnfg(), fields_buf12 = new inner_s_aiqa_field_cnfg(), fields_buf13 = new inner_s_aiqa_field_cnfg(),
			fields_buf14 = new inner_s_aiqa_field_cnfg();
	}

	public class s_aiqa_detector_res
	{
		public int detector_type;
		public int score;
		public uint status;
		public uint flags;
		public int metric_result;
		public int metric_result_num;
		public short[] metric_values = new short[s_aiqa_filter.MAX_METRIC_THRESHOLDS];
	}

	public class s_aiqa_field_res
	{
		public e_IQAField field_type;
		public int num_active_detectors;
		public int score;
		public uint flags;
		public Rect field_win = new Rect();
		public int[] keyers_id = new int[OrbocarConst.MAX_KEYERS];
		public s_aiqa_detector_res[] detectors_buf = s_advres.NewArray<s_aiqa_detector_res>(OrbocarConst.MAX_DETECTORS_NUMBER);
	}

	public class s_aiqares_doc
	{
		/// <summary>Bits of s_aiqares_doc.flags (the e_IQADocResultFlags values).</summary>
		public enum sb_flags
		{
			SB_IQA = (int)e_IQADocResultFlags.e_IQADocRes_EngInspected
		}

		public int score;
		public int doctype;
		public string docname;
		public uint flags;
		public int num_active_fields;
		public s_aiqadoc_cnfg aiqadoc = new s_aiqadoc_cnfg();
		public s_aiqa_field_res[] fields_buf = s_advres.NewArray<s_aiqa_field_res>(OrbocarConst.MAX_IQA_FIELDS_NUMBER);
	}

	/// <summary>Bits of s_aiqa_field_res.flags (the e_IQAFieldFlags values).</summary>
	public static class s_aiqaresfield
	{
		public enum sf_flags
		{
			SF_INFO_IS_SET = (int)e_IQAFieldFlags.eFieldEngineInspected
		}
	}

	/// <summary>Bits of s_aiqa_detector_res.status (the e_IQADetectionStatus values).</summary>
	public static class s_aiqarestree
	{
		public enum _iqaresinfo
		{
			IQAINFO_DET_IS_FAIL = (int)e_IQADetectionStatus.eEngineSuspect,
			IQAINFO_DET_TOP_IS_SURE = (int)e_IQADetectionStatus.eApexRejected
		}
	}

	public class s_micrfield
	{
		public char begin;
		public char length;
		public char grade;
		public char prefix_symbol;
		public char suffix_symbol;
		public float score;
	}

	public class s_micrmap
	{
		public string docname;
		public string micr_line;
		public string parsed_line;
		public char epc;
		public float micrlinescore;
		public ulong flags;
		public s_micrfield aux = new s_micrfield();
		public s_micrfield routing = new s_micrfield();
		public s_micrfield onus_account = new s_micrfield();
		public s_micrfield onus_check = new s_micrfield();
		public s_micrfield onus_trans = new s_micrfield();
		public s_micrfield amount = new s_micrfield();
	}

	// Handed to orbocapi only; the code reads none of their fields.
	[StructLayout(LayoutKind.Sequential)]
	public class s_ApexCfg { }

	[StructLayout(LayoutKind.Sequential)]
	public class s_engine_info { }

	[StructLayout(LayoutKind.Sequential)]
	public class s_license_info { }

	[StructLayout(LayoutKind.Sequential)]
	public class s_p_payer { }
}
