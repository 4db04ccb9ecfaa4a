/*
 * Stores and updates records in a SQL Server database over one SqlConnection that Connect opens
 * and every other method reuses, so Connect must succeed first. Records form a chain: a device
 * row, then batches and sub-batches keyed by generated IDs, then image files written to disk and
 * recorded in Images, then note, check, ticket or unknown-document rows that point at a sub-batch
 * and at image IDs. Insert methods return the new identity from scope_identity. For batches,
 * sub-batches and images, 0 means not found or failed; document methods take -1 to mean insert and
 * return -1 on failure. Other methods mark documents valid or invalid, log missing ones, correct
 * stored values and read or write configuration rows.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using DraviTia;

namespace VELLENODataBase
{
    /// <summary>
    /// Every public method catches its own exceptions and reports failure through its return value,
    /// except Connected, Disconnect and FindDuplicateTicket, which let errors reach the caller.
    /// </summary>
    public class IMSMSSQL : VELLENODatabase
    {
        /// <summary>
        /// The one connection every query in this class runs on. It is null until Connect assigns
        /// it, and no command here opens or closes it on its own.
        /// </summary>
        SqlConnection sqlConn;

        /// <summary>
        /// Gives true only when the state is exactly Open; Closed, Connecting and Broken all give
        /// false. Reading it before any Connect call throws, since sqlConn is still null then.
        /// </summary>
        public override bool Connected
        {
            get
            {
                if (sqlConn.State != ConnectionState.Open)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Creates and opens a new connection, then runs the two path retrievals. Any exception
        /// from the connection string, the open or either retrieval yields false. On a false result
        /// sqlConn may already hold the new connection, opened or not, because it is assigned
        /// before Open is called.
        /// </summary>
        public override bool Connect(string ConnectionString)
        {
            try
            {
                sqlConn = new SqlConnection(ConnectionString);
                sqlConn.Open();

                RetrieveDocumentStorageDirPath();

                RetrieveDocumentReferencePath();

                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Closes the connection when the object is finalized. The empty catch absorbs the
        /// NullReferenceException raised when Connect was never called, and any error from closing.
        /// </summary>
        ~IMSMSSQL()
        {
            try
            {
                sqlConn.Close();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Unlike the finalizer, this throws if Connect was never called, because sqlConn is still
        /// null.
        /// </summary>
        public override void Disconnect()
        {
            sqlConn.Close();
        }

        /// <summary>
        /// Checks if the device is in the database
        /// </summary>
        /// <param name="DeviceID"></param>
        /// <returns></returns>
        public override bool FindDevice(string DeviceID)
        {
            // Gives true when at least one device row matches the parameterized ID. No match and
            // any query error both give false, so false cannot tell a missing device apart from a
            // failed lookup.
            try
            {
                SqlDataAdapter da = new SqlDataAdapter("Select DeviceID from device where deviceID = @DeviceID", sqlConn);
                AddTextParameter(da.SelectCommand, "@DeviceID", DeviceID);
                DataSet ds = new DataSet();
                da.Fill(ds, "device");
                if (ds.Tables[0].Rows.Count > 0)
                    return true;
            }
            catch
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// Update or Insert device information in to the database
        /// </summary>
        /// <param name="DevicePresentInDatabase">Is the device already in there?</param>
        /// <param name="DeviceID"></param>
        /// <param name="DeviceType"></param>
        /// <param name="i64CurrentBatch"></param>
        /// <param name="SignedOn"></param>
        /// <param name="SignedOff"></param>
        /// <returns></returns>
        public override bool SetDeviceInfo(bool DevicePresentInDatabase, string DeviceID, string DeviceType,
            long i64CurrentBatch, DateTime SignedOn, DateTime SignedOff)
        {
            try
            {
                // True updates the existing row and false inserts a new one. The flag is taken as
                // given and is not checked against the table; FindDevice's result has the matching
                // meaning.
                if (DevicePresentInDatabase == true)
                {
                    // A DateTime left at its default has year 1. Adding 1999 years moves it to
                    // year 2000 with month, day and time unchanged, so year 1 is never written.
                    if (SignedOff.Year == 1)
                    {
                        SignedOff = SignedOff.AddYears(1999);
                    }
                    // The batch number and both dates are put straight into the statement text.
                    // The dates go through DateTime's current-culture ToString, so how the server
                    // reads them depends on that culture. The device type and ID are sent as
                    // parameters.
                    string sql = "Update device set Lastbatch = '" + i64CurrentBatch + "', " +
                        "DeviceType = @DeviceType, " +
                        "SignedOnDate = '" + SignedOn + "', " +
                        "SignedOffDate = '" + SignedOff + "'" +
                        " where DeviceID = @DeviceID";
                    SqlCommand sqlCommand = new SqlCommand(sql, sqlConn);
                    AddTextParameter(sqlCommand, "@DeviceType", DeviceType);
                    AddTextParameter(sqlCommand, "@DeviceID", DeviceID);
                    sqlCommand.ExecuteNonQuery();
                    return true;
                }
                // Insert path: writes the type, the ID and a fixed display-type literal. The batch
                // number and the sign-on and sign-off dates passed in are not stored by this
                // statement.
                string sql1 = "insert into device (DeviceType, DeviceID, displaytype) values (@DeviceType, @DeviceID, 'briraRa')";
                SqlCommand sqlCommand1 = new SqlCommand(sql1, sqlConn);
                AddTextParameter(sqlCommand1, "@DeviceType", DeviceType);
                AddTextParameter(sqlCommand1, "@DeviceID", DeviceID);
                sqlCommand1.ExecuteNonQuery();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Finds a batchID with the following information
        /// </summary>
        /// <param name="DeviceID"></param>
        /// <param name="BatchNumber"></param>
        /// <param name="BatchStartTime"></param>
        /// <returns></returns>
        public override long FindBatch(string DeviceID, string BatchNumber, string BatchStartTime)
        {
            try
            {
                // Takes the highest BatchID among rows that match device, batch number and start
                // time, so if the same batch was inserted more than once the latest row wins. The
                // start time is passed as a string parameter.
                SqlDataAdapter da = new SqlDataAdapter("Select top 1 BatchID from Batch where deviceID = @DeviceID" +
                                    " and BatchNumber = @BatchNumber and StartTime = @StartTime" +
                                    " order by BatchID desc", sqlConn);
                AddTextParameter(da.SelectCommand, "@DeviceID", DeviceID);
                AddTextParameter(da.SelectCommand, "@BatchNumber", BatchNumber);
                AddTextParameter(da.SelectCommand, "@StartTime", BatchStartTime);

                DataSet ds = new DataSet();
                da.Fill(ds, "Batch");
                // Looks up the column by name and parses its text. With no matching row, Rows[0]
                // throws and the catch returns 0. A 0 is also the value SetBatchInfo treats as a
                // request to insert a new batch.
                return Int64.Parse(ds.Tables[0].Rows[0].ItemArray.GetValue(ds.Tables[0].Columns.IndexOf("BatchID")).ToString());
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Inserts or Updates a Batch record
        /// </summary>
        /// <param name="DeviceID"></param>
        /// <param name="i64CurrentBatch"></param>
        /// <param name="BatchNumber"></param>
        /// <param name="BatchStartTime"></param>
        /// <param name="BatchEndTime"></param>
        /// <param name="BatchSubBatchCount"></param>
        /// <param name="BatchTextField"></param>
        /// <param name="User"></param>
        /// <returns></returns>
        public override long SetBatchInfo(string DeviceID, long i64CurrentBatch, string BatchNumber, string BatchStartTime,
            string BatchEndTime, string BatchSubBatchCount, string[] BatchTextField, string User)
        {
            try
            {
                // A nonzero ID updates that batch and returns the same ID; 0 inserts a new batch
                // and returns its generated ID. Any exception yields 0, including a null
                // BatchTextField or one with fewer than six entries.
                if (i64CurrentBatch != 0)
                {
                    //Update Batch Info
                    StringBuilder sql_batch = new StringBuilder("Update Batch set LastUpdate = '" +
                        DateTime.Now.ToString(new System.Globalization.CultureInfo("en-US")) + "'");
                    // Each optional column is appended only when its value is non-null, so a null
                    // argument leaves the stored value unchanged. User is not written on update.
                    if (BatchEndTime != null)
                        sql_batch.Append(", endtime = @EndTime");
                    if (BatchSubBatchCount != null)
                        sql_batch.Append(", SubBatchCount = @SubBatchCount");
                    if (BatchTextField[0] != null)
                        sql_batch.Append(", TextFieldA = @TextFieldA");
                    if (BatchTextField[1] != null)
                        sql_batch.Append(", TextFieldB = @TextFieldB");
                    if (BatchTextField[2] != null)
                        sql_batch.Append(", TextFieldC = @TextFieldC");
                    if (BatchTextField[3] != null)
                        sql_batch.Append(", TextFieldD = @TextFieldD");
                    if (BatchTextField[4] != null)
                        sql_batch.Append(", TextFieldE = @TextFieldE");
                    if (BatchTextField[5] != null)
                        sql_batch.Append(", TextFieldF = @TextFieldF");

                    // The batch ID is a long, so it enters the text as plain digits with no
                    // quotes.
                    sql_batch.Append(" where BatchID = " + i64CurrentBatch);


                    // The logged text shows the statement with its parameter placeholders and the
                    // inlined batch ID, but not the parameter values.
                    FlexLog.WriteLine(sql_batch.ToString(), FlexLog.LogLevel.DEBUG, "Database IMSMSSQL");
                    SqlCommand sqlCommand = new SqlCommand(sql_batch.ToString(), sqlConn);
                    // Every parameter is added even when its column was skipped above.
                    // AddTextParameter turns null into an empty string, so no parameter value is
                    // null, and skipped ones simply are not referenced in the text.
                    AddTextParameter(sqlCommand, "@EndTime", BatchEndTime);
                    AddTextParameter(sqlCommand, "@SubBatchCount", BatchSubBatchCount);
                    AddTextFieldParameters(sqlCommand, BatchTextField);
                    sqlCommand.ExecuteNonQuery();

                    return i64CurrentBatch;

                }
                else
                {
                    // The column list and the value list come from two runs of the same null
                    // checks, so each added column lines up with its parameter; change both lists
                    // together. BatchEndTime is not written on insert.
                    StringBuilder sql_batch = new StringBuilder("insert into batch (DeviceID, BatchNumber, StartTime");
                    if (BatchSubBatchCount != null)
                        sql_batch.Append(", SubBatchCount");
                    if (BatchTextField[0] != null)
                        sql_batch.Append(", TextFieldA");
                    if (BatchTextField[1] != null)
                        sql_batch.Append(", TextFieldB");
                    if (BatchTextField[2] != null)
                        sql_batch.Append(", TextFieldC");
                    if (BatchTextField[3] != null)
                        sql_batch.Append(", TextFieldD");
                    if (BatchTextField[4] != null)
                        sql_batch.Append(", TextFieldE");
                    if (BatchTextField[5] != null)
                        sql_batch.Append(", TextFieldF");
                    if (User != null)
                        sql_batch.Append(", UserID");
                    sql_batch.Append(") values (@DeviceID, @BatchNumber, @StartTime");
                    if (BatchSubBatchCount != null)
                        sql_batch.Append(", @SubBatchCount");
                    if (BatchTextField[0] != null)
                        sql_batch.Append(", @TextFieldA");
                    if (BatchTextField[1] != null)
                        sql_batch.Append(", @TextFieldB");
                    if (BatchTextField[2] != null)
                        sql_batch.Append(", @TextFieldC");
                    if (BatchTextField[3] != null)
                        sql_batch.Append(", @TextFieldD");
                    if (BatchTextField[4] != null)
                        sql_batch.Append(", @TextFieldE");
                    if (BatchTextField[5] != null)
                        sql_batch.Append(", @TextFieldF");
                    if (User != null)
                        sql_batch.Append(", @UserID");


                    // Appending select scope_identity makes the same command return the identity
                    // created by this insert. The insert itself yields no result set, so this
                    // select becomes the first table that Fill loads.
                    sql_batch.Append(") select scope_identity()");


                    FlexLog.WriteLine(sql_batch.ToString(), FlexLog.LogLevel.DEBUG, "Database IMSMSSQL");
                    SqlDataAdapter da2 = new SqlDataAdapter(sql_batch.ToString(), sqlConn);
                    AddTextParameter(da2.SelectCommand, "@DeviceID", DeviceID);
                    AddTextParameter(da2.SelectCommand, "@BatchNumber", BatchNumber);
                    AddTextParameter(da2.SelectCommand, "@StartTime", BatchStartTime);
                    AddTextParameter(da2.SelectCommand, "@SubBatchCount", BatchSubBatchCount);
                    AddTextFieldParameters(da2.SelectCommand, BatchTextField);
                    AddTextParameter(da2.SelectCommand, "@UserID", User);
                    DataSet ds2 = new DataSet();
                    da2.Fill(ds2, "Batch");

                    // The new ID is logged from the same cell that is parsed for the return value.
                    FlexLog.WriteLine("Batch Inserted BatchID = " + ds2.Tables[0].Rows[0].ItemArray[0].ToString(), FlexLog.LogLevel.DEBUG, "IMSMSSQL");

                    // scope_identity comes back as a decimal. Its string form is parsed to Int64,
                    // which turns an identity of 42 into the long 42.
                    return (Int64.Parse(ds2.Tables[0].Rows[0].ItemArray[0].ToString()));
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// Finds a SubBatchID that matches the following
        /// </summary>
        /// <param name="DeviceID"></param>
        /// <param name="SubBatchNumber"></param>
        /// <param name="i64CurrentBatch"></param>
        /// <returns></returns>
        public override long FindSubBatch(string DeviceID, string SubBatchNumber, long i64CurrentBatch)
        {
            try
            {
                // Matches on device, sub-batch number and parent batch, and takes the highest
                // SubBatchID. The batch ID is inlined as a quoted literal, which the server
                // converts for the comparison. With no match, Rows[0] throws and the method
                // returns 0.
                SqlDataAdapter da = new SqlDataAdapter("Select top 1 SubBatchID from SubBatch where deviceID = @DeviceID" +
                " and SubBatchNumber = @SubBatchNumber and BatchID = '" +
                i64CurrentBatch + "' order by SubBatchID desc   ", sqlConn);
                AddTextParameter(da.SelectCommand, "@DeviceID", DeviceID);
                AddTextParameter(da.SelectCommand, "@SubBatchNumber", SubBatchNumber);
                DataSet ds = new DataSet();
                da.Fill(ds, "Batch");
                return Int64.Parse(ds.Tables[0].Rows[0].ItemArray.GetValue(ds.Tables[0].Columns.IndexOf("SubBatchID")).ToString());
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Inserts or updates SubBatch record
        /// </summary>
        /// <param name="DeviceID"></param>
        /// <param name="i64CurrentBatch"></param>
        /// <param name="i64CurrentSubBatch"></param>
        /// <param name="SubBatchNumber"></param>
        /// <param name="SubBatchStartTime"></param>
        /// <param name="SubBatchEndTime"></param>
        /// <param name="SubBatchDocumentCount"></param>
        /// <param name="SubBatchTextField"></param>
        /// <returns></returns>
        public override long SetSubBatchInfo(string DeviceID, long i64CurrentBatch,
            long i64CurrentSubBatch, string SubBatchNumber, string SubBatchStartTime, string SubBatchEndTime,
            string SubBatchDocumentCount, string[] SubBatchTextField)
        {
            try
            {
                // Only a positive ID updates; 0 or a negative ID inserts. SetBatchInfo differs
                // here, since there any nonzero ID updates. The update sets LastUpdate and, when
                // they are non-null, the end time and document count; text fields are never
                // written on update.
                if (i64CurrentSubBatch > 0)
                {
                    StringBuilder sql_subBatch = new StringBuilder("Update SubBatch set LastUpdate = '" +
                        DateTime.Now.ToString(new System.Globalization.CultureInfo("en-US")) + "'");
                    if (SubBatchEndTime != null)
                        sql_subBatch.Append(", endtime = @EndTime");
                    if (SubBatchDocumentCount != null)
                        sql_subBatch.Append(", DocumentCount = @DocumentCount");

                    sql_subBatch.Append(" where SubBatchID = " + i64CurrentSubBatch);

                    FlexLog.WriteLine(sql_subBatch.ToString(), FlexLog.LogLevel.DEBUG, "Database IMSMSSQL");
                    SqlCommand sqlCommand = new SqlCommand(sql_subBatch.ToString(), sqlConn);
                    AddTextParameter(sqlCommand, "@EndTime", SubBatchEndTime);
                    AddTextParameter(sqlCommand, "@DocumentCount", SubBatchDocumentCount);
                    sqlCommand.ExecuteNonQuery();

                    return i64CurrentSubBatch;
                }
                else
                {
                    // The insert builds matching column and value lists in the same way as
                    // SetBatchInfo. The batch link is written only when i64CurrentBatch is
                    // nonzero, as a quoted literal, so a sub-batch inserted with 0 gets no BatchId
                    // value from this statement. SubBatchEndTime is not written on insert.
                    StringBuilder sql1 = new StringBuilder("insert into subbatch (DeviceID, SubBatchNumber, StartTime");
                    if (SubBatchDocumentCount != null)
                        sql1.Append(", DocumentCount");
                    if (SubBatchTextField[0] != null)
                        sql1.Append(", TextFieldA");
                    if (SubBatchTextField[1] != null)
                        sql1.Append(", TextFieldB");
                    if (SubBatchTextField[2] != null)
                        sql1.Append(", TextFieldC");
                    if (SubBatchTextField[3] != null)
                        sql1.Append(", TextFieldD");
                    if (SubBatchTextField[4] != null)
                        sql1.Append(", TextFieldE");
                    if (SubBatchTextField[5] != null)
                        sql1.Append(", TextFieldF");
                    if (i64CurrentBatch != 0)
                        sql1.Append(", BatchId");

                    sql1.Append(") values (@DeviceID, @SubBatchNumber, @StartTime");
                    if (SubBatchDocumentCount != null)
                        sql1.Append(", @DocumentCount");
                    if (SubBatchTextField[0] != null)
                        sql1.Append(", @TextFieldA");
                    if (SubBatchTextField[1] != null)
                        sql1.Append(", @TextFieldB");
                    if (SubBatchTextField[2] != null)
                        sql1.Append(", @TextFieldC");
                    if (SubBatchTextField[3] != null)
                        sql1.Append(", @TextFieldD");
                    if (SubBatchTextField[4] != null)
                        sql1.Append(", @TextFieldE");
                    if (SubBatchTextField[5] != null)
                        sql1.Append(", @TextFieldF");
                    if (i64CurrentBatch != 0)
                        sql1.Append(", '" + i64CurrentBatch + "'");

                    // Returns the generated SubBatchID read from the first cell of the filled
                    // table. Any failure returns 0, including a text-field array with fewer than
                    // six entries.
                    sql1.Append(") select scope_identity() ");

                    FlexLog.WriteLine(sql1.ToString(), FlexLog.LogLevel.DEBUG, "Database IMSMSSQL");
                    SqlDataAdapter da3 = new SqlDataAdapter(sql1.ToString(), sqlConn);
                    AddTextParameter(da3.SelectCommand, "@DeviceID", DeviceID);
                    AddTextParameter(da3.SelectCommand, "@SubBatchNumber", SubBatchNumber);
                    AddTextParameter(da3.SelectCommand, "@StartTime", SubBatchStartTime);
                    AddTextParameter(da3.SelectCommand, "@DocumentCount", SubBatchDocumentCount);
                    AddTextFieldParameters(da3.SelectCommand, SubBatchTextField);
                    DataSet ds3 = new DataSet();
                    da3.Fill(ds3, "SubBatch");
                    return (Int64.Parse(ds3.Tables[0].Rows[0].ItemArray[0].ToString()));
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// Inserts Image
        /// </summary>
        /// <param name="height"></param>
        /// <param name="width"></param>
        /// <param name="sFinalFilePath"></param>
        /// <param name="sReferencePath"></param>
        /// <returns></returns>
        public override Int64 InsertImage(int height, int width, string sFinalFilePath, string sReferencePath)
        {
            try
            {
                // Inserts the image row and selects its new identity in the same command. The
                // returned ID is what the note, check, ticket and unknown-document methods take as
                // front or rear image IDs.
                SqlCommand sqlCommand = new SqlCommand("Insert into Images (ImageHeight, ImageWidth, ImageFilePath, ImageFileUrl) Values(@Height, @Width, @ImagePath, @ImageUrl)select scope_identity()",
                    sqlConn);
                sqlCommand.Parameters.Add("@Width", SqlDbType.Int).Value = width;
                sqlCommand.Parameters.Add("@Height", SqlDbType.Int).Value = height;
                sqlCommand.Parameters.Add("@ImagePath", SqlDbType.NVarChar, 255).Value = sFinalFilePath;
                sqlCommand.Parameters.Add("@ImageURL", SqlDbType.NVarChar, 255).Value = sReferencePath;
                DataSet ds = new DataSet();
                // The reader yields the identity as its first column. It is closed before
                // returning, because an open reader would block the next command on this shared
                // connection. Any failure returns 0, which the document methods treat as no image.
                SqlDataReader dr = sqlCommand.ExecuteReader();
                dr.Read();
                string ss = dr[0].ToString();
                dr.Close();
                return Int64.Parse(ss);
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// inserts or updates a note
        /// </summary>
        /// <param name="Currency"></param>
        /// <param name="NoteID"></param>
        /// <param name="i64FrontImageID"></param>
        /// <param name="i64RearImageID"></param>
        /// <param name="i64CurrentSubBatch"></param>
        /// <param name="SerialNumber"></param>
        /// <param name="Denomination"></param>
        /// <param name="SequenceNumber"></param>
        /// <param name="Series"></param>
        /// <returns></returns>
        public override long InsertNote(string Currency, Int64 NoteID, Int64 i64FrontImageID, Int64 i64RearImageID, Int64 i64CurrentSubBatch,
            string SerialNumber, string Denomination, int SequenceNumber, int Series, string DeviceID)
        {
            // NoteID -1 inserts and returns the new NoteID; any other value updates that note and
            // returns it unchanged. Both branches return -1 on any exception, including a null
            // DeviceID or SerialNumber.
            if (NoteID == -1)
            {
                try
                {
                    SqlCommand sqlCommand;
                    // Uses the insert without BackImageID when the device ID is exactly BRIRARA2,
                    // or when the serial has no run of five dashes and is not UNKNOWN. Otherwise a
                    // back image is stored too. For example, serial ----- from another device
                    // takes the second form.
                    if(DeviceID.Equals("BRIRARA2") || (!SerialNumber.Contains("-----") && !SerialNumber.Equals("UNKNOWN"))
)
                        sqlCommand = new SqlCommand("insert into notes (Denomination, SerialNumber, ImageID, SubBatchID, " +
                        "CurrencyCode, DocumentNumber, Series) values (@Denomination, @SerialNumber, @ImageID, @SubBatchID, @CurrencyCode, @DocumentNumber, @Series)select scope_identity()"
                        , sqlConn);
                    else
                    {
                        sqlCommand = new SqlCommand("insert into notes (Denomination, SerialNumber, ImageID, SubBatchID, " +
                        "CurrencyCode, DocumentNumber, Series, BackImageID) values (@Denomination, @SerialNumber, @ImageID, @SubBatchID, @CurrencyCode, @DocumentNumber, @Series, @BackImageID)select scope_identity()"
                        , sqlConn);
                        // When the serial has five dashes and the front image is nonzero, the
                        // front ID is also stored as the back image. Otherwise the rear ID is
                        // used, which may be 0.
                        if (SerialNumber.Contains("-----") && i64FrontImageID != 0)//Issue
                        {
                            sqlCommand.Parameters.Add("@BackImageID", SqlDbType.BigInt).Value = i64FrontImageID;
                        }
                        else//All other cases
                        {
                            sqlCommand.Parameters.Add("@BackImageID", SqlDbType.BigInt).Value = i64RearImageID;
                        }
                    }
                    sqlCommand.Parameters.Add("@Denomination", SqlDbType.NChar, 10).Value = Denomination;
                    sqlCommand.Parameters.Add("@SerialNumber", SqlDbType.NVarChar, 255).Value = SerialNumber;
                    // A zero front image falls back to the rear ID, so ImageID gets whichever
                    // image exists. For example, front 0 and rear 7 stores 7. Serial ----- with
                    // front 12 and rear 0 stores 12 in both ImageID and BackImageID.
                    if (i64FrontImageID == 0)
                    {
                        sqlCommand.Parameters.Add("@ImageID", SqlDbType.BigInt).Value = i64RearImageID;
                    }
                    else
                    {
                        sqlCommand.Parameters.Add("@ImageID", SqlDbType.BigInt).Value = i64FrontImageID;
                    }
                    sqlCommand.Parameters.Add("@SubBatchID", SqlDbType.BigInt).Value = i64CurrentSubBatch;
                    sqlCommand.Parameters.Add("@DocumentNumber", SqlDbType.Int).Value = SequenceNumber;
                    sqlCommand.Parameters.Add("@Series", SqlDbType.Int).Value = Series;
                    sqlCommand.Parameters.Add("@CurrencyCode", SqlDbType.NVarChar, 5).Value = Currency;
                    SqlDataReader dr = sqlCommand.ExecuteReader();
                    dr.Read();
                    string ss = dr[0].ToString();
                    dr.Close();
                    return Int64.Parse(ss);
                }
                catch
                {
                    return -1;
                }
            }
            else
            {
                try
                {
                    string sqlstring = "";
                    // The update test looks for four dashes, not five. For BRIRARA2, a four-dash
                    // serial or UNKNOWN, only BackImageID changes, to the rear ID or, when that is
                    // 0, the front ID. Otherwise denomination, serial, currency, series and
                    // ImageID are rewritten, with ImageID using the same rear-before-front choice.
                    // The row must match both NoteID and DocumentNumber.
                    if (DeviceID.Equals("BRIRARA2") || SerialNumber.Contains("----") || SerialNumber.Equals("UNKNOWN"))
                    {
                        sqlstring = "update Notes set BackImageID = " + ((i64RearImageID == 0) ? i64FrontImageID : i64RearImageID) +
                            " where DocumentNumber = " + SequenceNumber + " and NoteID = " + NoteID + ";";
                    }
                    else
                    {
                        sqlstring = "update Notes set Denomination = @Denomination" +
                        ", SerialNumber = @SerialNumber, ImageID = " + ((i64RearImageID == 0) ? i64FrontImageID : i64RearImageID) +
                        ", CurrencyCode = @CurrencyCode, Series = " + Series + " where DocumentNumber = " + SequenceNumber + " and NoteID = " + NoteID + ";";
                    }
                    SqlCommand sqlcommand = new SqlCommand(sqlstring, sqlConn);
                    // All three text parameters are added even on the BackImageID-only path, whose
                    // statement does not use them.
                    AddTextParameter(sqlcommand, "@Denomination", Denomination);
                    AddTextParameter(sqlcommand, "@SerialNumber", SerialNumber);
                    AddTextParameter(sqlcommand, "@CurrencyCode", Currency);
                    sqlcommand.ExecuteNonQuery();
                    // Returns the ID that was passed in whether or not a row matched, because the
                    // affected-row count is not checked.
                    return NoteID;
                }
                catch
                {
                    return -1;
                }
            }
        }
        /// <summary>
        /// inserts or updates a check
        /// </summary>
        /// <param name="MicrNumber"></param>
        /// <param name="CheckID"></param>
        /// <param name="i64FrontImageID"></param>
        /// <param name="i64RearImageID"></param>
        /// <param name="i64CurrentSubBatch"></param>
        /// <param name="SequenceNumber"></param>
        /// <param name="Currency"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        public override long InsertCheck(string MicrNumber, Int64 CheckID, Int64 i64FrontImageID, Int64 i64RearImageID, Int64 i64CurrentSubBatch,
            int SequenceNumber, string Currency, float amount, bool modified)
        {
            // CheckID -1 inserts and returns the new CheckID; any other value updates and returns
            // CheckID, and failures give -1. Before the insert, a zero front image is replaced by
            // the rear ID. For example, front 0 and rear 9 inserts FrontImageID 9 and, since the
            // rear ID is nonzero, BackImageID 9 as well.
            if (CheckID == -1)
            {
                try
                {
                    if (0 == i64FrontImageID)
                    {
                        i64FrontImageID = i64RearImageID;
                    }

                    SqlCommand sqlCommand;
                    // A zero rear ID selects the statement without BackImageID, so that column is
                    // left unset.
                    if (i64RearImageID == 0)
                    {
                        sqlCommand = new SqlCommand("insert into Checks (Micr#, FrontImageID, SubBatchID, " +
                        "CurrencyCode, DocumentNumber, value, modified) values (@Micr#, @FrontImageID, @SubBatchID, " +
                        "@CurrencyCode, @DocumentNumber, @Value, @Modified)" 
                        + "select scope_identity()", sqlConn);
                    }
                    else
                    {
                        sqlCommand = new SqlCommand("insert into Checks (Micr#, FrontImageID, BackImageID, SubBatchID, " +
                        "CurrencyCode, DocumentNumber, value, modified) values (@Micr#, @FrontImageID, @BackImageID, @SubBatchID, " +
                        "@CurrencyCode, @DocumentNumber, @Value, @Modified)" 
                        + "select scope_identity()", sqlConn);
                        sqlCommand.Parameters.Add("@BackImageID", SqlDbType.BigInt).Value = i64RearImageID;
                    }
                    // The amount is sent as SQL float and the modified flag as a bit, together
                    // with the MICR text, IDs and currency.
                    sqlCommand.Parameters.Add("@Micr#", SqlDbType.NVarChar, 255).Value = MicrNumber;
                    sqlCommand.Parameters.Add("@FrontImageID", SqlDbType.BigInt).Value = i64FrontImageID;
                    sqlCommand.Parameters.Add("@SubBatchID", SqlDbType.BigInt).Value = i64CurrentSubBatch;
                    sqlCommand.Parameters.Add("@DocumentNumber", SqlDbType.Int).Value = SequenceNumber;
                    sqlCommand.Parameters.Add("@CurrencyCode", SqlDbType.NVarChar, 5).Value = Currency;
                    sqlCommand.Parameters.Add("@Value", SqlDbType.Float).Value = amount;
                    sqlCommand.Parameters.Add("@Modified", SqlDbType.Bit, 5).Value = modified;
                    SqlDataReader dr = sqlCommand.ExecuteReader();
                    dr.Read();
                    string ss = dr[0].ToString();
                    dr.Close();
                    return Int64.Parse(ss);
                }
                catch
                {
                    return -1;
                }
            }
            else
            {
                try
                {
                    string sqlstring;
                    // Each update call changes one image side. A nonzero front ID replaces
                    // FrontImageID together with the MICR text; otherwise only BackImageID
                    // changes. Updating both sides therefore takes two calls.
                    if (0 != i64FrontImageID)
                    {
                        sqlstring = "update checks set FrontImageID = " + i64FrontImageID + ", Micr# = @MicrNumber" +
                        " where CheckID = " + CheckID + " and documentnumber = " + SequenceNumber;
                    }
                    else
                    {
                        sqlstring = "update checks set BackImageID = " + i64RearImageID + " where CheckID = " + CheckID + 
                            " and documentnumber = " + SequenceNumber;
                    }
                    SqlCommand sqlcommand = new SqlCommand(sqlstring, sqlConn);
                    // @MicrNumber is added on both paths, but only the front-image statement
                    // refers to it.
                    AddTextParameter(sqlcommand, "@MicrNumber", MicrNumber);
                    sqlcommand.ExecuteNonQuery();
                    return CheckID;
                }
                catch
                {
                    return -1;
                }
            }
        }
        /// <summary>
        /// inserts or updates a ticket
        /// </summary>
        /// <param name="TicketNumber"></param>
        /// <param name="TicketID"></param>
        /// <param name="i64FrontImageID"></param>
        /// <param name="i64RearImageID"></param>
        /// <param name="i64CurrentSubBatch"></param>
        /// <param name="SequenceNumber"></param>
        /// <returns></returns>
        public override long InsertTicket(string TicketNumber, Int64 TicketID, Int64 i64FrontImageID, Int64 i64RearImageID, Int64 i64CurrentSubBatch,
            int SequenceNumber)
        {
            // TicketID -1 inserts and returns the new TicketID; otherwise the ticket is updated
            // and TicketID is returned, and failures give -1. Front and rear IDs are handled as in
            // InsertCheck. CurrencyCode is always the literal USD on insert.
            if (TicketID == -1)
            {
                try
                {
                    if (0 == i64FrontImageID)
                    {
                        i64FrontImageID = i64RearImageID;
                    }

                    SqlCommand sqlCommand;
                    if (i64RearImageID == 0)
                    {
                        sqlCommand = new SqlCommand("insert into tickets (TicketNumber, ImageID, SubBatchID, " +
                            "CurrencyCode, DocumentNumber) values (@TicketNumber, @ImageID, @SubBatchID, " +
                        "'USD', @DocumentNumber)"
                        + "select scope_identity()", sqlConn);
                    }
                    else
                    {
                        sqlCommand = new SqlCommand("insert into tickets (TicketNumber, ImageID, SubBatchID, " +
                        "CurrencyCode, DocumentNumber, BackImageID) values (@TicketNumber, @ImageID, @SubBatchID, " +
                        "'USD', @DocumentNumber, @BackImageID)"
                        + "select scope_identity()", sqlConn);
                        sqlCommand.Parameters.Add("@BackImageID", SqlDbType.BigInt).Value = i64RearImageID;
                    }
                    sqlCommand.Parameters.Add("@TicketNumber", SqlDbType.NVarChar, 255).Value = TicketNumber;
                    sqlCommand.Parameters.Add("@ImageID", SqlDbType.BigInt).Value = i64FrontImageID;
                    sqlCommand.Parameters.Add("@SubBatchID", SqlDbType.BigInt).Value = i64CurrentSubBatch;
                    sqlCommand.Parameters.Add("@DocumentNumber", SqlDbType.Int).Value = SequenceNumber;
                    SqlDataReader dr = sqlCommand.ExecuteReader();
                    dr.Read();
                    string ss = dr[0].ToString();
                    dr.Close();
                    return Int64.Parse(ss);
                }
                catch
                {
                    return -1;
                }
            }
            else
            {
                try
                {
                    string sqlstring;
                    // A nonzero front ID updates ImageID together with the ticket number;
                    // otherwise only BackImageID changes. CorrectDenomination relies on this: it
                    // inserts with the front image, then calls again with front 0 to set the back
                    // image.
                    if (0 != i64FrontImageID)
                    {
                        sqlstring = "update Tickets set ImageID = " + i64FrontImageID +
                            ", TicketNumber = @TicketNumber" +
                        " where TicketID = " + TicketID + " and documentnumber = " + SequenceNumber;
                    }
                    else
                    {
                        sqlstring = "update Tickets set BackImageID = " + i64RearImageID + " where TicketID = " + TicketID + 
                            " and documentnumber = " + SequenceNumber;
                    }
                    SqlCommand sqlcommand = new SqlCommand(sqlstring, sqlConn);
                    AddTextParameter(sqlcommand, "@TicketNumber", TicketNumber);
                    sqlcommand.ExecuteNonQuery();
                    return TicketID;
                }
                catch
                {
                    return -1;
                }
            }
        }
        /// <summary>
        /// returns the image file path and document number of the latest ticket with this number
        /// </summary>
        /// <param name="TicketNumber"></param>
        /// <returns></returns>
        public override Tuple<string, int> FindDuplicateTicket(string TicketNumber)
        {
            //Query to search the database for a duplicate ticket
            //finds the first one
            long imageId = 0, SequenceNumber = 0;
            string imagePath = ""; 
            // Orders by ImageID descending, so the first row is the matching ticket with the
            // highest image ID, and only that row is read. There is no try block here, so query
            // errors reach the caller.
            string sqlstring = "select ImageID, DocumentNumber from Tickets where TicketNumber = @TicketNumber" +
                " order by ImageID desc";
            SqlCommand sqlcommand = new SqlCommand(sqlstring, sqlConn);
            AddTextParameter(sqlcommand, "@TicketNumber", TicketNumber);
            SqlDataReader dr = sqlcommand.ExecuteReader();
            // With no matching ticket, imageId and SequenceNumber stay 0. A NULL in either column
            // also leaves that value at 0.
            if (dr.HasRows)
            {
                int ImageID = dr.GetOrdinal("ImageID");
                int DocumentNumber = dr.GetOrdinal("DocumentNumber");
                dr.Read();//only read first one
                if (!dr.IsDBNull(ImageID)) imageId = dr.GetInt64(ImageID);
                if (!dr.IsDBNull(DocumentNumber)) SequenceNumber = dr.GetInt32(DocumentNumber);
            }
            dr.Close();
            // The reader is closed first because the next command runs on the same connection.
            sqlcommand.Dispose();
            
            //next query to find the filepath from the image
            sqlstring = "select ImageFilePAth from Images where ImageID = " + imageId;
            sqlcommand = new SqlCommand(sqlstring, sqlConn);
            object obj = sqlcommand.ExecuteScalar();
            if (obj != null)
            {
                imagePath = obj.ToString();
            }
            // Returns the image path and the document number, for example an empty path and 0 when
            // no ticket matched. SequenceNumber is held as a long but was read as Int32, so the
            // cast back to int keeps its value.
            return Tuple.Create(imagePath, (int)SequenceNumber);
        }
        /// <summary>
        /// inserts or updates an unknown document
        /// </summary>
        /// <param name="unknownID"></param>
        /// <param name="i64FrontImageID"></param>
        /// <param name="i64RearImageID"></param>
        /// <param name="i64CurrentSubBatch"></param>
        /// <param name="SequenceNumber"></param>
        /// <returns></returns>
        public override long InsertUnknown(Int64 unknownID, Int64 i64FrontImageID, Int64 i64RearImageID, Int64 i64CurrentSubBatch,
            int SequenceNumber)
        {
            // unknownID -1 inserts an UnknownDocs row and returns its ID. Otherwise the row
            // matched by UnknownDocsID and document number gets one image side updated, chosen as
            // in InsertTicket. Failures return -1.
            if (unknownID == -1)
            {
                try
                {
                    if (0 == i64FrontImageID)
                    {
                        i64FrontImageID = i64RearImageID;
                    }

                    SqlCommand sqlCommand;
                    if (i64RearImageID == 0)
                    {
                        sqlCommand = new SqlCommand("insert into UnknownDocs (ImageID, SubBatchID, " +
                            "DocumentNumber) values (@ImageID, @SubBatchID, @DocumentNumber)"
                        + "select scope_identity()", sqlConn);
                    }
                    else
                    {
                        sqlCommand = new SqlCommand("insert into UnknownDocs (ImageID, SubBatchID, " +
                        "DocumentNumber, BackImageID) values (@ImageID, @SubBatchID, @DocumentNumber, @BackImageID)"
                        + "select scope_identity()", sqlConn);
                        sqlCommand.Parameters.Add("@BackImageID", SqlDbType.BigInt).Value = i64RearImageID;
                    }
                    sqlCommand.Parameters.Add("@ImageID", SqlDbType.BigInt).Value = i64FrontImageID;
                    sqlCommand.Parameters.Add("@SubBatchID", SqlDbType.BigInt).Value = i64CurrentSubBatch;
                    sqlCommand.Parameters.Add("@DocumentNumber", SqlDbType.Int).Value = SequenceNumber;
                    SqlDataReader dr = sqlCommand.ExecuteReader();
                    dr.Read();
                    string ss = dr[0].ToString();
                    dr.Close();
                    return Int64.Parse(ss);
                }
                catch
                {
                    return -1;
                }
            }
            else
            {
                try
                {
                    string sqlstring;
                    if (0 != i64FrontImageID)
                    {
                        sqlstring = "update UnknownDocs set ImageID = " + i64FrontImageID + " where UnknownDocsID = " + unknownID + 
                            " and documentnumber = " + SequenceNumber;
                    }
                    else
                    {
                        sqlstring = "update UnknownDocs set BackImageID = " + i64RearImageID + " where UnknownDocsID = " + unknownID + 
                            " and documentnumber = " + SequenceNumber;
                    }
                    SqlCommand sqlcommand = new SqlCommand(sqlstring, sqlConn);
                    sqlcommand.ExecuteNonQuery();
                    return unknownID;
                }
                catch
                {
                    return -1;
                }
            }
        }
        /// <summary>
        /// sets a document/note in the db to valid
        /// </summary>
        /// <param name="i64CurrentSubBatch"></param>
        /// <param name="DocumentNumber"></param>
        /// <param name="serialNumber"></param>
        /// <param name="docType"></param>
        /// <param name="DocID"></param>
        /// <returns></returns>
        public override bool SetNoteValid(Int64 i64CurrentSubBatch, int DocumentNumber, string serialNumber, string docType,
            Int64 DocID)
        {
            //insert missing document into db as well
            int cnt = 0;
            // DocID -1 means the document's table is not known. Notes, Checks, Tickets and
            // Documents are tried in that order by sub-batch and document number, and the search
            // stops at the first table where the update changes rows.
            if (DocID == -1)//check existing documents in database
            {
                try
                {
                    // cnt receives the affected-row count, and zero moves the search on to the
                    // next table. An exception can only occur while cnt is still 0, so after any
                    // error the code below writes a missing-document row.
                    SqlCommand sqlCommand = new SqlCommand("update Notes set Valid = 1 where SubBatchID = '" + i64CurrentSubBatch +
                    "' and documentnumber = '" + DocumentNumber + "'", sqlConn);
                    sqlCommand.ExecuteNonQuery();
                    cnt = sqlCommand.ExecuteNonQuery();
                    if (cnt == 0)
                    {
                        sqlCommand = new SqlCommand("update Checks set Valid = 1 where SubBatchID = '" + i64CurrentSubBatch +
                        "' and documentnumber = '" + DocumentNumber + "'", sqlConn);
                        sqlCommand.ExecuteNonQuery();
                        cnt = sqlCommand.ExecuteNonQuery();
                    }
                    if (cnt == 0)
                    {
                        sqlCommand = new SqlCommand("update Tickets set Valid = 1 where SubBatchID = '" + i64CurrentSubBatch +
                        "' and documentnumber = '" + DocumentNumber + "'", sqlConn);
                        sqlCommand.ExecuteNonQuery();
                        cnt = sqlCommand.ExecuteNonQuery();
                    }
                    if (cnt == 0)
                    {
                        sqlCommand = new SqlCommand("update Documents set Valid = 1 where SubBatchID = '" + i64CurrentSubBatch +
                        "' and documentnumber = '" + DocumentNumber + "'", sqlConn);
                        sqlCommand.ExecuteNonQuery();
                        cnt = sqlCommand.ExecuteNonQuery();
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                try
                {
                    // With a known DocID, the docType string picks the table by exact,
                    // case-sensitive match. Unknown falls back to the search by document number.
                    // Any other docType leaves cnt at 0, so the document is logged as missing.
                    switch (docType)
                    {
                        case "Note":
                            SqlCommand sqlCommand = new SqlCommand("update Notes set Valid = 1 where NoteID = " + DocID.ToString(), sqlConn);
                            sqlCommand.ExecuteNonQuery();
                            cnt = sqlCommand.ExecuteNonQuery();
                            break;
                        case "Check":
                            sqlCommand = new SqlCommand("update Checks set Valid = 1 where CheckID = " + DocID.ToString(), sqlConn);
                            sqlCommand.ExecuteNonQuery();
                            cnt = sqlCommand.ExecuteNonQuery();
                            break;
                        case "Ticket":
                            sqlCommand = new SqlCommand("update Tickets set Valid = 1 where TicketID = " + DocID.ToString(), sqlConn);
                            sqlCommand.ExecuteNonQuery();
                            cnt = sqlCommand.ExecuteNonQuery();
                            break;
                        case "Document":
                            sqlCommand = new SqlCommand("update Documents set Valid = 1 where DocumentID = " + DocID.ToString(), sqlConn);
                            sqlCommand.ExecuteNonQuery();
                            cnt = sqlCommand.ExecuteNonQuery();
                            break;
                        case "Unknown":
                            // The recursive call writes its own missing-document row and its
                            // result is returned directly, so this call adds nothing further.
                            return SetNoteValid(i64CurrentSubBatch, DocumentNumber, serialNumber, docType, -1);
                    }
                }
                catch (Exception)
                {
                }
            }

            try//document missing
            {
                // When no table accepted the update, a MissingDocuments row records the sub-batch
                // and document number, plus the serial number when one was given. The result is
                // false only if this insert fails, since update errors above are swallowed.
                if (cnt == 0)
                {
                    SqlCommand sqlCommand;
                    if (serialNumber != null)
                    {
                        sqlCommand = new SqlCommand("INSERT INTO [MissingDocuments] ([SubBatchID], [DocumentNumber], [SerialNumber]) " +
                "VALUES ('" + i64CurrentSubBatch + "', '" + DocumentNumber + "', @SerialNumber)" , sqlConn);
                        AddTextParameter(sqlCommand, "@SerialNumber", serialNumber);
                    }
                    else
                    {
                        sqlCommand = new SqlCommand("INSERT INTO [MissingDocuments] ([SubBatchID], [DocumentNumber]) " +
                        "VALUES ('" + i64CurrentSubBatch + "', '" + DocumentNumber + "')", sqlConn);
                    }
                    sqlCommand.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// sets a note/doc to invalid
        /// </summary>
        /// <param name="i64CurrentSubBatch"></param>
        /// <param name="DocumentNumber"></param>
        /// <param name="serialNumber"></param>
        /// <param name="docType"></param>
        /// <param name="DocID"></param>
        /// <returns></returns>
        public override bool SetNoteInvalid(Int64 i64CurrentSubBatch, int DocumentNumber, string serialNumber, string docType,
            Int64 DocID)
        {
            // Mirrors SetNoteValid with Valid = 0: the same table order for DocID -1, the same
            // docType switch and the same recursion for Unknown. No missing-document row is
            // written when nothing matched.
            int cnt = 0;
            if (DocID == -1)
            {
                try
                {
                    SqlCommand sqlCommand = new SqlCommand("update Notes set Valid = 0 where SubBatchID = '" + i64CurrentSubBatch +
                    "' and documentnumber = '" + DocumentNumber + "'", sqlConn);
                    sqlCommand.ExecuteNonQuery();
                    cnt = sqlCommand.ExecuteNonQuery();
                    if (cnt == 0)
                    {
                        sqlCommand = new SqlCommand("update Checks set Valid = 0 where SubBatchID = '" + i64CurrentSubBatch +
                        "' and documentnumber = '" + DocumentNumber + "'", sqlConn);
                        sqlCommand.ExecuteNonQuery();
                        cnt = sqlCommand.ExecuteNonQuery();
                    }
                    if (cnt == 0)
                    {
                        sqlCommand = new SqlCommand("update Tickets set Valid = 0 where SubBatchID = '" + i64CurrentSubBatch +
                        "' and documentnumber = '" + DocumentNumber + "'", sqlConn);
                        sqlCommand.ExecuteNonQuery();
                        cnt = sqlCommand.ExecuteNonQuery();
                    }
                    if (cnt == 0)
                    {
                        sqlCommand = new SqlCommand("update Documents set Valid = 0 where SubBatchID = '" + i64CurrentSubBatch +
                        "' and documentnumber = '" + DocumentNumber + "'", sqlConn);
                        sqlCommand.ExecuteNonQuery();
                        cnt = sqlCommand.ExecuteNonQuery();
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                try
                {
                    switch (docType)
                    {
                        case "Note":
                            SqlCommand sqlCommand = new SqlCommand("update Notes set Valid = 0 where NoteID = " + DocID.ToString(), sqlConn);
                            sqlCommand.ExecuteNonQuery();
                            cnt = sqlCommand.ExecuteNonQuery();
                            break;
                        case "Check":
                            sqlCommand = new SqlCommand("update Checks set Valid = 0 where CheckID = " + DocID.ToString(), sqlConn);
                            sqlCommand.ExecuteNonQuery();
                            cnt = sqlCommand.ExecuteNonQuery();
                            break;
                        case "Ticket":
                            sqlCommand = new SqlCommand("update Tickets set Valid = 0 where TicketID = " + DocID.ToString(), sqlConn);
                            sqlCommand.ExecuteNonQuery();
                            cnt = sqlCommand.ExecuteNonQuery();
                            break;
                        case "Document":
                            sqlCommand = new SqlCommand("update Documents set Valid = 0 where DocumentID = " + DocID.ToString(), sqlConn);
                            sqlCommand.ExecuteNonQuery();
                            cnt = sqlCommand.ExecuteNonQuery();
                            break;
                        case "Unknown"://call one below with -1
                            return SetNoteInvalid(i64CurrentSubBatch, DocumentNumber, serialNumber, docType, -1);
                    }
                }
                catch (Exception)
                {
                }
            }
            // Every path that reaches here returns true, so the result does not show whether any
            // row changed.
            try
            {
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// replaces serial number and keeps the origianl
        /// </summary>
        /// <param name="i64CurrentSubBatch"></param>
        /// <param name="DocumentNumber"></param>
        /// <param name="SerialNumber"></param>
        /// <returns></returns>
        public override bool SetSerialNumber(Int64 i64CurrentSubBatch, int DocumentNumber, string SerialNumber)
        {
            try
            {
                // ExecuteScalar returns the serial of the first matching note, or null when none
                // matches. A NULL serial comes back as DBNull, the string cast then throws, and
                // the method returns false.
                SqlCommand sql = new SqlCommand("SELECT [SerialNumber] FROM [Notes] WHERE [SubBatchID] = '" + i64CurrentSubBatch + "' " +
                "AND [DocumentNumber] = '" + DocumentNumber + "'", sqlConn);
                string original = (string)sql.ExecuteScalar();                

                // Writes only when the value differs, so repeating a call with the same serial
                // keeps OrgSerialNumber as it is. Each real change overwrites OrgSerialNumber with
                // the value being replaced. With no matching note, original is null, the update
                // changes no rows and true is still returned.
                if (original != SerialNumber)
                {
                                      
                    SqlCommand sqlCommand241 = new SqlCommand("UPDATE [Notes] SET [SerialNumber] = @SerialNumber, [OrgSerialNumber] = @OrgSerialNumber WHERE [SubBatchID] = '" + i64CurrentSubBatch + "' " +
                   "AND [DocumentNumber] = '" + DocumentNumber + "'", sqlConn);
                    AddTextParameter(sqlCommand241, "@SerialNumber", SerialNumber);
                    AddTextParameter(sqlCommand241, "@OrgSerialNumber", original);
                    sqlCommand241.ExecuteNonQuery();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// replaces note serial number 
        /// </summary>
        /// <param name="i64CurrentSubBatch"></param>
        /// <param name="SerialNumber"></param>
        /// <param name="DocumentNumber"></param>
        /// <returns></returns>
        public override bool CorrectNoteSerialNumber(Int64 i64CurrentSubBatch, string SerialNumber, int DocumentNumber)
        {
            try
            {
                string sql;
                // The right-hand sides see the row as it was before the update, so orgserialnumber
                // receives the old serial while serialnumber receives the new one. Unlike
                // SetSerialNumber this runs even when the value is unchanged, so a repeat call
                // copies the new serial into orgserialnumber.
                sql = "update notes set orgserialnumber = serialnumber, serialnumber = @SerialNumber" +
                    " where noteID IN (select noteID from notes where documentnumber = " + DocumentNumber +
                    " and SubBatchID = " + i64CurrentSubBatch + ")";
                SqlCommand command = new SqlCommand(sql, sqlConn);
                AddTextParameter(command, "@SerialNumber", SerialNumber);
                command.ExecuteNonQuery();
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// replaces check micr number
        /// </summary>
        /// <param name="i64CurrentSubBatch"></param>
        /// <param name="SerialNumber"></param>
        /// <param name="DocumentNumber"></param>
        /// <returns></returns>
        public override bool CorrectCheckMicrNumber(Int64 i64CurrentSubBatch, string SerialNumber, int DocumentNumber)
        {
            try
            {
                string sql;
                // Same pattern as CorrectNoteSerialNumber: the old Micr# moves to orgMicr# in the
                // same update, and the SerialNumber argument supplies the new MICR text. Every
                // check with that document number in the sub-batch is changed.
                sql = "update checks set orgMicr# = micr#, micr# = @MicrNumber" +
                    " where CheckID IN (select CheckID from checks where documentnumber = " + DocumentNumber +
                    " and SubBatchID = " + i64CurrentSubBatch + ")";
                SqlCommand command = new SqlCommand(sql, sqlConn);
                AddTextParameter(command, "@MicrNumber", SerialNumber);
                command.ExecuteNonQuery();
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// replaces ticket number
        /// </summary>
        /// <param name="i64CurrentSubBatch"></param>
        /// <param name="TicketNumber"></param>
        /// <param name="DocumentNumber"></param>
        /// <returns></returns>
        public override bool CorrectTicketNumber(Int64 i64CurrentSubBatch, string TicketNumber, int DocumentNumber)
        {
            try
            {
                string sql;
                // The old ticket number is copied to orgTicketNumber in the same update that sets
                // the new one, for every ticket with that document number in the sub-batch.
                sql = "update Tickets set orgTicketNumber = TicketNumber, TicketNumber = @TicketNumber" +
                    " where TicketID IN (select TicketID from Tickets where DocumentNumber = " + DocumentNumber +
                    " and SubBatchID = " + i64CurrentSubBatch + ")";
                SqlCommand command = new SqlCommand(sql, sqlConn);
                AddTextParameter(command, "@TicketNumber", TicketNumber);
                command.ExecuteNonQuery();
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// replaces denomination
        /// </summary>
        /// <param name="i64CurrentSubBatch"></param>
        /// <param name="DocumentNumber"></param>
        /// <param name="CurrencyCode"></param>
        /// <param name="Denomination"></param>
        /// <returns></returns>
        public override bool CorrectDenomination(Int64 i64CurrentSubBatch, int DocumentNumber, string CurrencyCode, string Denomination)
        {
            try
            {
                //this is a check for a note in unknowndocs scenario
                string sql = "select ImageID, BackImageID, SubBatchID, DocumentNumber from UnknownDocs where SubBatchID = " +
                    i64CurrentSubBatch + " and DocumentNumber = " + DocumentNumber;
                SqlCommand command = new SqlCommand(sql, sqlConn);
                SqlDataReader dr = command.ExecuteReader();
                if (dr.HasRows)//it is in unknown table, needs reconstructing
                {
                    int ImageID = dr.GetOrdinal("ImageID");
                    int BackImageID = dr.GetOrdinal("BackImageID");
                    int SubBatchID = dr.GetOrdinal("SubBatchID");
                    int DocumentNumber2 = dr.GetOrdinal("DocumentNumber");
                    // Only the first matching row is read. NULL image IDs become 0, while
                    // SubBatchID and DocumentNumber are read without null checks. The reader is
                    // closed before any further command runs on the shared connection.
                    dr.Read();
                    long fImageID = 0, rImageID = 0;
                    if (!dr.IsDBNull(ImageID)) fImageID = dr.GetInt64(ImageID);
                    if (!dr.IsDBNull(BackImageID)) rImageID = dr.GetInt64(BackImageID);
                    long SubBatchID2 = dr.GetInt64(SubBatchID);
                    int DocumentNumber3 = dr.GetInt32(DocumentNumber2);
                    dr.Close();
                    // A denomination of 0 turns the document into a ticket numbered UNKNOWN. The
                    // first InsertTicket call inserts with the front image only. The second passes
                    // the new ID with front 0, so its update branch sets BackImageID to the rear
                    // ID.
                    if (Denomination.Equals("0"))//ticket
                    {
                        long id = InsertTicket("UNKNOWN", -1, fImageID, 0, SubBatchID2, DocumentNumber3);
                        InsertTicket("UNKNOWN", id, 0, rImageID, SubBatchID2, DocumentNumber3);
                    }
                    else//not ticket
                    {
                        int e;
                        sql = "select enumeration from denominations where currencycode = @CurrencyCode and denomination = @Denomination";
                        SqlCommand sqlcommand = new SqlCommand(sql, sqlConn);
                        AddTextParameter(sqlcommand, "@CurrencyCode", CurrencyCode);
                        AddTextParameter(sqlcommand, "@Denomination", Denomination);
                        // Looks up the enumeration for the currency and denomination. When no row
                        // matches, ExecuteScalar returns null, the unboxing cast to int throws,
                        // and the method returns false.
                        e = (int)sqlcommand.ExecuteScalar();

                        // Traced through InsertNote: serial UNKNOWN with an empty device ID takes
                        // the insert form with BackImageID. It stores the front image as ImageID
                        // (0 when there is none) and 0 as the back image. The second call passes
                        // the new NoteID, and its update branch, which matches UNKNOWN, sets
                        // BackImageID to the rear ID. The enumeration is stored, not the
                        // denomination text.
                        long id = InsertNote(CurrencyCode, -1, fImageID, 0, SubBatchID2, "UNKNOWN", e.ToString(), DocumentNumber3, 0,"");
                        InsertNote(CurrencyCode, id, 0, rImageID, SubBatchID2, "UNKNOWN", e.ToString(), DocumentNumber3, 0,"");
                    }
                }
                else//It is in the notes table, so we only need to update fields
                {
                    dr.Close();
                    int e;
                    sql = "select enumeration from denominations where currencycode = @CurrencyCode and denomination = @Denomination";
                    SqlCommand sqlcommand = new SqlCommand(sql, sqlConn);
                    AddTextParameter(sqlcommand, "@CurrencyCode", CurrencyCode);
                    AddTextParameter(sqlcommand, "@Denomination", Denomination);
                    e = (int)sqlcommand.ExecuteScalar();

                    // The enumeration number is written into the denomination column, as a quoted
                    // literal, for every note with that document number in the sub-batch.
                    sql = "update notes set denomination = '" + e + "' where noteID IN (select noteID from notes where documentnumber = " + DocumentNumber +
                    " and SubBatchID = " + i64CurrentSubBatch + ")";
                    SqlCommand command2 = new SqlCommand(sql, sqlConn);
                    command2.ExecuteNonQuery();
                    
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// inserts an image quality evaluation result
        /// </summary>
        /// <param name="i64CurrentSubBatch"></param>
        /// <param name="DocumentNumber"></param>
        /// <param name="SDCode"></param>
        /// <param name="UserAction">True = UserItem else DeviceItem</param>
        /// <returns></returns>
        public override bool InsertSDNotification(Int64 i64CurrentSubBatch, int DocumentNumber, string SDCode, bool UserAction)
        {
            try
            {
                string sql;
                // UserAction is inlined as the text True or False, which SQL Server converts to 1
                // or 0 for a bit column; the SD code is sent as a parameter. All notes with that
                // document number in the sub-batch are updated, and a call that matches no note
                // still returns true.
                sql = "update notes set SDCode = @SDCode, UserAction = '" + UserAction + "' where documentnumber = " + DocumentNumber +
                    " and SubBatchID = " + i64CurrentSubBatch;
                SqlCommand sqlcommand = new SqlCommand(sql, sqlConn);
                AddTextParameter(sqlcommand, "@SDCode", SDCode);
                sqlcommand.ExecuteNonQuery();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// gets a value from the database config table
        /// </summary>
        /// <param name="Parameter"></param>
        /// <returns></returns>
        public override string GetConfigurationValue(string Parameter)
        {
            try
            {
                // Returns null when the parameter has no row. It returns an empty string when the
                // query fails or the stored value is NULL, because casting DBNull to string
                // throws.
                string sql = "Select value from configuration where Parameter = @Parameter";
                SqlCommand sqlcommand = new SqlCommand(sql, sqlConn);
                AddTextParameter(sqlcommand, "@Parameter", Parameter);
                return (string)sqlcommand.ExecuteScalar();
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// gets the number of devices in the Device table
        /// </summary>
        /// <returns></returns>
        public override int GetDeviceCount()
        {
            try
            {
                // count(DeviceID) skips rows whose DeviceID is NULL. The count arrives as an int,
                // so the cast holds, and any failure gives 0.
                string sql = "Select count(DeviceID) from Device";
                SqlCommand sqlcommand = new SqlCommand(sql, sqlConn);
                return (int)sqlcommand.ExecuteScalar();
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// sets a value into the database
        /// </summary>
        /// <param name="Parameter"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool SetConfigurationValue(string Parameter, string value)
        {
            try
            {
                string sql = "Select value from configuration where Parameter = @Parameter";
                SqlCommand sqlCommand = new SqlCommand(sql, sqlConn);
                AddTextParameter(sqlCommand, "@Parameter", Parameter);
                // ExecuteScalar gives null only when no row exists. A row whose value is NULL
                // returns DBNull and takes the update path, so the insert runs only for a new
                // parameter.
                if (sqlCommand.ExecuteScalar() == null)
                {
                    // The insert has no column list, so it requires the configuration table to
                    // have exactly two columns, in parameter, value order.
                    sql = "insert into configuration values(@Parameter, @Value)";
                    sqlCommand = new SqlCommand(sql, sqlConn);
                    AddTextParameter(sqlCommand, "@Parameter", Parameter);
                    AddTextParameter(sqlCommand, "@Value", value);
                    sqlCommand.ExecuteNonQuery();
                }
                else
                {
                    sql = "update configuration set value = @Value where parameter = @Parameter";
                    sqlCommand = new SqlCommand(sql, sqlConn);
                    AddTextParameter(sqlCommand, "@Parameter", Parameter);
                    AddTextParameter(sqlCommand, "@Value", value);
                    sqlCommand.ExecuteNonQuery();
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        /// <summary>
        /// writes image and thumbnail to disk and inserts a database record
        /// </summary>
        /// <param name="height"></param>
        /// <param name="width"></param>
        /// <param name="ms"></param>
        /// <param name="filetype"></param>
        /// <param name="DeviceID"></param>
        /// <param name="BatchNumber"></param>
        /// <param name="SubBatchNumber"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public override long WriteCompleteImageRecord(int height, int width, System.IO.MemoryStream ms, string filetype,
            string DeviceID, string BatchNumber, string SubBatchNumber, string FileName)
        {
            try
            {
                // The reference path uses forward slashes and a trailing slash, and gets the
                // written file's name appended later. For example, reference base R, device A,
                // batch B, sub-batch C and written file f.tif give R followed by A/B/C/f.tif.
                string sReferencePath = sDocumentReferencePath + DeviceID + @"/" + BatchNumber + @"/" + SubBatchNumber + @"/";

                // The storage path is built with Path.Combine, so on Windows a storage root of
                // C:\store with A, B, C and f.tif gives C:\store\A\B\C\f.tif. A rooted segment
                // makes Combine drop everything before it, and the containment check below then
                // rejects the result if it lies outside the root.
                string fHome = System.IO.Path.Combine(sDocumentStorageDirPath, DeviceID, BatchNumber, SubBatchNumber);
                string sFilePath = System.IO.Path.Combine(fHome, FileName);
                // A path that resolves outside the storage root, for example through .. segments
                // in the batch number, is turned away with 0 before anything is written to disk.
                if (!IsInsideFolder(sDocumentStorageDirPath, sFilePath))
                {
                    FlexLog.WriteLine("Image path outside storage folder " + sFilePath, FlexLog.LogLevel.ERROR, "IMSMSSQL");
                    return 0;
                }
                FlexLog.WriteLine("Writing file to disk", FlexLog.LogLevel.DEBUG, DeviceID);
                // A null return means the write did not succeed and 0 is returned. The reference
                // path takes its file name from the returned path rather than from FileName.
                string sFinalFilePath = WriteImageFile(ms, sFilePath, filetype);
                if (sFinalFilePath == null)
                {
                    return 0;
                }
                sReferencePath += System.IO.Path.GetFileName(sFinalFilePath);

                FlexLog.WriteLine("Image file written or moved! inserting image", FlexLog.LogLevel.DEBUG, DeviceID);

                // The Images row is inserted only after the file is written, and its ID, or 0 on
                // failure, is returned. A failed insert leaves the file on disk.
                return InsertImage(height, width, sFinalFilePath, sReferencePath);
            }
            catch (Exception e)
            {
                FlexLog.WriteLine("Error Writing File " + e.Message, FlexLog.LogLevel.ERROR, "IMSMSSQL");
                return 0;
            }
        }

        /// <summary>
        /// tells whether a path resolves to a location below the given folder
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string path)
        {
            // Both sides go through GetFullPath, so .. and relative segments are resolved before
            // comparing. An empty base falls back to the current directory.
            string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            // The trailing separator stops a sibling folder with a longer name from matching:
            // without it, a root of C:\store would accept C:\store2\f.tif. It also means the root
            // folder itself does not count as inside.
            if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                root += System.IO.Path.DirectorySeparatorChar;
            string full = System.IO.Path.GetFullPath(path);
            // The prefix test ignores case, so C:\Store\a.tif counts as inside C:\store.
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// adds a text parameter, an empty string standing in for null
        /// </summary>
        private static void AddTextParameter(SqlCommand command, string name, string value)
        {
            // A null value becomes an empty string, so text columns receive an empty string rather
            // than NULL. AddWithValue infers the SQL type from the string value.
            command.Parameters.AddWithValue(name, value ?? string.Empty);
        }

        /// <summary>
        /// adds the parameters @TextFieldA to @TextFieldF
        /// </summary>
        private static void AddTextFieldParameters(SqlCommand command, string[] textFields)
        {
            // Adds exactly six parameters, @TextFieldA through @TextFieldF, from indexes 0 to 5;
            // index 2, for example, gives 'A' + 2, which is 'C'. An array shorter than six throws,
            // and entries past index 5 are ignored.
            for (int i = 0; i < 6; i++)
            {
                AddTextParameter(command, "@TextField" + (char)('A' + i), textFields[i]);
            }
        }
    }
}
