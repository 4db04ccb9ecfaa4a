/*
 * Declares the native functions of orbocapi.dll as static extern methods; where EntryPoint is
 * given, it maps the .NET method name onto the exported name. The three open functions return a
 * connection handle through an out IntPtr, and most other calls take that handle as their first
 * argument until the matching close function releases it. Every function except OrbocarPerror
 * returns an Int32 status. Text outputs come back through a StringBuilder or an IntPtr buffer,
 * mostly paired with a size argument, so callers must allocate at least that capacity first.
 * Parameters marked In, Out are filled in by the native side.
 */
using System;
using System.Runtime.InteropServices;
using DalriDor.Types;
using DalriDor.Results;
using System.Text;
namespace DalriDor.Interop
{

	//
	// wrapper class for orbocapi functions 
	//

	internal sealed class Orbocapi
	{
		/// <summary>
		/// The private constructor keeps the class from being instantiated, so it is used only
		/// through its static members.
		/// </summary>
		private Orbocapi(){}

		// orbocar_open
		[DllImport("orbocapi.dll", EntryPoint = "orbocar_open")]
		public static extern Int32 OrbocarOpen(
			out IntPtr p_cfd,			
			String p_server,			 
			String p_port,			 
			String p_user,			 
			String p_pass,
			String p_version); 

		// orbocar_set_run_mode
		[DllImport("orbocapi.dll", EntryPoint = "orbocar_set_run_mode")]
		public static extern Int32 OrbocarSetRunMode(
			IntPtr p_cfd,
			Int32 p_mode);

		// orbocar_set_session_global_params
		[DllImport("orbocapi.dll")]
		public static extern Int32 orbocar_set_session_global_params(
			IntPtr p_cfd,
			String p_xml);

		// orbocar_adv_send_with_micr
		[DllImport("orbocapi.dll")]
		public static extern Int32 orbocar_adv_send_with_micr(
			IntPtr p_cfd,
			String p_docname,
			byte[] p_img, 
			Int32 p_len, 
			String p_micr, 
			String p_scanname, 
			String p_ref, 
			Int32 p_sign, 
			String sorter, 
			String bank,
			DalriDor.Types.AppType p_apptype,
			int[] p_treshBuf,
			int p_treshBufSize,
			String p_batchid,
			String p_transid);


		// orbocar_ppay_send
		[DllImport("orbocapi.dll", EntryPoint = "orbocar_ppay_send")]
		public static extern Int32 OrbocarPPaySend(
			IntPtr p_cfd,
			s_ppay_params p_s_ppay_params);

		// orbocar_get_apex_configuration
		[DllImport("orbocapi.dll")]
		public static extern Int32 orbocar_get_apex_configuration(
			IntPtr p_cfd,
			s_ApexCfg ApexCfg);

		// orbocar_set_apex_configuration
		[DllImport("orbocapi.dll")]
		public static extern Int32 orbocar_set_apex_configuration(
			IntPtr p_cfd,
			s_ApexCfg ApexCfg);

		// orbocar_xml_multi_recv
		[DllImport("orbocapi.dll", EntryPoint = "orbocar_xml_multi_recv")]
		public static extern Int32 OrbocarXmlMultiRecv(
			IntPtr p_cfd,              
			Int32 mode, 
			IntPtr psXMLRes, 
			Int32 xmlResBufSize, 
			IntPtr docName, 
			Int32 docNameSize,
            IntPtr functionName);

        // orbocar_offlineApex_xml_multi_recv
        [DllImport("orbocapi.dll", EntryPoint = "orbocar_offlineApex_xml_multi_recv")]
        public static extern Int32 OrbocarOfflineApexXmlMultiRecv(
            IntPtr p_cfd,
            String batch_id,
            Int32 batch_id_size,
            String docname,
            Int32 docname_size,
            DalriDor.Types.e_OfflineApexRecvMode mode,
            out Int32 status_flags,
            IntPtr psXMLRes,
            Int32 iXMLResBufSize,
            IntPtr docName,
            Int32 docNameSize,
            IntPtr functionName);

		// orbocar_close
		[DllImport("orbocapi.dll", EntryPoint = "orbocar_close")]
		public static extern Int32 OrbocarClose(
			IntPtr p_cfd); 

		// orbocar_get_watermark
		[DllImport("orbocapi.dll", EntryPoint = "orbocar_get_watermark")]
		public static extern Int32 OrbocaGetWatermark(
			IntPtr p_cfd,
			out Int32 pnWaterMark);

		// orbocar_get_dpm
		[DllImport("orbocapi.dll", EntryPoint = "orbocar_get_dpm")]
		public static extern Int32 OrbocarGetDpm(
			IntPtr p_cfd,
			out Int32 pnDpm,
			ref Int32 pnHighWM,
			ref Int32 pnLowWM);

		// orbocar_icr_send
		[DllImport("orbocapi.dll")]
		public static extern Int32 orbocar_icr_send(
			IntPtr p_cfd,
			s_recodoc recodoc);

		// orbocar_set_recodoc
		[DllImport("orbocapi.dll", EntryPoint = "orbocar_set_recodoc")]
		public static extern Int32 OrbocarSetRecodoc(
			IntPtr p_cfd,
			s_recodoc recodoc,
			Int32 mode);

		// orbocar_configure
		[DllImport("orbocapi.dll")]
		public static extern Int32 orbocar_configure(
			IntPtr p_cfd,
			s_recodoc recodoc);


		// orbocar_get_info2
		[DllImport("orbocapi.dll", EntryPoint = "orbocar_get_info2")]
		public static extern Int32 OrbocarGetInfo(
			IntPtr p_cfd, 			
			[Out] s_engine_info p_eng_info, 
			[Out] s_license_info p_license_info); 


		// orbocar_perror
		[DllImport("orbocapi.dll", EntryPoint = "orbocar_perror")]
		public static extern void OrbocarPerror(
			Int32 errcode, 
			[Out] StringBuilder s, 
			Int32 size);

		// orbocar_aiqa_send_with_micr
		[DllImport("orbocapi.dll")]
		public static extern Int32 orbocar_aiqa_send_with_micr (
			IntPtr fd, 
			String docname, 
			byte[] p_img, 
			Int32 imglen, 
			String micr,
			String scan_name,
			String _ref, 
			Int32 sign, 
			String sorter, 
			String bank, 
			DalriDor.Types.AppType app_type,
			int[] thresh_buf,
			int thresh_bufsize,
			String batch_id,
			String trans_id, 
			inner_s_aiqadoc_cnfg aiqadoc);

		// orbocar_set_aiqadoc_by_parameters
		[DllImport("orbocapi.dll")]
		public static extern Int32 orbocar_set_aiqadoc_by_parameters (
			IntPtr fd,
			[In, Out] inner_s_aiqadoc_cnfg aiqadoc,
			s_aiqa_filter filter,
			DalriDor.Types.e_IQAMode iqa_mode,
			DalriDor.Types.e_IQADetectionMode detect_mode,
			DalriDor.Types.e_IQAPerformanceMode perf_mode,
			DalriDor.Types.e_IQAField iqa_fields_mask,
			DalriDor.Types.e_IQAField iqa_reco_disabled_mask,
			UInt32 flags);

		// orbocar_adv_to_payer
		[DllImport("orbocapi.dll", EntryPoint = "orbocar_adv_to_payer")]
		public static extern Int32 orbocar_adv_to_Payer (
			s_advres advres, 
			[In, Out] s_p_payer payer);

		// orbocar_get_aiqa_configuration
		[DllImport("orbocapi.dll")]
		public static extern Int32 orbocar_get_aiqa_configuration (
			IntPtr fd, 			
			[In, Out] inner_s_aiqadoc_cnfg aiqadoc);

		// orbocar_set_aiqa_configuration
		[DllImport("orbocapi.dll")]
		public static extern Int32 orbocar_set_aiqa_configuration (
			IntPtr fd, 			
			[In, Out] inner_s_aiqadoc_cnfg aiqadoc, 
			Int32 mode);
			
		// orbocar_get_keyer_names
		[DllImport("orbocapi.dll", EntryPoint = "orbocar_get_keyer_names")]
		public static extern Int32 OrbocarGetKeyerNames(
			IntPtr p_cfd, 
			s_advres p_adv, 
			s_aiqa_field_res p_aiqaresdoc, 
			String[] p_name_buf,
			Int32 max_keyers,
			out Int32 num_keyers); 

		// orbocar_set_dictionary
		[DllImport("orbocapi.dll", EntryPoint = "orbocar_set_dictionary")]
		public static extern Int32 OrbocarSetDictionary (
			IntPtr p_cfd, 
			String p_dictionary,
			UInt64 dictionary_size, 
			Int32 dictionary_type,
			Int64 flags);

 		// orbocar_payee_match_send
        [DllImport("orbocapi.dll", EntryPoint = "orbocar_payee_match_send")]
		public static extern Int32 orbocarPayeeMatchSend(
			IntPtr p_cfd, 
			String p_docname, 
			byte[] p_img, 
			UInt64 imglen, 
			String p_scan_name,
			String p_dictionary,
			UInt64 dictionary_size,
			Int32 dictionary_type,
			Int64 flags);

		// orbocar_offline_apex_open
		[DllImport("orbocapi.dll", EntryPoint = "orbocar_offline_apex_open")]
		public static extern Int32 OrbocarOfflineApexOpen(
			out IntPtr p_cfd,			
			String p_server,			 
			String p_user,			 
			String p_pass,
			ref Int32 pnStatusFlags);

		// orbocar_offline_apex_micr_match_open
		[DllImport("orbocapi.dll", EntryPoint = "orbocar_offline_apex_micr_match_open")]
		public static extern Int32 OrbocarOfflineApexMicrMatchOpen(
			out IntPtr p_cfd,			
			String p_server,			 
			String p_user,			 
			String p_pass,
			ref Int32 pnStatusFlags);

		// orbocar_offline_apex_close
		[DllImport("orbocapi.dll", EntryPoint = "orbocar_offline_apex_close")]
		public static extern Int32 OrbocarOfflineApexClose(
			IntPtr p_cfd); 

		// orbocar_offline_apex_micr_match_close
		[DllImport("orbocapi.dll", EntryPoint = "orbocar_offline_apex_micr_match_close")]
		public static extern Int32 OrbocarOfflineApexMicrMatchClose(
			IntPtr p_cfd); 
		
		// orbocar_verify_amount
		[DllImport("orbocapi.dll")]
		public static extern Int32 orbocar_verify_amount(
			String regexp,
			String ref_Buffer,
			[Out] StringBuilder match_buf,
			Int32 match_bufize,
			Int32 units, 
			out Int32 num_matches); 

		// orbocar_update_refDB
		[DllImport("orbocapi.dll", EntryPoint = "orbocar_update_refDB")]
        public static extern Int32 orbocar_updateref_DB(
			String s_filename);

		// orbocar_icr_amount
		[DllImport("orbocapi.dll")]
		public static extern Int32 orbocar_icr_amount(
			String s_regexp,
			[Out] StringBuilder amount_buf,
			Int32 amount_bufize,
			Int32 units, 
			out Int32 num_amounts); 


		// orbocar_get_paper_by_micr
		[DllImport("orbocapi.dll")]
		public static extern Int32 orbocar_get_paper_by_micr(		
			IntPtr p_cfd, 
			String micr,
			[Out] StringBuilder paper_buf,
			Int32 paper_bufsize); 
	}

}
