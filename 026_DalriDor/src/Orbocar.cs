using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using DalriDor.Types;
using DalriDor.Interop;
using DalriDor.Results;

namespace DalriDor
{
    public class Orbocar
    {
        // data members
        // connection descriptor
        private IntPtr m_cfd;
        
        // A table to associate field names given as strings with their
        // corresponding mask values
        private static Dictionary<string, int> fields;

        private EltalinPlugAdapter.resolver m_plg_resolve = new EltalinPlugAdapter.resolver();

        public Orbocar()
        {
            fields = new Dictionary<string, int>();

            fields.Add("IQA_MISS_FIELD_DETECTOR", (int)(e_IQADetectorType.MISSING));
            fields.Add("IQA_TOO_DARK_DETECTOR", (int)(e_IQADetectorType.TOODARK));
            fields.Add("IQA_TOO_BRIGHT_DETECTOR", (int)(e_IQADetectorType.TOOBRIGHT));
            fields.Add("IQA_PIGGY_BACK_DETECTOR", (int)(e_IQADetectorType.PIGGYBACK));
            fields.Add("IQA_MIN_SIZE_DETECTOR", (int)(e_IQADetectorType.DIMS_MIN));
            fields.Add("IQA_MAX_SIZE_DETECTOR", (int)(e_IQADetectorType.DIMS_MAX));
            fields.Add("IQA_SKEW_DETECTOR", (int)(e_IQADetectorType.SKEW));
            fields.Add("IQA_LONG_STREAKS_DETECTOR", (int)(e_IQADetectorType.FRONT_STREAK));
            fields.Add("IQA_UPSIDE_DOWN_DETECTOR", (int)(e_IQADetectorType.UPSIDEDOWN));
            fields.Add("IQA_DOGS_EAR_DETECTOR", (int)(e_IQADetectorType.DOGEAR));
            fields.Add("IQA_GEN_UNREADABILITY_DETECTOR", (int)(e_IQADetectorType.UNREADABLE));
            fields.Add("IQA_TORN_EDGES_DETECTOR", (int)(e_IQADetectorType.TORN));
            fields.Add("IQA_FRAMING_ERROR_DETECTOR", (int)(e_IQADetectorType.FRAMINGERROR));
            fields.Add("IQA_EXCESSIVE_SPOT_DETECTOR", (int)(e_IQADetectorType.FRONT_SPOT_TOOBIG));
            fields.Add("IQA_FRONT_REAR_DETECTOR", (int)(e_IQADetectorType.POOR_FRONTREAR_MATCH));
            fields.Add("IQA_CARBON_STRIP_DETECTOR", (int)(e_IQADetectorType.CARBONSTRIP));
            fields.Add("IQA_MIN_COMPRESSED_SIZE_DETECTOR", (int)(e_IQADetectorType.FILESIZE_MIN));
            fields.Add("IQA_MAX_COMPRESSED_SIZE_DETECTOR", (int)(e_IQADetectorType.FILESIZE_MAX));
            fields.Add("IQA_BACKSIDE_TOO_DARK_DETECTOR", (int)(e_IQADetectorType.REAR_TOODARK));
            fields.Add("IQA_BACKSIDE_TOO_BRIGHT_DETECTOR", (int)(e_IQADetectorType.REAR_TOOBRIGHT));
            fields.Add("IQA_BACKSIDE_LONG_STREAKS_DETECTOR", (int)(e_IQADetectorType.REAR_STREAK));
            fields.Add("IQA_BACKSIDE_EXCESSIVE_SPOT_DETECTOR", (int)(e_IQADetectorType.REAR_SPOT_TOOBIG));
        }
        // functions
        public int orbocar_open(string server,
					   string port,
					   string user, 
					   string pass,
					   string version)
        {

            int rc = Orbocapi.OrbocarOpen(out m_cfd, server, port, user, pass, version);
            if (rc == 0 && m_plg_resolve.installed()) {
            	m_plg_resolve.invoke(m_cfd);
                }
            return rc;
        }
        /// <summary>
        /// Changes Session Global Parameters Run Mode between AUTO / ONLINE / OFFLINE
        /// </summary>
        /// <param name="mode">Run Mode</param>
        /// <returns></returns>
        public int SetRunMode(RunMode mode)
        {
            int rc = Orbocapi.OrbocarSetRunMode(m_cfd, Convert.ToInt32(mode));
            if (rc != 0)
            {
              throw new EltalinCarException(String.Format("Orbocar::OrbocarSetRunMode, return code = {0}", rc)) ;
            }
            return 0;
            
        }


        public int orbocar_adv_send_with_micr(IntPtr fd,
                                              string docName,
                                              Byte[] img, //// imgbuf
                                              int len,
                                              string micr,
                                              string scanName,
                                              string reference, 
                                              int sign,
                                              string sorter,
                                              string bank,
                                              AppType appType,
                                              int[] treshBuf,
                                              int treshBufSize,
                                              string batchId,
                                              string transId )
        {
         int rc = Orbocapi.orbocar_adv_send_with_micr(fd,docName,img,len,micr,scanName,reference,sign,sorter,bank,appType,treshBuf,treshBufSize,batchId,transId);
        if (rc != 0)
        {
            throw new EltalinCarException(String.Format("Orbocar::AdvSendWithMicr, return code = {0}", rc));
        }
        return 0;
	    }
        /// <summary>
        /// configures engine session global parameters.
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public int orbocar_set_session_global_params(IntPtr fd, string xml)
        {
            int rc = Orbocapi.orbocar_set_session_global_params(fd, xml);
            if (rc != 0)
                throw new EltalinCarException(String.Format("Orbocar::orbocar_set_session_global_params, return code = {0}", rc));
            return 0;
        }
        /// <summary>
        /// Populates the given license/build information structure.
		/// It is the EXPLICIT caller's responsibility to free related 
		/// memory after use through a call to FreeMem() for each element of that struct
        /// </summary>
        /// <param name="p_cfd"></param>
        /// <param name="p_eng_info"></param>
        /// <param name="p_license_info"></param>
        /// <returns></returns>
        public int orbocar_get_info2(IntPtr p_cfd, s_engine_info p_eng_info, s_license_info p_license_info)
        {
        int rc = Orbocapi.OrbocarGetInfo(p_cfd, p_eng_info, p_license_info);
        if (rc != 0)

            throw new EltalinCarException(String.Format("Orbocar::orbocar_get_info2, return code = {0}", rc));
         
        return 0;
        }


        // Decoding routines output
        // The names of the keyers that actually decoded fields can be
        // obtained by using orbocar_get_keyer_names in advanced result mode
        // One can specify which fields to investigate for active decoding
        // keyers by defining w_mask
        // The keyers are described on a per detected field basis, whether
        // the field was actually decoded or not by a given keyer ie. fields
        // of type 'NONE' will appear.
        // The keyers are output in num_keyers, names ins p_name_buf.
        private int orbocar_get_keyer_names(
			IntPtr p_cfd,
			s_advres p_adv,
			s_aiqa_field_res p_aiqaresdoc,
			string[] p_name_buf,
			int max_keyers,
			out int num_keyers)
        {
            int rc = Orbocapi.OrbocarGetKeyerNames(p_cfd, p_adv, p_aiqaresdoc, p_name_buf, max_keyers,out num_keyers);
            if (rc != 0)
                throw new EltalinCarException(String.Format("Orbocar::orbocar_get_keyer_names, return code = {0}", rc));

            return 0;
        }
	    
        public int orbocar_aiqa_send_with_micr(IntPtr fd,
                                                 string docName,
                                                 Byte[] p_img,
                                                 int imglen,
                                                 string micr,
                                                 string scanName,
                                                 string reference,
                                                 int sign,
                                                 string sorter,
                                                 string bank,
                                                 AppType appType,
                                                 int[] treshBuf,
                                                 int treshBufSize,
                                                 string batchId, 
                                                 string transId,
                                                 s_aiqadoc_cnfg aiqadoc)
	
	    {
            inner_s_aiqadoc_cnfg aiqadoc1 = new inner_s_aiqadoc_cnfg();
            Convert_s_aiqadoc_cnfg(aiqadoc,aiqadoc1);
            int rc = Orbocapi.orbocar_aiqa_send_with_micr(fd,docName,p_img,imglen,micr,scanName,reference,sign,sorter,bank,appType,treshBuf,treshBufSize,batchId,transId,aiqadoc1);
            if (rc != 0)
            {
                throw new EltalinCarException(String.Format("Orbocar::AiqaSendWithMicr, return code = {0}", rc));
            }
            return 0;
	    }

        /// <summary>
        /// Changes the corresponding table in the aiqadoc configuration structure according to the values specified
        /// </summary>
        /// <param name="pointer to AIQA document configuration structure"></param>
        /// <param name=" pointer to Number of metric thresholds and their values(optional)"></param>
        /// <param name="engine mode operation of the detector (REJECT / SUSPECT / ACCEPT)"></param>
        /// <param name="detection algorithm of the detector (autocalibration or basic mode)"></param>
        /// <param name="detection speed (fast / thorough)"></param>
        /// <param name="set of fields in the image to process"></param>
        /// <param name="set of fields in the image for which engine-oriented extraction should not be attempted"></param>
        /// <param name="Miscellaneous settings"></param>
        /// <returns></returns>
        public int SetAiqadocByParameters(
	         s_aiqadoc_cnfg aiqadoc,
             s_aiqa_filter thresholds,
             e_IQAMode IQAMode,
             e_IQADetectionMode DetectMode,
             e_IQAPerformanceMode PerformanceMode,
             e_IQAField IQUAFieldsMask,
             e_IQAField IQUARecoDisabledMask, 
             uint flags)
        {
            int rc = 0;
            try
            {
                 inner_s_aiqadoc_cnfg aiqadoc1 = new inner_s_aiqadoc_cnfg() ;
                Convert_s_aiqadoc_cnfg(aiqadoc, aiqadoc1);
                rc = Orbocapi.orbocar_set_aiqadoc_by_parameters(m_cfd,aiqadoc1,thresholds,IQAMode,DetectMode,PerformanceMode,IQUAFieldsMask,IQUARecoDisabledMask,flags);
                if (rc != 0)
                {
                    throw new EltalinCarException(String.Format("Orbocar::SetAiqadocByParameters, return code = {0}", rc));
                }

                Convert_s_aiqadoc_cnfg(aiqadoc1, aiqadoc);
            }
            catch (Exception ex)
            {
                string x = ex.Message;
                return rc != 0 ? rc : -1;
            }
             return 0;
        }
        /// <summary>
        /// Configures the internal configuration at the time of Analysis and Extraction
        /// </summary>
        /// <param name="pointer to the AIQA document configuration structure (on input)"></param>
        /// <param name="pointer to store the corresponding AIQA document configuration on output"></param>
        /// <param name="mode requested configuration mode (from the file and lock or only unlock"></param>
        /// <returns></returns>
        public int SetAiqadocConfiguration(s_aiqadoc_cnfg aiqadoc, int Mode)
        {
            int rc = 0;
            try
            {
                inner_s_aiqadoc_cnfg aiqadoc1 = new inner_s_aiqadoc_cnfg();
                Convert_s_aiqadoc_cnfg(aiqadoc, aiqadoc1);
                rc = Orbocapi.orbocar_set_aiqa_configuration(m_cfd, aiqadoc1, Mode);
                if (rc != 0)
                {
                    throw new EltalinCarException(String.Format("Orbocarr::Set Aiqadoc Failed. Return Code = {0}", rc));
                }
                Convert_s_aiqadoc_cnfg(aiqadoc1, aiqadoc);
            }
            catch (Exception ex)
            {
                string x = ex.Message;
                return rc != 0 ? rc : -1;
            }
            return 0;
        }
        /// <summary>
        /// Gets the AIQA configuration from file set earlier through orbocarSetAiqaConfiguration()
        /// </summary>
        /// <param name="pointer to the AIQA document configuration structure (on input)"></param>
        /// <param name="pointer to store the corresponding AIQA document configuration on output"></param>
        /// <returns></returns>
        public int GetAiqadocConfiguration(s_aiqadoc_cnfg aiqadoc)
        {
            int rc = 0;
            try
            {
                inner_s_aiqadoc_cnfg aiqadoc1 = new inner_s_aiqadoc_cnfg();
                Convert_s_aiqadoc_cnfg(aiqadoc, aiqadoc1);
                rc = Orbocapi.orbocar_get_aiqa_configuration(m_cfd, aiqadoc1);
                if (rc != 0)
                    throw new EltalinCarException(String.Format("Orbocar::Get Aiqadoc Configuration failed, return code = {0}", rc));
                Convert_s_aiqadoc_cnfg(aiqadoc1, aiqadoc);
            }
            catch (Exception ex)
            {
                string x = ex.Message;
                return rc != 0 ? rc : -1;
            }
            return 0;
        }
        /// <summary>
        /// Converts EltalinCar error codes to strings.
        /// This function translates Orbocar's error value into a string. It works
        /// analogously to the perror(3) system call"Memory Allocation Failure" if errno is EMALLOC,
        /// or "Unknown error" if the error code is unknown.
        /// </summary>
        /// <param name="rc"></param>
        /// <param name="errMsg"></param>
        /// <param name="ErrmsgSize"></param>
        public static int orbocar_perror(int rc, out string errMsg, int ErrmsgSize)
        {

            errMsg = "";
            StringBuilder local_errmsg = new StringBuilder(ErrmsgSize);
            local_errmsg.Length = ErrmsgSize;
            Orbocapi.OrbocarPerror(rc, local_errmsg, local_errmsg.Length);
            errMsg = local_errmsg.ToString();
            return 0;
        }

        public int orbocar_ppay_send(IntPtr p_cfd, s_ppay_params ppay_params)
        {
            int rc = Orbocapi.OrbocarPPaySend(p_cfd, ppay_params);
            if (rc != 0)
                throw new EltalinCarException(String.Format("Orbocar::PPaySend, return code = {0}", rc));

            return 0;
        }

	    /// <summary>
		/// Releases all internal resources and closes the connection
		/// associated to descriptor fd.
		/// After the return of this function, the descriptor fd will be no longer valid for
		///	performing any operations on this descriptor as well as on any document formerly
		///	(or actually) being sent from fd.
		/// </summary>
		/// <param name="fd"></param>
		/// <returns></returns>
        public int orbocar_close(IntPtr fd)
        {
            int rc = 0;
            rc = Orbocapi.OrbocarClose(fd);
            return rc;
        }

        /// <summary>
		/// Gets the forteller Dpm signal. It is the number of processed images in the global queue.
		/// Form this number, recognition application is able to read >LowWM and <HighWM values 
		/// to start and stop decoding.
		/// Recommended values are :
		///     - set HighWM to 5 or 10, then check if Dpm is higher than HighWM number.
		///		- when the number of queued processing docs is higher than HighWM, then decoding has to
		///		  be stopped.
		///	- when the number of queued processing docs is lower than LowWM (recommanded value is 2)
		///		then decoding has to be resumed.
		/// what kind of action to do to decrease this number :
		/// 1. decoding so it means explicitly slow down
		/// 2. decode result reading on the same open TC/IP connection
		/// </summary>
		/// <param name="fd"></param>Scanning application connection identifier to the IQA/AC server
		/// <param name="waterMark"></param>Field where the received DPM is stored.
		/// <returns></returns>
        public int orbocar_get_watermark(IntPtr fd, out int waterMark)
        {
            waterMark = 0;
            int rc = Orbocapi.OrbocaGetWatermark(fd, out waterMark);
            if (rc != 0)
                throw new EltalinCarException(String.Format("Orbocar::GetWatermark, return code = {0}", rc));
            return 0;
        }
        /// <summary>
        /// Gets the watermark or the watermark thresholds
        /// </summary>
        /// <param name="fd"></param>
        /// <param name="dpm"></param>
        /// <param name="highWM"></param>
        /// <param name="lowWM"></param>
        /// <returns></returns>
        public int orbocar_get_dpm(IntPtr fd,out int dpm,ref int highWM, ref int lowWM)
        {
         dpm = 0;
         int rc = Orbocapi.OrbocarGetDpm(fd, out dpm, ref highWM, ref lowWM);
         if (rc != 0)
             throw new EltalinCarException(String.Format("Orbocar::GetDpm, return code = {0}", rc));
            return 0;
        }

        // [comment]
        // Orbocar_ICR_Send is used to pass an image to be converted into text.
        // [/comment]
        public int Orbocar_ICR_Send(
		    string imgName,
		    Byte[] imgBuf,
		    int imgLen,
		    int mode,
		    ushort num_win,
		    s_recowin[] wins,
		    ushort recodoc_flags)
	    {
		    s_recodoc recodoc = null;
		    int rc = 0;
		    try
		    {
			    recodoc = GetRecodoc_with_Wins(
							   imgName,
							   imgBuf,
							   imgLen,
							   num_win,
							   wins,
							   recodoc_flags);

			    rc = Orbocapi.orbocar_icr_send(m_cfd, recodoc);
			    if (rc != 0)
			    {
				    throw new EltalinCarException(String.Format("Orbocar::IcrSend, return code = {0}", rc));
			    }
		    }
		    catch (Exception generalEx)
		    {
			    throw new EltalinCarException(String.Format("Orbocar::IcrSend, return code = {0}", rc));
		    }
		    finally
		    {
			    FreeRecodoc(recodoc);
		    }

		    return 0;
	    }

        public int IcrSend(string imgName, Byte[] imgBuf, int imgLen, int mode)
	{
	    s_recodoc recodoc = null;
	    try
	    {
		    recodoc = GetRecodoc(imgName, imgBuf, imgLen);
		    int rc = Orbocapi.orbocar_icr_send(m_cfd, recodoc);
		    if (rc != 0)
		    {
			    throw new EltalinCarException(String.Format("Orbocar::IcrSend, return code = {0}", rc));
		    }
	    }
	    catch (Exception generalEx)
	    {
		    throw;
	    }
	    finally
	    {
		    FreeRecodoc(recodoc);
	    }

	    return 0;
	}

	public int orbocar_configure(
	    IntPtr fd,
	    s_recodoc recodoc)
	{
	    int rc = 0;
	    rc = Orbocapi.orbocar_configure(fd, recodoc);
	    return rc;
	}

	// [comment]
	// set the recodoc properties. All "meters" value wil translate into pixels
	// value in conformance to the image resolution.
	// [/comment]
	protected int SetRecodoc(s_recodoc recodoc, int mode)
	{

	    int rc = Orbocapi.OrbocarSetRecodoc(m_cfd, recodoc, mode);
	    if (rc != 0)
	    {
		    throw new EltalinCarException(String.Format("Orbocar::SetRecodoc, return code = {0}", rc));
	    }

	    return 0;
	}

        protected static s_recodoc GetRecodoc(string imgName, Byte[] imgBuf, int imgLen)
	{
	    s_recodoc recodoc = new s_recodoc();
	    recodoc.imglen = (uint)imgLen;
	    recodoc.docname = imgName;
	    recodoc.dpi = 200;
	    recodoc.nrows = 0;
	    recodoc.ncols = 0;
	    recodoc.doctype = 3;
	    recodoc.docalign = 9;
	    recodoc.imgorient = 1;
	    recodoc.imgformat = 2;
	    recodoc.flags = 0;
	    recodoc.num_wins = 1;
	    s_recowin win = GetRecoWin(); // get the pre-configed recowin
	    recodoc.win = Marshal.AllocHGlobal(Marshal.SizeOf(win));
	    Marshal.StructureToPtr(win, recodoc.win, false);
	    recodoc.img = Encoding.Default.GetString(imgBuf);
	    recodoc.fmask = "";

	    return recodoc;
	}

	// [comment]
	// get recodoc with recowins. This is the recommended way for Orbocar usage,
	// only. Because Orbocar doen't like RAW+ENHANCE (both method will generate
	// custom configurations
	// or several windows) will result as XML_UNKOWN_VALUE. In this case we should
	// use WIN, only.
	// [/comment]
	protected static s_recodoc GetRecodoc_with_Wins(
					     string imgName, 
					     Byte[] imgBuf, 
					     int imgLen,
					     ushort num_wins,
					     s_recowin[] wins,
					     ushort recodoc_flags)
	{
	    s_recodoc recodoc = new s_recodoc();
	    recodoc.imglen = (uint)imgLen;
	    recodoc.docname = imgName;
	    recodoc.dpi = 200;
	    recodoc.nrows = 0;
	    recodoc.ncols = 0;
	    recodoc.doctype = 3;
	    recodoc.docalign = 9;
	    recodoc.imgorient = 1;
	    recodoc.imgformat = 2;
	    recodoc.flags = recodoc_flags;
	    recodoc.num_wins = num_wins;
	    s_recowin conf_win = new s_recowin();
	    s_recowin[] recowins = new s_recowin[num_wins];
	    for (int i = 0; i < num_wins; i++)
	    {
		    recowins[i] = wins[i];
	    }
	    recodoc.win = Marshal.AllocHGlobal(num_wins * Marshal.SizeOf(conf_win));
	    for (int i = 0; i < num_wins; i++)
	    {
		    Marshal.StructureToPtr(recowins[i], new IntPtr(recodoc.win.ToInt64() + i * Marshal.SizeOf(conf_win)), false);
	    }
	    recodoc.img = Encoding.Default.GetString(imgBuf);
	    recodoc.fmask = "";
	    return recodoc;
	}

	protected static s_recowin GetRecoWin()
	{
	    s_recowin win = new s_recowin();
	    win.origin = 3; // FRONT : octal value
	    win.start_pixel = 0;
	    win.num_pixels = 0;
	    win.start_scan = 0;
	    win.num_scans = 1;
	    win.orient = 1;
	    win.reference = "";
	    win.wintype = 13;   // "RAW+ENH+BIN"
	    win.winflags = 0;

	    return win;
	}

	protected static void FreeRecodoc(s_recodoc recodoc)
	{
	    if (recodoc != null)
	    {
		    int win_size = Marshal.SizeOf(typeof(s_recowin));
		    for (int i = 0; i < recodoc.num_wins; i++)
		    {
			    Marshal.DestroyStructure(new IntPtr(recodoc.win.ToInt64() + i * win_size), typeof(s_recowin));
		    }
		    Marshal.FreeHGlobal(recodoc.win);
	    }
	}

        // initialize s_ppay_params with the image to be sent and to validate
	public static s_ppay_params SetPPayParams(string imgName, Byte[] imgBuf, int imgLen, 
						   string issuedName, string scanner)
	{
	    s_ppay_params p_ppay_params = new s_ppay_params();
	    p_ppay_params.batch_id = "";
	    p_ppay_params.docname = imgName;
	    p_ppay_params.doctype=0;
	    p_ppay_params.flags = 0;
	    p_ppay_params.img = Encoding.Default.GetString(imgBuf);
	    p_ppay_params.imglen = (uint)imgLen;
	    p_ppay_params.issued_name = issuedName;
	    p_ppay_params.scan_name = scanner;
	    p_ppay_params.thresh = 100;
	    return p_ppay_params;
	}

        /// <summary>
        /// This API acts as a replacement for the _open function when using offline Apex. 
        /// The standard _open function exists to make sure you have an open connection between scanning device and the eltalinCar/AIQA server. Offline Apex does not interact with EltalinCar/AIQA, so therefore it doesn't require any _open function to work. 
        /// However, the olfine apex function will work even if you have an open connection with the EltalinCar/AIQA server (vice versa as well, the eltalinCar standard connection will work without issues when you have opened offline Apex. 
        /// It is not recommended to use offline Apex and the standard eltalinCar connection at the same time.
        /// </summary>
        /// <param name="server"></param>
        /// <param name="user"></param>
        /// <param name="pass"></param>
        /// <param name="nStatusFlags"></param>
                public int OfflineApexOpen(string server, string user,string pass, ref int nStatusFlags)
        {
        	nStatusFlags = 0;
            int rc = Orbocapi.OrbocarOfflineApexOpen(out m_cfd, server, user,pass,ref nStatusFlags );
            if (rc != 0)
            {
                throw new EltalinCarException(String.Format("OrbocarOfflineApexOpen failed. return code = {0}", rc));
            }
    
            return 0;
        }
        
        private  static int OfflineApexMicrMatchOpen(string server, string user,string pass, ref int nStatusFlags)
           {
           	nStatusFlags = 0;
            return 0;
        }

        /// <summary>
        /// Offline Apex close function. This close function only affects the local side of the connection, 
        /// and does not close any other open connections when this is the only one open. 
        /// Therefore, if you have open offline Apex, and then close the connection with this function, 
        /// you could still send images and and retrieve their results from the server further using this connection.
        /// </summary>
        /// <param name="fd"></param>
        /// <returns></returns>
        public int orbocar_offline_apex_close(IntPtr fd)
        {
            int rc = Orbocapi.OrbocarOfflineApexClose(fd);
            return rc;
        }

        private static int OfflineApexMicrMatchClose()
        {
        	return 0;
        }
	    /// <summary>
	    /// retrieves processed results of ALL detected fields.
	    /// </summary>
	    /// <param name="fd"></param>
	    /// <param name="buf"></param>Buffer in which all results are put.
	    /// <param name="name_buf"></param>
	    /// <param name="bufsize"></param>Maximum number of results to write to buf
	    /// <param name="num_fields"></param>number of results (= number of fields detected.)
	    /// <param name="pack"></param>
	    /// <param name="mode"></param>
	    /// <returns></returns>
        public int orbocar_adv_multi_recv(IntPtr fd, out s_advres[] buf, 
                                    out string[] name_buf, 
                                    int bufsize, out int num_fields, 
                                    int pack, int mode)
        {
            
            string doc2;
            string engineResult = GetXMLResults(fd,mode,out doc2,MultiResultFunctions.AdvMultiRecv);
            num_fields = 0;
            int rc = 0;
            buf = null;
            name_buf = null;
            if (engineResult.Length != 0)
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(engineResult);

                // save the result xml when enabled
                if (m_save_xml)
                {
                    SaveResultXml(doc, doc2);
                }
                rc = GetRc(doc);
                if (rc == 0)
                {
                    // configuration
                    if (doc.GetElementsByTagName("Configuration")[0].Attributes["IQA_fields_number"] != null)
                    {
                        num_fields = Int32.Parse(doc.GetElementsByTagName("Configuration")[0].Attributes["IQA_fields_number"].Value);
                    }
                    else if (doc.GetElementsByTagName("Configuration")[0].Attributes["reco_fields_number"] != null)
                    {
                        num_fields = Int32.Parse(doc.GetElementsByTagName("Configuration")[0].Attributes["reco_fields_number"].Value);
                    }
                    else
                    {
                        num_fields = 0;
                    }
                    PopulateAdv(out num_fields, doc, out buf, out name_buf);
                }
                return rc;
            }
            return 251; // service unavailable
        }
	    /// <summary>
	    /// This function search for and matches amount is regular expression
	    /// matching an amount. The search is done on a reference buffer. The result
	    /// is stored in a matching buffer which is given as a parameter. The closest match
	    /// is taken from an IQAR result's value.
	    /// </summary>
	    /// <param name="s_regexp"></param>:QAR field's regular expression. This trings is compiled and should be invalidated by using 					
	    /// free_regexp function
	    /// <param name="ref_Buffer"></param>: the string in which to search, e.g IQAR.value, or IQAR.member.value
	    /// <param name="match_buf"></param>: The best match string.
	    /// <param name="match_bufize"></param>: The buffer size for best matches.
	    /// <param name="units"></param>:number of non decimal digits (at least).
	    /// <param name="num_matches"></param>The found number of exact matches.
	    /// <returns></returns>
        public int orbocar_verify_amount(string s_regexp, string ref_Buffer,
                                        out string match_buf,
                                        int match_bufize,
                                        int units, 
                                        out int num_matches)
        {
            int rc = 0;
            match_buf = "";
            StringBuilder local_match_buf = new StringBuilder();
            int MIN_AMOUNT_BUF_SIZE = 1024;
            // Make sure the buffers are big enough to get something back
            if (match_bufize < MIN_AMOUNT_BUF_SIZE)
            {
                match_bufize = MIN_AMOUNT_BUF_SIZE;
            }
            local_match_buf.EnsureCapacity(match_bufize);
            num_matches = 0;
            rc = Orbocapi.orbocar_verify_amount(s_regexp,
                                                ref_Buffer,
                                                local_match_buf,
                                                match_bufize,
                                                units,
                                                out num_matches );
            if (rc != 0)
            {
                throw new EltalinCarException(String.Format("Orbocar::orbocar_verify_amount, return code = {0}", rc));
            }
            match_buf = local_match_buf.ToString();
            return rc;
            
        }
	    /// <summary>
	    ///	updates a reference database (.DB) file on the scanning station from a given file.
		/// </summary>
	    /// <param name="s_filename"></param>
	    /// <returns></returns>
        public int orbocar_updateref_DB(string s_filename)
        {
            int rc = 0;
            if(s_filename != null)
            {
                rc = Orbocapi.orbocar_updateref_DB(s_filename);
            }
            if (rc != 0)
            {
                throw new EltalinCarException(String.Format("Orbocar::Orbocar_updateRef_DB, return code = {0}", rc));
            }
            return rc;
        }
    	/// <summary>
	    /// gives MICR by field from advanced result structure. This function calls an external libraty (liborbocarmicr.so, orbocarmicr.dll).
	    /// </summary>
	    /// <param name="advres"></param>
	    /// <param name="num_advres"></param>
	    /// <param name="micrcode"></param>
	    /// <param name="magnetic"></param>
	    /// <param name="micrmode"></param>
	    /// <param name="micrmap"></param>
	    /// <returns></returns>
        public int orbocar_adv_micr(s_advres[] advres, int num_advres, ref int micrcode, string magnetic, int micrmode, ref s_micrmap micrmap)
        {
            int rc = 0;
            char[] charmap = new char[2000];  // buffer of advres structures
            char[] arrmicrMap = new char[10000]; // buffer of micrmap return values
            for (int loop = 0; loop < num_advres; loop++)
            {
                if (advres[loop].wintype == 4) // MICR window
                {
                    string temp = advres[loop].bpp.ToString();
                    temp = temp.PadLeft(4, ' ');
                    charmap = temp.ToCharArray(0, 4);
                    charmap.CopyTo(arrmicrMap, 0);

                    temp = advres[loop].docname;
                    temp = temp.PadLeft(32, ' ');
                    charmap = temp.ToCharArray(0, 32);
                    charmap.CopyTo(arrmicrMap, 4);

                    temp = advres[loop].doctype.ToString();
                    temp = temp.PadLeft(2, ' ');
                    charmap = temp.ToCharArray(0, 2);
                    charmap.CopyTo(arrmicrMap, 36);

                    temp = advres[loop].dpi.ToString();
                    temp = temp.PadLeft(4, ' ');
                    charmap = temp.ToCharArray(0, 4);
                    charmap.CopyTo(arrmicrMap, 38);

                    temp = advres[loop].engnmask.ToString();
                    temp = temp.PadLeft(8, ' ');
                    charmap = temp.ToCharArray(0, 8);
                    charmap.CopyTo(arrmicrMap, 42);

                    temp = advres[loop].flags.ToString();
                    temp = temp.PadLeft(16, ' ');
                    charmap = temp.ToCharArray(0, 16);
                    charmap.CopyTo(arrmicrMap, 50);

                    temp = advres[loop].grade.ToString();
                    temp = temp.PadLeft(8, ' ');
                    charmap = temp.ToCharArray(0, 8);
                    charmap.CopyTo(arrmicrMap, 66);

                    temp = advres[loop].imgalign.ToString();
                    temp = temp.PadLeft(4, ' ');
                    charmap = temp.ToCharArray(0, 4);
                    charmap.CopyTo(arrmicrMap, 74);

                    temp = advres[loop].imgformat.ToString();
                    temp = temp.PadLeft(4, ' ');
                    charmap = temp.ToCharArray(0, 4);
                    charmap.CopyTo(arrmicrMap, 78);

                    temp = advres[loop].imgorient.ToString();
                    temp = temp.PadLeft(4, ' ');
                    charmap = temp.ToCharArray(0, 4);
                    charmap.CopyTo(arrmicrMap, 82);

                    temp = advres[loop].imgquality.ToString();
                    temp = temp.PadLeft(4, ' ');
                    charmap = temp.ToCharArray(0, 4);
                    charmap.CopyTo(arrmicrMap, 86);

                    temp = advres[loop].lockscore.ToString();
                    temp = temp.PadLeft(4, ' ');
                    charmap = temp.ToCharArray(0, 4);
                    charmap.CopyTo(arrmicrMap, 90);

                    temp = advres[loop].ptime.ToString();
                    temp = temp.PadLeft(32, ' ');
                    charmap = temp.ToCharArray(0, 32);
                    charmap.CopyTo(arrmicrMap, 94);

                    temp = advres[loop].rexp;
                    temp = temp.PadLeft(1024, ' ');
                    charmap = temp.ToCharArray(0, 1024);
                    charmap.CopyTo(arrmicrMap, 126);

                    temp = advres[loop].score.ToString();
                    temp = temp.PadLeft(3, ' ');
                    charmap = temp.ToCharArray(0, 3);
                    charmap.CopyTo(arrmicrMap, 1150);

                    temp = advres[loop].winorient.ToString();
                    temp = temp.PadLeft(4, ' ');
                    charmap = temp.ToCharArray(0, 4);
                    charmap.CopyTo(arrmicrMap, 1153);

                    temp = advres[loop].wintype.ToString();
                    temp = temp.PadLeft(4, ' ');
                    charmap = temp.ToCharArray(0, 4);
                    charmap.CopyTo(arrmicrMap, 1157);

                    temp = advres[loop].m_ref;
                    temp = temp.PadLeft(64, ' ');
                    charmap = temp.ToCharArray(0, 64);
                    charmap.CopyTo(arrmicrMap, 1161);

                    temp = advres[loop].cmap.ToString();
                    int temploop;
                    for (temploop = 0; temploop < 1024; temploop++)
                    {

                        temp = advres[loop].cmap[temploop].ToString();
                        temp = temp.PadLeft(4, ' ');
                        charmap = temp.ToCharArray(0, 4);
                        charmap.CopyTo(arrmicrMap, 1225 + (temploop * 4));

                    }

                    int temploop2;
                    for (temploop2 = 0; temploop2 < 64; temploop2++)
                    {

                        temp = advres[loop].cbuf[temploop2].win.bottom.ToString();
                        temp = temp.PadLeft(8, ' ');
                        charmap = temp.ToCharArray(0, 8);
                        charmap.CopyTo(arrmicrMap, 5325 + (temploop2 * 40));

                        temp = advres[loop].cbuf[temploop2].win.left.ToString();
                        temp = temp.PadLeft(8, ' ');
                        charmap = temp.ToCharArray(0, 8);
                        charmap.CopyTo(arrmicrMap, 5333 + (temploop2 * 40));

                        temp = advres[loop].cbuf[temploop2].win.right.ToString();
                        temp = temp.PadLeft(8, ' ');
                        charmap = temp.ToCharArray(0, 8);
                        charmap.CopyTo(arrmicrMap, 5341 + (temploop2 * 40));

                        temp = advres[loop].cbuf[temploop2].win.top.ToString();
                        temp = temp.PadLeft(8, ' ');
                        charmap = temp.ToCharArray(0, 8);
                        charmap.CopyTo(arrmicrMap, 5349 + (temploop2 * 40));

                        temp = advres[loop].cbuf[temploop2].score.ToString();
                        temp = temp.PadLeft(3, ' ');
                        charmap = temp.ToCharArray(0, 3);
                        charmap.CopyTo(arrmicrMap, 5357 + (temploop2 * 40));

                        temp = advres[loop].cbuf[temploop2].flags.ToString();
                        temp = temp.PadLeft(4, ' ');
                        charmap = temp.ToCharArray(0, 4);
                        charmap.CopyTo(arrmicrMap, 5360 + (temploop2 * 40));

                        arrmicrMap[5364 + (temploop2 * 40)] = advres[loop].cbuf[temploop2].value;
                    }
                }

            }
            char[] magneticbuf = new char[1024];
            magnetic.CopyTo(0, magneticbuf, 0, magnetic.Length);


            char[] charbuf2 = new char[10000];

            charbuf2 = arrmicrMap;
            rc = ORBOSUBINFRA.orbocaradvmicr(arrmicrMap
                , num_advres
                , micrcode
                , magneticbuf
                , micrmode
                , charbuf2);
            if ((rc == 0) || (rc == 107) || (rc == 106))
            {
                micrmap = new s_micrmap();

                string str1 = "";

                str1 = new string(charbuf2, 0, 8);
                micrcode = int.Parse(str1);

                str1 = new string(charbuf2, 8, 32);
                micrmap.docname = str1; //[32] OUT - first 32-char of document name

                str1 = new string(charbuf2, 40, 128);
                micrmap.micr_line = str1; // [128] OUT - read-time micr_line

                str1 = new string(charbuf2, 168, 128);
                micrmap.parsed_line = str1; // [128] OUT - parsed micr_line at the end of process

                str1 = new string(charbuf2, 296, 1);
                micrmap.epc = char.Parse(str1); // OUT - Event Paper Code

                str1 = new string(charbuf2, 297, 3);
                micrmap.micrlinescore = float.Parse(str1); // OUT - weighted average of all detected micr score

                str1 = new string(charbuf2, 300, 32);
                micrmap.flags = ulong.Parse(str1); // OUT - start of bit field for specific results

                str1 = new string(charbuf2, 332, 1);
                micrmap.aux.begin = char.Parse(str1); // OUT - position of the first char 0:unknown or -1 - field not found
                str1 = new string(charbuf2, 333, 1);
                micrmap.aux.length = char.Parse(str1); // OUT - length of the string 0:uknown or -1 - field not found
                str1 = new string(charbuf2, 334, 1);
                micrmap.aux.grade = char.Parse(str1); // OUT - grade
                str1 = new string(charbuf2, 335, 1);
                micrmap.aux.prefix_symbol = char.Parse(str1); // OUT - prefix symbol, '\0' if field not found
                str1 = new string(charbuf2, 336, 1);
                micrmap.aux.suffix_symbol = char.Parse(str1); // OUT - suffix symbol, '\0' if field not found
                str1 = new string(charbuf2, 337, 3);
                micrmap.aux.score = float.Parse(str1); // OUT - matching score

                str1 = new string(charbuf2, 340, 1);
                micrmap.routing.begin = char.Parse(str1); // OUT - position of the first char 0:unknown or -1 - field not found
                str1 = new string(charbuf2, 341, 1);
                micrmap.routing.length = char.Parse(str1); // OUT - length of the string 0:uknown or -1 - field not found
                str1 = new string(charbuf2, 342, 1);
                micrmap.routing.grade = char.Parse(str1); // OUT - grade
                str1 = new string(charbuf2, 343, 1);
                micrmap.routing.prefix_symbol = char.Parse(str1); // OUT - prefix symbol, '\0' if field not found
                str1 = new string(charbuf2, 344, 1);
                micrmap.routing.suffix_symbol = char.Parse(str1); // OUT -  suffix symbol, '\0' if field not found
                str1 = new string(charbuf2, 345, 3);
                micrmap.routing.score = float.Parse(str1); // OUT - matching score

                str1 = new string(charbuf2, 348, 1);
                micrmap.onus_account.begin = char.Parse(str1); // OUT - position of the first char 0:unknown or -1 - field not found
                str1 = new string(charbuf2, 349, 1);
                micrmap.onus_account.length = char.Parse(str1); // OUT - length of the string 0:uknown or -1 - field not found
                str1 = new string(charbuf2, 350, 1);
                micrmap.onus_account.grade = char.Parse(str1); // OUT - grade
                str1 = new string(charbuf2, 351, 1);
                micrmap.onus_account.prefix_symbol = char.Parse(str1); // OUT - prefix symbol, '\0' if field not found
                str1 = new string(charbuf2, 352, 1);
                micrmap.onus_account.suffix_symbol = char.Parse(str1); // OUT - suffix symbol, '\0' if field not found
                str1 = new string(charbuf2, 353, 3);
                micrmap.onus_account.score = float.Parse(str1); // OUT - matching score

                str1 = new string(charbuf2, 356, 1);
                micrmap.onus_check.begin = char.Parse(str1); // OUT - position of the first char 0:unknown or -1 - field not found
                str1 = new string(charbuf2, 357, 1);
                micrmap.onus_check.length = char.Parse(str1); // OUT - length of the string 0:uknown or -1 - field not found
                str1 = new string(charbuf2, 358, 1);
                micrmap.onus_check.grade = char.Parse(str1); // OUT - grade
                str1 = new string(charbuf2, 359, 1);
                micrmap.onus_check.prefix_symbol = char.Parse(str1); // OUT - prefix symbol, '\0' if field not found
                str1 = new string(charbuf2, 360, 1);
                micrmap.onus_check.suffix_symbol = char.Parse(str1); // OUT - suffix symbol, '\0' if field not found
                str1 = new string(charbuf2, 361, 3);
                micrmap.onus_check.score = float.Parse(str1); // OUT - matching score

                str1 = new string(charbuf2, 364, 1);
                micrmap.onus_trans.begin = char.Parse(str1); // OUT - position of the first char 0:unknown or -1 - field not found
                str1 = new string(charbuf2, 365, 1);
                micrmap.onus_trans.length = char.Parse(str1); // OUT - length of the string 0:uknown or -1 - field not found
                str1 = new string(charbuf2, 366, 1);
                micrmap.onus_trans.grade = char.Parse(str1); // OUT - grade
                str1 = new string(charbuf2, 367, 1);
                micrmap.onus_trans.prefix_symbol = char.Parse(str1); // OUT - prefix symbol, '\0' if field not found
                str1 = new string(charbuf2, 368, 1);
                micrmap.onus_trans.suffix_symbol = char.Parse(str1); // OUT - suffix symbol, '\0' if field not found
                str1 = new string(charbuf2, 369, 3);
                micrmap.onus_trans.score = float.Parse(str1); // OUT - matching score

                str1 = new string(charbuf2, 372, 1);
                micrmap.amount.begin = char.Parse(str1); // OUT - position of the first char 0:unknown or -1 - field not found
                str1 = new string(charbuf2, 373, 1);
                micrmap.amount.length = char.Parse(str1); // OUT - length of the string 0:uknown or -1 - field not found
                str1 = new string(charbuf2, 374, 1);
                micrmap.amount.grade = char.Parse(str1); // OUT - grade
                str1 = new string(charbuf2, 375, 1);
                micrmap.amount.prefix_symbol = char.Parse(str1); // OUT - prefix symbol, '\0' if field not found
                str1 = new string(charbuf2, 376, 1);
                micrmap.amount.suffix_symbol = char.Parse(str1); // OUT - suffix symbol, '\0' if field not found
                str1 = new string(charbuf2, 377, 3);
                micrmap.amount.score = float.Parse(str1); // OUT - matching score

            }
            else
            {
                micrmap = new s_micrmap();
                return rc;
            }
            // return success
            return rc;
        }
	    /// <summary>
	    /// This function takes in the results provided by ADVRES which is then formatted, 
		/// transformed upon export routine and left at the disposal of the developer. MICR, ePC, OCR fields and Check imprint are dealt with.
	    /// </summary>
	    /// <param name="advres"></param>
	    /// <param name="precord"></param>
	    /// <returns></returns>
        public int orbocar_adv_to_payer(s_advres advres, s_p_payer precord)
        {
            int rc = 0;
            if (precord == null)
                precord = new s_p_payer();
            try
            {
                rc = Orbocapi.orbocar_adv_to_Payer(advres, precord);
            }
            catch (Exception ex)
            {
                throw new EltalinCarException(String.Format("Orbocar::orbocar_adv_to_payer, return code = {0}" + ex, rc));
            }
           
            if (rc != 0)
            {
                throw new EltalinCarException(String.Format("Orbocar::orbocar_adv_to_payer, return code = {0}", rc));
            }
            return rc;
        }

    	/// <summary>
	    /// retrieves PNV results when EltalinCarPPaySend was used for payee images.
	    /// </summary>
	    /// <param name="fd"></param>
	    /// <param name="ppay_result"></param>
	    /// <param name="mode"></param>
	    /// <returns></returns>
        public int orbocar_ppay_recv(IntPtr fd,out s_ppay_result ppay_result, int mode)
        {
             string doc2;
            string engineResult = GetXMLResults(fd,mode,out doc2,MultiResultFunctions.PPayRecv);
            int rc = 0;
            ppay_result = new s_ppay_result();
            if (engineResult.Length != 0)
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(engineResult);

                // save the result xml when enabled
                if (m_save_xml)
                {
                    SaveResultXml(doc, doc2);
                }
                rc = GetRc(doc);
                
                if (rc == 0)
                {
                    ParsePNVResults(ppay_result, doc);
                }
                return rc;
            }
            return 251; // service unavailable
        }

        private static void ParsePNVResults(s_ppay_result ppay_result, System.Xml.XmlDocument doc)
        {
            if (doc.GetElementsByTagName("PNV_DATA")[0] != null)
            {
                ppay_result.docname = doc.GetElementsByTagName("Image")[0].Attributes["name"].Value;
                ppay_result.doctype = UInt16.Parse(doc.GetElementsByTagName("Image")[0].Attributes["doctype"].Value);
                ppay_result.imgformat = UInt16.Parse(doc.GetElementsByTagName("Image")[0].Attributes["format"].Value);
                ppay_result.dpi = UInt16.Parse(doc.GetElementsByTagName("Image")[0].Attributes["dpi"].Value);

                ppay_result.payee = doc.GetElementsByTagName("PNV_DATA")[0].Attributes["Payee_res"].Value;
                ppay_result.accept = Int32.Parse(doc.GetElementsByTagName("PNV_DATA")[0].Attributes["accept"].Value);
                ppay_result.m_ref = doc.GetElementsByTagName("PNV_DATA")[0].Attributes["Reference"].Value;
                ppay_result.match_threshold = Int32.Parse(doc.GetElementsByTagName("PNV_DATA")[0].Attributes["match_threshold"].Value);
                ppay_result.fraud_threshold = Int32.Parse(doc.GetElementsByTagName("PNV_DATA")[0].Attributes["fraud_threshold"].Value);
                ppay_result.match_confidence = Int32.Parse(doc.GetElementsByTagName("PNV_DATA")[0].Attributes["match_confidence"].Value);
                ppay_result.fraud_confidence = Int32.Parse(doc.GetElementsByTagName("PNV_DATA")[0].Attributes["fraud_confidence"].Value);
                ppay_result.lockscore = UInt16.Parse(doc.GetElementsByTagName("PNV_DATA")[0].Attributes["lockscore"].Value);
                ppay_result.engnmask = UInt64.Parse(doc.GetElementsByTagName("PNV_DATA")[0].Attributes["engnmask"].Value);
                ppay_result.flags = UInt64.Parse(doc.GetElementsByTagName("PNV_DATA")[0].Attributes["flags"].Value);
                ppay_result.payee_score = float.Parse(doc.GetElementsByTagName("PNV_DATA")[0].Attributes["payee_score"].Value);
                ppay_result.grade = UInt32.Parse(doc.GetElementsByTagName("PNV_DATA")[0].Attributes["grade"].Value);
                GetCords(ppay_result.win, doc.GetElementsByTagName("PNV_DATA")[0].Attributes["sCoordinates"].Value);
            }
        }
	    /// <summary>
	    /// retrieves processed AIQA+Advanced results of ALL detected fields.
	    /// </summary>
	    /// <param name="fd"></param>
	    /// <param name="buf"></param>
	    /// <param name="name_buf"></param>
	    /// <param name="bufsize"></param>
	    /// <param name="num_fields"></param>
	    /// <param name="pack"></param>
	    /// <param name="aiqares_doc"></param>
	    /// <param name="mode"></param>
	    /// <returns></returns>
        public int orbocar_aiqa_adv_multi_recv(IntPtr fd, out s_advres[] buf,  out string[] name_buf, 
            int bufsize, out int num_fields, int pack, 
            s_aiqares_doc aiqares_doc, int mode)
        {
            num_fields = 0;
  		    buf = null;
		    name_buf = null;
            string doc2;
            string engineResult = GetXMLResults(fd,mode,out doc2,MultiResultFunctions.AiqaAdv);
            if (engineResult.Length != 0)
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(engineResult);

                // save the result xml when enabled
                if (m_save_xml)
                {
                    SaveResultXml(doc, doc2);
                }
                int rc = GetRc(doc);
                if (rc == 0)
                {
                    ParseIQUAResults(aiqares_doc, doc);
                    PopulateAdv(out num_fields, doc, out buf, out name_buf);
                }
                return rc;
            }
            return 251; // service unavailable
        }

        public int orbocar_aiqa_adv_xml_multi_recv(IntPtr fd, out s_advres[] buf, 
            out string[] name_buf,
            Int32 bufsize, out int num_fields, Int32 pack, 
            s_aiqares_doc aiqares_doc, 
            Int32 mode, 
            out string XMLDoc)
        {
            num_fields = 0;
  		    buf = null;
	        name_buf = null;

            string doc2;
            string engineResult = GetXMLResults(fd, mode, out doc2, MultiResultFunctions.AiqaAdv);
            XMLDoc = "";
            if (engineResult.Length != 0)
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(engineResult);

                // save the result xml when enabled
                if (m_save_xml)
                {
                    SaveResultXml(doc, doc2);
                }

                int rc = GetRc(doc);
                if (rc == 0)
                {
                    XMLDoc = doc.OuterXml;
                    ParseIQUAResults(aiqares_doc, doc);
                    PopulateAdv(out num_fields, doc, out buf, out name_buf);
                }
                return rc;
            }
            return 251; // service unavailable
        }
	    /// <summary>
	    /// retrieves processed AIQA results of ALL detected fields.
	    /// </summary>
	    /// <param name="fd"></param>
	    /// <param name="aiqares_doc"></param>
	    /// <param name="mode"></param>
	    /// <returns></returns>
        public int orbocar_aiqa_multi_recv(IntPtr fd,
                                s_aiqares_doc aiqares_doc, int mode)
        {
            string doc2;
            string engineResult = GetXMLResults(fd,mode,out doc2,MultiResultFunctions.AiqaRecv);
            if (engineResult.Length != 0)
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(engineResult);

                // save the result xml when enabled
                if (m_save_xml)
                {
                    SaveResultXml(doc, doc2);
                }
                int rc = GetRc(doc);
                if (rc == 0)
                {
                    ParseIQUAResults(aiqares_doc, doc);
                }
                return rc;
            }
            return 251; // service unavailable
        }
	    /// <summary>
	    /// gets an Apex configuration from the server
	    /// Obsolete / not used ?
	    /// </summary>
	    /// <param name="p_cfd"></param>
	    /// <param name="ApexCfg"></param>
	    /// <returns></returns>
        public int orbocar_get_apex_configuration(
             IntPtr p_cfd,
		     s_ApexCfg ApexCfg)
        {
            int rc = 0;
            try
            {
                rc = Orbocapi.orbocar_get_apex_configuration(p_cfd, ApexCfg);

            }
            catch (Exception ex)
            {
                throw new EltalinCarException(String.Format("Orbocar::orbocar_get_apex_configuration, return code = {0}" + ex, rc));
            }
            return rc;
        }
	    /// <summary>
	    /// sets an Apex configuration to the server
	    /// Obsolete / not used ?
	    /// </summary>
	    /// <param name="p_cfd"></param>
	    /// <param name="ApexCfg"></param>
	    /// <returns></returns>
        public int orbocar_set_apex_configuration(IntPtr p_cfd,s_ApexCfg ApexCfg)
        {
            int rc = 0;
            try
            {
                rc = Orbocapi.orbocar_set_apex_configuration(p_cfd, ApexCfg);

            }
            catch (Exception ex)
            {
                throw new EltalinCarException(String.Format("Orbocar::orbocar_set_apex_configuration, return code = {0}" + ex, rc));
            }
            return rc;
        }
	    /// <summary>
	    /// retrieves processed Offline AIQA+Advanced results of ALL detected fields.
	    /// </summary>
	    /// <param name="fd"></param>
	    /// <param name="batch_id"></param>
	    /// <param name="batch_id_size"></param>
	    /// <param name="docname"></param>
	    /// <param name="docname_size"></param>
	    /// <param name="mode"></param>
	    /// <param name="buf"></param>
	    /// <param name="name_buf"></param>
	    /// <param name="bufsize"></param>
	    /// <param name="num_fields"></param>
	    /// <param name="aiqares_doc"></param>
	    /// <param name="status_flags"></param>
	    /// <returns></returns>
        public int orbocar_aiqa_adv_offline_apex_multi_recv(IntPtr fd,
			    string batch_id,
			    int batch_id_size, 
			    string docname, 
			    int docname_size, 
			    e_OfflineApexRecvMode mode, 
                out s_advres[] buf, 
                out string[] name_buf, 
			    int bufsize,
			    out int num_fields, 
			    s_aiqares_doc aiqares_doc,
			    out int status_flags)
        {
            string docOutput;
            num_fields = 0;
            buf = null;
            name_buf = null;
            string engineResult = GetOfflineXMLResults(out docOutput, batch_id, batch_id_size, docname, docname_size, mode, out status_flags, MultiResultFunctions.OfflineApexAiqaAdvRecv);
            if (engineResult.Length != 0)
            {   // read from memory buffer
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(engineResult);

                // save the result xml when enabled
                if (m_save_xml)
                {
                    SaveResultXml(doc, docname);
                }

                int rc = GetRc(doc);
                if (rc == 0 && status_flags == 0)
                {
                    ParseIQUAResults(aiqares_doc, doc);
                    PopulateAdv(out num_fields, doc, out buf, out name_buf);
                }
                return rc;
            }
            return 251; // service unavailable
        }
	    /// <summary>
	    /// retrieves processed Offline AIQA results of ALL detected fields.
	    /// </summary>
	    /// <param name="fd"></param>
	    /// <param name="batch_id"></param>
	    /// <param name="batch_id_size"></param>
	    /// <param name="docname"></param>
	    /// <param name="docname_size"></param>
	    /// <param name="mode"></param>
	    /// <param name="aiqares_doc"></param>
	    /// <param name="status_flags"></param>
	    /// <returns></returns>
        public int orbocar_aiqa_offline_apex_multi_recv(IntPtr fd,
				     string batch_id,
				     Int32 batch_id_size, 
				     string docname, 
				     Int32 docname_size, 
				     e_OfflineApexRecvMode mode, 
				     s_aiqares_doc aiqares_doc,
				     out int status_flags)
        {
            string docOutput;
            string engineResult = GetOfflineXMLResults(out docOutput, batch_id, batch_id_size, docname, docname_size, mode, out status_flags, MultiResultFunctions.OfflineApexAiqaRecv);
            if (engineResult.Length != 0)
            {   // read from memory buffer
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(engineResult);

                // save the result xml when enabled
                if (m_save_xml)
                {
                    SaveResultXml(doc, docname);
                }

                int rc = GetRc(doc);
                if (rc == 0 && status_flags == 0)
                {
                    ParseIQUAResults(aiqares_doc, doc);
                }
                return rc;
            }
            return 251; // service unavailable
        }
	    /// <summary>
	    /// retrieves processed Offline PNV results of a payee field.
	    /// </summary>
	    /// <param name="fd"></param>
	    /// <param name="batch_id"></param>
	    /// <param name="batch_id_size"></param>
	    /// <param name="docname"></param>
	    /// <param name="docname_size"></param>
	    /// <param name="mode"></param>
	    /// <param name="ppay_result"></param>
	    /// <param name="status_flags"></param>
	    /// <returns></returns>
        private int orbocar_offline_apex_ppay_recv(IntPtr fd,
		     string batch_id,
		     int batch_id_size, 
		     string docname, 
		     int docname_size, 
		     e_OfflineApexRecvMode mode, 
                s_ppay_result ppay_result,
		     out int status_flags)
        {
            string docOutput;
            string engineResult = GetOfflineXMLResults(out docOutput, batch_id, batch_id_size, docname, docname_size, mode, out status_flags, MultiResultFunctions.OfflineApexPPayRecv);
            if (engineResult.Length != 0)
            {   // read from memory buffer
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(engineResult);

                // save the result xml when enabled
                if (m_save_xml)
                {
                    SaveResultXml(doc, docname);
                }

                int rc = GetRc(doc);
                if (rc == 0 && status_flags == 0)
                {
                    ParsePNVResults(ppay_result, doc);
                }
                return rc;
            }
            return 251; // service unavailable
        }
	    /// <summary>
	    /// retrieves processed Offline Advanced results of ALL detected fields.
	    /// </summary>
	    /// <param name="fd"></param>
	    /// <param name="batch_id"></param>
	    /// <param name="batch_id_size"></param>
	    /// <param name="docname"></param>
	    /// <param name="docname_size"></param>
	    /// <param name="mode"></param>
	    /// <param name="buf"></param>
	    /// <param name="name_buf"></param>
	    /// <param name="bufsize"></param>
	    /// <param name="num_fields"></param>
	    /// <param name="status_flags"></param>
	    /// <returns></returns>
        private int orbocar_adv_offline_apex_multi_recv(
            IntPtr fd,
		    string batch_id,
		    int batch_id_size, 
		    string docname, 
		    int docname_size, 
		    e_OfflineApexRecvMode mode, 
		    out s_advres[] buf,
		    out string[] name_buf, 
		    int bufsize, 
		    out int num_fields, 
		    out int status_flags)
        {
            string docOutput;
            string engineResult = GetOfflineXMLResults(out docOutput, batch_id, batch_id_size, docname, docname_size, mode, out status_flags, MultiResultFunctions.OfflineApexAdvRecv);
            num_fields = 0;
		    int rc = 0;
            buf = null;
            name_buf = null;
            if (engineResult.Length != 0)
            {   // read from memory buffer
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(engineResult);

                // save the result xml when enabled
                if (m_save_xml)
                {
                    SaveResultXml(doc, docname);
                }

                rc = GetRc(doc);
                if (rc == 0 && status_flags == 0)
                {
                    // configuration
                    if (doc.GetElementsByTagName("Configuration")[0].Attributes["IQA_fields_number"] != null)
                    {
                        num_fields = Int32.Parse(doc.GetElementsByTagName("Configuration")[0].Attributes["IQA_fields_number"].Value);
                    }
                    else if (doc.GetElementsByTagName("Configuration")[0].Attributes["reco_fields_number"] != null)
                    {
                        num_fields = Int32.Parse(doc.GetElementsByTagName("Configuration")[0].Attributes["reco_fields_number"].Value);
                    }
                    else
                    {
                        num_fields = 0;
                    }
                    PopulateAdv(out num_fields,doc, out buf, out name_buf);
                }
                return rc;
            }
            return 251; // service unavailable
        }

        public int orbocar_icr_amount(string s_regexp, out string amount_buf, int amount_bufize, int units, out int num_amounts )
        {
            int rc = 0;
            amount_buf = "";
            StringBuilder local_amount_buf = new StringBuilder();
            int MIN_AMOUNT_BUF_SIZE = 1024;
		    // Make sure the buffer is large enough for some results
		    if(amount_bufize < MIN_AMOUNT_BUF_SIZE)
            {
			    amount_bufize = MIN_AMOUNT_BUF_SIZE;
            }
            local_amount_buf.EnsureCapacity(amount_bufize);
            num_amounts = 0;
            rc = Orbocapi.orbocar_icr_amount(	s_regexp,
									    local_amount_buf,	
									    amount_bufize,
									    units,
									    out num_amounts	);

            if (rc != 0)
            {
                throw new EltalinCarException(String.Format("Orbocar::orbocar_icr_amount, return code = {0}", rc));
            }
            amount_buf = local_amount_buf.ToString();
            return rc;

        }
	    /// <summary>
	    /// 
	    /// </summary>
	    /// <param name="p_cfd"></param>
	    /// <param name="micr"></param>
	    /// <param name="paper_buf"></param>
	    /// <param name="paper_bufsize"></param>
	    /// <returns></returns>
        public int orbocar_get_paper_by_micr(IntPtr p_cfd, string micr, out string paper_buf, int paper_bufsize)
        {
            int rc = 0;
            paper_buf = "";
            StringBuilder local_paper_buf = new StringBuilder();
            int MIN_PAPER_BUF_SIZE = 1024;
            // Make sure the buffer is large enough for some results
            if (paper_bufsize < MIN_PAPER_BUF_SIZE)
            {
                paper_bufsize = MIN_PAPER_BUF_SIZE;
            }
            local_paper_buf.EnsureCapacity(paper_bufsize);
            try
            {
                rc = Orbocapi.orbocar_get_paper_by_micr(p_cfd, micr, local_paper_buf, paper_bufsize);
            }
            catch (Exception ex)
            {
                throw new EltalinCarException(String.Format("Orbocar::orbocar_get_paper_by_micr, return code = {0}" + ex, rc));
            }

            if (rc != 0)
            {
                throw new EltalinCarException(String.Format("Orbocar::orbocar_get_paper_by_micr, return code = {0}", rc));
            }
            paper_buf = local_paper_buf.ToString();
            return rc;
        }


        /// <summary>
        /// gets the results for all fields and creates an array of engineResults that has all the fields and its results for pararallel processing.
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="multiResultFunctions"></param>
        /// <param name="p_fullres"></param>
        /// <returns></returns>
        public int GetXMLResultByFunction(int mode, MultiResultFunctions multiResultFunctions, EngineResult[] p_fullres)
        {
            IntPtr pXMLdatabuff = IntPtr.Zero;
            IntPtr pDocNameBuf = IntPtr.Zero;
            IntPtr p_FunctiontName = IntPtr.Zero;
            System.IO.StringReader engineResults = null;
            const int DOCNAME_SZ = 64;
            const int XMLDATABUFF_SZ = 20480;

            string engineResultXml;
            string docName;
            string functionName = GetFunctionNameByCode(multiResultFunctions);
            try
            {
            pXMLdatabuff = Marshal.AllocCoTaskMem(XMLDATABUFF_SZ);
            pDocNameBuf = Marshal.AllocCoTaskMem(DOCNAME_SZ);
            p_FunctiontName = Marshal.StringToCoTaskMemAnsi(functionName);


            int rc = Orbocapi.OrbocarXmlMultiRecv(m_cfd,
                  mode,
                  pXMLdatabuff,
                  XMLDATABUFF_SZ,
                  pDocNameBuf,
                  DOCNAME_SZ,
                  p_FunctiontName);

            engineResultXml = Marshal.PtrToStringAnsi(pXMLdatabuff);
            docName = Marshal.PtrToStringAnsi(pDocNameBuf);

            engineResults = new System.IO.StringReader(engineResultXml);

            int i;
            for (i = 0; i < p_fullres.Length; i++)
            {
                if (p_fullres[i].DocName == docName)
                    break;
            }
            // a result for a document that is not in the list has nowhere to go
            if (i == p_fullres.Length)
                return -1;
            if (multiResultFunctions == MultiResultFunctions.AiqaAdv)
                GetXmlRegularFields(p_fullres[i], engineResultXml);
            else if (multiResultFunctions == MultiResultFunctions.AdvRecv)
                GetXmlSerialField(p_fullres[i], engineResultXml);
            else
                GetXmlPayeeField(p_fullres[i], engineResultXml);

            }
            finally
            {
            Marshal.FreeCoTaskMem(pXMLdatabuff);
            Marshal.FreeCoTaskMem(pDocNameBuf);
            Marshal.FreeCoTaskMem(p_FunctiontName);
            if (engineResults != null)
                engineResults.Close();
            }
            return 0;

        }

        private static void GetXmlSerialField(EngineResult result, string engineResult)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(engineResult);

            result.Fields[FieldType.SERIAL].Value = doc.GetElementsByTagName("Image")[0].Attributes["rexp"].Value;
            result.Fields[FieldType.SERIAL].Score = Int32.Parse(doc.GetElementsByTagName("Image")[0].Attributes["score"].Value);
            result.Fields[FieldType.SERIAL].Grade = Int32.Parse(doc.GetElementsByTagName("Image")[0].Attributes["grade"].Value);
            string strCoord = doc.GetElementsByTagName("Image")[0].Attributes["sCoordinates"].Value;
            GetAllCords(result, strCoord, FieldType.SERIAL);

        }
        private static void GetAllCords(EngineResult result, string cord, FieldType p_type)
        {
            string[] arr = cord.Split(',');
            for (int i = 0; i < arr.Length; i++)
            {
                arr[i] = arr[i].Trim();
                string[] arr2 = arr[i].Split('=');
                switch (arr2[0])
                {
                    case "Top":
                        result.Fields[p_type].Y1 = Int32.Parse(arr2[1]);
                        break;
                    case "Bot":
                        result.Fields[p_type].Y2 = Int32.Parse(arr2[1]);
                        break;
                    case "lft":
                        result.Fields[p_type].X1 = Int32.Parse(arr2[1]);
                        break;
                    case "Rht":
                        result.Fields[p_type].X2 = Int32.Parse(arr2[1]);
                        break;

                }
            }
        }
        private static void GetXmlRegularFields(EngineResult p_fullres, string engineResult)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(engineResult);
            System.Xml.XmlNodeList nodeList = doc.GetElementsByTagName("Field");
            foreach (System.Xml.XmlElement el in nodeList)
            {
                switch (el.Attributes["wintype"].Value)
                {

                    case "DATE":
                        ReadData(el, FieldType.DATE, p_fullres);
                        break;


                    case "MICR":
                        ReadData(el, FieldType.MICR, p_fullres);
                        break;

                    case "PAYER":
                        ReadPayerData(el, FieldType.PAYER, p_fullres);
                        break;
                    case "CAR":
                        ReadData(el, FieldType.CAR, p_fullres);
                        break;

                    case "LEGSUM":
                        ReadData(el, FieldType.LAR, p_fullres);
                        break;

                    case "FULL":
                        ReadIQAData(el, p_fullres);
                        break;
                }


            }
        }
        private static void ReadPayerData(System.Xml.XmlElement el, FieldType fieldType, EngineResult p_fullres)
        {
            string strVal = "";

            foreach (System.Xml.XmlAttribute atr in el.SelectNodes("//Payer_Fields")[0].Attributes)
            {

                strVal += atr.Name + ";" + atr.Value + ";";
            }

            p_fullres.Fields[fieldType].Value = strVal;
            p_fullres.Fields[fieldType].Score = Int32.Parse(el.SelectNodes("Reco_Results")[0].Attributes["overall_score"].Value);



            string strCoord = el.SelectNodes("Reco_Results")[0].Attributes["sCoordinates"].Value;
            GetAllCords(p_fullres, strCoord, fieldType);
        }
        private static void ReadIQAData(System.Xml.XmlElement el, EngineResult p_fullres)
        {

            foreach (System.Xml.XmlNode subEl in el.SelectNodes("IQA_Results/Detectors/Detector"))
            {

                DetectorType type = (DetectorType)Int32.Parse((subEl.Attributes["Type"].Value));
                switch (type)
                {
                    // Front detectors
                    case (DetectorType.TOO_BRIGHT):
                        p_fullres.Detectors[DetectorType.TOO_BRIGHT] = Int32.Parse(subEl.Attributes["Score"].Value);

                        break;
                    case (DetectorType.TOO_DARK):
                        p_fullres.Detectors[DetectorType.TOO_DARK] = Int32.Parse(subEl.Attributes["Score"].Value);
                        break;
                    case (DetectorType.PIGGY_BACK):
                        p_fullres.Detectors[DetectorType.PIGGY_BACK] = Int32.Parse(subEl.Attributes["Score"].Value);
                        break;
                    case (DetectorType.MIN_SIZE):
                        p_fullres.Detectors[DetectorType.MIN_SIZE] = Int32.Parse(subEl.Attributes["Score"].Value);
                        break;
                    case (DetectorType.MAX_SIZE):
                        p_fullres.Detectors[DetectorType.MAX_SIZE] = Int32.Parse(subEl.Attributes["Score"].Value);
                        break;
                    case (DetectorType.SKEW):
                        p_fullres.Detectors[DetectorType.SKEW] = Int32.Parse(subEl.Attributes["Score"].Value);
                        break;
                    case (DetectorType.LONG_STREAKS):
                        p_fullres.Detectors[DetectorType.LONG_STREAKS] = Int32.Parse(subEl.Attributes["Score"].Value);
                        break;
                    case (DetectorType.UPSIDE_DOWN):
                        p_fullres.Detectors[DetectorType.UPSIDE_DOWN] = Int32.Parse(subEl.Attributes["Score"].Value);
                        break;
                    case (DetectorType.DOGS_EAR):
                        p_fullres.Detectors[DetectorType.DOGS_EAR] = Int32.Parse(subEl.Attributes["Score"].Value);
                        break;
                    case (DetectorType.TORN_EDGES):
                        p_fullres.Detectors[DetectorType.TORN_EDGES] = Int32.Parse(subEl.Attributes["Score"].Value);
                        break;
                    case (DetectorType.FRAMING_ERROR):
                        p_fullres.Detectors[DetectorType.FRAMING_ERROR] = Int32.Parse(subEl.Attributes["Score"].Value);
                        break;
                    case (DetectorType.EXCESSIVE_SPOT):
                        p_fullres.Detectors[DetectorType.EXCESSIVE_SPOT] = Int32.Parse(subEl.Attributes["Score"].Value);
                        break;
                    case (DetectorType.FRONT_REAR):
                        p_fullres.Detectors[DetectorType.FRONT_REAR] = Int32.Parse(subEl.Attributes["Score"].Value);
                        break;
                    case (DetectorType.CARBON_STRIP):
                        p_fullres.Detectors[DetectorType.CARBON_STRIP] = Int32.Parse(subEl.Attributes["Score"].Value);
                        break;
                    case (DetectorType.MIN_COMPRESSED_SIZE):
                        p_fullres.Detectors[DetectorType.MIN_COMPRESSED_SIZE] = Int32.Parse(subEl.Attributes["Score"].Value);
                        break;
                    case (DetectorType.MAX_COMPRESSED_SIZE):
                        p_fullres.Detectors[DetectorType.MAX_COMPRESSED_SIZE] = Int32.Parse(subEl.Attributes["Score"].Value);
                        break;

                }


            }
        }

        private static void ReadData(System.Xml.XmlElement el, FieldType fieldType, EngineResult p_fullres)
        {

            p_fullres.Fields[fieldType].Value = el.SelectNodes("Reco_Results")[0].Attributes["rexp"].Value;
            p_fullres.Fields[fieldType].Score = Int32.Parse(el.SelectNodes("Reco_Results")[0].Attributes["Car_score"].Value);
            p_fullres.Fields[fieldType].Grade = Int32.Parse(el.SelectNodes("Reco_Results")[0].Attributes["grade"].Value);

            string strCoord = el.SelectNodes("Reco_Results")[0].Attributes["sCoordinates"].Value;

            GetAllCords(p_fullres, strCoord, fieldType);

        }
        private static void GetXmlPayeeField(EngineResult result, string engineResult)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(engineResult);

            System.Xml.XmlNode node = doc.GetElementsByTagName("PNV_DATA")[0];
            result.Fields[FieldType.PAYEE].Value = node.Attributes["Payee_res"].Value;
            result.Fields[FieldType.PAYEE].Score = Int32.Parse(node.Attributes["match_confidence"].Value);
            result.Fields[FieldType.PAYEE].Grade = Int32.Parse(node.Attributes["grade"].Value);
            string strCoord = node.Attributes["sCoordinates"].Value;

            GetAllCords(result, strCoord, FieldType.PAYEE);

        }

        /// <summary>
        /// this function gets xml result and return the xml results as string. 
        /// the other params is out in order to be evaluated on save xml like AP.DataNumericalWindow-xxxxx.xml and *.jpg image.
        /// </summary>
        /// <param name="fd"></param>
        /// <param name="mode"></param>
        /// <param name="p_doc"></param>out name of the fiel. 
        /// <param name="ResultFunction"></param>
        /// <returns></returns>
        public static string GetXMLResults(IntPtr fd, int mode, out string p_doc, MultiResultFunctions ResultFunction)
        {
            IntPtr p_engineData = IntPtr.Zero;
            IntPtr p_docnameBuf = IntPtr.Zero;

            IntPtr p_sourceStr = IntPtr.Zero;
            const int DOCNAME_SZ = 64;
            const int XMLDATABUFF_SZ = 20480;
            string engineResult, docName;
            string resultFunction = GetFunctionNameByCode(ResultFunction);
            p_engineData = Marshal.AllocCoTaskMem(XMLDATABUFF_SZ);
            p_docnameBuf = Marshal.AllocCoTaskMem(DOCNAME_SZ);
            p_sourceStr = Marshal.StringToCoTaskMemAnsi(resultFunction);
            Marshal.WriteByte(p_engineData, 0);
            Marshal.WriteByte(p_docnameBuf, 0);

            int rc = Orbocapi.OrbocarXmlMultiRecv(fd,
                  mode,
                  p_engineData,
                  XMLDATABUFF_SZ,
                  p_docnameBuf,
                  DOCNAME_SZ,
                  p_sourceStr);


            engineResult = rc == 0 ? Marshal.PtrToStringAnsi(p_engineData) : "";
            docName = rc == 0 ? Marshal.PtrToStringAnsi(p_docnameBuf) : "";

            Marshal.FreeCoTaskMem(p_engineData);
            Marshal.FreeCoTaskMem(p_docnameBuf);
            Marshal.FreeCoTaskMem(p_sourceStr);
            p_doc = docName;

            return engineResult;
        }
        /// <summary>
        /// Retrieves the raw (Offline Apex) XML results buffer from the last operation for a given source. 
        /// If p_function_name is the empty string, returns the XML from the last operation included in p_query_mode. 
        /// Otherwise it returns the XML for the most recent operation of type p_function_name. 
        /// The function also caches a copy of the received data. 
        /// If that data has not changed since the most recent identical call 
        /// (same p_query_mode, same p_function_name), it returns -1. This avoids redundant processing.
        /// </summary>
        /// <param name="p_doc"></param>
        /// <param name="batch_id"></param>
        /// <param name="batch_id_size"></param>
        /// <param name="docname"></param>
        /// <param name="docname_size"></param>
        /// <param name="mode"></param>
        /// <param name="status_flags"></param>
        /// <param name="ResultFunction"></param>
        /// <returns></returns>
        internal string GetOfflineXMLResults(out string p_doc ,string batch_id,int batch_id_size,string docname,int docname_size,e_OfflineApexRecvMode mode ,out Int32 status_flags, MultiResultFunctions ResultFunction)
        {
         IntPtr  p_engineData = IntPtr.Zero;
         IntPtr  p_docNameBuf = IntPtr.Zero;
         IntPtr  p_sourceStr = IntPtr.Zero;
         int DOCNAME_SZ = 64;
         int XMLDATABUFF_SZ = 20480;
         string engineResult, p_docOutBuf, query_mode;
         status_flags = 0;
         p_engineData = Marshal.AllocCoTaskMem(XMLDATABUFF_SZ);
         p_docNameBuf = Marshal.AllocCoTaskMem(DOCNAME_SZ);
         query_mode = GetFunctionNameByCode(ResultFunction);
         p_sourceStr = Marshal.StringToCoTaskMemAnsi(query_mode);

         int rc = Orbocapi.OrbocarOfflineApexXmlMultiRecv(  m_cfd, 
												batch_id,
												batch_id_size,
												docname,
												docname_size,
												mode,
                                                out status_flags,
												p_engineData,
												XMLDATABUFF_SZ,
                                                p_docNameBuf,
                                                DOCNAME_SZ,
                                                p_sourceStr);


         engineResult = rc == 0 ? Marshal.PtrToStringAnsi(p_engineData) : "";
         p_docOutBuf = rc == 0 ? Marshal.PtrToStringAnsi(p_docNameBuf) : "";
				
         Marshal.FreeCoTaskMem(p_engineData);
         Marshal.FreeCoTaskMem(p_docNameBuf);
         Marshal.FreeCoTaskMem(p_sourceStr);
         p_doc = p_docOutBuf;
         
        return engineResult;
        }
        /// <summary>
        /// returns the function name for a given code.
        /// </summary>
        /// <param name="multiResultFunctions"></param>
        /// <returns></returns>
        protected static string GetFunctionNameByCode(MultiResultFunctions multiResultFunctions)
        {
            string functionName = string.Empty;
            switch (multiResultFunctions)
            {
                case MultiResultFunctions.IcrRecv:
                    functionName = "orbocar_icr_recv";
                    break;
                case MultiResultFunctions.PPayRecv:
                    functionName = "orbocar_ppay_recv";
                    break;
                case MultiResultFunctions.AiqaAdv:
                    functionName = "orbocar_aiqa_adv_multi_recv";
                    break;
                case MultiResultFunctions.AdvRecv:
                    functionName = "orbocar_adv_recv";
                    break;
                case MultiResultFunctions.AiqaRecv:
                    functionName = "orbocar_aiqa_multi_recv";
                    break;
                case MultiResultFunctions.OfflineApexAiqaAdvRecv:
                    functionName = "orbocar_aiqa_adv_offline_apex_multi_recv";
                    break;
                case MultiResultFunctions.OfflineApexAdvRecv:
                    functionName = "orbocar_adv_offline_apex_multi_recv";
                    break;
                case MultiResultFunctions.OfflineApexAiqaRecv:
                    functionName = "orbocar_aiqa_offline_apex_multi_recv";
                    break;
                case MultiResultFunctions.OfflineApexPPayRecv:
                    functionName = "orbocar_offline_apex_ppay_recv";
                    break;
                case MultiResultFunctions.OfflineApexMicrMatch:
                    functionName = "orbocar_apex_micr_match_recv";
                    break;
                case MultiResultFunctions.AdvMultiRecv:
                    functionName = "orbocar_adv_multi_recv";
                    break;
                case MultiResultFunctions.Orbocar_adv_micr:
                    functionName = "orbocar_adv_micr";
                    break;
                default:
                    throw new EltalinCarException(String.Format("Orbocar::GetFunctionNameByCode, multiResultFunctions = {0}", (int)multiResultFunctions));
            }

            return functionName;
        }
        // to save the xml result in TEMP folder.
        /// <summary>
        /// to enable or disable save results locally and where.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="ToSave"></param>
        public static void SetSaveXml(string path, bool ToSave)
        {
            m_save_xml = ToSave;
            m_xml_path = path + "\\";
        }

        private static void SaveResultXml(System.Xml.XmlDocument doc, string name)
        {
            string baseDir = System.IO.Path.GetFullPath(m_xml_path.Length == 0 ? "." : m_xml_path);
            if (!baseDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += System.IO.Path.DirectorySeparatorChar;
            }
            string target = System.IO.Path.GetFullPath(m_xml_path + name + ".xml");
            if (!target.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new EltalinCarException(String.Format("Orbocar::SaveResultXml, invalid document name = {0}", name));
            }
            doc.Save(target);
        }

        /// <summary>
        /// Fills the character map and the character buffer of an advanced result.
        /// </summary>
        /// <param name="res"></param>
        /// <param name="cmap"></param>
        /// <param name="cbuf"></param>
        private static void Filladvres(s_advres res, string cmap, string cbuf)
        {
            if (cmap != "Long" && cmap != "")
            {
                string[] arrmap = cmap.Split(',');
                int i;
                for (i = 0; i < arrmap.Length; i++)
                {
                    res.cmap[i] = Int16.Parse(arrmap[i]);
                }

            }
            if (cbuf != "Long")
            {
                string[] arrbuf = cbuf.Split('<');
                int i;
                for (i = 1; i < arrbuf.Length; i++)
                {
                    string s = arrbuf[i].Substring(0, arrbuf[i].Length - 1); ;
                    string[] arrbuf2 = null;
                    if (s.StartsWith(","))
                    {
                        arrbuf2 = new string[7];
                        arrbuf2[0] = ","; // that the way we ust to split with ,
                        string newStr = s.Substring(2);
                        string[] temp = newStr.Split(',');
                        temp.CopyTo(arrbuf2, 1);
                    }
                    else
                    {
                        arrbuf2 = s.Split(','); ;
                    }
                    res.cbuf[i - 1].value = char.Parse(arrbuf2[0]);
                    res.cbuf[i - 1].score = float.Parse(arrbuf2[1]);
                    res.cbuf[i - 1].win.left = Int32.Parse(arrbuf2[2]);
                    res.cbuf[i - 1].win.top = Int32.Parse(arrbuf2[3]);
                    res.cbuf[i - 1].win.right = Int32.Parse(arrbuf2[4]);
                    res.cbuf[i - 1].win.bottom = Int32.Parse(arrbuf2[5]);
                    res.cbuf[i - 1].flags = UInt16.Parse(arrbuf2[6]);
                }

            }
        }
        /// <summary>
        /// translates the detector index to its mask value.
        /// </summary>
        /// <param name="detector_idx"></param>
        /// <returns></returns>
        private static int DetectorIdx2Type(int detector_idx)
        {
            switch (detector_idx)
            {
                case 0: return (int)(e_IQADetectorType.MISSING);
                case 1: return (int)(e_IQADetectorType.TOODARK);
                case 2: return (int)(e_IQADetectorType.TOOBRIGHT);
                case 3: return (int)(e_IQADetectorType.PIGGYBACK);
                case 4: return (int)(e_IQADetectorType.DIMS_MIN);
                case 5: return (int)(e_IQADetectorType.DIMS_MAX);
                case 6: return (int)(e_IQADetectorType.SKEW);
                case 7: return (int)(e_IQADetectorType.FRONT_STREAK);
                case 8: return (int)(e_IQADetectorType.UPSIDEDOWN);
                case 9: return (int)(e_IQADetectorType.DOGEAR);
                case 10: return (int)(e_IQADetectorType.UNREADABLE);
                case 11: return (int)(e_IQADetectorType.TORN);
                case 12: return (int)(e_IQADetectorType.FRAMINGERROR);
                case 13: return (int)(e_IQADetectorType.FRONT_SPOT_TOOBIG);
                case 14: return (int)(e_IQADetectorType.POOR_FRONTREAR_MATCH);
                case 15: return (int)(e_IQADetectorType.CARBONSTRIP);
                case 16: return (int)(e_IQADetectorType.FILESIZE_MIN);
                case 17: return (int)(e_IQADetectorType.FILESIZE_MAX);
                case 18: return (int)(e_IQADetectorType.REAR_TOODARK);
                case 19: return (int)(e_IQADetectorType.REAR_TOOBRIGHT);
                case 20: return (int)(e_IQADetectorType.REAR_STREAK);
                case 21: return (int)(e_IQADetectorType.REAR_SPOT_TOOBIG);
                default: Console.WriteLine("Bad Detector Index in 'DetectorIdx2Type':" + detector_idx);
                    return 0;
            }
        }


        private static int ReadMetricThresholdString(s_aiqa_filter filter_cnfg,
									     string buffer,
									     int start_index)
        {
            int index = 0;
            string tempBuff = buffer;

            string[] arrVal = tempBuff.Split(',');
            int i;
            for (i = start_index; i < arrVal.Length; i++)
            {
                if (index < filter_cnfg.metric_thresholds.Length)
                {
                    filter_cnfg.metric_thresholds[index++] = short.Parse(arrVal[i]);
                }
            }
            return 0;
        }
        /// <summary>
        /// gets the params as a string and finill the params object 
        /// </summary>
        /// <param name="Dcnfg"></param>
        /// <param name="aiqa_dcfg"></param>
        private static void ParseDcnfg(string Dcnfg, s_aiqa_detector_cnfg aiqa_dcfg)
        {

            if (Dcnfg != "")
            {
                string Dcnfg1 = Dcnfg.Replace('<', ' ');
                Dcnfg = Dcnfg1.Replace('>', ' ');
                string[] arr = Dcnfg.Split(',');
                Int32 detector = 0;
                detector = Int32.Parse(arr[0], System.Globalization.NumberStyles.HexNumber);

                aiqa_dcfg.detector_type = DetectorIdx2Type((int)detector);
                aiqa_dcfg.proc_mode = e_IQAMode.IQA_MODE_SUSPECT;
                aiqa_dcfg.flags = (UInt32)UInt32.Parse(arr[1]);
                aiqa_dcfg.filter.metric_threshold_num = (int)Int32.Parse(arr[2]);
                aiqa_dcfg.filter.metric_threshold1 = (int)Int32.Parse(arr[3]);
                aiqa_dcfg.filter.doctype_filter_mask = (int)Int32.Parse(arr[4]);
                aiqa_dcfg.filter.filter_mask = (int)Int32.Parse(arr[5]);
                aiqa_dcfg.filter.flags = (UInt32)UInt32.Parse(arr[6]);
                aiqa_dcfg.filter.iqa_threshold = (int)Int32.Parse(arr[7]);
                aiqa_dcfg.filter.min_amount_threshold = (int)Int32.Parse(arr[8]);
                aiqa_dcfg.parameters[0] = Int16.Parse(arr[9]);
                aiqa_dcfg.parameters[1] = Int16.Parse(arr[10]);

                if (aiqa_dcfg.filter.metric_threshold_num != 0)
                {
                    ReadMetricThresholdString(aiqa_dcfg.filter, Dcnfg, 11);
                }
            }
        }
        /// <summary>
        /// this function parse the aiqa results and assign it to an instance from type s_aiqa_doc
        /// </summary>
        /// <param name="aiqares_doc"></param>
        /// <param name="doc"></param>
        private static void ParseIQUAResults(s_aiqares_doc aiqares_doc, System.Xml.XmlDocument doc)
        {
            const uint IQA_RESULTS_BAD = 128;

            try
            {
                if (doc.GetElementsByTagName("Image")[0].Attributes["IQA_total_score"] != null)
                {
                    aiqares_doc.score = Int32.Parse(doc.GetElementsByTagName("Image")[0].Attributes["IQA_total_score"].Value);
                    aiqares_doc.doctype = Int32.Parse(doc.GetElementsByTagName("Image")[0].Attributes["doctype"].Value);
                    aiqares_doc.docname = doc.GetElementsByTagName("Image")[0].Attributes["name"].Value;
                    aiqares_doc.aiqadoc.flags = Int32.Parse(doc.GetElementsByTagName("Configuration")[0].Attributes["IQA_cnfg_flags"].Value);
                    aiqares_doc.aiqadoc.iqa_field_mask = (e_IQAField)Int32.Parse(doc.GetElementsByTagName("Configuration")[0].Attributes["IQA_field_mask"].Value);
                    aiqares_doc.aiqadoc.iqa_mode = (e_IQAMode)Int32.Parse(doc.GetElementsByTagName("Configuration")[0].Attributes["IQA_mode"].Value);
                    aiqares_doc.aiqadoc.iqa_reco_disabled_mask = (e_IQAField)Int32.Parse(doc.GetElementsByTagName("Configuration")[0].Attributes["IQA_reco_disabled_mode"].Value);
                    aiqares_doc.flags = UInt32.Parse(doc.GetElementsByTagName("Configuration")[0].Attributes["IQA_result_flags"].Value);
                    aiqares_doc.num_active_fields = Int32.Parse(doc.GetElementsByTagName("Configuration")[0].Attributes["IQA_fields_number"].Value);

                    int page_idx = 0;
                    int loop = 0;

                    while (page_idx < aiqares_doc.num_active_fields)
                    {
                        string strNode = doc.SelectNodes("//Field")[loop].Attributes["wintype"].Value;
                        Int32 detectors_number = Int32.Parse(doc.SelectNodes("//Field[@wintype='" + strNode + "']")[0].FirstChild.Attributes["IQNAD"].Value);
                        if (detectors_number != 0)
                        {

                            aiqares_doc.fields_buf[page_idx].num_active_detectors = detectors_number;
                            aiqares_doc.fields_buf[page_idx].score = Int32.Parse(doc.SelectNodes("//Field[@wintype='" + strNode + "']")[0].FirstChild.Attributes["IQA_score"].Value);
                            aiqares_doc.fields_buf[page_idx].field_type = (e_IQAField)Int32.Parse(doc.SelectNodes("//Field[@wintype='" + strNode + "']")[0].FirstChild.Attributes["field_type"].Value, System.Globalization.NumberStyles.HexNumber);
                            GetCords(aiqares_doc.fields_buf[page_idx].field_win, doc.SelectNodes("//Field[@wintype='" + strNode + "']")[0].FirstChild.Attributes["IQACoord"].Value);
                            GetKids(aiqares_doc.fields_buf[page_idx].keyers_id, doc.SelectNodes("//Field[@wintype='" + strNode + "']")[0].FirstChild.Attributes["IQKD"].Value);
                            aiqares_doc.fields_buf[page_idx].flags = UInt32.Parse(doc.SelectNodes("//Field[@wintype='" + strNode + "']")[0].FirstChild.Attributes["IQFFlags"].Value);
                            aiqares_doc.aiqadoc.fields_buf[page_idx].field_type = aiqares_doc.fields_buf[page_idx].field_type;
                            aiqares_doc.aiqadoc.fields_buf[page_idx].num_active_detectors = detectors_number;
                            aiqares_doc.aiqadoc.fields_buf[page_idx].perf_mode = (e_IQAPerformanceMode)Int32.Parse(doc.SelectNodes("//Field[@wintype='" + strNode + "']")[0].FirstChild.Attributes["perf_mode"].Value);


                            for (int detector_idx = 0; detector_idx < detectors_number; detector_idx++)
                            {
                                aiqares_doc.fields_buf[page_idx].detectors_buf[detector_idx].flags = UInt32.Parse(doc.SelectNodes("//Field[@wintype='" + strNode + "']/IQA_Results/Detectors/Detector")[detector_idx].Attributes["DetF"].Value);
                                int metric_num = Int32.Parse(doc.SelectNodes("//Field[@wintype='" + strNode + "']/IQA_Results/Detectors/Detector")[detector_idx].Attributes["MRN"].Value);
                                aiqares_doc.fields_buf[page_idx].detectors_buf[detector_idx].metric_result_num = metric_num;
                                if (metric_num > 0)
                                {
                                    GetMetrics(aiqares_doc.fields_buf[page_idx].detectors_buf[detector_idx].metric_values, doc.SelectNodes("//Field[@wintype='" + strNode + "']/IQA_Results/Detectors/Detector")[detector_idx].Attributes["IQMD"].Value);

                                }
                                aiqares_doc.fields_buf[page_idx].detectors_buf[detector_idx].metric_result = Int32.Parse(doc.SelectNodes("//Field[@wintype='" + strNode + "']/IQA_Results/Detectors/Detector")[detector_idx].Attributes["MIR"].Value);
                                aiqares_doc.fields_buf[page_idx].detectors_buf[detector_idx].score = Int32.Parse(doc.SelectNodes("//Field[@wintype='" + strNode + "']/IQA_Results/Detectors/Detector")[detector_idx].Attributes["Score"].Value);
                                aiqares_doc.fields_buf[page_idx].detectors_buf[detector_idx].status = UInt32.Parse(doc.SelectNodes("//Field[@wintype='" + strNode + "']/IQA_Results/Detectors/Detector")[detector_idx].Attributes["Status"].Value);
                                aiqares_doc.fields_buf[page_idx].detectors_buf[detector_idx].detector_type = Int32.Parse(doc.SelectNodes("//Field[@wintype='" + strNode + "']/IQA_Results/Detectors/Detector")[detector_idx].Attributes["Type"].Value);
                                string Dcnfg = doc.SelectNodes("//Field[@wintype='" + strNode + "']/IQA_Results/Detectors/Detector")[detector_idx].Attributes["Dcnfg"].Value;
                                ParseDcnfg(Dcnfg,aiqares_doc.aiqadoc.fields_buf[page_idx].detectors_buf[detector_idx]);

                            }
                          page_idx++;
                        }
                        loop++;
                    }

                }
            }
            catch(Exception ex) {
                aiqares_doc.flags |= IQA_RESULTS_BAD;
            }
    }

/// <summary>
/// check the return code 
/// </summary>
/// <param name="doc"></param>
/// <returns></returns>
        private static int GetRc(System.Xml.XmlDocument doc)
        {
            int rc = 0;
            if (doc.GetElementsByTagName("Image")[0].Attributes["rc"] != null)
            {
                rc = Int32.Parse(doc.GetElementsByTagName("Image")[0].Attributes["rc"].Value);
            }
            else
            {
                rc = 251;
                return rc;
            }
            return rc;
        }
/// <summary>
/// This function retrieves all fields.
/// </summary>
/// <param name="buf"></param>
/// <param name="num_fields"></param>
        private static void PopulateAdv(out int num_fields, System.Xml.XmlDocument doc,out s_advres[] buf,out string[] name_buf)
        {
            num_fields = 0;
            if (doc.GetElementsByTagName("Configuration")[0].Attributes["reco_fields_number"]!= null)
            {
                 num_fields = Int32.Parse(doc.GetElementsByTagName("Configuration")[0].Attributes["reco_fields_number"].Value);
            }
            
             buf = new s_advres[num_fields];
            name_buf = new string[num_fields];
            for (int i = 0; i < num_fields; i++)
            {
                buf[i] = new s_advres();
                buf[i].docname = doc.GetElementsByTagName("Image")[0].Attributes["name"].Value;
                buf[i].dpi = UInt16.Parse(doc.GetElementsByTagName("Image")[0].Attributes["dpi"].Value);
                buf[i].imgformat = UInt16.Parse(doc.GetElementsByTagName("Image")[0].Attributes["format"].Value);
                buf[i].doctype = UInt16.Parse(doc.GetElementsByTagName("Image")[0].Attributes["doctype"].Value);
                string strNode = doc.SelectNodes("//Field")[i].Attributes["wintype"].Value;
                buf[i].wintype = UInt16.Parse(doc.SelectNodes("//Field")[i].Attributes["wt"].Value);
                ParseRecoPart(buf, name_buf, doc, i, strNode);
            }
        }

       private static void ParseRecoPart(s_advres[] buf, string[] name_buf,System.Xml.XmlDocument doc, int i, string name)
        {
            System.Xml.XmlNode nd = (doc.SelectNodes("//Field")[i]);
            if (nd != null)
            {
                System.Xml.XmlNodeList nodeList = nd.SelectNodes("Reco_Results");
                System.Xml.XmlNode node = nodeList[0];
                if (node != null)
                {

                    if (node.Attributes["fname"] != null)
                    {
                        name_buf[i] = node.Attributes["fname"].Value;
                    }

                    if (node.Attributes["Car_score"] != null)
                    {
                        buf[i].score = float.Parse(node.Attributes["Car_score"].Value);
                    }
                    if (node.Attributes["bpp"] != null)
                    {
                        buf[i].bpp = UInt16.Parse(node.Attributes["bpp"].Value);
                    }
                    if (node.Attributes["imgquality"] != null)
                    {
                        buf[i].imgquality = UInt16.Parse(node.Attributes["imgquality"].Value);
                    }
                    if (node.Attributes["engnmask"] != null)
                    {
                        buf[i].engnmask = UInt32.Parse(node.Attributes["engnmask"].Value, System.Globalization.NumberStyles.AllowHexSpecifier);
                    }
                    if (node.Attributes["flags"] != null)
                    {
                        buf[i].flags = UInt32.Parse(node.Attributes["flags"].Value);
                    }
                    if (node.Attributes["grade"] != null)
                    {
                        buf[i].grade = UInt32.Parse(node.Attributes["grade"].Value);
                    }
                    if (node.Attributes["imgalign"] != null)
                    {
                        buf[i].imgalign = UInt16.Parse(node.Attributes["imgalign"].Value);
                    }
                    if (node.Attributes["imgorient"] != null)
                    {
                        buf[i].imgorient = UInt16.Parse(node.Attributes["imgorient"].Value);
                    }
                    if (node.Attributes["lockscore"] != null)
                    {
                        buf[i].lockscore = UInt16.Parse(node.Attributes["lockscore"].Value);
                    }
                    if (node.Attributes["ptime"] != null)
                    {
                        buf[i].ptime = Int32.Parse(node.Attributes["ptime"].Value);
                    }
                    if (node.Attributes["ref"] != null)
                    {
                        buf[i].m_ref = node.Attributes["ref"].Value;
                    }
                    if (node.Attributes["rexp"] != null)
                    {
                        buf[i].rexp = node.Attributes["rexp"].Value;
                    }
                    if (node.Attributes["sCoordinates"] != null)
                    {
                        GetCords(buf[i].win, node.Attributes["sCoordinates"].Value);
                    }
                    if (node.Attributes["winorient"] != null)
                    {
                        buf[i].winorient = UInt16.Parse(node.Attributes["winorient"].Value);
                    }
                    if (node.Attributes["reserved"] != null)
                    {
                        buf[i].reserved = node.Attributes["reserved"].Value;
                    }
                    string cmap = "";
                    string cbuf = "";
                    if (node.Attributes["Cmap"] != null)
                    {
                        cmap = node.Attributes["Cmap"].Value;
                    }
                    if (node.Attributes["Cdt"] != null)
                    {
                        cbuf = node.Attributes["Cdt"].Value;
                    }

                    Filladvres(buf[i], cmap, cbuf);
                }

            }
        }

        internal static void Convert_s_aiqa_field_cnfg(s_aiqa_field_cnfg from,inner_s_aiqa_field_cnfg to)
        {
            for (int i = 0; i < from.detectors_buf.Length; i++)
            {
                to.GetType().GetField("detectors_buf"+i.ToString()).SetValue(to, from.detectors_buf[i]);
            }
            to.field_type = from.field_type;;
            to.flags= from.flags;;
            to.high_amount_threshold= from.high_amount_threshold;;
            to.micr_exp= from.micr_exp;;
            to.num_active_detectors= from.num_active_detectors;;
            to.perf_mode= from.perf_mode;;
            to.reserved= from.reserved;; 
        }

        internal static void Convert_s_aiqa_field_cnfg(inner_s_aiqa_field_cnfg from,s_aiqa_field_cnfg to)
        {
            for (int i = 0; i < to.detectors_buf.Length; i++)
            {
                to.detectors_buf[i] = (s_aiqa_detector_cnfg)from.GetType().GetField("detectors_buf" + i.ToString()).GetValue(from);
            }
            to.field_type = from.field_type; ;
            to.flags = from.flags; ;
            to.high_amount_threshold = from.high_amount_threshold; ;
            to.micr_exp = from.micr_exp; ;
            to.num_active_detectors = from.num_active_detectors; ;
            to.perf_mode = from.perf_mode; ;
            to.reserved = from.reserved; ;

        }

	internal static void Convert_s_aiqadoc_cnfg(s_aiqadoc_cnfg from,inner_s_aiqadoc_cnfg to)
        {
            for (int i = 0; i < from.fields_buf.Length; i++)
            {
                inner_s_aiqa_field_cnfg to1 = (inner_s_aiqa_field_cnfg)to.GetType().GetField("fields_buf" + i.ToString()).GetValue(to);
                     Convert_s_aiqa_field_cnfg(from.fields_buf[i],to1);
            }
            to.doctype = from.doctype;
            to.flags = from.flags;
            to.iqa_field_mask = from.iqa_field_mask;
            to.iqa_mode = from.iqa_mode;
            to.iqa_reco_disabled_mask = from.iqa_reco_disabled_mask;
            to.reserved = from.reserved;; 
        }

        internal static void Convert_s_aiqadoc_cnfg(inner_s_aiqadoc_cnfg from,s_aiqadoc_cnfg to)
        {
            for (int i = 0; i < to.fields_buf.Length; i++)
            {
                inner_s_aiqa_field_cnfg from1 = (inner_s_aiqa_field_cnfg)from.GetType().GetField("fields_buf" + i.ToString()).GetValue(from);
                Convert_s_aiqa_field_cnfg(from1,to.fields_buf[i]);
            }
            to.doctype = from.doctype;
            to.flags = from.flags;
            to.iqa_field_mask = from.iqa_field_mask;
            to.iqa_mode = from.iqa_mode;
            to.iqa_reco_disabled_mask = from.iqa_reco_disabled_mask;
            to.reserved = from.reserved;; 
        }
/// <summary>
/// THIS function may be as part of ltb generics since used mulitple times in all programs
/// </summary>
/// <param name="vals"></param>
/// <param name="metr"></param>
        private static void GetMetrics(Int16[] vals, string metr)
        {
            string[] arr = metr.Split(',');
            for (int i = 1; i < arr.Length; i++)
            {
                vals[i - 1] = Int16.Parse(arr[i]);
            }
        }
     /// <summary>
     /// THIS function may be as part of ltb generics since used mulitple times in all programs
     /// </summary>
     /// <param name="arr"></param>
     /// <param name="kids"></param>
        private static void GetKids(int[] arr, string kids)
        {
            string[] arr1 = kids.Split(',');
           
            for (int i = 0; i < arr1.Length-1; i++)
            {
                arr1[i] = arr1[i].Trim();
                string[] arr2 = arr1[i].Split('=');
                arr[i] =  Int32.Parse(arr2[1]);
            }
        }
    /// <summary>
    /// THIS function may be as part of ltb generics since used mulitple times in all programs
    /// </summary>
    /// <param name="result"></param>
    /// <param name="cord"></param>
        private static void GetCords(Rect result, string cord)
        {
            string[] arr = cord.Split(',');
            for (int i = 0; i < arr.Length; i++)
            {
                arr[i] = arr[i].Trim();
                string[] arr2 = arr[i].Split('=');
                switch (arr2[0])
                {
                    case "Top":
                        result.top = Int32.Parse(arr2[1]);
                        break;
                    case "Bot":
                        result.bottom = Int32.Parse(arr2[1]);
                        break;
                    case "lft":
                        result.left = Int32.Parse(arr2[1]);
                        break;
                    case "Rht":
                        result.right = Int32.Parse(arr2[1]);
                        break;
                }
            }
        }
        public static bool m_save_xml = false;
        public static string m_xml_path = "";
        // get the fd interface
        public IntPtr GetFd()
        {
            return m_cfd;
        }

    }
}
