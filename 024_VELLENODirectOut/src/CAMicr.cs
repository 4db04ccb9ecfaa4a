using System;
using System.Linq;

namespace VELLENODirectOut
{
	/// <summary>
	/// This class is used to deconstruct a MICR line in proper format to send to Arbitrator.
	/// Why does this exist?  This is needed because a MICR line is localized based on the region.
	/// When collecting the MICR from the check readers the region is left out so it is uncertain below to the information, epc, RT, etc.
	/// </summary>
	public class CAMicr
	{		
		string CurrentMICR;
		public string RoutingNumber
		{
			get 
			{ 
				if(sRouting != null) 
					return sRouting;
				else
					return "";
			}
		}
		public string EPC
		{
			get
			{
				if(sEPC != null) 
					return sEPC;
				else
					return "";
			}
		}
		public string SerialNumber
		{
			get
			{
				if(sSerial != null)
					return sSerial;
				else
					return "";
			}
		}
		public string AccountNumber
		{
			get
			{
				if(sAccount != null)
					return sAccount;
				else
					return "";
			}
		}
		public string BusinessSerialNumber
		{
			get
			{
				if(sAuxOnUs != null)
					return sAuxOnUs;
				else
					return "";
			}
		}

		string sRouting;
		string sEPC;
		string sSerial;
		string sAccount;
		string sAuxOnUs;

		public CAMicr(string MICRIn)
		{
			CurrentMICR = MICRIn;
			Parse();
		}

		private void Parse()
		{
			//////////////////////
			// [Credit check]
			// C:100000015:111000012:<12341234<1234
			//////////////////////
			if (CurrentMICR != null)
			{
				int iFirstColon = CurrentMICR.IndexOf(":");
				if (iFirstColon > 0)
				{
					sEPC = CurrentMICR.Substring(iFirstColon - 1, 1);
				}

				string sWorkString = CurrentMICR.Substring(iFirstColon + 1);//string left behind.  100000015:111000012:<12341234<1234
				int iSecondColon = sWorkString.IndexOf(":");
				if (iSecondColon > 0)
				{
					sRouting = sWorkString.Substring(0, iSecondColon);
				}

				string sWorkMICR = sWorkString.Substring(sWorkString.IndexOf(":") + 1);//chopping off routing number.  <12341234<1234
				if (sWorkMICR.IndexOf("<") == 0) //could be column shifted in field due to processing.
				{
					sWorkMICR = sWorkMICR.Substring(1);
				}

				//Now find account number and serial
				int iPos = sWorkMICR.IndexOf("<");
				if (iPos > 0)
				{
					sAccount = sWorkMICR.Substring(0, sWorkMICR.IndexOf("<"));
				}

				sSerial = sWorkMICR.Substring(sWorkMICR.IndexOf("<") + 1);

				//Check if the aux on-us field needs parsing
				int iFirstOne = CurrentMICR.IndexOf("<");
				if (iFirstOne == 0)
				{
					sWorkMICR = CurrentMICR.Substring(iFirstOne + 1);
					int iForcedRetCheck = sWorkMICR.IndexOf("<");
					if (iForcedRetCheck > 0)
					{
						sAuxOnUs = sWorkMICR.Substring(0, iForcedRetCheck);
					}
				}
			}
		}
	}
}
