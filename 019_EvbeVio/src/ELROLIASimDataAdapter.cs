using System;
using System.IO;
using System.Linq;
using System.Data;
using System.Text;
using System.Net;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

using DraviTia;

namespace EvbeVio
{
	class ELROLIASimDataAdapter : DeviceDataAdapter
	{
		// This is the event to write out a block of data from a device.
		// This will be handled by one of the high level receivers
		public override event WriteDataEvent WriteDataToDisk;

		// This is the event to send any "system" application message.
		// This will be handled by the main application
		public override event ApplicationMessage ApplicationMessageEvent;

		// This is the event to send a batch start to the function which will 
		// handle doing the polling for devices that need it.
		// This will be handled by the main application
		public override event BatchStartHandler BatchStartEvent;

		// This is the event to delete a block of data on the device 
		// This will be handled by one of the high level receivers
		public override event DeleteDataEvent DeleteDataFromDisk;

		// these are the file components of the batch control information
		protected string BatchStartTime;
		protected string BatchNumber;
		protected string BatchEndTime;
		protected string BatchSubBatchCount;
		protected string BatchTextFieldA;
		protected string BatchTextFieldB;
		protected string BatchTextFieldC;
		protected string BatchTextFieldD;
		protected string BatchTextFieldE;
		protected string BatchTextFieldF;

		// these are the file components of the specific subbatch control information
		protected string SubBatchStartTime;
		protected string SubBatchNumber;
		protected string SubBatchEndTime;
		protected string SubBatchDocumentCount;
		protected string SubBatchTextFieldA;
		protected string SubBatchTextFieldB;
		protected string SubBatchTextFieldC;
		protected string SubBatchTextFieldD;
		protected string SubBatchTextFieldE;
		protected string SubBatchTextFieldF;

		// file paths maintained
		protected string sBatchInformationFilePath;
		protected string sSubBatchInformationFilePath;

        // the file paths that batch/subbatch data is created under
        protected string sBatchDirPath;
        protected string sSubBatchDirPath;

		
		// look for a DeviceType element in the XML file and determine if this is of the device type
		// handled by this class
		public override bool IsThisDeviceType(string sFilePath)
		{
			try
			{
				DeviceType = "LCSSIM";
				XDocument xmlDoc = XDocument.Load(sFilePath);
				var deviceTypes = from devices in xmlDoc.Descendants("DeviceType") select devices.Value;

				foreach (string s in deviceTypes)
				{
					if (s.Equals(DeviceType))
						return true;
				}

				return false;
			}
			catch (Exception e)
			{
				FlexLog.WriteLine(e.Message, FlexLog.LogLevel.LOGERROR, DeviceID);
				return false;
			}
		}

		// look at the device type field of the comma separated info packet and determine if this is of the device type
		// handled by this class
		public override bool IsThisDeviceType(byte[] byDeviceInfoPacket)
		{
			try
			{
                DeviceType = "LCSSIM";
                string DeviceInfoContents = Encoding.UTF8.GetString(byDeviceInfoPacket, 0, byDeviceInfoPacket.Length);
                string[] messageParts = DeviceInfoContents.Split(',');

                if (messageParts[3] == DeviceType)
                {
                    DeviceID = messageParts[2];
                    return true;
                }
            }
			catch (Exception e)
			{
				FlexLog.WriteLine(e.Message, FlexLog.LogLevel.LOGERROR, DeviceID);
			}
			return false;
		}



		// This function loads a batch information file and tries to cross reference it
		// against the database.  If it finds a reference it populates the class variables
		// as such.
		public override bool LoadFile(string sFilePath)
		{
			OpenDatabaseConnection();
			bool bRet = false;

			try
			{
				// the file just arrives, we need to determine what it is
				if (sFilePath.Contains(".xml"))
				{
					DataSet ds = new DataSet();
					ReadXmlFile(ds, sFilePath);

					if (ds.Tables.Contains("Device"))
					{
						if (ParseDeviceXml(ds))
						{
							sDeviceInformationFilePath = sFilePath;
							bRet = UpdateDeviceInformation();
						}
					}
					else if (ds.Tables.Contains("Batch"))
					{
						if (ParseBatchXml(ds))
						{
							sBatchInformationFilePath = sFilePath;
							bRet = UpdateBatchInformation();
						}
					}
					else if (ds.Tables.Contains("SubBatch"))
					{
						if (ParseSubBatchXml(ds))
						{
							sSubBatchInformationFilePath = sFilePath;
							bRet = UpdateSubBatchInformation();
						}
					}
                    else
                    {
                        FlexLog.WriteLine(sFilePath + " File Type not identified!", FlexLog.LogLevel.NOTIFY, DeviceID);
                        return true;    // not sure if this is a valid fail...
                    }
                }
                else if (sFilePath.Contains(".dat"))
                {
                    // process the document data file into the database
                    bRet = ProcessDocumentFile(sFilePath);
                }
                else
				{
					FlexLog.WriteLine(sFilePath + " File Type not identified!", FlexLog.LogLevel.NOTIFY, DeviceID);
					return false;
				}

				return bRet;
			}
			catch (Exception e)
			{
				FlexLog.WriteLine(e.Message, FlexLog.LogLevel.LOGERROR, DeviceID);
				return false;
			}
		}

		// This function loads a batch information file and tries to cross reference it
		// against the database.  If it finds a reference it populates the class variables
		// as such.
		public override bool FinalizeFile(string sFilePath)
		{
			bool bRet = false;

			try
			{
				// the file just arrives, we need to determine what it is
				if (sFilePath.Contains(".xml"))
				{
					DataSet ds = new DataSet();
					ReadXmlFile(ds, sFilePath);

					if (ds.Tables.Contains("Device"))
					{
						if (ParseDeviceXml(ds))
						{
							sDeviceInformationFilePath = sFilePath;
							bRet = UpdateDeviceInformation();
						}
					}
					else if (ds.Tables.Contains("Batch"))
					{
						if (ParseBatchXml(ds))
						{
							sBatchInformationFilePath = sFilePath;
							BatchEndTime = DateTime.Now.ToString();
							bRet = UpdateBatchInformation();
						}
					}
					else if (ds.Tables.Contains("SubBatch"))
					{
						if (ParseSubBatchXml(ds))
						{
							sSubBatchInformationFilePath = sFilePath;
							SubBatchEndTime = DateTime.Now.ToString();
							bRet = UpdateSubBatchInformation();
						}
					}
                    else
                    {
                        FlexLog.WriteLine(sFilePath + " File Type not identified!", FlexLog.LogLevel.NOTIFY, DeviceID);
                        return true;    // not sure if this is a valid fail...
                    }
                }
                else if (sFilePath.Contains(".dat"))
                {
                    // process the document data file into the database
                    bRet = ProcessDocumentFile(sFilePath);
                }
                else
				{
					FlexLog.WriteLine(sFilePath + " File Type not identified!", FlexLog.LogLevel.NOTIFY, DeviceID);
					return false;
				}

				return bRet;
			}
			catch (Exception e)
			{
				FlexLog.WriteLine(e.Message, FlexLog.LogLevel.LOGERROR, DeviceID);
				return false;
			}
		}

        // This function processes incoming messages from the channel FlexNet is currently talking to
        // It does not include specific Round Trip polling so it only has to handle CONTROL, BATCH, SUBATCH and INTDATA
        public override byte[] ProcessMessage(byte[] messageBytesIn)
        {
            byte[] returnMessage;

            string control = Encoding.UTF8.GetString(messageBytesIn, 0, 7);

            // handle a CONTROL message!
            if (control.Equals("CONTROL"))
            {
                FlexLog.WriteLine("ProcessMessage : CONTROL Message Received : " + Encoding.UTF8.GetString(messageBytesIn, 0, messageBytesIn.Length), FlexLog.LogLevel.DEBUG, DeviceID);
                bool result = HandleControlMessage(Encoding.UTF8.GetString(messageBytesIn, 0, messageBytesIn.Length));
                if (result)
                    returnMessage = Encoding.UTF8.GetBytes("ACK");
                else
                    returnMessage = Encoding.UTF8.GetBytes("NAK");

                return returnMessage;
            }

            // if we are not in a subbatch, send a NAK - maybe we don't care about this anymore
            if (!this.InSubBatch() || !this.InBatch())
            {
                FlexLog.WriteLine("ProcessMessage : Not in Sub Batch", FlexLog.LogLevel.LOGERROR, DeviceID);
                returnMessage = Encoding.ASCII.GetBytes("NAK");
                return returnMessage;    // should this be a failure or a "no message"...
            }

            // if this isn't a control message write it to the dat file
            WriteDataToDisk(sSubBatchDirPath + DateTime.Now.Ticks.ToString(), messageBytesIn);
            return null;
        }

        // set the base IP address we should use when trying to recover from a lost comms event
        public override void SetBaseIPAddress(IPAddress IPAddressIn)
        {
            IPAddresses.Add(IPAddressIn);
        }


        public override bool PerformRecovery()
        {
            return false;
        }

        /// <summary>
        /// This function determines if the device is in a Batch
        /// </summary>
        /// <returns></returns>
        public override bool InBatch()
        {
            try
            {
                if (BatchNumber.Equals(""))
                    return false;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// This function determines if the device is in a SubBatch
        /// </summary>
        /// <returns></returns>
        public override bool InSubBatch()
        {
            try
            {
                if (SubBatchNumber.Equals(""))
                    return false;
                return true;
            }
            catch
            {
                return false;
            }
        }

        #region Local Functions

		/// <summary>
		/// This function reads an XML file into the data set without resolving
		/// DTDs or external entities
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="sFilePath"></param>
		private static void ReadXmlFile(DataSet ds, string sFilePath)
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.DtdProcessing = DtdProcessing.Prohibit;
			settings.XmlResolver = null;
			using (XmlReader reader = XmlReader.Create(sFilePath, settings))
			{
				ds.ReadXml(reader);
			}
		}

		/// <summary>
		/// This function checks that a name can be used as a single directory or
		/// file name component below the storage path
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		private static bool IsValidPathSegment(string name)
		{
			return name != "." && name != ".." && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
		}

		/// <summary>
		/// This function takes the control message sent from the device and parses 
		/// locally what the command was.  This does not validate with the database - 
		/// that is out for the databaseworker function to decide.
		/// </summary>
		/// <param name="messageIn"></param>
		/// <returns></returns>
		private bool HandleControlMessage(string messageIn)
		{
			DateTime t;
			int i;

			string[] messageParts = messageIn.Split(',');

			// make sure we got a valid command
			if (messageParts.Length < 2)
			{
				FlexLog.WriteLine("HandleControlMessage : Bad Message : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
				return false;
			}

			// if it is the initialization string, device is signing on - give us our ID and we are off
			if (messageParts[1].Equals("DEVINIT"))
			{
				// make sure we have the minimal data
				if (messageParts.Length < 3)
				{
					FlexLog.WriteLine("HandleControlMessage : DEVINIT : Bad Message : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}
                    
				if (!IsValidPathSegment(messageParts[2]))
				{
					FlexLog.WriteLine("HandleControlMessage : DEVINIT : Bad Device ID : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}

				DeviceID = messageParts[2];
                FlexLog.WriteLine("HandleControlMessage : DEVINIT : " + DeviceID, FlexLog.LogLevel.DEBUG, DeviceID);

				// setup the output directory structure
				sDeviceDirPath = DetermineOutputPath();
				if (!sDeviceDirPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
					sDeviceDirPath += Path.DirectorySeparatorChar;
				sDeviceDirPath += DeviceID;
				sDeviceDirPath += Path.DirectorySeparatorChar;

                FlexLog.WriteLine("File outpath will be " + sDeviceDirPath, FlexLog.LogLevel.DEBUG, DeviceID);

				// clear any prior values maintained from the previous sessions
				BatchNumber = "";
				BatchStartTime = "";
				BatchEndTime = "";
				BatchSubBatchCount = "";

                SubBatchNumber = "";
                SubBatchStartTime = "";
                SubBatchEndTime = "";
                SubBatchDocumentCount = "";

				// create a new device info file
				DirectoryInfo devDir = new DirectoryInfo(sDeviceDirPath);
				if (!devDir.Exists)
				{
                    try
                    {
                        devDir.Create();
                    }
                    catch (Exception e)
                    {
                        FlexLog.WriteLine("Error HandleControlMessage : DEVINIT : dir create : " + e.Message, FlexLog.LogLevel.LOGERROR, DeviceID);
                        return false;
                    }
					SignedOn = DateTime.Now;
					WriteDeviceDatXML();
					Thread.Sleep(10);
				}
				else
				{
					// if the directory for the device already exists 
					// lets just pickup where the device left off.
					DataSet ds = new DataSet();
					ReadXmlFile(ds, sDeviceDirPath + DeviceID + ".xml");
					ParseDeviceXml(ds);

					DataTable dt = ds.Tables["Device"];
                    if (dt.Columns.Contains("LastBatch"))
                    {
                        bool bBatchFound = true;
                        string sBatch = dt.Rows[0].ItemArray[dt.Columns.IndexOf("LastBatch")].ToString();
                        string sBatchDir = sDeviceDirPath + sBatch + Path.DirectorySeparatorChar;
                        devDir = new DirectoryInfo(sBatchDir);
                        if (devDir.Exists)
                        {
                            try
                            {
                                DataSet dsBatch = new DataSet();
                                ReadXmlFile(dsBatch, sBatchDir + sBatch + ".xml");
                                ParseBatchXml(dsBatch);
                                sBatchDirPath = sBatchDir;
                                FlexLog.WriteLine(DeviceID + " :  Batch ReStarted : " + sBatch, FlexLog.LogLevel.DEBUG, DeviceID);
                            }
                            catch
                            {
                                bBatchFound = false;
                                FlexLog.WriteLine(DeviceID + " : Cannot retrieve Last Batch Info : " + sBatch, FlexLog.LogLevel.DEBUG, DeviceID);
                            }
                        }
                        if (bBatchFound && dt.Columns.Contains("LastSubBatch"))
                        {
                            string sSubBatch = dt.Rows[0].ItemArray[dt.Columns.IndexOf("LastSubBatch")].ToString();
                            string sSubBatchDir = sBatchDir;
                            if (!sSubBatchDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                                sSubBatchDir += Path.DirectorySeparatorChar;
                            sSubBatchDir += sSubBatch;
                            sSubBatchDir += Path.DirectorySeparatorChar;
                            devDir = new DirectoryInfo(sSubBatchDir);
                            if (devDir.Exists)
                            {
                                try
                                {
                                    DataSet dsSubBatch = new DataSet();
                                    ReadXmlFile(dsSubBatch, sSubBatchDir + sSubBatch + ".xml");
                                    ParseSubBatchXml(dsSubBatch);
                                    sSubBatchDirPath = sSubBatchDir;
                                    FlexLog.WriteLine(DeviceID + " : SubBatch ReStarted : " + sSubBatch, FlexLog.LogLevel.DEBUG, DeviceID);
                                }
                                catch
                                {
                                    FlexLog.WriteLine(DeviceID + " : Cannot retrieve Last SubBatch Info : " + sSubBatch, FlexLog.LogLevel.DEBUG, DeviceID);
                                }
                            }
                        }
                    }

					SignedOn = DateTime.Now;
					WriteDeviceDatXML();
				}
                FlexLog.WriteLine("Device Connected : " + DeviceID, FlexLog.LogLevel.DEBUG, DeviceID);
			}

                // if it is a start batch - lets try to start a batch
			else if (messageParts[1].Equals("STARTBATCH"))
			{
                FlexLog.WriteLine("HandleControlMessage : STARTBATCH : " + DeviceID, FlexLog.LogLevel.DEBUG, DeviceID);

                // make sure not already in a batch
                if (BatchNumber.Length > 0)
                {
                    FlexLog.WriteLine("HandleControlMessage : STARTBATCH : already in batch : " + DeviceID, FlexLog.LogLevel.LOGERROR, DeviceID);
                    return false;
                }

				// make sure this command has enough to be valid 
				if (messageParts.Length < 5)
				{
                    FlexLog.WriteLine("HandleControlMessage : STARTBATCH : Bad Message : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}

				// make sure the batch start time is the correct length (greater than 0 for a start) is actually a time
				BatchStartTime = messageParts[3];
				if (BatchStartTime.Length == 0)
				{
                    FlexLog.WriteLine("HandleControlMessage : STARTBATCH : Bad Batch Start Time : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}
				if (!DateTime.TryParse(BatchStartTime, out t))
				{
                    FlexLog.WriteLine("HandleControlMessage : STARTBATCH : Bad Batch Start Time : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}

				// make sure the batch number is the correct length (greater than 0)
				BatchNumber = messageParts[4];
				if (BatchNumber.Length == 0)
				{
					BatchStartTime = "";
                    FlexLog.WriteLine("HandleControlMessage : STARTBATCH : Bad Batch Number : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}
				if (!IsValidPathSegment(BatchNumber))
				{
					BatchNumber = "";
					BatchStartTime = "";
                    FlexLog.WriteLine("HandleControlMessage : STARTBATCH : Bad Batch Number : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}

				// clear out any stale information
				BatchEndTime = "";
				BatchSubBatchCount = "";

				// make sure we have a valid device ID before prepping the directory
				if (DeviceID == "")
				{
					BatchNumber = "";
					BatchStartTime = "";
                    FlexLog.WriteLine("HandleControlMessage : STARTBATCH : No Device ID", FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}

				// make sure the device directory exists
				DirectoryInfo batchDir;
				batchDir = new DirectoryInfo(sDeviceDirPath);
				if (!batchDir.Exists)
				{
					BatchNumber = "";
					BatchStartTime = "";
                    FlexLog.WriteLine("HandleControlMessage : STARTBATCH : No Device Directory", FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}

				// Append the batch number to the directory
				sBatchDirPath = sDeviceDirPath + BatchNumber + Path.DirectorySeparatorChar;

				// create the batch directory (if it doesn't already exist)
				batchDir = new DirectoryInfo(sBatchDirPath);
				if (!batchDir.Exists)
				{
					try
					{
						batchDir.Create();
					}
					catch (Exception e)
					{
                        BatchNumber = "";
                        BatchStartTime = "";
                        sBatchDirPath = "";
                        FlexLog.WriteLine("Error HandleControlMessage : STARTBATCH : dir create : " + e.Message, FlexLog.LogLevel.LOGERROR, DeviceID);
                        return false;
					}
					WriteBatchDatXML();
					Thread.Sleep(10);
				}
                FlexLog.WriteLine(DeviceID + " : Starting Batch : " + BatchNumber, FlexLog.LogLevel.DEBUG, DeviceID);

                // finally update the device.dat file for a valid batch start
                WriteDeviceDatXML();
			}

			// if it was a startsub command let's start a SubBatch within the device
			else if (messageParts[1].Equals("STARTSUB"))
			{
                FlexLog.WriteLine("HandleControlMessage : STARTSUB : " + DeviceID, FlexLog.LogLevel.DEBUG, DeviceID);
                
                // make sure device isn't already in a subbatch
                if (SubBatchNumber.Length > 0)
                {
                    FlexLog.WriteLine("HandleControlMessage : STARTSUB : already in subbatch : " + DeviceID, FlexLog.LogLevel.LOGERROR, DeviceID);
                    return false;
                }

                // make sure device is in a batch
                if (BatchNumber.Length == 0)
                {
                    FlexLog.WriteLine("HandleControlMessage : STARTSUB : not in batch : " + DeviceID, FlexLog.LogLevel.LOGERROR, DeviceID);
                    return false;                    
                }
                
				// make sure this command has enough to be valid 
				if (messageParts.Length < 6)
				{
                    FlexLog.WriteLine("HandleControlMessage : STARTSUB : Bad Message : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}

				// make sure the subbatch start time is the correct length (greater than 0 for a start) is actually a time
				SubBatchStartTime = messageParts[3];
				if (SubBatchStartTime.Length == 0)
				{
                    FlexLog.WriteLine("HandleControlMessage : STARTSUB : Bad SubBatch Start Time : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}
				if (!DateTime.TryParse(SubBatchStartTime, out t))
				{
                    FlexLog.WriteLine("HandleControlMessage : STARTSUB : Bad SubBatch Start Time : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}

				// make sure the subbatch number is the correct length (greater than 0)
				SubBatchNumber = messageParts[5];
				if (SubBatchNumber.Length == 0)
				{
					SubBatchStartTime = "";
                    FlexLog.WriteLine("HandleControlMessage : STARTSUB : Bad SubBatch Number : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}
				if (!IsValidPathSegment(SubBatchNumber))
				{
					SubBatchNumber = "";
					SubBatchStartTime = "";
                    FlexLog.WriteLine("HandleControlMessage : STARTSUB : Bad SubBatch Number : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}

				// clear out any stale information
				SubBatchEndTime = "";
				SubBatchDocumentCount = "";

                // Make sure the batch directory exists 
				DirectoryInfo subBatchDir;
				subBatchDir = new DirectoryInfo(sBatchDirPath);
				if (!subBatchDir.Exists)
				{
					SubBatchNumber = "";
					SubBatchStartTime = "";
                    FlexLog.WriteLine("HandleControlMessage : STARTSUB : No Batch Directory", FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}

                // Create the subbatch directory
                sSubBatchDirPath = sBatchDirPath;
                if (!sSubBatchDirPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    sSubBatchDirPath += Path.DirectorySeparatorChar;
                sSubBatchDirPath += SubBatchNumber;
                sSubBatchDirPath += Path.DirectorySeparatorChar;

                subBatchDir = new DirectoryInfo(sSubBatchDirPath);
				if (!subBatchDir.Exists)
				{
					try
					{
						subBatchDir.Create();
					}
					catch (Exception e)
					{
                        SubBatchNumber = "";
                        SubBatchStartTime = "";
                        sSubBatchDirPath = "";
                        FlexLog.WriteLine("Error HandleControlMessage : STARTSUB : dir create : " + e.Message, FlexLog.LogLevel.LOGERROR, DeviceID);
                        return false;
					}
					WriteSubBatchDatXML();
					Thread.Sleep(10);
				}
                FlexLog.WriteLine(DeviceID + " : Starting SubBatch : " + SubBatchNumber, FlexLog.LogLevel.DEBUG, DeviceID);
                
                // finally update the batch.dat file for a valid subbatch start
                WriteBatchDatXML();
			}

                // if an endsub was called end the subbatch
			else if (messageParts[1].Equals("ENDSUB"))
			{
                FlexLog.WriteLine("HandleControlMessage : ENDSUB : " + DeviceID, FlexLog.LogLevel.DEBUG, DeviceID);
			
                // make sure device is in a subbatch
                if (SubBatchNumber.Length == 0)
                {
                    FlexLog.WriteLine("HandleControlMessage : ENDSUB : not in subbatch : " + DeviceID, FlexLog.LogLevel.LOGERROR, DeviceID);
                    return false;
                }
                
				// make sure this command has enough to be valid 
				if (messageParts.Length < 7)
				{
                    FlexLog.WriteLine("HandleControlMessage : ENDSUB : Bad Message : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}

                // get the end time, validate it, update the end-time and document counts 
				SubBatchEndTime = messageParts[3];
				if (SubBatchEndTime.Length == 0)
				{
                    FlexLog.WriteLine("HandleControlMessage : ENDSUB : Bad SubBatch End Time : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}
				if (!DateTime.TryParse(SubBatchEndTime, out t))
				{
                    SubBatchEndTime = "";
                    FlexLog.WriteLine("HandleControlMessage : ENDSUB : Bad SubBatch End Time : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}

				SubBatchDocumentCount = messageParts[6];
				if (SubBatchDocumentCount.Length == 0)
				{
                    SubBatchEndTime = "";
                    FlexLog.WriteLine("HandleControlMessage : ENDSUB : Bad SubBatch Document Count : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}

				if (!Int32.TryParse(SubBatchDocumentCount, out i))
				{
                    SubBatchEndTime = "";
                    FlexLog.WriteLine("HandleControlMessage : ENDSUB : Bad SubBatch Document Count : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}

                // finally write out the updated files to the file system
				WriteSubBatchDatXML();
                WriteBatchDatXML();

                // clean out the temporary subbatch variables
                SubBatchEndTime = "";
				SubBatchStartTime = "";
                SubBatchNumber = "";
                SubBatchDocumentCount = "";
		    }

            // finally the ENDBATCH
			else if (messageParts[1].Equals("ENDBATCH"))
			{
                FlexLog.WriteLine("HandleControlMessage : ENDBATCH : " + DeviceID, FlexLog.LogLevel.DEBUG, DeviceID);
				// make sure device is in a batch 
                if (BatchNumber.Length == 0)
                {
                    FlexLog.WriteLine("HandleControlMessage : ENDBATCH : not in batch : " + DeviceID, FlexLog.LogLevel.LOGERROR, DeviceID);
                    return false;
                }

				// make sure this command has enough to be valid 
				if (messageParts.Length < 6)
				{
                    FlexLog.WriteLine("HandleControlMessage : ENDBATCH : Bad Message : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}

                // get the time 
				BatchEndTime = messageParts[3];
				if (BatchEndTime.Length == 0)
				{
                    FlexLog.WriteLine("HandleControlMessage : ENDBATCH : Bad Batch End Time : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}
				if (!DateTime.TryParse(BatchEndTime, out t))
				{
                    BatchEndTime = "";
                    FlexLog.WriteLine("HandleControlMessage : ENDBATCH : Bad Batch End Time : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}

                // get the subbatch count
                BatchSubBatchCount = messageParts[5];
				if (BatchSubBatchCount.Length == 0)
				{
                    BatchEndTime = "";
                    FlexLog.WriteLine("HandleControlMessage : ENDBATCH : Bad SubBatch Count : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}

				if (!Int32.TryParse(BatchSubBatchCount, out i))
				{
                    BatchEndTime = "";
                    FlexLog.WriteLine("HandleControlMessage : ENDBATCH : Bad SubBatch Count : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
					return false;
				}
                
                // finally write out the updated batch dat file and lets clean up for the next one!
				WriteBatchDatXML();
                WriteDeviceDatXML();
                
                // clear out any left over batch information
				BatchEndTime = "";
				BatchStartTime = "";
                BatchNumber = "";
                BatchSubBatchCount = "";
			}
			else
			{
                FlexLog.WriteLine("HandleControlMessage : Bad Message : " + messageIn, FlexLog.LogLevel.LOGERROR, DeviceID);
				return false;
			}

			return true;

		}

		/// <summary>
		/// This function takes the message and writes it out as XML files in the proper
		/// format for the rest of the VELLENO 2012 system 
		/// </summary>
		private void WriteDeviceDatXML()
		{
			DataSet ds = new DataSet();

			// write out the device.dat file
			try
			{
				ds.DataSetName = "root";

				DataTable dt = new DataTable("Device");
				dt.Columns.Add("DeviceID");
				dt.Columns.Add("LastBatch");
				dt.Columns.Add("DeviceType");
                dt.Columns.Add("LastSubBatch");
				dt.Columns.Add("SignOnDate");
				dt.Columns.Add("SocketLostDate");

				DataRow dr = dt.NewRow();
				dr["DeviceID"] = DeviceID;
				dr["LastBatch"] = BatchNumber;
				dr["DeviceType"] = DeviceType;
                dr["LastSubBatch"] = SubBatchNumber;

				dr["SignOnDate"] = SignedOn;
				dr["SocketLostDate"] = SignedOff;

				dt.Rows.Add(dr);
				ds.Tables.Add(dt);
			}
			catch (Exception udcg)
			{
                FlexLog.WriteLine("Error Creating Device XML Data : " + udcg.Message, FlexLog.LogLevel.LOGERROR, DeviceID);
				return;
			}

            WriteXMLDataToFile(ds, sDeviceDirPath + DeviceID + ".xml", sDeviceDirPath + DeviceID + "_ERROR.xml");
        }

		/// <summary>
		/// This function creates the VELLENO 2012 batch dat file
		/// </summary>
		private void WriteBatchDatXML()
		{
			DataSet ds = new DataSet();

			// write out the batch.dat
			try
			{
				ds.DataSetName = "root";

				DataTable batchTable = new DataTable("Batch");
				batchTable.Columns.Add("DeviceID");
				batchTable.Columns.Add("StartTime");
				batchTable.Columns.Add("EndTime");
				batchTable.Columns.Add("SubBatchCount");
				batchTable.Columns.Add("TextFieldA");
				batchTable.Columns.Add("TextFieldB");
				batchTable.Columns.Add("TextFieldC");
				batchTable.Columns.Add("TextFieldD");
				batchTable.Columns.Add("TextFieldE");
				batchTable.Columns.Add("TextFieldF");
				batchTable.Columns.Add("BatchNumber");
				batchTable.Columns.Add("LastUpdate");

				DataRow row = batchTable.NewRow();
				row["DeviceID"] = DeviceID;
				row["StartTime"] = BatchStartTime;
				row["EndTime"] = BatchEndTime;
				row["SubBatchCount"] = BatchSubBatchCount;
				row["TextFieldA"] = "";
				row["TextFieldB"] = "";
				row["TextFieldC"] = "";
				row["TextFieldD"] = "";
				row["TextFieldE"] = "";
				row["TextFieldF"] = "";
				row["BatchNumber"] = BatchNumber;

				if (BatchEndTime.Equals(""))
					row["LastUpdate"] = BatchStartTime;
				else
					row["LastUpdate"] = BatchEndTime;

				batchTable.Rows.Add(row);
				ds.Tables.Add(batchTable);
			}
			catch (Exception udcg)
			{
                FlexLog.WriteLine("Error Creating Batch XML Data : " + udcg.Message, FlexLog.LogLevel.LOGERROR, DeviceID);
				return;
			}

            WriteXMLDataToFile(ds, sBatchDirPath + BatchNumber + ".xml", sBatchDirPath + BatchNumber + "_ERROR.xml");
        }

		/// <summary>
		/// This function creates the VELLENO 2012 subbatch xml file
		/// </summary>
		private void WriteSubBatchDatXML()
		{
			DataSet ds = new DataSet();
			
			// write out the subbatch.xml
			try
			{
				ds.DataSetName = "root";
				DataTable subBatchTable = new DataTable("SubBatch");
				subBatchTable.Columns.Add("DeviceID");
				subBatchTable.Columns.Add("BatchID");
				subBatchTable.Columns.Add("StartTime");
				subBatchTable.Columns.Add("EndTime");
				subBatchTable.Columns.Add("DocumentCount");
				subBatchTable.Columns.Add("TextFieldA");
				subBatchTable.Columns.Add("TextFieldB");
				subBatchTable.Columns.Add("TextFieldC");
				subBatchTable.Columns.Add("TextFieldD");
				subBatchTable.Columns.Add("TextFieldE");
				subBatchTable.Columns.Add("TextFieldF");
				subBatchTable.Columns.Add("SubBatchNumber");
				subBatchTable.Columns.Add("LastUpdate");

				DataRow row = subBatchTable.NewRow();
				row["DeviceID"] = DeviceID;
				row["BatchID"] = BatchNumber;
				row["StartTime"] = SubBatchStartTime;
				row["EndTime"] = SubBatchEndTime;
				row["DocumentCount"] = SubBatchDocumentCount;
				row["TextFieldA"] = "";
				row["TextFieldB"] = "";
				row["TextFieldC"] = "";
				row["TextFieldD"] = "";
				row["TextFieldE"] = "";
				row["TextFieldF"] = "";
				row["SubBatchNumber"] = SubBatchNumber;

				if (SubBatchEndTime.Equals(""))
					row["LastUpdate"] = SubBatchStartTime;
				else
					row["LastUpdate"] = SubBatchEndTime;

				subBatchTable.Rows.Add(row);
				ds.Tables.Add(subBatchTable);
			}
            catch (Exception errorNote)
            {
                FlexLog.WriteLine("Error writing SubBatch Data XML File : " + errorNote.Message, FlexLog.LogLevel.NOTIFY, DeviceID);
                return;
            }

            WriteXMLDataToFile(ds, sSubBatchDirPath + SubBatchNumber + ".xml", sSubBatchDirPath + SubBatchNumber + "_ERROR.xml");
        }

        /// <summary>
        /// This function reaches into the registry to determine where the VELLENO 2012
        /// data collection is writing to.
        /// </summary>
        /// <returns></returns>
        private string DetermineOutputPath()
        {
            string sOutputPath = "";

            try
            {
                // interrogate the registry to determine where to write files out
                Microsoft.Win32.RegistryKey LMKey = Microsoft.Win32.Registry.LocalMachine;
                Microsoft.Win32.RegistryKey SFTWRKey = LMKey.OpenSubKey("SOFTWARE\\LanviTo\\VELLENO\\Receiver\\StoragePaths");

                sOutputPath = (string)SFTWRKey.GetValue("StoragePath0", "c:\\temp");
                FlexLog.WriteLine("output path is " + sOutputPath, FlexLog.LogLevel.INFORMATIONAL, DeviceID);
            }
            catch (Exception e)
            {
                string error = string.Format("Registry Key StoragePath Missing: {0}", e);
                FlexLog.WriteLine(error, FlexLog.LogLevel.INFORMATIONAL, DeviceID);
            }

            if (sOutputPath.Length == 0)
            {
                sOutputPath = "c:\\temp";
                FlexLog.WriteLine("The \"StoragePath\" Registry Key is Missing. Output will be " + sOutputPath, FlexLog.LogLevel.LOGERROR, DeviceID);
            }

            return sOutputPath;
        }

		/// <summary>
		/// This function takes the message listed in Figure 5.2-5 VELLENO Specification v3
		/// (device.xml) and parses it into the correct member variables of this class
		/// </summary>
		/// <param name="ds"></param>
		private bool ParseDeviceXml(DataSet ds)
		{
			try
			{
				DataTable dt = ds.Tables["Device"];

				if (dt.Columns.Contains("DeviceID"))
					DeviceID = dt.Rows[0].ItemArray[dt.Columns.IndexOf("DeviceID")].ToString();
				if (dt.Columns.Contains("DeviceType"))
					DeviceType = dt.Rows[0].ItemArray[dt.Columns.IndexOf("DeviceType")].ToString();
                if (dt.Columns.Contains("SignOnDate"))
                    SignedOn = DateTime.Parse(dt.Rows[0].ItemArray[dt.Columns.IndexOf("SignOnDate")].ToString());
                if (dt.Columns.Contains("SocketLostDate"))
                    SignedOff = DateTime.Parse(dt.Rows[0].ItemArray[dt.Columns.IndexOf("SocketLostDate")].ToString());

				return true;
			}
			catch (Exception wedet)
			{
                FlexLog.WriteLine("failed parsing device XML " + wedet.Message, FlexLog.LogLevel.NOTIFY, DeviceID);
				return false;
			}
		}


		/// <summary>
		/// This function takes the message listed in Figure 5.2-5 VELLENO Specification v3
		/// (device.xml) and updates the database tables with the data
		/// </summary>
		private bool UpdateDeviceInformation()
		{
			try
			{
				bool DeviceRef = Database.FindDevice(DeviceID);
				return Database.SetDeviceInfo(DeviceRef, DeviceID, DeviceType, i64CurrentBatch, SignedOn, SignedOff);
			}
			catch (Exception wedsdv)
			{
                FlexLog.WriteLine("Error Processing device info file " + wedsdv.Message, FlexLog.LogLevel.NOTIFY, DeviceID);
				return false;
			}
		}


		/// <summary>
		/// This function takes the message listed in Figure 5.2-6 VELLENO Specification v3
		/// (batch.xml) and parses it into the correct member variables of this class
		/// </summary>
		/// <param name="ds"></param>
		private bool ParseBatchXml(DataSet ds)
		{
			try
			{
				DataTable dt = ds.Tables["Batch"];

				string temp = dt.Rows[0].ItemArray[dt.Columns.IndexOf("DeviceID")].ToString();
				if (temp.Equals(DeviceID))
				{
					if (dt.Columns.Contains("StartTime"))
						BatchStartTime = dt.Rows[0].ItemArray[dt.Columns.IndexOf("StartTime")].ToString();
					if (dt.Columns.Contains("EndTime"))
					{
						string et = dt.Rows[0].ItemArray[dt.Columns.IndexOf("EndTime")].ToString();
                        DraviTia.FlexLog.WriteLine("EndTime = ->" + et + "<-", FlexLog.LogLevel.INTERMEDIATE, DeviceID);

						if (et.Length > 1)
						{
							BatchEndTime = et;
						}
						else
							BatchEndTime = null;
					}
					if (dt.Columns.Contains("BatchNumber"))
						BatchNumber = dt.Rows[0].ItemArray[dt.Columns.IndexOf("BatchNumber")].ToString();
					if (dt.Columns.Contains("SubBatchCount"))
						BatchSubBatchCount = dt.Rows[0].ItemArray[dt.Columns.IndexOf("SubBatchCount")].ToString();
					if (dt.Columns.Contains("TextFieldA"))
						BatchTextFieldA = dt.Rows[0].ItemArray[dt.Columns.IndexOf("TextFieldA")].ToString();
					if (dt.Columns.Contains("TextFieldB"))
						BatchTextFieldB = dt.Rows[0].ItemArray[dt.Columns.IndexOf("TextFieldB")].ToString();
					if (dt.Columns.Contains("TextFieldC"))
						BatchTextFieldC = dt.Rows[0].ItemArray[dt.Columns.IndexOf("TextFieldC")].ToString();
					if (dt.Columns.Contains("TextFieldD"))
						BatchTextFieldD = dt.Rows[0].ItemArray[dt.Columns.IndexOf("TextFieldD")].ToString();
					if (dt.Columns.Contains("TextFieldE"))
						BatchTextFieldE = dt.Rows[0].ItemArray[dt.Columns.IndexOf("TextFieldE")].ToString();
					if (dt.Columns.Contains("TextFieldF"))
						BatchTextFieldF = dt.Rows[0].ItemArray[dt.Columns.IndexOf("TextFieldF")].ToString();
				}

				return true;
			}
			catch (Exception web)
			{
                FlexLog.WriteLine("failed parsing batch XML " + web.Message, FlexLog.LogLevel.NOTIFY, DeviceID);
				return false;
			}
		}

		/// <summary>
		/// This function takes the message listed in Figure 5.2-6 VELLENO Specification v3
		/// (batch.xml) and updates the database tables with the data
		/// </summary>
		private bool UpdateBatchInformation()
		{
			try
			{
				// update the file manager with the new info

				if (i64CurrentBatch == 0)
				{
					i64CurrentBatch = Database.FindBatch(DeviceID, BatchNumber, BatchStartTime);
				}
				String [] customValues = { BatchTextFieldA, BatchTextFieldB, BatchTextFieldC, BatchTextFieldD, BatchTextFieldE, BatchTextFieldF};
				i64CurrentBatch = Database.SetBatchInfo(DeviceID, i64CurrentBatch, BatchNumber, BatchStartTime, BatchEndTime, BatchSubBatchCount, customValues, null);
				return BatchEndTime != null;
			}
			catch (Exception wedbv)
			{
                FlexLog.WriteLine("Error Processing batch information " + wedbv.Message, FlexLog.LogLevel.NOTIFY, DeviceID);
				return false;
			}
		}


		/// <summary>
		/// This function takes the message listed in Figure 5.2-7 VELLENO Specification v3
		/// (subbatch.xml) and parses it into the correct member variables of this class
		/// </summary>
		/// <param name="ds"></param>
		private bool ParseSubBatchXml(DataSet ds)
		{
			try
			{
				DataTable dt = ds.Tables["SubBatch"];

				string temp = dt.Rows[0].ItemArray[dt.Columns.IndexOf("DeviceID")].ToString();
				if (temp.Equals(DeviceID))
				{
					if (dt.Columns.Contains("StartTime"))
						SubBatchStartTime = dt.Rows[0].ItemArray[dt.Columns.IndexOf("StartTime")].ToString();
					if (dt.Columns.Contains("EndTime"))
					{
						string st = dt.Rows[0].ItemArray[dt.Columns.IndexOf("EndTime")].ToString();
						if (st.Length > 1)
						{
							SubBatchEndTime = st;
						}
						else
							SubBatchEndTime = null;
					}
					if (dt.Columns.Contains("SubBatchNumber"))
						SubBatchNumber = dt.Rows[0].ItemArray[dt.Columns.IndexOf("SubBatchNumber")].ToString();
					if (dt.Columns.Contains("DocumentCount"))
						SubBatchDocumentCount = dt.Rows[0].ItemArray[dt.Columns.IndexOf("DocumentCount")].ToString();
					if (dt.Columns.Contains("TextFieldA"))
						SubBatchTextFieldA = dt.Rows[0].ItemArray[dt.Columns.IndexOf("TextFieldA")].ToString();
					if (dt.Columns.Contains("TextFieldB"))
						SubBatchTextFieldB = dt.Rows[0].ItemArray[dt.Columns.IndexOf("TextFieldB")].ToString();
					if (dt.Columns.Contains("TextFieldC"))
						SubBatchTextFieldC = dt.Rows[0].ItemArray[dt.Columns.IndexOf("TextFieldC")].ToString();
					if (dt.Columns.Contains("TextFieldD"))
						SubBatchTextFieldD = dt.Rows[0].ItemArray[dt.Columns.IndexOf("TextFieldD")].ToString();
					if (dt.Columns.Contains("TextFieldE"))
						SubBatchTextFieldE = dt.Rows[0].ItemArray[dt.Columns.IndexOf("TextFieldE")].ToString();
					if (dt.Columns.Contains("TextFieldF"))
						SubBatchTextFieldF = dt.Rows[0].ItemArray[dt.Columns.IndexOf("TextFieldF")].ToString();
				}

				return true;
			}
			catch (Exception web)
			{
                FlexLog.WriteLine("Failed Parsing SubBatch information file " + web.Message, FlexLog.LogLevel.NOTIFY, DeviceID);
				return false;
			}
		}

		/// <summary>
		/// This function takes the message listed in Figure 5.2-7 VELLENO Specification v3
		/// (subbatch.xml) and updates the database tables with the data
		/// </summary>
		private bool UpdateSubBatchInformation()
		{
			try
			{
				// update the file manager with the new info
				if (i64CurrentSubBatch == 0)
				{
					i64CurrentSubBatch = Database.FindSubBatch(DeviceID, SubBatchNumber, i64CurrentBatch);
				}

				String[] customValues = { SubBatchTextFieldA, SubBatchTextFieldB, SubBatchTextFieldC, SubBatchTextFieldD, SubBatchTextFieldE, SubBatchTextFieldF };
				i64CurrentSubBatch = Database.SetSubBatchInfo(DeviceID, i64CurrentBatch, i64CurrentSubBatch, SubBatchNumber, SubBatchStartTime, SubBatchEndTime, SubBatchDocumentCount, customValues);

				// return true if the sub batch is finished
				return (SubBatchEndTime != null);
			}
			catch (Exception wedsbv)
			{
                FlexLog.WriteLine("Error Processing subbatch information " + wedsbv.Message, FlexLog.LogLevel.NOTIFY, DeviceID);
				return false;
			}
		}
		#endregion

        #region Local Socket Message Handling Functions

        public override int GetSocketMessageHeaderLength()
        {
            OrgDataFileParsing Parser = new OrgDataFileParsing();
            return Parser.GetSocketMSGSize();
        }

        public override int GetMessageLengthFromSocketHeader(byte[] btSocketHeader)
        {
            OrgDataFileParsing Parser = new OrgDataFileParsing();
            return Parser.GetMessageLength(btSocketHeader);
        }

        public override byte[] SocketMsgPing()
        {
            OrgDataFileParsing Parser = new OrgDataFileParsing();
            return Parser.SocketMessagePing();
        }

        public override byte[] GetImageAck()
        {
            OrgDataFileParsing Parser = new OrgDataFileParsing();
            return Parser.GetImageAck();
        }

        #endregion
        private bool ProcessDocumentFile(string sFilePath)
        {
            try
            {
                OrgDataFileParsing dataFileObj = new OrgDataFileParsing();
                if (!dataFileObj.LoadRawDataFile(sFilePath))
                    return true;

                string filename = Path.GetFileNameWithoutExtension(sFilePath);
                MemoryStream jpegMemStream = this.WriteToJpeg(dataFileObj);

                long imageRecord = Database.WriteCompleteImageRecord((int)dataFileObj.diagDat.height, (int)dataFileObj.diagDat.width, jpegMemStream, "Note", DeviceID, BatchNumber, SubBatchNumber, filename);
                if(imageRecord == 0)
                    return false;

                FlexLog.WriteLine("image written to DB, writing to notes", FlexLog.LogLevel.DEBUG, DeviceID);
                FlexLog.WriteLine(dataFileObj.diagDat.denomination + " " + dataFileObj.diagDat.serialNumber + " " + imageRecord + " " + i64CurrentSubBatch, FlexLog.LogLevel.DEBUG, DeviceID);
                if(dataFileObj.diagDat.denomination == 0)
                    dataFileObj.diagDat.denomination = 10;

                Database.InsertNote("", -1, imageRecord, 0, i64CurrentSubBatch, Encoding.UTF8.GetString(dataFileObj.diagDat.serialNumber), dataFileObj.diagDat.denomination.ToString(), 0, 0, "");
                return true;
            }
            catch (Exception e)
            {
                FlexLog.WriteLine("Error Processing a data file " + e, DraviTia.FlexLog.LogLevel.LOGERROR, DeviceID);
                return false;
            }
        }

        private MemoryStream WriteToJpeg(OrgDataFileParsing dfp)
        {
            // the template and the image come in two different formats, so we simply
            // write the template followed by the image rather than the format we maintain for VELLENO.
            MemoryStream jpeg = new MemoryStream();
            BinaryWriter dataWriter = new BinaryWriter(jpeg);

            dataWriter.Write(dfp.TiffTemplate);
            dataWriter.Write(dfp.TiffImage);

            return jpeg;
        }

        public override bool WriteShutDownInfo()
        {
            SignedOff = DateTime.Now;
            WriteDeviceDatXML();
            return true;
        }
    }
}
