// Stand-in for the inserter's SOAP database web service (see DataServiceHost.cs): the calls of the
// IMSDBWebService.VELLENODataService proxy, storing what they are sent in <store>/VELLENODataService.xml,
// one table per kind of record with identity numbers; whole images are written under <store>/images.
using System;
using System.Data;
using System.IO;

namespace VELLENODataServiceStub
{
    public class DataService
    {
        private readonly string folder;

        public DataSet Data { get; private set; }

        public DataService(string storeFolder)
        {
            folder = storeFolder;
            Directory.CreateDirectory(folder);
            Data = new DataSet("VELLENODataService");
            AddTable("Device", "DeviceID", "DeviceType", "LastBatch", "SignedOn", "SignedOff");
            AddTable("Batch", "BatchID", "DeviceID", "BatchNumber", "StartTime", "EndTime", "SubBatchCount", "TextFields");
            AddTable("SubBatch", "SubBatchID", "BatchID", "DeviceID", "SubBatchNumber", "StartTime", "EndTime", "DocumentCount", "TextFields");
            AddTable("Images", "ImageID", "ImageHeight", "ImageWidth", "ImageFilePath", "ImageFileUrl");
            AddTable("Notes", "NoteID", "SubBatchID", "DocumentNumber", "ImageID", "BackImageID", "SerialNumber", "Denomination", "CurrencyCode", "Series", "DeviceID", "Valid");
            AddTable("Checks", "CheckID", "SubBatchID", "DocumentNumber", "ImageID", "BackImageID", "MicrNumber", "CurrencyCode", "Value", "Modified", "Valid");
            AddTable("Tickets", "TicketID", "SubBatchID", "DocumentNumber", "ImageID", "BackImageID", "TicketNumber", "Valid");
            AddTable("UnknownDocs", "UnknownDocsID", "SubBatchID", "DocumentNumber", "ImageID", "BackImageID", "Valid");
            AddTable("SDNotifications", "SubBatchID", "DocumentNumber", "SDCode", "UserAction");
        }

        private void AddTable(string name, params string[] columns)
        {
            DataTable table = Data.Tables.Add(name);
            foreach (string column in columns)
                table.Columns.Add(column);
        }

        private long Insert(string table, params object[] values)
        {
            DataTable t = Data.Tables[table];
            long id = t.Rows.Count + 1;
            object[] row = new object[values.Length + 1];
            row[0] = id;
            values.CopyTo(row, 1);
            t.Rows.Add(row);
            Save();
            return id;
        }

        private DataRow[] Select(string table, string column, object value)
        {
            return Data.Tables[table].Select(column + " = '" + Convert.ToString(value).Replace("'", "''") + "'");
        }

        private DataRow[] Documents(string table, long subBatch, int documentNumber)
        {
            return Data.Tables[table].Select("SubBatchID = '" + subBatch + "' and DocumentNumber = '" + documentNumber + "'");
        }

        private void Save()
        {
            Data.WriteXml(Path.Combine(folder, "VELLENODataService.xml"));
        }

        private bool Update(DataRow[] rows, string column, object value)
        {
            foreach (DataRow row in rows)
                row[column] = value;
            Save();
            return rows.Length > 0;
        }

        public bool FindDevice(string DeviceID)
        {
            return Select("Device", "DeviceID", DeviceID).Length > 0;
        }

        public bool SetDeviceInfo(bool DevicePresentInDatabase, string DeviceID, string DeviceType, long i64CurrentBatch, DateTime SignedOn, DateTime SignedOff)
        {
            foreach (DataRow row in Select("Device", "DeviceID", DeviceID))
                Data.Tables["Device"].Rows.Remove(row);
            Data.Tables["Device"].Rows.Add(DeviceID, DeviceType, i64CurrentBatch, SignedOn, SignedOff);
            Save();
            return true;
        }

        public long FindBatch(string DeviceID, string BatchNumber, string BatchStartTime)
        {
            foreach (DataRow row in Select("Batch", "DeviceID", DeviceID))
                if (row["BatchNumber"].Equals(BatchNumber) && row["StartTime"].Equals(BatchStartTime ?? ""))
                    return long.Parse(row["BatchID"].ToString());
            return 0;
        }

        public long SetBatchInfo(string DeviceID, long i64CurrentBatch, string BatchNumber, string BatchStartTime, string BatchEndTime, string BatchSubBatchCount, string[] BatchTextField)
        {
            string fields = string.Join("|", BatchTextField ?? new string[0]);
            DataRow[] rows = Select("Batch", "BatchID", i64CurrentBatch);
            if (rows.Length == 0)
                return Insert("Batch", DeviceID, BatchNumber, BatchStartTime ?? "", BatchEndTime, BatchSubBatchCount, fields);
            rows[0].ItemArray = new object[] { i64CurrentBatch, DeviceID, BatchNumber, BatchStartTime ?? "", BatchEndTime, BatchSubBatchCount, fields };
            Save();
            return i64CurrentBatch;
        }

        public long FindSubBatch(string DeviceID, string SubBatchNumber, long i64CurrentBatch)
        {
            foreach (DataRow row in Select("SubBatch", "BatchID", i64CurrentBatch))
                if (row["SubBatchNumber"].Equals(SubBatchNumber))
                    return long.Parse(row["SubBatchID"].ToString());
            return 0;
        }

        public long SetSubBatchInfo(string DeviceID, long i64CurrentBatch, long i64CurrentSubBatch, string SubBatchNumber, string SubBatchStartTime, string SubBatchEndTime, string SubBatchDocumentCount, string[] SubBatchTextField)
        {
            string fields = string.Join("|", SubBatchTextField ?? new string[0]);
            DataRow[] rows = Select("SubBatch", "SubBatchID", i64CurrentSubBatch);
            if (rows.Length == 0)
                return Insert("SubBatch", i64CurrentBatch, DeviceID, SubBatchNumber, SubBatchStartTime, SubBatchEndTime, SubBatchDocumentCount, fields);
            rows[0].ItemArray = new object[] { i64CurrentSubBatch, i64CurrentBatch, DeviceID, SubBatchNumber, SubBatchStartTime, SubBatchEndTime, SubBatchDocumentCount, fields };
            Save();
            return i64CurrentSubBatch;
        }

        public long InsertImage(int height, int width, string sFinalFilePath, string sReferencePath)
        {
            return Insert("Images", height, width, sFinalFilePath, sReferencePath);
        }

        // an id of -1 adds the document, another id gives the stored document its back image
        private long InsertDocument(string table, long id, long front, long rear, long subBatch, int documentNumber, params object[] values)
        {
            if (id != -1)
                return Update(Select(table, Data.Tables[table].Columns[0].ColumnName, id), "BackImageID", rear == 0 ? front : rear) ? id : -1;
            object[] row = new object[values.Length + 4];
            row[0] = subBatch;
            row[1] = documentNumber;
            row[2] = front == 0 ? rear : front;
            row[3] = front == 0 ? 0 : rear;
            values.CopyTo(row, 4);
            return Insert(table, row);
        }

        public long InsertNote(string Currency, long noteID, long i64FrontImageID, long i64RearImageID, long i64CurrentSubBatch, string SerialNumber, string Denomination, int SequenceNumber, int Series, string DeviceID)
        {
            return InsertDocument("Notes", noteID, i64FrontImageID, i64RearImageID, i64CurrentSubBatch, SequenceNumber, SerialNumber, Denomination, Currency, Series, DeviceID, null);
        }

        public long InsertCheck(string MicrNumber, long checkID, long i64FrontImageID, long i64RearImageID, long i64CurrentSubBatch, int SequenceNumber, string Currency, float amount, bool modified)
        {
            return InsertDocument("Checks", checkID, i64FrontImageID, i64RearImageID, i64CurrentSubBatch, SequenceNumber, MicrNumber, Currency, amount, modified, null);
        }

        public long InsertTicket(string TicketNumber, long ticketID, long i64FrontImageID, long i64RearImageID, long i64CurrentSubBatch, int SequenceNumber)
        {
            return InsertDocument("Tickets", ticketID, i64FrontImageID, i64RearImageID, i64CurrentSubBatch, SequenceNumber, TicketNumber, null);
        }

        public long InsertUnknown(long unknownID, long i64FrontImageID, long i64RearImageID, long i64CurrentSubBatch, int SequenceNumber)
        {
            return InsertDocument("UnknownDocs", unknownID, i64FrontImageID, i64RearImageID, i64CurrentSubBatch, SequenceNumber, new object[] { null });
        }

        private bool SetValid(long subBatch, int documentNumber, string valid)
        {
            bool found = false;
            foreach (string table in new string[] { "Notes", "Checks", "Tickets", "UnknownDocs" })
                found |= Update(Documents(table, subBatch, documentNumber), "Valid", valid);
            return found;
        }

        public bool SetNoteValid(long i64CurrentSubBatch, int DocumentNumber, string SerialNumber, string docType, long DocID)
        {
            return SetValid(i64CurrentSubBatch, DocumentNumber, "1");
        }

        public bool SetNoteInvalid(long i64CurrentSubBatch, int DocumentNumber, string SerialNumber, string docType, long DocID)
        {
            return SetValid(i64CurrentSubBatch, DocumentNumber, "0");
        }

        public bool SetSerialNumber(long i64CurrentSubBatch, int DocumentNumber, string SerialNumber)
        {
            return Update(Documents("Notes", i64CurrentSubBatch, DocumentNumber), "SerialNumber", SerialNumber);
        }

        public bool CorrectNoteSerialNumber(long i64CurrentSubBatch, string SerialNumber, int DocumentNumber)
        {
            return Update(Documents("Notes", i64CurrentSubBatch, DocumentNumber), "SerialNumber", SerialNumber);
        }

        public bool CorrectCheckMicrNumber(long i64CurrentSubBatch, string MicrNumber, int DocumentNumber)
        {
            return Update(Documents("Checks", i64CurrentSubBatch, DocumentNumber), "MicrNumber", MicrNumber);
        }

        public bool CorrectTicketNumber(long i64CurrentSubBatch, string TicketNumber, int DocumentNumber)
        {
            return Update(Documents("Tickets", i64CurrentSubBatch, DocumentNumber), "TicketNumber", TicketNumber);
        }

        public bool CorrectNoteDenomination(long i64CurrentSubBatch, int DocumentNumber, string CurrencyCode, string Denomination)
        {
            DataRow[] notes = Documents("Notes", i64CurrentSubBatch, DocumentNumber);
            Update(notes, "CurrencyCode", CurrencyCode);
            return Update(notes, "Denomination", Denomination);
        }

        public bool InsertSDNotification(long i64CurrentSubBatch, int DocumentNumber, string SDCode, bool UserAction)
        {
            Data.Tables["SDNotifications"].Rows.Add(i64CurrentSubBatch, DocumentNumber, SDCode, UserAction);
            Save();
            return true;
        }

        // writes the image under <store>/images/<device>/<batch>/<sub batch>/ and records it
        public long WriteCompleteImageRecord(int height, int width, byte[] image, string filetype, string DeviceID, string BatchNumber, string SubBatchNumber, string FileName)
        {
            string root = Path.GetFullPath(Path.Combine(folder, "images"));
            string path = Path.GetFullPath(Path.Combine(root, DeviceID, BatchNumber, SubBatchNumber, FileName));
            if (!path.StartsWith(root + Path.DirectorySeparatorChar))
                return 0;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, image);
            return InsertImage(height, width, path, "images/" + path.Substring(root.Length + 1).Replace(Path.DirectorySeparatorChar, '/'));
        }
    }
}
