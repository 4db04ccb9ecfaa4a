using System;
using System.Data;
using System.Xml;

namespace VELLENODataBase
{
	//	One batch of the database free back end: the batch parameters, its sub batches, documents and images
	//	held in a DataSet in the shape the VELLENODirectOut writers read.
	public class BatchData
	{
		private const string NamePrefix = "Batch";

		private DataSet Data;

		public BatchData()
		{
			Data = CreateSchema(NamePrefix);
		}

		public BatchData(string id)
		{
			Data = CreateSchema(NamePrefix + id);
		}

		public long BatchID
		{
			get { return long.Parse(Data.DataSetName.Substring(NamePrefix.Length)); }
		}

		//	the output and interim files are named after the data set
		public DataSet BatchDS
		{
			get { return Data; }
		}

		public string TempFile
		{
			get { return Data.DataSetName + ".xml"; }
		}

		private static DataSet CreateSchema(string name)
		{
			DataSet ds = new DataSet(name);

			DataTable batch = ds.Tables.Add("Batch");
			batch.Columns.Add("Parameter");
			batch.Columns.Add("Value");

			DataTable subbatch = ds.Tables.Add("Subbatch");
			subbatch.Columns.Add("SubbatchID", typeof(long));
			foreach (string column in new string[] { "SubBatchNumber", "SubBatchStartTime", "SubBatchEndTime", "SubBatchDocumentCount", "SubBatchLabel0", "SubBatchLabel1", "SubBatchLabel2", "SubBatchLabel3", "SubBatchLabel4", "SubBatchLabel5" })
			{
				subbatch.Columns.Add(column);
			}

			DataTable notes = AddDocumentTable(ds, "Notes", "NoteID");
			notes.Columns.Add("SerialNumber");
			notes.Columns.Add("Denomination");
			notes.Columns.Add("Currency");

			DataTable checks = AddDocumentTable(ds, "Checks", "CheckID");
			checks.Columns.Add("MicrNumber");
			checks.Columns.Add("Value", typeof(float));
			checks.Columns.Add("Currency");
			checks.Columns.Add("Modified", typeof(bool));

			DataTable tickets = AddDocumentTable(ds, "Tickets", "TicketID");
			tickets.Columns.Add("Barcode");

			AddDocumentTable(ds, "UnknownDocs", "UnknownDocsID");

			DataTable images = ds.Tables.Add("Images");
			images.Columns.Add("ImageID", typeof(long));
			images.Columns.Add("ImageFilePath");

			return ds;
		}

		private static DataTable AddDocumentTable(DataSet ds, string name, string idColumn)
		{
			DataTable table = ds.Tables.Add(name);
			table.Columns.Add(idColumn, typeof(long));
			table.Columns.Add("SubbatchID", typeof(long));
			table.Columns.Add("SequenceNumber", typeof(int));
			table.Columns.Add("ImageID", typeof(long));
			table.Columns.Add("FrontImageID", typeof(long));
			table.Columns.Add("RearImageID", typeof(long));
			table.Columns.Add("Valid", typeof(int));
			return table;
		}

		//	the interim file is written without a schema, so the tables are built before it is read back
		public void LoadFromFile(string path)
		{
			using (XmlReader reader = XmlReader.Create(path))
			{
				reader.MoveToContent();
				Data.DataSetName = reader.LocalName;
			}
			Data.ReadXml(path, XmlReadMode.IgnoreSchema);
		}

		public string getInfo(string parameter)
		{
			DataRow[] rows = Data.Tables["Batch"].Select("Parameter = '" + parameter.Replace("'", "''") + "'");
			if (rows.Length == 0)
			{
				return "";
			}
			return rows[0]["Value"].ToString();
		}

		public void SetInfo(string parameter, string value)
		{
			DataRow[] rows = Data.Tables["Batch"].Select("Parameter = '" + parameter.Replace("'", "''") + "'");
			if (rows.Length == 0)
			{
				Data.Tables["Batch"].Rows.Add(parameter, value);
			}
			else
			{
				rows[0]["Value"] = value;
			}
		}

		public long FindSubbatch(string number)
		{
			foreach (DataRow row in Data.Tables["Subbatch"].Rows)
			{
				if (row["SubBatchNumber"].ToString().Equals(number))
				{
					return (long)row["SubbatchID"];
				}
			}
			return 0;
		}

		public long CreateSubbatch(int id)
		{
			DataRow row = Data.Tables["Subbatch"].NewRow();
			row["SubbatchID"] = id;
			Data.Tables["Subbatch"].Rows.Add(row);
			return id;
		}

		public void SetSubBatchInfo(long subbatch, string column, string value)
		{
			foreach (DataRow row in Data.Tables["Subbatch"].Select("SubbatchID = " + subbatch))
			{
				row[column] = value;
			}
		}

		public long AddImage(int id, string path)
		{
			Data.Tables["Images"].Rows.Add(id, path);
			return id;
		}

		//	a document id of -1 adds the document, any other id adds the image of its other side
		private DataRow AddDocument(string table, long documentID, int newID, long subbatch, long front, long rear, int sequence)
		{
			DataTable documents = Data.Tables[table];
			if (documentID == -1)
			{
				DataRow row = documents.NewRow();
				row[0] = newID;
				row["SubbatchID"] = subbatch;
				row["SequenceNumber"] = sequence;
				row["ImageID"] = (front == 0) ? rear : front;
				row["FrontImageID"] = front;
				row["RearImageID"] = rear;
				documents.Rows.Add(row);
				return row;
			}

			DataRow[] rows = documents.Select(documents.Columns[0].ColumnName + " = " + documentID);
			if (rows.Length == 0)
			{
				return null;
			}
			if (front != 0)
			{
				rows[0]["FrontImageID"] = front;
				rows[0]["ImageID"] = front;
			}
			if (rear != 0)
			{
				rows[0]["RearImageID"] = rear;
			}
			return rows[0];
		}

		public long AddNote(long noteID, int newID, long subbatch, long front, long rear, string serial, string denomination, string currency, int sequence)
		{
			DataRow row = AddDocument("Notes", noteID, newID, subbatch, front, rear, sequence);
			if (row == null)
			{
				return -1;
			}
			row["SerialNumber"] = serial;
			row["Denomination"] = denomination;
			row["Currency"] = currency;
			return (long)row["NoteID"];
		}

		public long AddCheck(long checkID, int newID, long subbatch, long front, long rear, string micr, string currency, int sequence, float amount, bool modified)
		{
			DataRow row = AddDocument("Checks", checkID, newID, subbatch, front, rear, sequence);
			if (row == null)
			{
				return -1;
			}
			row["MicrNumber"] = micr;
			row["Currency"] = currency;
			row["Value"] = amount;
			row["Modified"] = modified;
			return (long)row["CheckID"];
		}

		public long AddTicket(long ticketID, int newID, long subbatch, long front, long rear, string barcode, int sequence)
		{
			DataRow row = AddDocument("Tickets", ticketID, newID, subbatch, front, rear, sequence);
			if (row == null)
			{
				return -1;
			}
			row["Barcode"] = barcode;
			return (long)row["TicketID"];
		}

		public long AddUnknownDoc(long unknownID, int newID, long subbatch, long front, long rear, int sequence)
		{
			DataRow row = AddDocument("UnknownDocs", unknownID, newID, subbatch, front, rear, sequence);
			if (row == null)
			{
				return -1;
			}
			return (long)row["UnknownDocsID"];
		}

		private DataRow[] FindDocuments(string table, long subbatch, int document)
		{
			return Data.Tables[table].Select("SubbatchID = " + subbatch + " and SequenceNumber = " + document);
		}

		public void SetValid(long subbatch, int document, string serial, bool valid)
		{
			foreach (string table in new string[] { "Notes", "Checks", "Tickets" })
			{
				foreach (DataRow row in FindDocuments(table, subbatch, document))
				{
					row["Valid"] = valid ? 1 : 0;
				}
			}
		}

		public void SetNoteValue(long subbatch, int document, string column, string value)
		{
			SetValue("Notes", subbatch, document, column, value);
		}

		public void SetCheckValue(long subbatch, int document, string column, string value)
		{
			SetValue("Checks", subbatch, document, column, value);
		}

		public void SetTicketValue(long subbatch, int document, string column, string value)
		{
			SetValue("Tickets", subbatch, document, column, value);
		}

		private void SetValue(string table, long subbatch, int document, string column, string value)
		{
			foreach (DataRow row in FindDocuments(table, subbatch, document))
			{
				row[column] = value;
			}
		}

		//	an unknown document becomes a note, or a ticket for denomination 0; a note gets the new denomination
		public void CorrectDenomination(long subbatch, int document, string currency, string denomination)
		{
			DataRow[] unknown = FindDocuments("UnknownDocs", subbatch, document);
			if (unknown.Length == 0)
			{
				foreach (DataRow row in FindDocuments("Notes", subbatch, document))
				{
					row["Currency"] = currency;
					row["Denomination"] = denomination;
				}
				return;
			}

			DataRow doc = unknown[0];
			DataTable table = Data.Tables[denomination.Equals("0") ? "Tickets" : "Notes"];
			DataRow row2 = table.NewRow();
			foreach (string column in new string[] { "SubbatchID", "SequenceNumber", "ImageID", "FrontImageID", "RearImageID", "Valid" })
			{
				row2[column] = doc[column];
			}
			row2[0] = doc["UnknownDocsID"];
			if (denomination.Equals("0"))
			{
				row2["Barcode"] = "UNKNOWN";
			}
			else
			{
				row2["SerialNumber"] = "UNKNOWN";
				row2["Currency"] = currency;
				row2["Denomination"] = denomination;
			}
			table.Rows.Add(row2);
			Data.Tables["UnknownDocs"].Rows.Remove(doc);
		}

		//	drops the invalid documents and their images
		public void RemoveInvalid()
		{
			foreach (string table in new string[] { "Notes", "Checks", "Tickets" })
			{
				foreach (DataRow row in Data.Tables[table].Select("Valid = 0"))
				{
					foreach (DataRow image in Data.Tables["Images"].Select("ImageID = " + row["FrontImageID"] + " or ImageID = " + row["RearImageID"]))
					{
						Data.Tables["Images"].Rows.Remove(image);
					}
					Data.Tables[table].Rows.Remove(row);
				}
			}
		}
	}
}
