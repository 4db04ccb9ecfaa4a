/*
 * Pushes a batch of image files through a native recognition engine over one connection:
 * StartEngine opens it, multysend sends the files and collects results, and CloseEngine closes it.
 * multysend keeps the engine's queue between two watermark levels, sending while the reported
 * level is below 24, receiving while it is above 16, then draining what remains. The SendMode
 * picks both the send call and, through RecvAll, the matching receive function, so the two
 * switches must stay in step. Results land in the caller's array, one entry per file index.
 */
using System;
using System.IO;
using DalriDor.Results;
using DalriDor.Types;
using DalriDor.Interop;
using System.Text;

namespace DalriDor
{
	public class GeneralInterface
	{
		private Orbocar m_OnlineEltalinInst = new Orbocar();
		/// <summary>
		/// Set only by a zero return from the open call and cleared only by a zero return from
		/// close; CloseEngine skips the native call while it is false.
		/// </summary>
		public bool m_engineOpen = false;

		public int StartEngine()
		{
			int retVal = 0;
			// Zero means success; any other status is returned unchanged and leaves the engine
			// marked closed.
			if((retVal = m_OnlineEltalinInst.orbocar_open("localhost", "6000", "orbodca", "<password>", "7.0")) == 0)
			{
				m_engineOpen = true;
			}

			return retVal;
		}

		public int CloseEngine()
		{
			int retVal = 0;
			if(m_engineOpen)
			{
				// A failed close leaves m_engineOpen true so the close can be retried; if the
				// engine was never opened, 0 is returned without a native call.
				if((retVal = m_OnlineEltalinInst.orbocar_close(m_OnlineEltalinInst.GetFd())) == 0)
				{
					m_engineOpen = false;
				}

			}
			return retVal;
		}

		/// <summary>
		/// Public so another caller can clear it; sending then stops and multysend falls through to
		/// receiving what was already sent.
		/// </summary>
		public bool bActiveSession = true;

		/// <summary>
		/// result must have at least as many slots as p_files, and in PAYEE mode refs too, since
		/// both are indexed by file position. p_MultiDone skips switching REGULAR mode into multi
		/// mode. Returns the status of the last native call; on an exception it returns that
		/// status, or -1 if it was zero, without receiving outstanding results.
		/// </summary>
		public int multysend(EngineResult[] result, DalriDor.SendMode mode, String directory, FileInfo[] p_files, String[] refs, bool p_MultiDone)
		{
			int retVal = -1;
			int processedFiles = 0;
			int hWM;
			DirectoryInfo dirInfo = new DirectoryInfo(@directory);
			int currentFile  = 0;
			int lwm = 1;
			int hwm = 0;
			int dpm;

			try
			{
				// REGULAR runs in multi mode; SERIAL and PAYEE reset the run mode.
				switch(mode)
				{
					case SendMode.REGULAR:
					{
						if(!p_MultiDone)
						{
							retVal = m_OnlineEltalinInst.SetRunMode(RunMode.ORBOCAR_RUNMODE_MULTI);
						}
					}
						break;

					default:
						retVal = m_OnlineEltalinInst.SetRunMode(RunMode.ORBOCAR_RESET_RUNMODE);
						break;
				}

				retVal = m_OnlineEltalinInst.orbocar_get_dpm(m_OnlineEltalinInst.GetFd(), out dpm, ref lwm, ref hwm);
				
				while(bActiveSession)
				{
					// If each send raised the level by one from 0, 24 of 40 files would go out
					// before this loop stops; a failed watermark read also ends it.
					while(bActiveSession && (m_OnlineEltalinInst.orbocar_get_watermark(m_OnlineEltalinInst.GetFd(), out hWM) == 0 && hWM < 24 ))
					{
						if(currentFile < p_files.Length)
						{
							String currentFileName;
							byte[] imgBuf = GetFileData(p_files[currentFile].FullName);

							currentFileName = p_files[currentFile].Name;

							// A missing entry is created; an entry the caller supplied is reused
							// with only its DocName overwritten.
							if(result[currentFile] == null)
							{
								result[currentFile] = new EngineResult();
							}
							result[currentFile].DocName = currentFileName;
								
							imgBuf = GetFileData(p_files[currentFile].FullName);
							processedFiles++;

							switch(mode)
							{
								case SendMode.REGULAR:
									retVal = m_OnlineEltalinInst.orbocar_adv_send_with_micr(m_OnlineEltalinInst.GetFd(), currentFileName, imgBuf, imgBuf.Length, "", "Default", "", 0, "", "",
										DalriDor.Types.AppType.ORBOCAR_APPTYPE_POD, null, 0, "0", "0");
									break;

								case SendMode.SERIAL:
									retVal = m_OnlineEltalinInst.IcrSend(currentFileName, imgBuf, imgBuf.Length, 0);
									break;


								default:
									PPaySend(currentFileName, imgBuf, imgBuf.Length, refs[currentFile], "Default");
									break;
							}

							currentFile ++;
						}
						else
						{
							break;
						}
					}

					if(currentFile >= p_files.Length)
					{
						break;
					}

					if((retVal = m_OnlineEltalinInst.orbocar_get_watermark(m_OnlineEltalinInst.GetFd(), out hWM)) != 0)
					{
						break;
					}

					// Pulls one result at a time until the level is 16 or less, then resumes
					// sending; the gap between 16 and 24 keeps the phases from swapping on every
					// document.
					while(bActiveSession && (m_OnlineEltalinInst.orbocar_get_watermark(m_OnlineEltalinInst.GetFd(), out hWM) == 0 && hWM > 16))
					{
						processedFiles--;
						RecvAll(result, mode);
					}
				}

				// One receive per send not yet matched, so each sent file is collected once.
				while(processedFiles-- > 0)
				{
					RecvAll(result, mode);
				}

				return retVal;
			}
		
			catch(Exception)
			{
				return retVal != 0 ? retVal : -1;
			}
		}

		/// <summary>
		/// Mirrors the send switch: REGULAR reads AiqaAdv results, SERIAL AdvRecv, any other mode
		/// PPayRecv.
		/// </summary>
		private void RecvAll(EngineResult[] result, DalriDor.SendMode mode)
		{
			switch(mode)
			{
				case DalriDor.SendMode.REGULAR:
					RecvGeneral(result);
					break;
				
				case DalriDor.SendMode.SERIAL:
					RecvSerial(result);
					break;

				default:
					RecvPayee(result);
					break;

			}
		}

		private void RecvGeneral(EngineResult[] result)
		{
			m_OnlineEltalinInst.GetXMLResultByFunction(0, MultiResultFunctions.AiqaAdv, result);
		}

		private void RecvSerial(EngineResult[] result)
		{
			m_OnlineEltalinInst.GetXMLResultByFunction(0, MultiResultFunctions.AdvRecv, result);
		}

		private void RecvPayee(EngineResult[] result)
		{
			m_OnlineEltalinInst.GetXMLResultByFunction(0, MultiResultFunctions.PPayRecv, result);
		}

		/// <summary>
		/// Stream.Read may return fewer bytes than asked, so the offset advances until the full
		/// length is read or Read returns 0 at end of stream.
		/// </summary>
		private static byte[] GetFileData(String currentFile)
		{
			Stream strm = new FileStream(currentFile, FileMode.Open, FileAccess.Read);
			byte[] imgBuf = new byte[strm.Length];
			// Read the image file.
			Int32 Nbytes = (Int32)strm.Length;
			Int32 NbytesRead = 0;
			while (Nbytes > 0)
			{
				Int32 bytesRead = strm.Read(imgBuf, NbytesRead, Nbytes);
				// no more data to read
				if (bytesRead == 0) break;
				NbytesRead += bytesRead;
				Nbytes -= bytesRead;
			}
			strm.Close();

			return imgBuf;
		}

		private Int32 PPaySend(String imgName, byte[] imgBuf, Int32 imgLen, String issuedName, String scanner)
		{
			s_ppay_params ppayp = GetPPayParams(imgName, imgBuf, imgLen, issuedName, scanner);

			// send the ppay file
			Int32 res = m_OnlineEltalinInst.orbocar_ppay_send(m_OnlineEltalinInst.GetFd(), ppayp);
			
			return res;
		}

		/// <summary>
		/// Batch id, threshold 100, doctype and flags are fixed; the image travels as a string
		/// decoded with Encoding.Default, while imglen keeps the byte count.
		/// </summary>
		private static s_ppay_params GetPPayParams(String imgName, byte[] imgBuf, Int32 imgLen, String issuedName, String scanner)
		{
			s_ppay_params param = new s_ppay_params();

			param.batch_id = "fff";
			param.docname = imgName;
			param.doctype = 0;
			param.flags = 0;
			param.img = Encoding.Default.GetString(imgBuf); 
			param.imglen = (UInt32)imgLen;
			param.issued_name = issuedName;
			param.scan_name = scanner;
			param.thresh = 100;
				
			return param;
		}
	}
}
