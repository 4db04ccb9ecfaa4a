using System;
using System.IO;

namespace DalriDor.Utils
{
	/// <summary>The online and offline result logs EltalinPrintUtils writes its lines to.</summary>
	public class LogFiles
	{
		public enum FileMode
		{
			Online,
			offline
		}

		public StreamWriter m_Online_sw;
		public StreamWriter m_Offline_sw;

		/// <summary>Opens (appends to) both logs; returns "" when both are open, else what failed.</summary>
		public string OpenLogFiles(string OnlineFileName, string OfflineFileName, string kind)
		{
			try
			{
				m_Online_sw = new StreamWriter(OnlineFileName, true);
				m_Offline_sw = new StreamWriter(OfflineFileName, true);
				return "";
			}
			catch (Exception ex)
			{
				return String.Format("cannot open the {0} log files: {1}", kind, ex.Message);
			}
		}

		public void CloseLogFile(FileMode mode)
		{
			if (mode == FileMode.Online && m_Online_sw != null)
			{
				m_Online_sw.Close();
				m_Online_sw = null;
			}
			else if (mode == FileMode.offline && m_Offline_sw != null)
			{
				m_Offline_sw.Close();
				m_Offline_sw = null;
			}
		}
	}
}
