/*
 * Stands in for a database by keeping batches, sub-batches and documents in memory as a list of
 * BatchData objects, rewriting the current batch's DataSet as an XML interim file after most
 * changes. FindDevice appends the device ID to the interim folder and reloads any XML files found
 * there. SetBatchInfo then selects or creates the current batch, which the Insert, Set and Correct
 * methods and BatchCompleteEx all act on, so it must run before them. BatchCompleteEx removes
 * invalid items, passes the batch's DataSet to the direct-output writer and deletes the interim
 * file. New IDs come from one shared Random, and configuration lives in an XML file that is read
 * or rewritten on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using System.Reflection;

using Microsoft.Win32;

using VELLENODirectOut;

using VELLENODataBase;



namespace VELLENODataBase
{
	public class IMSDBFree : VELLENODatabase
	{
		/// <summary>
		/// Output writer obtained once per instance; it is initialised in the constructor and
		/// receives the finished batch in BatchCompleteEx.
		/// </summary>
		private VELLENODirectOut.VELLENODirectOut	Output = VELLENODirectOut.VELLENODirectOutArbitrator.GetDirectOut();

		/// <summary>
		/// Every batch this instance knows, both those loaded from interim files and those created
		/// by SetBatchInfo; searched either by batch number plus start time or by batch ID.
		/// </summary>
		private List<BatchData>				BatchList = new System.Collections.Generic.List<BatchData>();

		/// <summary>
		/// Root folder for interim XML files; FindDevice appends the device ID to it once.
		/// </summary>
		private string						InterimFilePath;

		/// <summary>
		/// Batch that the document methods and BatchCompleteEx work on; set by SetBatchInfo and
		/// cleared once output is written. Without it those methods end in their catch blocks and
		/// return 0, -1 or false.
		/// </summary>
		private BatchData					CurrentBatchData;

		/// <summary>
		/// Single source for new batch, sub-batch, image and document IDs; Next() yields a
		/// non-negative int below Int32.MaxValue.
		/// </summary>
		private System.Random				BatchIDGenerator = new System.Random();

		/// <summary>
		/// Loaded lazily on the first note insert or denomination correction; its first table maps
		/// a currency code and enumeration to denomination text.
		/// </summary>
		private System.Data.DataSet			CurrencyDef;

		public IMSDBFree()
		{
			// Opens, or creates if absent, the machine-wide settings key; the interim root
			// defaults to c:\Temp when the value is not set.
			Microsoft.Win32.RegistryKey Reg = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\LanviTo\\VELLENO\\Inserter\\Database");
			
			InterimFilePath = Reg.GetValue("DBFreeInterimPath", "c:\\Temp").ToString();

			Output.initializeOutput();
		}

		//	Retrieve currency information from the database, or from a config file if the database is not available
		private void GetCurrencyDef()
		{
			// Any exception from the SQL path leaves CurrencyDef null so the file fallback below
			// runs; an unconnected database also leaves it null.
			try
			{
				VELLENOCommon.MSSQLDatabase Temp = new VELLENOCommon.MSSQLDatabase();

				if (Temp.IsConnected == true)
				{
					CurrencyDef = Temp.ExecuteQuery("select Denomination, CurrencyCode, Multiplier, BaseUnit, enumeration from Denominations");
				}
			}
			catch
			{
				CurrencyDef = null;
			}			

			//	currency definition from a config file
			if (CurrencyDef == null)
			{
				CurrencyDef = new System.Data.DataSet();

				// The fallback file is CurrencyDef.xml beside the executing assembly; if ReadXml
				// throws, the exception reaches the caller's catch block.
				string Path = System.Reflection.Assembly.GetExecutingAssembly().Location;

				Path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Path), "CurrencyDef.xml");
				CurrencyDef.ReadXml(Path);
			}
		}

		public override bool Connected
		{
			// No server is involved, so this always reports connected.
			get { return true; }
		}

		public override bool Connect(string ConnectionString)
		{
			// The connection string is ignored; only the two document path lookups run.
			RetrieveDocumentStorageDirPath();
			RetrieveDocumentReferencePath();

			return true;
		}

		public override bool FindDevice(string DeviceID)
		{
			// The Contains test makes the folder change and reload happen once per device: root
			// c:\Temp with device D7 becomes c:\Temp\D7 and its files are loaded, and a second
			// call with D7 leaves both alone.
			if ((InterimFilePath.Contains(DeviceID)) == false)
			{
				InterimFilePath = System.IO.Path.Combine(InterimFilePath, DeviceID);

				LoadInProcFiles();
			}
	
			return true;
		}

		public override bool SetDeviceInfo(bool DevicePresentInDatabase, string DeviceID, string DeviceType, Int64 i64CurrentBatch, DateTime SignedOn, DateTime SignedOff)
		{
			return true;
		}

		public override Int64 FindBatch(string DeviceID, string BatchNumber, string BatchStartTime)
		{
			// A batch matches only when both number and start time are equal; 0 means no match.
			BatchData Data = BatchList.Find(batch => { return batch.getInfo("BatchNumber").Equals(BatchNumber) && batch.getInfo("BatchStartTime").Equals(BatchStartTime); });

			if (Data != null)
			{
				return Data.BatchID;
			}

			return 0;
		}

		/// <summary>
		/// An existing batch gets only its end time and sub-batch count updated, keeping number,
		/// labels and user; a new batch gets a random ID and all fields. Either way it becomes the
		/// current batch and the interim file is rewritten.
		/// </summary>
		public override Int64 SetBatchInfo(string DeviceID, Int64 i64CurrentBatch, string BatchNumber, string BatchStartTime, string BatchEndTime, string BatchSubBatchCount, string[] BatchTextField, string User)
		{
			BatchData Data = CurrentBatchData = BatchList.Find(batch => { return batch.getInfo("BatchNumber").Equals(BatchNumber) && batch.getInfo("BatchStartTime").Equals(BatchStartTime); });

			if (Data != null)
			{	
				Data.SetInfo("BatchEndTime", BatchEndTime);
				Data.SetInfo("BatchSubBatchCount", BatchSubBatchCount);
			
			}
			else
			{
				//	create a new batch record
				CurrentBatchData = Data = new BatchData(BatchIDGenerator.Next().ToString());

				BatchList.Add(Data);

				Data.SetInfo("BatchNumber", BatchNumber);
				Data.SetInfo("BatchStartTime", BatchStartTime);

				Data.SetInfo("BatchEndTime", BatchEndTime);
				Data.SetInfo("BatchSubBatchCount", BatchSubBatchCount);

				int Idx = 0;
				// Labels are stored in array order under Label0, Label1 and so on, so {"A","B"}
				// gives Label0=A and Label1=B; an empty array stores none.
				foreach (string Str in BatchTextField)
				{
					Data.SetInfo("Label" + Idx, Str);
					Idx++;
				}

				Data.SetInfo("UserID", User);
			}

			SaveInProcFile();

			return Data.BatchID;
		}
		
		public override Int64 FindSubBatch(string DeviceID, string SubBatchNumber, Int64 i64CurrentBatch)
		{
			// Looks the batch up by ID rather than using the current batch; 0 is returned both for
			// an unknown batch and for an unknown sub-batch.
			BatchData Batch = BatchList.Find(batch => { return batch.BatchID == i64CurrentBatch; });

			if (Batch != null)
			{
				return Batch.FindSubbatch(SubBatchNumber);
			}

			return 0;
		}

		public override Int64 SetSubBatchInfo(string DeviceID, Int64 i64CurrentBatch, Int64 i64CurrentSubBatch, string SubBatchNumber, string SubBatchStartTime, string SubBatchEndTime, string SubBatchDocumentCount, string[] SubBatchTextField)
		{
			try
			{
				BatchData Batch = BatchList.Find(batch => { return batch.BatchID == i64CurrentBatch; });

				if (Batch != null)
				{
					// FindSubbatch returning 0 means not found, so a sub-batch with a fresh random
					// ID is created; otherwise the existing one's fields are overwritten.
					Int64 Subbatch = Batch.FindSubbatch(SubBatchNumber);

					//	if this is a new sub batch then create a subbatch with the batch as its parent
					if (0 == Subbatch)
					{
						Subbatch = Batch.CreateSubbatch(BatchIDGenerator.Next());
					}

					//	set the sub batch data
					Batch.SetSubBatchInfo(Subbatch, "SubBatchNumber", SubBatchNumber);
					Batch.SetSubBatchInfo(Subbatch, "SubBatchStartTime", SubBatchStartTime);
					Batch.SetSubBatchInfo(Subbatch, "SubBatchEndTime", SubBatchEndTime);
					Batch.SetSubBatchInfo(Subbatch, "SubBatchDocumentCount", SubBatchDocumentCount);

					int Idx = 0;
					foreach (string Str in SubBatchTextField)
					{
						// Sub-batch labels use their own prefix, SubBatchLabel0, SubBatchLabel1
						// and so on, separate from the batch's Label fields.
						Batch.SetSubBatchInfo(Subbatch, "SubBatchLabel" + Idx, Str);
						Idx++;
					}

					SaveInProcFile();

					return Subbatch;
				}
				else
				{
					return 0;
				}
			}
			catch
			{
				// Any exception, such as a null label array, returns 0, the same value as not
				// found.
				return 0;
			}
		}

		//	Insert an image into the data base
		public override long InsertImage(int height, int width, string sFinalFilePath, string sReferencePath)
		{
			try
			{
				// Recorded on the current batch under a fresh random ID; 0 is returned on failure.
				long Data = CurrentBatchData.AddImage(BatchIDGenerator.Next(), sFinalFilePath);

				SaveInProcFile();

				return Data;
			}
			catch
			{
				return 0;
			}
		}

		//	Insert a note into the database
		public override Int64 InsertNote(string Currency, Int64 NoteID, Int64 i64FrontImageID, Int64 i64RearImageID, Int64 i64CurrentSubBatch, string SerialNumber, string Denomination, int SequenceNumber, int Series, string DeviceID)
		{
			try
			{
				//	correct currency definition
				if (CurrencyDef == null)
				{
					GetCurrencyDef();
				}

				if (CurrencyDef != null)
				{
					// Filter matches both currency code and enumeration; if several rows match the
					// last one wins, and if none match the incoming Denomination is stored
					// unchanged.
					DataRow[] CurrencyDefRowArray = CurrencyDef.Tables[0].Select("CurrencyCode = '" + Currency + "' and enumeration = '" + Denomination + "'");
					foreach (DataRow Row in CurrencyDefRowArray)
					{
						Denomination = Row["Denomination"].ToString();
					}
				}

				// The caller's NoteID is passed along with a fresh random ID; the sub-batch and
				// image IDs link the note to its sub-batch and images.
				Int64 Note = CurrentBatchData.AddNote(NoteID, BatchIDGenerator.Next(), i64CurrentSubBatch, i64FrontImageID, i64RearImageID, SerialNumber, Denomination, Currency, SequenceNumber);
				SaveInProcFile();
				return Note;
			}
			catch
			{
				// Document inserts report failure as -1, unlike image and sub-batch inserts, which
				// use 0.
				return -1;
			}
		}

		//	Insert a check image into the database
		public override Int64 InsertCheck(string MicrNumber, Int64 CheckID, Int64 i64FrontImageID, Int64 i64RearImageID, Int64 i64CurrentSubBatch, int SequenceNumber, string Currency, float amount, bool modified)
		{
			try
			{
				// Same pattern as InsertNote but without the denomination lookup; amount and
				// modified flag go to the current batch as given.
				Int64 Check = CurrentBatchData.AddCheck(CheckID, BatchIDGenerator.Next(), i64CurrentSubBatch, i64FrontImageID, i64RearImageID, MicrNumber, Currency, SequenceNumber, amount, modified);

				SaveInProcFile();

				return Check;
			}
			catch
			{
				return -1;
			}
		}

		public override Int64 InsertTicket(string TicketNumber, Int64 TicketID, Int64 i64FrontImageID, Int64 i64RearImageID, Int64 i64CurrentSubBatch, int SequenceNumber)
		{
			try
			{
				// Ticket number is passed as the document value; failure returns -1.
				Int64 Ticket = CurrentBatchData.AddTicket(TicketID, BatchIDGenerator.Next(), i64CurrentSubBatch, i64FrontImageID, i64RearImageID, TicketNumber, SequenceNumber);

				SaveInProcFile();

				return Ticket;
			}
			catch
			{
				return -1;
			}
		}

		public override Int64 InsertUnknown(Int64 UnknownID, Int64 i64FrontImageID, Int64 i64RearImageID, Int64 i64CurrentSubBatch, int SequenceNumber)
		{
			try
			{
				// Stores only IDs and sequence number, since an unknown document has no readable
				// value.
				Int64 Unknown = CurrentBatchData.AddUnknownDoc(UnknownID, BatchIDGenerator.Next(), i64CurrentSubBatch, i64FrontImageID, i64RearImageID, SequenceNumber);
				SaveInProcFile();
				return Unknown;
			}
			catch
			{
				return -1;
			}
		}
		
		public override bool SetNoteValid(Int64 i64CurrentSubBatch, Int32 DocumentNumber, string SerialNumber, string docType, Int64 DocID)
		{
			try
			{
				// Document is identified by sub-batch ID and document number on the current batch;
				// true only means no exception occurred.
				CurrentBatchData.SetValid(i64CurrentSubBatch, DocumentNumber, SerialNumber, true);
				SaveInProcFile();
				return true;
			}
			catch
			{
				return false;
			}
		}

		public override bool SetNoteInvalid(Int64 i64CurrentSubBatch, Int32 DocumentNumber, string SerialNumber, string docType, Int64 DocID)
		{
			try
			{
				// Same lookup as SetNoteValid with the flag cleared; RemoveInvalid in
				// BatchCompleteEx acts on the stored flags.
				CurrentBatchData.SetValid(i64CurrentSubBatch, DocumentNumber, SerialNumber, false);
				SaveInProcFile();
				return true;
			}
			catch
			{
				return false;
			}
		}


		//	The db free database doesn't care about serial numbers
		public override bool SetSerialNumber(Int64 i64CurrentSubBatch, Int32 DocumentNumber, string SerialNumber)
		{
			return true;
		}

		public override bool CorrectNoteSerialNumber(Int64 i64CurrentSubBatch, string SerialNumber, Int32 DocumentNumber)
		{
			try
			{
				// Overwrites the stored SerialNumber field of the identified note.
				CurrentBatchData.SetNoteValue(i64CurrentSubBatch, DocumentNumber, "SerialNumber", SerialNumber);
				SaveInProcFile();
				return true;
			}
			catch
			{
				return false;
			}
		}

		public override bool CorrectCheckMicrNumber(Int64 i64CurrentSubBatch, string SerialNumber, Int32 DocumentNumber)
		{
			try
			{
				// The corrected value is stored in the check's MicrNumber field.
				CurrentBatchData.SetCheckValue(i64CurrentSubBatch, DocumentNumber, "MicrNumber", SerialNumber);
				SaveInProcFile();
				return true;
			}
			catch
			{
				return false;
			}
		}

		public override bool CorrectTicketNumber(Int64 i64CurrentSubBatch, string TicketNumber, Int32 DocumentNumber)
		{
			try
			{
				// Ticket numbers are stored in the Barcode field.
				CurrentBatchData.SetTicketValue(i64CurrentSubBatch, DocumentNumber, "Barcode", TicketNumber);
				SaveInProcFile();
				return true;
			}
			catch
			{
				return false;
			}
		}

		//	Set the denomination of a document
		public override bool CorrectDenomination(Int64 i64CurrentSubBatch, Int32 DocumentNumber, string CurrencyCode, string Denomination)
		{

			try
			{
				
				//	correct currency definition
				if (CurrencyDef == null)
				{
					GetCurrencyDef();
				}

				if (CurrencyDef != null)
				{
					// The incoming Denomination is first treated as an enumeration value and
					// replaced by the matching row's Denomination text, as in InsertNote.
					DataRow[] CurrencyDefRowArray = CurrencyDef.Tables[0].Select("CurrencyCode = '" + CurrencyCode + "' and enumeration = '" + Denomination + "'");
					foreach (DataRow Row in CurrencyDefRowArray)
					{
						Denomination = Row["Denomination"].ToString();
					}
				}

				CurrentBatchData.CorrectDenomination(i64CurrentSubBatch, DocumentNumber, CurrencyCode, Denomination);

				SaveInProcFile();

				return true;
			}
			catch
			{
				return false;
			}
			
		}

		//	service document notifications are not stored
		public override bool InsertSDNotification(Int64 i64CurrentSubBatch, Int32 DocumentNumber, string SDCode, bool UserAction)
		{
			return true;
		}

		//	read a config value from an xml configuration file
		#region Configuration

		public override string GetConfigurationValue(string Parameter)
		{
			try
			{
				System.Data.DataSet Data = new DataSet();

				// Relative path, so the file is resolved against the current working directory on
				// every call; a missing file, missing table or unmatched parameter all return an
				// empty string.
				Data.ReadXml("DBFreeConfig.xml");
				
				DataTable ConfigurationTable = Data.Tables["Configuration"];
				
				DataRow[] RowArray = ConfigurationTable.Select("Parameter = '" + Parameter + "'");

				return RowArray[0]["Value"].ToString();
			}
			catch
			{
				return "";
			}
		}

		//	set a configuration value
		public override bool SetConfigurationValue(string Parameter, string Value)
		{
			DataSet Data = new DataSet();
			DataTable ConfigurationTable;

			try
			{
				// An unreadable or missing file is replaced by a new data set holding an empty
				// Parameter/Value table.
				Data.ReadXml("DBFreeConfig.xml");
				ConfigurationTable = Data.Tables["Configuration"];
			}
			catch
			{
				Data = new DataSet("IMSDBFREE");
				ConfigurationTable = new DataTable("Configuration");

				ConfigurationTable.Columns.Add("Parameter");
				ConfigurationTable.Columns.Add("Value");
				
				Data.Tables.Add(ConfigurationTable);
			}

			// Matching rows are removed before the new one is added, so each parameter keeps one
			// row; the whole file is then rewritten.
			DataRow[] RowArray = ConfigurationTable.Select("parameter = '" + Parameter + "'");

			foreach (DataRow Row in RowArray)
			{
				ConfigurationTable.Rows.Remove(Row);
			}

			ConfigurationTable.Rows.Add(Parameter, Value);
			Data.WriteXml("DBFreeConfig.xml");

			return true;
		}

		#endregion


		public override int GetDeviceCount()
		{
			// This backend serves a single device.
			return 1;
		}

		public override void BatchCompleteEx()
		{
			//	save the batch.

			try
			{
				// Order matters: invalid items go before output so the written data set excludes
				// them, and the interim file is deleted only after Write returns. If Write throws,
				// the error is logged and both the file and the current batch remain.
				DraviTia.FlexLog.WriteLine("Batch Complete, Writing Output", DraviTia.FlexLog.LogLevel.LOG_INFO, "IMSDBFree");

				//	remove all invalid items
				RemoveInvalid();

				//	the output writer does the image concatenation
				Output.Write(CurrentBatchData.BatchDS);

				//	then we get rid of the interim file
				DeleteInProcFile();
				CurrentBatchData = null;
				
			}
			catch (Exception E)
			{
				DraviTia.FlexLog.WriteLine("Batch Complete exception " + E.Message, DraviTia.FlexLog.LogLevel.LOG_INFO, "IMSDBFree");	
			}
		}

		//	this needs to be insulated within a try catch as we cant afford to drop a connection if caching can be maintained
		private void RemoveInvalid()
		{
			try
			{
				// A failure here is logged and output continues with the batch as it is.
				CurrentBatchData.RemoveInvalid();
			}
			catch (Exception E)
			{
				DraviTia.FlexLog.WriteLine("Batch Invalid Removal Exception " + E.Message, DraviTia.FlexLog.LogLevel.LOG_ERROR, "IMSDBFree");
			}
		}

		private void SaveInProcFile()
		{
			// Folder is created on demand; the batch's TempFile name is overwritten on every save.
			if (System.IO.Directory.Exists(InterimFilePath) == false)
			{
				System.IO.Directory.CreateDirectory(InterimFilePath);
			}

			CurrentBatchData.BatchDS.WriteXml(System.IO.Path.Combine(InterimFilePath, CurrentBatchData.TempFile));
		}

		private void LoadInProcFiles()
		{
			try
			{
				// Only top-level .xml files are read; an exception stops the loop, but batches
				// already added stay in the list.
				string[] Files = System.IO.Directory.GetFiles(InterimFilePath, "*.xml");

				foreach (string File in Files)
				{
					BatchData Data = new BatchData();

					Data.LoadFromFile(File);

					BatchList.Add(Data);
				}
			}
			catch (Exception E)
			{
				DraviTia.FlexLog.WriteLine("Failed to load inproc files " + E.Message, DraviTia.FlexLog.LogLevel.LOG_INFO, "IMSDBFree");
			}
		}

		private static bool IsWithinDirectory(string Root, string Candidate)
		{
			// Both paths are resolved to full form, and a separator is appended to the root so
			// C:\Out does not accept C:\Output\x.tif; comparison ignores case.
			string FullRoot = Path.GetFullPath(Root);

			if (FullRoot.EndsWith(Path.DirectorySeparatorChar.ToString()) == false)
				FullRoot += Path.DirectorySeparatorChar;

			return Path.GetFullPath(Candidate).StartsWith(FullRoot, StringComparison.OrdinalIgnoreCase);
		}

		private void DeleteInProcFile()
		{
			// Removes only the current batch's interim file.
			System.IO.File.Delete(System.IO.Path.Combine(InterimFilePath, CurrentBatchData.TempFile));
		}

		public override Int64 WriteCompleteImageRecord(int height, int width, System.IO.MemoryStream ms, string filetype, string DeviceID, string BatchNumber, string SubBatchNumber, string FileName)
		{
			RegistryKey Reg = Registry.LocalMachine.CreateSubKey("SOFTWARE\\LanviTo\\VELLENO\\Inserter\\Database");
			string DstPath;

			try
			{
				// Output root defaults to C:\DBFreeOut, and the key is closed even if reading it
				// throws.
				DstPath = Reg.GetValue("DBFreeOutputRoot", "C:\\DBFreeOut").ToString();
			}
			finally
			{
				Reg.Close();
			}

			try
			{
				string sReturnPath;

				// Reference path uses forward slashes: device D1, batch 12, sub-batch 3 gives
				// prefix + D1/12/3/ before the file name is added.
				sReturnPath = sDocumentReferencePath + DeviceID + "/" + BatchNumber + "/" + SubBatchNumber + "/";

				string OutputRoot = DstPath;

				DstPath = Path.Combine(DstPath, DeviceID, BatchNumber, SubBatchNumber);

				string TargetFile = Path.Combine(DstPath, FileName);

				// Returns 0 if the combined target resolves outside the output root, for example
				// when a segment contains .. or a rooted path that Path.Combine lets replace
				// earlier parts.
				if (IsWithinDirectory(OutputRoot, TargetFile) == false)
				{
					return 0;
				}

				DraviTia.FlexLog.WriteLine("Writing file to disk", DraviTia.FlexLog.LogLevel.LOG_DEBUG, DeviceID);
				// A null result means the write failed; otherwise the reference uses the file name
				// from the returned path, which may differ from FileName.
				DstPath = WriteImageFile(ms, TargetFile, filetype);

				if (null == DstPath)
				{
					return 0;
				}
				else
				{
					//	get the reference path
					sReturnPath = sReturnPath + Path.GetFileName(DstPath);

					DraviTia.FlexLog.WriteLine("Image file written or moved! inserting image", DraviTia.FlexLog.LogLevel.LOG_DEBUG, DeviceID);

					// The image is recorded on the current batch, so a batch must already be
					// selected.
					return InsertImage(height, width, DstPath, sReturnPath);
				}
			}
			catch (System.Exception)
			{
				return 0;
			}
		}
	}
}
