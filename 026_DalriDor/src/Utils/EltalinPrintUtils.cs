/*
 * Formats recognition results, image-quality (IQA) configuration and IQA detector outcomes as
 * single-line key=value records and writes them to an online or offline log. A shared LogFiles
 * instance owns both writers, so OpenLogFiles is meant to run before any Print method, and each
 * Print method returns without writing when the writer for the chosen mode is null. PrintResults
 * builds each field's line with CreateAdvResultString, which joins the coordinate, candidate,
 * confidence-digit and grade helpers, and then appends an IqaCfg block built from the field and
 * detector token helpers. PrintPayeeResults and PrintIQUAResults write their own record formats,
 * and every line is flushed as soon as it is written.
 */
using System;
using System.IO;
using System.Xml.XPath;
using System.Runtime;
using System.Runtime.InteropServices;
using DalriDor.Types;
using DalriDor.Results;
using DalriDor.Const;

namespace DalriDor.Utils
{
    /// <summary>
    /// Instance methods share the Files object and its two open writers, while the string builders
    /// are static and depend only on their arguments.
    /// </summary>
    public class EltalinPrintUtils
    {
        /// <summary>
        /// Holds both log writers for this instance, so calls to Open, Print and Close on one
        /// EltalinPrintUtils all act on the same files.
        /// </summary>
        LogFiles Files = new LogFiles();

        public void CloseLogFile(LogFiles.FileMode mode)
        {
            // Closes only the writer selected by mode and leaves the other one open.
            Files.CloseLogFile(mode);
        }

        // open online and offline files
        public string OpenLogFiles(string OnlineResultFileNAme, string OfflineResultFileNAme)
        {            
            // Returns whatever LogFiles reports for the open, unchanged, with "result" passed as
            // its third argument.
            string res = Files.OpenLogFiles(OnlineResultFileNAme, OfflineResultFileNAme, "result"); 
            return res;
        }
        /// <summary>
        /// Inserts "_" and the id before the last dot, so AppendThreadId("run.log", 3) gives
        /// "run_3.log" and "a.b.txt" gives "a.b_3.txt".
        /// </summary>
        public static string AppendThreadId(string org_name, int id)
        {
            // find the last DOT
            int dot_idx = org_name .LastIndexOf('.');
            // A name with no dot at all is returned unchanged, with no id added.
            if (dot_idx < 0)
            {
                return org_name;
            }
            // The extension keeps its leading dot, so the final concatenation restores it after
            // the id.
            string ext_str = org_name.Substring(dot_idx, (org_name.Length - dot_idx));
            string out_file_name = org_name.Substring(0, dot_idx);
            out_file_name += "_";
            out_file_name += id.ToString();
            out_file_name += ext_str;
            return out_file_name;
        }

        /// <summary>
        /// Builds two strings: cmp lists the cmap entry for each recognized character, and cdt
        /// lists each candidate in cbuf. "Long" stands in for either string when the recognized
        /// text is the sentinel "Long".
        /// </summary>
        private static void CreateCDTString(s_advres adv, out string cdt, out string cmp)
        {   
            cdt = cmp = "";
            string buf = adv.rexp;

            short[] map = new short[1024];
            // Only the references taken from adv are used below, so the arrays allocated on the
            // line above are not what gets read.
            map = adv.cmap;

            s_icrchar[] cbuf = new s_icrchar[64];
            cbuf = adv.cbuf;

            int  i;
            int   len = 0;

            // A null rexp also takes the else branch and yields cmp "Long".
            if (buf != null && buf != "Long")
            {
                len = buf.Length;
               
                /* Make sure the buffers are cleared first */

                cmp = "";                
                // One map entry per character of rexp, joined by commas, so rexp "12" with cmap
                // {1,2,...} gives "1,2" and no trailing comma. cmap must hold at least rexp.Length
                // entries.
                for (i = 0; i < len; i++)
                {
                    cmp += map[i]; 

                    if ((i + 1) < buf.Length)
                    {
                        cmp += ",";
                    }
                }
            }
            else 
            {
                cmp = "Long";
            }

            uint dbl_strk_bit = (uint)e_advres_flags.DOUBLE_STRIKE_FOUND;
            uint masked_doub_bit = adv.flags & dbl_strk_bit;
            // Candidates are listed only when the double-strike flag is clear and the text is not
            // "Long". Otherwise cdt is "Long".
            if ((masked_doub_bit != (uint)e_advres_flags.DOUBLE_STRIKE_FOUND) && buf != "Long")
            {
                cdt = "";
                for (i = 0; i < adv.cbuf.Length; i++)
                {
                    // A candidate whose value is 0 ends the list, so only the candidates before
                    // the first empty slot are printed.
                    if (cbuf[i].value == 0) break;

                    // Each candidate becomes "<value,score,left,top,right,bottom,flags>", with the
                    // score truncated to an int.
                    cdt += "<" 
                        + cbuf[i].value + "," 
                        + (int)cbuf[i].score + "," 
                        + cbuf[i].win.left + "," 
                        + cbuf[i].win.top + "," 
                        + cbuf[i].win.right + "," 
                        + cbuf[i].win.bottom + "," 
                        + cbuf[i].flags 
                        + ">";
                }
            }
            else 
            {
                cdt = "Long";
            }
        }

        /// <summary>
        /// Builds one confidence character per character of rexp, either copying the character or
        /// replacing it with a digit taken from its mapped candidate's score.
        /// </summary>
        private static void CreateRcf( out string buf,  s_advres adv)
        {
            if (adv.rexp == "Long")
            {
                // The "Long" sentinel passes through as the whole result.
                buf = "Long";        
            }
            else
            {
                // A null rexp gives rlen 0, so buf stays empty.
                int j, rlen = adv.rexp == null ? 0 : adv.rexp.Length;                
                 short[] map = adv.cmap;
                buf = ""; 
                 
                for ( j = 0; j < rlen;  j++ )
                {         
                    // The character is copied as-is when it has no candidate (map 0), when it is
                    // '.', or when it is '-' and the window type has the digits-only bit set. The
                    // negated clause reduces to exactly those last two cases.
                    if (map[j] == 0 || (adv.rexp[j].ToString().Contains("{|./}")) || !(!adv.rexp[j].ToString().Contains(".") && ((adv.wintype & (OrbocarConst.RECOWIN_DIGITS_ONLY)) == 0 || adv.rexp[j] != '-')))
                    {
                        buf += adv.rexp[j];
                    }
                    else
                    {
                        // cmap values are 1-based indexes into cbuf, hence the -1. A score of
                        // exactly 1000 prints as '9'.
                        if (adv.cbuf[map[j]-1].score == 1000.0f)
                        {
                            buf += '9';
                        }
                        else
                        { 		
                            // Otherwise the digit is the first character of score/100 truncated,
                            // so 750 gives "7" and '7', and 50 gives "0" and '0'.
                            string temp = ((int)(adv.cbuf[map[j]-1].score/100.0)).ToString();
                            buf += temp[0];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when every bit of the mask is set in flags, not just some of them.
        /// </summary>
        private static bool BitsAreSet(uint flags, uint bits)        
        {
            return (((flags) & (bits)) == (bits));
        }

        /// <summary>
        /// Lists the names of the set grade bits, comma-separated, in a fixed order, for example
        /// REJECT plus FAIL gives "REJECT,FAIL". No grade bits gives an empty string.
        /// </summary>
        private static void CreateGradeStr( uint flags, out string str) 
        {   
            string gradestr = str = "";

            // Each test adds a comma only when gradestr already has text, so the list has no
            // leading comma.
            if ((flags & (uint)e_cour_grades.COUR_IGNORE) != 0) gradestr += (gradestr == "" ? "" : ",") + "IGNORE";
            if ((flags & (uint)e_cour_grades.COUR_IGNORE_BY_VOLUME) != 0) gradestr += (gradestr == "" ? "" : ",") + "IGNORE_VOLUME_VIOLATION";

            if ((flags & (uint)e_cour_grades.COUR_IERR) != 0) gradestr += (gradestr == "" ? "" : ",") + "IERR";

            if ((flags & (uint)e_cour_grades.COUR_FTF) != 0) gradestr += (gradestr == "" ? "" : ",") + "FTF";

            if ((flags & (uint)e_cour_grades.COUR_NO_REF) != 0) gradestr += (gradestr == "" ? "" : ",") + "NO_REF";

            if ((flags & (uint)e_cour_grades.COUR_REJECT) != 0) gradestr += (gradestr == "" ? "" : ",") + "REJECT";

            // Within each group of three, only the first match is printed: CERTAIN needs all bits
            // of its constant, and CORRECT or SUBST is printed only when CERTAIN is not.
            if (BitsAreSet(flags, (uint)OrbocarConst.COUR_CERTAIN))     gradestr += (gradestr == "" ? "" : ",") + "CERTAIN";
            else if ((flags & (uint)e_cour_grades.COUR_CORRECT) != 0) gradestr += (gradestr == "" ? "" : ",") + "CORRECT";
            else if ((flags & (uint)e_cour_grades.COUR_SUBST) != 0)   gradestr += (gradestr == "" ? "" : ",") + "SUBST";

            // The same pattern applies here: HIGH needs every bit of its constant, and only then
            // are HIGH_READ and HIGH_MIS skipped.
            if (BitsAreSet(flags, (uint)OrbocarConst.COUR_HIGH))           gradestr += (gradestr == "" ? "" : ",") + "HIGH";
            else if ((flags & (uint)e_cour_grades.COUR_HIGH_READ) != 0)     gradestr += (gradestr == "" ? "" : ",") + "HIGH_READ";
             else if ((flags & (uint)e_cour_grades.COUR_HIGH_MIS) != 0)     gradestr += (gradestr == "" ? "" : ",") + "HIGH_MIS";

            // LOW, LOW_READ and LOW_MIS follow the same first-match rule.
            if (BitsAreSet(flags, (uint)OrbocarConst.COUR_LOW))               gradestr += (gradestr == "" ? "" : ",") + "LOW";
            else if ((flags & (uint)e_cour_grades.COUR_LOW_READ) != 0)         gradestr += (gradestr == "" ? "" : ",") + "LOW_READ";
            else if ((flags & (uint)e_cour_grades.COUR_LOW_MIS) != 0)         gradestr += (gradestr == "" ? "" : ",") + "LOW_MIS";

            if ((flags & (uint)e_cour_grades.COUR_NEAR) != 0)  gradestr += (gradestr == "" ? "" : ",") + "NEAR";

            if ((flags & (uint)e_cour_grades.COUR_FAR) != 0) gradestr += (gradestr == "" ? "" : ",") + "FAR";

            if ((flags & (uint)e_cour_grades.COUR_FAIL) != 0) gradestr += (gradestr == "" ? "" : ",") + "FAIL";
            
            str = gradestr;
        }


        private static void CreateCoords(s_advres adv, out string coords)
        {
            // An all-zero window means no coordinates and is written as "Long"; any non-zero edge
            // gives "<left,top,right,bottom>".
            if (adv.win.left == 0 && adv.win.top == 0 &&  adv.win.right == 0 && adv.win.bottom == 0)
            {
                coords = "Long";
            }
            else 
            { 
                coords ="<" 
                + adv.win.left + "," 
                + adv.win.top + "," 
                + adv.win.right + "," 
                + adv.win.bottom 
                + ">";
            }      
        }


        /// <summary>
        /// Builds the full record for one field, in a fixed token order, from the four helpers
        /// above and the raw fields of bufres.
        /// </summary>
        private static void CreateAdvResultString(s_advres bufres, string Field_Name, out string ResLine)
        {
            string cdt, cmp;
            string buf = "";

            // This starting value is always replaced by CreateGradeStr below.
            string gradestr = "NO_REF,CERTAIN";
            string coords = "";
            // A non-empty field name is appended to the document id as "#name".
            string fieldnamestr = (Field_Name != "" ? "#" + Field_Name : "");

            CreateCoords(bufres, out coords);
            CreateCDTString(bufres, out cdt, out cmp);
            CreateRcf(out buf, bufres);
            CreateGradeStr(bufres.grade, out gradestr);

            // The engine mask (Em) is written in hexadecimal, and every other numeric token is
            // written in its default decimal form. reserved is appended last without a key.
            ResLine = "Id=" + bufres.docname + fieldnamestr
                + " Rs=" + bufres.rexp
                + " Rcf=" + buf
                + " Gd=" + gradestr
                + " Cf=" + bufres.score
                + " Tm=" + bufres.ptime
                + " Rf=" + bufres.m_ref
                + " Dt=" + bufres.doctype
                + " Co=" + coords
                + " Cmp=" + cmp
                + " Cdt=" + cdt
                + " Or=" + bufres.winorient
                + " Lcf=" + bufres.lockscore
                + " Qlt=" + bufres.imgquality
                + " Em=" + Convert.ToString( (long) bufres.engnmask, 16)
                + " Wt=" + bufres.wintype
                + " Fmt=" + bufres.imgformat
                + " Ior=" + bufres.imgorient
                + " Dpi=" + bufres.dpi
                + " Aln=" + bufres.imgalign
                + " Flg=" + bufres.flags
                + " Bpp=" + bufres.bpp
                + " " + bufres.reserved;

            return;
        }

        /// <summary>
        /// Maps a window type to its IQA field. Any unlisted type yields -1, which
        /// AppendIQUACfgToAdvStr treats as "no field" because it is not greater than 0.
        /// </summary>
        static e_IQAField MapWt2IQAField(int wintype)
        {
            switch (wintype)
            {
            case  (OrbocarConst.RECOWIN_CAR):
                return e_IQAField.IQ_FIELD_CAR;	
            case OrbocarConst.RECOWIN_LEGSUM:
                return e_IQAField.IQ_FIELD_LAR;	
            case OrbocarConst.RECOWIN_MICR:
                return e_IQAField.IQ_FIELD_MICR;	
            case OrbocarConst.RECOWIN_PAYER_DETAILS:
                return e_IQAField.IQ_FIELD_PAYER;
            case OrbocarConst.RECOWIN_PAYEE:
                return e_IQAField.IQ_FIELD_PAYEE; 
            case OrbocarConst.RECOWIN_SIGNATURE:
                return e_IQAField.IQ_FIELD_SIGNATURE; 
            case OrbocarConst.RECOWIN_DATE:
                return e_IQAField.IQ_FIELD_DATE;	
            case OrbocarConst.RECOWIN_FULL:
                return e_IQAField.IQ_DOCUMENT;	
            default:
                return (e_IQAField) (-1);	 
            }
        }

        /// <summary>
        /// SUSPECT mode gives 4, FULL gives 12 (8|4), and any other mode gives 0.
        /// </summary>
        static int GetOperationMode(s_aiqadoc_cnfg aiqadoc) 
        {
            int  op_mode = 0;
            if (aiqadoc.iqa_mode == e_IQAMode.IQA_MODE_SUSPECT) {  
                op_mode |= 4;	// IQU_UPPER_APEX;
            }
            else if (aiqadoc.iqa_mode == e_IQAMode.IQA_MODE_FULL) {  
                op_mode |= 8 | 4;	//IQU_APEX | IQU_UPPER_APEX;
            } 
            return op_mode;
        }

        /// <summary>
        /// Counts the set bits of the mask, for example 11 (binary 1011) gives 3. A zero or
        /// negative mask gives 0 because the loop never runs.
        /// </summary>
        static int GetNumFields(e_IQAField field_mask) 
        { 
            int fbit = 1;
            int field = (int) field_mask;
            int num_bits = 0;

            // find number of fields
            for (fbit = 1; fbit <= field ; fbit <<=1)
            {
                if ( (fbit & field) != 0)
                    num_bits++;
            }
            return num_bits; 
        }
        /// <summary>
        /// Scans the first N entries of fields_buf, where N is the number of bits in
        /// iqa_field_mask, and returns the index of the first entry whose field_type shares a bit
        /// with field_bit, or -1. fields_buf must hold at least N entries.
        /// </summary>
        static int GetFieldIndex(s_aiqadoc_cnfg aiqadoc, e_IQAField field_bit) 
        {    
            int i=0;
            int num_bits = GetNumFields(aiqadoc.iqa_field_mask);
            s_aiqa_field_cnfg[] fc = aiqadoc.fields_buf;
            for (i=0; i < num_bits; i++) 
            {
                if ( (field_bit  & fc[i].field_type) != 0)
                {    
                    return i; 
                }
            }
            return (-1);
        }

        /// <summary>
        /// Returns the detector's index as a hex string, for example FILESIZE_MIN gives "f" and
        /// FILESIZE_MAX gives "10".
        /// </summary>
        static string DetectorType2Idx(int detector_type) 
        {

        switch ((e_IQADetectorType)detector_type) 
        {
            case e_IQADetectorType.TOODARK:
                return Convert.ToString(0, 16);
            case e_IQADetectorType.TOOBRIGHT:
                return Convert.ToString(1, 16);
            case e_IQADetectorType.PIGGYBACK:
                return Convert.ToString(2, 16);
            case e_IQADetectorType.DIMS_MIN:
                return Convert.ToString(3, 16);
            case e_IQADetectorType.DIMS_MAX:
                return Convert.ToString(4, 16);
            case e_IQADetectorType.SKEW:
                return Convert.ToString(5, 16);
            case e_IQADetectorType.FRONT_STREAK:
                return Convert.ToString(6, 16);
            case e_IQADetectorType.UPSIDEDOWN:
                return Convert.ToString(7, 16);
            case e_IQADetectorType.DOGEAR:
                return Convert.ToString(8, 16);
            case e_IQADetectorType.UNREADABLE:
                return Convert.ToString(9, 16);
            case e_IQADetectorType.TORN:
                return Convert.ToString(10, 16);
            case e_IQADetectorType.FRAMINGERROR:
                return Convert.ToString(11, 16);
            case e_IQADetectorType.FRONT_SPOT_TOOBIG:
                return Convert.ToString(12, 16);
            case e_IQADetectorType.POOR_FRONTREAR_MATCH:
                return Convert.ToString(13, 16);
            case e_IQADetectorType.CARBONSTRIP:
                return Convert.ToString(14, 16);
            case e_IQADetectorType.FILESIZE_MIN:
                return Convert.ToString(15, 16);
            case e_IQADetectorType.FILESIZE_MAX:
                return Convert.ToString(16, 16);
            case e_IQADetectorType.REAR_TOODARK:
                return Convert.ToString(17, 16);
            case e_IQADetectorType.REAR_TOOBRIGHT:
                return Convert.ToString(18, 16);
            case e_IQADetectorType.REAR_STREAK:
                return Convert.ToString(19, 16);
            case e_IQADetectorType.REAR_SPOT_TOOBIG:
                return Convert.ToString(20, 16);
            case e_IQADetectorType.MISSING:
                return Convert.ToString(21, 16);
            }
            // An unknown type is reported on the console and written as "-1" in the token.
            Console.WriteLine("\nBad Detector Type in 'DetectorType2Idx':" + detector_type);
            return Convert.ToString(-1);
        }

	/// <returns> 0 on succes </returns>
    static int GetMetricThresholdString(s_aiqa_filter filter_cnfg, out string buffer) 
    {
	// Prefixes every threshold with a comma, so two thresholds 5 and 7 give ",5,7", which appends
	// directly after the detector's last fixed value. Always returns 0.
	int		i=0;
	buffer = "";

	for ( ; i < filter_cnfg.metric_threshold_num; i++)
	{
		buffer += "," + filter_cnfg.metric_thresholds[i];
	}
	return 0;
    }       
    static int DetectorsDataToRmpToken(s_aiqa_field_cnfg fld_cfg,  out string str)
    {
        str = "";

        // A field with no active detectors gets an empty string, and no DCNFG key is written at
        // all.
        if (fld_cfg.num_active_detectors == 0) return 0;

	    int num_detectors = fld_cfg.num_active_detectors;
	    s_aiqa_detector_cnfg[] tblDetectors = fld_cfg.detectors_buf;

	    // for all detectors
	    int		idx=0;
        str = " DCNFG=";
	    for ( ; idx < num_detectors ; idx++)
	    {
		    string	metric_thresholds_str = "";
		    // Extra thresholds are formatted only when some exist; otherwise the detector token
		    // ends after its two parameters.
		    if (tblDetectors[idx].filter.metric_threshold_num != 0)
		    {
			    GetMetricThresholdString(tblDetectors[idx].filter, out metric_thresholds_str); 			
		    }

		    // Each detector becomes
		    // "<typeIdx,flags,count,threshold1,doctypeMask,filterMask,filterFlags,iqaThreshold,minAmount,p0,p1[,extra...]>".
		    str += "<" 
			    + DetectorType2Idx(tblDetectors[idx].detector_type) 
			    + "," + tblDetectors[idx].flags 
			    + "," + tblDetectors[idx].filter.metric_threshold_num 
			    + "," + tblDetectors[idx].filter.metric_threshold1 
			    + "," + tblDetectors[idx].filter.doctype_filter_mask
			    + "," + tblDetectors[idx].filter.filter_mask 
			    + "," + tblDetectors[idx].filter.flags 
			    + "," + tblDetectors[idx].filter.iqa_threshold 
			    + "," + tblDetectors[idx].filter.min_amount_threshold 
			    + "," + tblDetectors[idx].parameters[0]
			    + "," + tblDetectors[idx].parameters[1]
			    + metric_thresholds_str
			    + ">";
	    }
	    return 0;
    }
	static int FieldConfigToRmpToken(s_aiqa_field_cnfg fld_cfg, out string str)
	{
		str = "";

        // As with DCNFG, a field with no active detectors yields an empty string.
        if (fld_cfg.num_active_detectors == 0) return 0;

		// The five values are: detector count, performance mode, high amount threshold, field type
		// and flags.
		str = str + " FCNFG=" 
			+ fld_cfg.num_active_detectors 
			+ "," + (int) fld_cfg.perf_mode 
			+  "," + fld_cfg.high_amount_threshold 
			+  "," + (int) fld_cfg.field_type 
			+  "," + fld_cfg.flags;
		return 0;
	}

	/// <summary>
	/// Joins the FCNFG and DCNFG tokens. Both helpers return 0, so the detector step always runs
	/// and the result is 0.
	/// </summary>
	static int DetectorsToRmpToken(s_aiqa_field_cnfg fld_cfg, out string str)
    {
	    int ret_val=0;
	    string field_rmp_str = "";
	    string dets_str = "";

	    ret_val = FieldConfigToRmpToken(fld_cfg, out field_rmp_str);
	    if (ret_val == 0)
	    {
		    ret_val = DetectorsDataToRmpToken(fld_cfg, out dets_str);
	    }

	    str = field_rmp_str + dets_str;
	    return ret_val;
    }
	/// <summary>
	/// Formats the document-level IQA settings plus one field's configuration. Returns 1 when the
	/// config is null or the field is not in fields_buf, and str stays empty in that case.
	/// </summary>
	static int aiqadoc_single_field_to_string(s_aiqadoc_cnfg aiqadoc, e_IQAField field_type, out string str)
	{
		int		ret_val=0;
        int field_idx = 0;
        GetOperationMode(aiqadoc);
        str = "";
		string	buf = "";
		// On this early return, and on the missing-field return below, str has already been set to
		// "", so the out value is defined.
		if (aiqadoc == null) return 1;

		// locate the field to check
		field_idx = GetFieldIndex(aiqadoc, field_type); 

		if (field_idx == -1) return 1;

		// Mode is decimal, while the flags, field bit and reco-disabled mask are hexadecimal.
		str = str + " IQAMODE=" 
			+ (int) aiqadoc.iqa_mode
			+ " IQA_FLAGS=" + Convert.ToString(aiqadoc.flags, 16)
			+ " IQAFIELD=" + Convert.ToString((int) field_type, 16)
			+ " RECO_DISABLED=" + Convert.ToString((int) aiqadoc.iqa_reco_disabled_mask, 16) ;

		ret_val = DetectorsToRmpToken(aiqadoc.fields_buf[field_idx], out buf);
		if (ret_val != 0) return ret_val;

        str += buf;
		
		return ret_val;
	}

	/// <summary>
	/// Wraps the field's config as " IqaCfg={ ... }" followed by a newline. A null config returns 1
	/// with an empty string.
	/// </summary>
	static int AppendIQUACfgToAdvStr(s_aiqadoc_cnfg iqadoc, e_IQAField field_type, out string str)

	{
        str = "";
        string obuf = "";

		string attr = " IqaCfg={ ";

		int		ret_val=0;

		if (iqadoc == null) return 1;

		str = str + attr ;

		// An unmapped field (-1) or 0 skips the lookup, leaving just " IqaCfg={  }".
		if ((int) field_type > 0)
		{
			ret_val = aiqadoc_single_field_to_string(iqadoc, field_type, out obuf);
		}
        // The wrapper is written even when the field lookup failed; only the return value reports
        // the failure.
        str = str + obuf + " }\n";

		if (ret_val != 0) return ret_val;
		return 0;
	}

        /// <summary>
        /// Writes one line per field for the first num_fields entries, so bufres and name_buf must
        /// each hold at least that many. name_buf[i] labels bufres[i].
        /// </summary>
        public void PrintResults(LogFiles.FileMode mode, s_advres[] bufres, string[] name_buf, int num_fields, s_aiqares_doc docres)
        {
            StreamWriter sw;
            if (mode == LogFiles.FileMode.Online)
            {
               sw = Files.m_Online_sw;
            }
            else if (mode == LogFiles.FileMode.offline)
            {
               sw = Files.m_Offline_sw;
            }
            else return;

            // The mode check above only chooses between the two enum values; any other mode, or an
            // unopened writer, writes nothing.
            if (sw == null) return;

            string ResLine;
            for (int i = 0; i < num_fields; i++)
            {
               CreateAdvResultString(bufres[i], name_buf[i],  out ResLine);

                // Add IQA config string
                if (docres != null && docres.aiqadoc.iqa_mode != e_IQAMode.IQA_MODE_DISABLE)
                {
                    string iqa_res_str="";
                    AppendIQUACfgToAdvStr(docres.aiqadoc,  MapWt2IQAField(bufres[i].wintype), out iqa_res_str);

                    ResLine = ResLine + iqa_res_str;
                }


                if (sw != null)
                {
                    sw.WriteLine(ResLine);
                    // Flushing after every line keeps the log current even if the process stops
                    // before CloseLogFile.
                    sw.Flush();
                }
            }
        }

        /// <summary>
        /// Writes one payee-match record with its accept, substitution and inspection verdicts.
        /// </summary>
        public void PrintPayeeResults(LogFiles.FileMode mode, s_ppay_result ppay)
        {
            StreamWriter sw;
            if (mode == LogFiles.FileMode.Online)
            {
                sw = Files.m_Online_sw;
            }
            else if (mode == LogFiles.FileMode.offline)
            {
                sw = Files.m_Offline_sw;
            }
            else return;

            if (sw == null) return;

            string accepted = "TRUE";

            // Rejected when match confidence is below the threshold or when RES_NOT_ACCEPTED is
            // set, so confidence 80 against threshold 90 gives FALSE.
            if ((ppay.match_confidence < ppay.match_threshold) || ((ppay.flags & (uint)e_abcd_flags.RES_NOT_ACCEPTED) == (uint)e_abcd_flags.RES_NOT_ACCEPTED))
            {
               accepted = "FALSE";
            }

            string inspected;

            if ((ppay.flags & (uint)e_ppay_flags.ENGINE_CLASS_INSPCTD) == (uint)e_ppay_flags.ENGINE_CLASS_INSPCTD)
            {
               inspected = "YES";
            }
            else
            {
               inspected = "NO";
            }

            string substr;

            // SubStr is taken from the same RES_NOT_ACCEPTED bit, so it reads YES exactly when
            // that flag alone would force Acpt=FALSE.
            if ((ppay.flags & (uint)e_abcd_flags.RES_NOT_ACCEPTED) == (uint)e_abcd_flags.RES_NOT_ACCEPTED)
            {
               substr = "YES";
            }
            else
            {
               substr = "NO";
            }

            string ResLine = "Id=" + ppay.docname
                + " Rf=" + ppay.m_ref
                + " Rs=" + ppay.payee
                + " Mcf=" + ppay.match_confidence
                + " Fcf=" + ppay.fraud_confidence
                + " Cf=" + ppay.payee_score
                + " Acpt=" + accepted
                + " SubStr=" + substr
                + " Inspected=" + inspected;

            sw.WriteLine(ResLine);
            sw.Flush();
        }

	/// <returns> 
	/// The number of the single raised bit
	///
	/// if flag contains coupe of ones, or none, returns -1
	///
	/// used to convert flags to id.
	/// 
	/// </returns>
	public static int flag2id( long flag) 
	{
		int		i=0;
		int		total_bits=0;

		if ( 0 >= flag ) return -1;

		// Marshal.SizeOf on a long is 8, so up to 64 positions are scanned.
		total_bits = Marshal.SizeOf(flag)*8;

		for(i = 0; i < total_bits; i++, flag >>= 1) 
		{
		  if ((flag & 1) != 0)
			break;
		}
		// The loop always exits early for a positive flag, so this return is reached only if no
		// bit is found.
		if (i == total_bits) return -1;
		return i;
	}

        /// <summary>
        /// Writes one line per active field, listing each detector's name with its strongest status
        /// and score.
        /// </summary>
        public void PrintIQUAResults(LogFiles.FileMode mode, s_aiqares_doc docres)  
        {
            StreamWriter sw;
            if (mode == LogFiles.FileMode.Online)
            {
                sw = Files.m_Online_sw;
            }
            else if (mode == LogFiles.FileMode.offline)
            {
                sw = Files.m_Offline_sw;
            }
            else return;

            if (sw == null) return;

            // The valid detector ids are 0 through 21, matching the 22 names below, which are
            // indexed by the bit position from flag2id.
            int dtcNum = 21 + 1; // since start at zero
            string resstr = "";

            string[] dets = new string[22]; 
		    dets[0] = "MissField";
		    dets[1] = "TooDark";
		    dets[2] = "TooBright";
		    dets[3] = "PiggyBack";
		    dets[4] = "MinSize";
		    dets[5] = "MaxSize";
		    dets[6] = "Skew";
		    dets[7] = "LongStreaks";
		    dets[8] = "Upsidedown";
		    dets[9] = "DogsEar";
		    dets[10] = "GenUnread";
		    dets[11] = "TornEdges";
		    dets[12] = "FramingError";
		    dets[13] = "ExcessiveSpot";
		    dets[14] = "FrontRear";
		    dets[15] = "CarbonStrip";
		    dets[16] = "MinCompressedSize";
		    dets[17] = "MaxCompressedSize";
		    dets[18] = "BacksideTooDark";
		    dets[19] = "BacksideTooBright";
		    dets[20] = "BacksideLongStreaks"; 
		    dets[21] = "BacksideExcessiveSpot";


            for (int i = 0; i < docres.num_active_fields; i++)
            {
                s_aiqa_field_res fldres = docres.fields_buf[i];

                resstr = "";
                {    
                    resstr += "Id=" + docres.docname;
                    resstr += " Dt=" + docres.doctype;

                    const e_IQAFieldFlags bits = e_IQAFieldFlags.eFieldInternalError;
	                if ((bits & (e_IQAFieldFlags) fldres.flags) != 0 ) 
                    {
                        // A field flagged with an internal error is skipped by continue before
                        // WriteLine, so no line is written for it.
                        resstr += "INTERNAL ERROR";
                        continue;
                    }
		            // The field type is printed in hexadecimal.
		            resstr += " Fld=" + Convert.ToString((int) fldres.field_type, 16) + " ";

                    s_aiqa_detector_res[] ar = fldres.detectors_buf;
		            for (int j = 0; j < fldres.num_active_detectors; j++) 
                    {
			            int id = flag2id(ar[j].detector_type);
			            // Detector types whose bit position falls outside the name table are left
			            // out of the line.
			            if (id >= 0 && id < dtcNum) 
                        {
                            // Only the first matching status is printed, tested in this order:
                            // Apex verified, cleared, rejected, then engine suspect, cleared,
                            // unknown, not inspected, inspected. A detector with none of these
                            // bits adds nothing.
                            if ((ar[j].status & (uint) e_IQADetectionStatus.eApexVerified) != 0 ) 
                            {
                                resstr += dets[id] + "=ApexVer("  	+ ar[j].score +") ";
                            }
				            else if ((ar[j].status & (uint) e_IQADetectionStatus.eApexCleared) != 0) 
                            {
                                resstr += dets[id] + "=ApexClr(" + ar[j].score + ") ";
                            }
				            else if ((ar[j].status & (uint) e_IQADetectionStatus.eApexRejected) != 0) 
                            {
                                resstr += dets[id] + "=ApexRej(" + ar[j].score + ") ";
                            }
				            else if ((ar[j].status & (uint) e_IQADetectionStatus.eEngineSuspect) != 0) 
                            {
                                resstr += dets[id] + "=EngnSusp(" + ar[j].score + ") ";
                            }
				            else if ((ar[j].status & (uint) e_IQADetectionStatus.eEngineCleared) != 0) 
                            {
                                resstr += dets[id] + "=EngnClr(" + ar[j].score + ") ";
                            }
				            else if ((ar[j].status & (uint) e_IQADetectionStatus.eEngineUnknown) != 0) 
                            {
                                resstr += dets[id] + "=EngnUnkn(" + ar[j].score + ") ";
                            }
				            else if ((ar[j].status & (uint) e_IQADetectionStatus.eEngineNotInspected) != 0) 
                            {
                                resstr += dets[id] + "=EngnNotInspct(" + ar[j].score + ") ";
                            }
				            else if ((ar[j].status & (uint) e_IQADetectionStatus.eEngineInspected) != 0) 
                            {
                                resstr += dets[id] + "=EngnInspct(" + ar[j].score + ") ";
                            }
			            }
		            } // for(detectors)
                    // Unlike the other Print methods, this one does not flush after each line.
                    sw.WriteLine(resstr);
                }
			} // for( fields )
        } // PrintIQUAResults()
    } // class
} // namespace
