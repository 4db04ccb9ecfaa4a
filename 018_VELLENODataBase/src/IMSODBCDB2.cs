/*
 * Stores devices, batches, sub-batches, images and scanned documents (notes, checks, tickets and
 * unknown documents) through one ODBC connection, and writes image files into a directory tree
 * under a storage root. Connect opens the shared connection and loads the document storage and
 * reference paths. Every other method then uses that connection. A typical flow resolves a device,
 * then a batch ID and a sub-batch ID (the Find methods return 0 when nothing matches, the Set
 * methods insert or update), and passes those IDs into the image and document inserts. Inserts
 * read generated keys back with select ... from final table(insert ...). Errors are caught and
 * reported as false, 0 or -1, depending on the method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Data.Odbc;
using DraviTia;

namespace VELLENODataBase
{
    /// <summary>
    /// A database back end whose single connection field is shared by every query, so all calls on
    /// one instance run on the same connection.
    /// </summary>
    public class IMSODBCDB2 : VELLENODatabase
    {
        /// <summary>
        /// Null until Connect runs. Connected, Disconnect and every query dereference it, so
        /// Connect must be called first.
        /// </summary>
        private OdbcConnection ODBCConn = null;

        /// <summary>
        /// True only when the connection reports the Open state. A closed or broken connection
        /// reads as false.
        /// </summary>
        public override bool Connected
        {
            get
            {
                if (ODBCConn.State != System.Data.ConnectionState.Open)
                {
                    return false;
                }
                else
                {
                    return true;
                }
                ;
            }
        }

        /// <summary>
        /// Builds and opens a new connection on every call, then loads the storage and reference
        /// paths. If Open fails, ODBCConn still holds the new, unopened connection and the method
        /// returns false.
        /// </summary>
        public override bool Connect(string ConnectionString)
        {
            try
            {
                ODBCConn = new OdbcConnection(ConnectionString);
                ODBCConn.Open();

                // Retrieve the documents storage and reference paths.
                this.RetrieveDocumentStorageDirPath();
                // Any exception from either path lookup also makes Connect return false, even
                // though the connection is already open at that point.
                this.RetrieveDocumentReferencePath();

                return true;
            }
            catch (Exception e)
            {
                return (false);
            }

        }

        /// <summary>
        /// The finalizer closes the connection as a last resort. The empty catch absorbs the null
        /// reference when Connect never ran, as well as any close failure, because an exception
        /// escaping a finalizer would end the process.
        /// </summary>
        ~IMSODBCDB2()
        {
            try
            {
                ODBCConn.Close();
            }
            catch { };
        }

        /// <summary>
        /// Closes the connection but keeps the object. Connected then reads false, and a later
        /// Connect replaces it with a fresh connection.
        /// </summary>
        public override void Disconnect()
        {
            ODBCConn.Close();
        }

        // Binds text values to the command's parameter markers in order; a missing value is sent as an empty string.
        private static void AddTextParameters(OdbcCommand command, params string[] values)
        {
            // ODBC binds ? markers by position, not by name, so the @p names are only labels.
            // Values must come in the order their markers appear in the SQL. Example: values ("A",
            // null) bind "A" to the first ? and "" to the second.
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i] == null ? "" : values[i]);
            }
        }

        //Query the device table and return true or false for match
        public override bool FindDevice(string DeviceID)
        {
            try
            {
                // The device ID is bound to the single marker, and the adapter runs the select on
                // the shared connection.
                OdbcDataAdapter DS = new System.Data.Odbc.OdbcDataAdapter("Select DeviceID from device where DeviceID = ?", ODBCConn);
                AddTextParameters(DS.SelectCommand, DeviceID);
                System.Data.DataSet returnDataSet = new System.Data.DataSet();
                // Fill puts the result in Tables[0]. An unmatched ID yields zero rows. Because a
                // query failure also returns false, false does not tell absence apart from error.
                DS.Fill(returnDataSet, "device");

                //if no rows returned, no record exists, so we return false
                if (returnDataSet.Tables[0].Rows.Count > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                return (false);
            }
        }

        //if there was a matching device in the database, update the record with current information
        //otherwise insert a new record in the device table for this device
        public override bool SetDeviceInfo(bool DevicePresentInDatabase, string DeviceID, string DeviceType, Int64 i64CurrentBatch, DateTime SignedOn, DateTime SignedOff)
        {
            try
            {
                if (DevicePresentInDatabase)
                {
                    // The batch number and both dates are embedded as text. Only DeviceType and
                    // DeviceID are bound, in that order, to match the two markers.
                    string query = "Update Device set Lastbatch = '" + i64CurrentBatch + "', DeviceType = ?, SignedOnDate = '" + SignedOn.ToString("yyyy-MM-dd hh:mm:ss") + "', SignedOffDate = '" + SignedOff.ToString("yyyy-MM-dd hh:mm:ss") + "' where DeviceID = ?";
                    OdbcCommand cmd = new OdbcCommand(query, ODBCConn);
                    AddTextParameters(cmd, DeviceType, DeviceID);
                    cmd.ExecuteNonQuery();
                    return true;
                }
                else
                {
                    // A new device row gets only its type, its ID and a fixed display type
                    // literal. The batch number and dates passed in are not stored on this path.
                    string query = "insert into Device (DeviceType, DeviceID, displaytype) values (?, ?, 'briraRa')";
                    OdbcCommand cmd = new OdbcCommand(query, ODBCConn);
                    AddTextParameters(cmd, DeviceType, DeviceID);
                    cmd.ExecuteNonQuery();

                    return true;
                }
            }
            catch (Exception e)
            {
                return (false);
            }
        }

        /// <summary>
        /// Returns the highest BatchID that matches device, batch number and start time. It returns
        /// 0 when nothing matches or anything fails. SetBatchInfo reads that 0 as "insert a new
        /// batch".
        /// </summary>
        public override Int64 FindBatch(string DeviceID, string BatchNumber, string BatchStartTime)
        {
            try
            {
                // Normalises the start time the same way SetBatchInfo stores it, so the equality
                // test can match. An unparsable time becomes an empty string.
                BatchStartTime = TransformDate(BatchStartTime);
                OdbcDataAdapter DS = new System.Data.Odbc.OdbcDataAdapter("Select top 1 BatchID from Batch where DeviceID = ? and BatchNumber = ? and StartTime = ? order by BatchID desc", ODBCConn);
                AddTextParameters(DS.SelectCommand, DeviceID, BatchNumber, BatchStartTime);
                System.Data.DataSet returnDataSet = new System.Data.DataSet();
                DS.Fill(returnDataSet, "Batch");

                // Rows[0] throws on an empty result, and the catch turns that into 0. The BatchID
                // column is found by name in the result.
                return Int64.Parse(returnDataSet.Tables[0].Rows[0].ItemArray.GetValue(returnDataSet.Tables[0].Columns.IndexOf("BatchID")).ToString());
            }
            catch (Exception e)
            {
                return 0;
            }
        }

        /// <summary>
        /// A non-zero i64CurrentBatch updates that batch and returns it unchanged. Otherwise a new
        /// batch is inserted and its generated BatchID is returned. Any failure returns 0.
        /// BatchTextField must hold at least six non-null entries, since each is read by index and
        /// Length.
        /// </summary>
        public override Int64 SetBatchInfo(string DeviceID, Int64 i64CurrentBatch, string BatchNumber, string BatchStartTime, string BatchEndTime, string BatchSubBatchCount, string[] BatchTextField, string User)
        {
            try
            {
                // Empty or unparsable times become empty strings here, and the length checks below
                // then treat them as not supplied.
                BatchStartTime = TransformDate(BatchStartTime);
                BatchEndTime = TransformDate(BatchEndTime);

                if (i64CurrentBatch != 0)
                {
                    // LastUpdate is refreshed on every update. End time and sub-batch count are
                    // appended only when non-empty, so an update with both empty touches only
                    // LastUpdate.
                    StringBuilder query = new StringBuilder("Update Batch set LastUpdate = '" + DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss") + "'");
                    List<string> values = new List<string>();

                    if (BatchEndTime.Length != 0)
                    {
                        query.Append(", endtime = ?");
                        values.Add(BatchEndTime);
                    }

                    if (BatchSubBatchCount.Length != 0)
                    {
                        query.Append(", SubBatchCount = ?");
                        values.Add(BatchSubBatchCount);
                    }

                    // The ID is concatenated after the optional markers, so values holds exactly
                    // the bound texts, in marker order.
                    query.Append(" where BatchID = " + i64CurrentBatch);

                    OdbcCommand cmd = new OdbcCommand(query.ToString(), ODBCConn);
                    AddTextParameters(cmd, values.ToArray());
                    cmd.ExecuteNonQuery();
                    return (i64CurrentBatch);
                }
                else
                {
                    // The column list and the values list come from two passes over the same
                    // conditions in the same order. Each column appended here needs a matching ?
                    // appended below at the same position, or values land in the wrong columns.
                    StringBuilder query = new StringBuilder("select BatchID from final table(insert into batch (DeviceID, BatchNumber, StartTime");

                    if (BatchSubBatchCount.Length != 0) 
                        query.Append(", SubBatchCount");

                    if (BatchTextField[0].Length != 0) 
                        query.Append(", TextFieldA");

                    if (BatchTextField[1].Length != 0) 
                        query.Append(", TextFieldB");

                    if (BatchTextField[2].Length != 0) 
                        query.Append(", TextFieldC");

                    if (BatchTextField[3].Length != 0) 
                        query.Append(", TextFieldD");

                    if (BatchTextField[4].Length != 0) 
                        query.Append(", TextFieldE");

                    if (BatchTextField[5].Length != 0) 
                        query.Append(", TextFieldF");

                    // User is tested for null rather than for length, so an empty user still adds
                    // UserID and is bound as an empty string.
                    if (User != null) 
                        query.Append(", UserID");

                    // Example: sub-batch count "5", only BatchTextField[1] set and a null user
                    // gives columns (DeviceID, BatchNumber, StartTime, SubBatchCount, TextFieldB).
                    // The five markers are bound to the device ID, batch number, start time, "5"
                    // and the second text field.
                    query.Append(") values (?, ?, ?");
                    List<string> values = new List<string> { DeviceID, BatchNumber, BatchStartTime };

                    if (BatchSubBatchCount.Length != 0)
                    {
                        query.Append(", ?");
                        values.Add(BatchSubBatchCount);
                    }

                    if (BatchTextField[0].Length != 0)
                    {
                        query.Append(", ?");
                        values.Add(BatchTextField[0]);
                    }

                    if (BatchTextField[1].Length != 0)
                    {
                        query.Append(", ?");
                        values.Add(BatchTextField[1]);
                    }

                    if (BatchTextField[2].Length != 0)
                    {
                        query.Append(", ?");
                        values.Add(BatchTextField[2]);
                    }

                    if (BatchTextField[3].Length != 0)
                    {
                        query.Append(", ?");
                        values.Add(BatchTextField[3]);
                    }

                    if (BatchTextField[4].Length != 0)
                    {
                        query.Append(", ?");
                        values.Add(BatchTextField[4]);
                    }

                    if (BatchTextField[5].Length != 0)
                    {
                        query.Append(", ?");
                        values.Add(BatchTextField[5]);
                    }

                    if (User != null)
                    {
                        query.Append(", ?");
                        values.Add(User);
                    }

                    // The first parenthesis closes the values list and the second closes the final
                    // table expression.
                    query.Append("))");
                    OdbcDataAdapter DS = new System.Data.Odbc.OdbcDataAdapter(query.ToString(), ODBCConn);
                    AddTextParameters(DS.SelectCommand, values.ToArray());
                    System.Data.DataSet returnDataSet = new System.Data.DataSet();

                    DS.Fill(returnDataSet, "Batch");

                    // The single result column is the new BatchID, read by position.
                    return Int64.Parse(returnDataSet.Tables[0].Rows[0].ItemArray[0].ToString());
                }
            }
            catch (Exception e)
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the highest SubBatchID for the device, sub-batch number and batch, or 0 when
        /// none matches or on error. The batch ID is embedded as a quoted literal, while the two
        /// text values are bound.
        /// </summary>
        public override Int64 FindSubBatch(string DeviceID, string SubBatchNumber, Int64 i64CurrentBatch)
        {
            try
            {
                OdbcDataAdapter DS = new System.Data.Odbc.OdbcDataAdapter("Select top 1 SubBatchID from SubBatch where DeviceID = ? and SubBatchNumber = ? and BatchID = '" + i64CurrentBatch + "' order by SubBatchID desc   ", ODBCConn);
                AddTextParameters(DS.SelectCommand, DeviceID, SubBatchNumber);
                System.Data.DataSet returnDataSet = new System.Data.DataSet();
                DS.Fill(returnDataSet, "Batch");

                return Int64.Parse(returnDataSet.Tables[0].Rows[0].ItemArray.GetValue(returnDataSet.Tables[0].Columns.IndexOf("SubBatchID")).ToString());
            }
            catch (Exception e)
            {
                return 0;
            }
        }

        /// <summary>
        /// Mirrors SetBatchInfo for sub-batches, with one difference in the test. A positive
        /// i64CurrentSubBatch is updated and returned. Zero or a negative value inserts a row and
        /// returns the new SubBatchID. 0 signals failure. SubBatchTextField needs six non-null
        /// entries.
        /// </summary>
        public override Int64 SetSubBatchInfo(string DeviceID, Int64 i64CurrentBatch, Int64 i64CurrentSubBatch, string SubBatchNumber, string SubBatchStartTime, string SubBatchEndTime, string SubBatchDocumentCount, string[] SubBatchTextField)
        {
            try
            {
                SubBatchStartTime = TransformDate(SubBatchStartTime);
                SubBatchEndTime = TransformDate(SubBatchEndTime);

                if (i64CurrentSubBatch > 0)
                {
                    StringBuilder query = new StringBuilder("Update SubBatch set LastUpdate = '" + DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss") + "'");
                    List<string> values = new List<string>();

                    // The end time is written only when it parsed. DocumentCount follows under the
                    // same rule, so the markers and values stay in step.
                    if (SubBatchEndTime.Length != 0)
                    {
                        query.Append(", endtime = ?");
                        values.Add(SubBatchEndTime);
                    }

                    if (SubBatchDocumentCount.Length != 0)
                    {
                        query.Append(", DocumentCount = ?");
                        values.Add(SubBatchDocumentCount);
                    }

                    query.Append(" where SubBatchID = " + i64CurrentSubBatch);

                    OdbcCommand cmd = new OdbcCommand(query.ToString(), ODBCConn);
                    AddTextParameters(cmd, values.ToArray());
                    cmd.ExecuteNonQuery();
                    return i64CurrentSubBatch;
                }
                else
                {
                    StringBuilder query = new StringBuilder("select SubBatchID from final table(insert into SubBatch (DeviceID, SubBatchNumber, StartTime");

                    if (SubBatchDocumentCount.Length != 0) 
                        query.Append(", DocumentCount");

                    if (SubBatchTextField[0].Length != 0) 
                        query.Append(", TextFieldA");

                    if (SubBatchTextField[1].Length != 0) 
                        query.Append(", TextFieldB");

                    if (SubBatchTextField[2].Length != 0) 
                        query.Append(", TextFieldC");

                    if (SubBatchTextField[3].Length != 0) 
                        query.Append(", TextFieldD");

                    if (SubBatchTextField[4].Length != 0) 
                        query.Append(", TextFieldE");

                    if (SubBatchTextField[5].Length != 0) 
                        query.Append(", TextFieldF");

                    // BatchId is listed only for a non-zero batch. Its value is appended as a
                    // literal after all the ? markers, so it is not part of values.
                    if (i64CurrentBatch != 0) 
                        query.Append(", BatchId");

                    query.Append(") values (?, ?, ?");
                    List<string> values = new List<string> { DeviceID, SubBatchNumber, SubBatchStartTime };

                    if (SubBatchDocumentCount.Length != 0)
                    {
                        query.Append(", ?");
                        values.Add(SubBatchDocumentCount);
                    }

                    if (SubBatchTextField[0].Length != 0)
                    {
                        query.Append(", ?");
                        values.Add(SubBatchTextField[0]);
                    }

                    if (SubBatchTextField[1].Length != 0)
                    {
                        query.Append(", ?");
                        values.Add(SubBatchTextField[1]);
                    }

                    if (SubBatchTextField[2].Length != 0)
                    {
                        query.Append(", ?");
                        values.Add(SubBatchTextField[2]);
                    }

                    if (SubBatchTextField[3].Length != 0)
                    {
                        query.Append(", ?");
                        values.Add(SubBatchTextField[3]);
                    }

                    if (SubBatchTextField[4].Length != 0)
                    {
                        query.Append(", ?");
                        values.Add(SubBatchTextField[4]);
                    }

                    if (SubBatchTextField[5].Length != 0)
                    {
                        query.Append(", ?");
                        values.Add(SubBatchTextField[5]);
                    }

                    // This must stay the last value so the literal lines up with BatchId, the last
                    // column appended above.
                    if (i64CurrentBatch != 0) 
                        query.Append(", '" + i64CurrentBatch + "'");

                    query.Append("))");

                    OdbcDataAdapter DS = new System.Data.Odbc.OdbcDataAdapter(query.ToString(), ODBCConn);
                    AddTextParameters(DS.SelectCommand, values.ToArray());
                    System.Data.DataSet returnDataSet = new System.Data.DataSet();

                    DS.Fill(returnDataSet, "SubBatch");

                    // Reads the generated SubBatchID from the single result row.
                    return Int64.Parse(returnDataSet.Tables[0].Rows[0].ItemArray[0].ToString());
                }
            }
            catch (Exception e)
            {
                return 0;
            }
        }

        //Insert an image record to the DB
        public override Int64 InsertImage(int height, int width, string sFinalFilePath, string sReferencePath)
        {
            try
            {
                // Inserts one image row and reads the generated ImageID back in the same
                // statement. The four parameters are added in column order because ODBC binds them
                // by position.
                OdbcCommand DS = new System.Data.Odbc.OdbcCommand("Select ImageID from Final table(Insert into Images (ImageHeight, ImageWidth, ImageFilePath, ImageFileUrl) Values(?,?,?,?))", ODBCConn);
                DS.Parameters.Add("@Height", System.Data.DbType.Int32).Value = height;
                DS.Parameters.Add("@Width", System.Data.DbType.Int32).Value = width;
                DS.Parameters.Add("@ImagePath", System.Data.DbType.AnsiString).Value = sFinalFilePath;
                DS.Parameters.Add("@ImageURL", System.Data.DbType.AnsiString).Value = sReferencePath;

                System.Data.DataSet returnDataSet = new System.Data.DataSet();
                OdbcDataReader reader = DS.ExecuteReader();
                // Read moves to the single returned row. If no row comes back, reader[0] throws
                // and the method returns 0, the same value WriteCompleteImageRecord reports for
                // failure.
                reader.Read();
                string identity = reader[0].ToString();
                reader.Close();
                return Int64.Parse(identity);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// A NoteID of -1 inserts a new note and returns its generated ID. Any other NoteID updates
        /// that note and returns the same NoteID. Both paths return -1 on failure.
        /// </summary>
        public override Int64 InsertNote(string Currency, Int64 NoteID, Int64 i64FrontImageID, Int64 i64RearImageID, Int64 i64CurrentSubBatch, string SerialNumber, string Denomination, int SequenceNumber, int Series, string DeviceID)
        {
            if (NoteID == -1)
            {
                try
                {
                    OdbcCommand DS;
                    bool withBackImage = false;

                    // Device BRIRARA2, or a serial number that neither contains "-----" nor equals
                    // UNKNOWN, inserts without a back image. In every other case the statement
                    // gets the extra BackImageID column and marker.
                    if ((DeviceID.Equals("BRIRARA2")) || ((!SerialNumber.Contains("-----")) && (!SerialNumber.Equals("UNKNOWN"))))
                    {
                        DS = new OdbcCommand("Select NoteID from Final table(insert into notes (Denomination, SerialNumber, ImageID, SubBatchID, CurrencyCode, DocumentNumber, Series) values (?, ?, ?, ?, ?, ?, ?))", ODBCConn);
                    }
                    else
                    {
                        DS = new OdbcCommand("Select NoteID from Final table(insert into notes (Denomination, SerialNumber, ImageID, SubBatchID, CurrencyCode, DocumentNumber, Series, BackImageID) values (?, ?, ?, ?, ?, ?, ?, ?))", ODBCConn);
                        withBackImage = true;
                    }

                    DS.Parameters.Add("@Denomination", System.Data.DbType.AnsiString).Value = Denomination;
                    DS.Parameters.Add("@SerialNumber", System.Data.DbType.AnsiString).Value = SerialNumber;

                    // ImageID prefers the front image and falls back to the rear one when the
                    // front ID is 0. Example: front 0 and rear 42 binds 42.
                    if (i64FrontImageID == 0)
                    {
                        DS.Parameters.Add("@ImageID", System.Data.DbType.Int64).Value = i64RearImageID;
                    }
                    else
                    {
                        DS.Parameters.Add("@ImageID", System.Data.DbType.Int64).Value = i64FrontImageID;
                    }

                    DS.Parameters.Add("@SubBatchID", System.Data.DbType.Int64).Value = i64CurrentSubBatch;
                    DS.Parameters.Add("@CurrencyCode", System.Data.DbType.AnsiString).Value = Currency;
                    DS.Parameters.Add("@DocumentNumber", System.Data.DbType.Int32).Value = SequenceNumber;
                    DS.Parameters.Add("@Series", System.Data.DbType.Int32).Value = Series;

                    // BackImageID is bound last to match its position at the end of the column
                    // list.
                    if (withBackImage)
                    {
                        // A dashed serial with a front image stores the front ID as the back image
                        // too. Otherwise the rear ID is stored, and it may be 0.
                        if ((SerialNumber.Contains("-----")) && (i64FrontImageID != 0))
                        {
                            DS.Parameters.Add("@BackImageId", System.Data.DbType.Int64).Value = i64FrontImageID;
                        }
                        else
                        {
                            DS.Parameters.Add("@BackImageId", System.Data.DbType.Int64).Value = i64RearImageID;
                        }
                    }

                    OdbcDataReader reader = DS.ExecuteReader();
                    reader.Read();
                    string identity = reader[0].ToString();
                    reader.Close();

                    return Int64.Parse(identity);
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
                    string queryUpdate;
                    string[] values;
                    // On the update path, a serial containing "----", a serial of UNKNOWN, or
                    // device BRIRARA2 changes only BackImageID. Any other note gets its text
                    // fields, image and series rewritten.
                    if ((DeviceID.Equals("BRIRARA2")) || ((SerialNumber.Contains("----"))) || (SerialNumber.Equals("UNKNOWN")))
                    {
                        // Uses the rear ID when it is non-zero, otherwise the front ID. The row
                        // must match both the document number and NoteID.
                        queryUpdate = "update Notes set BackImageID = " + ((i64RearImageID == 0) ? i64FrontImageID : i64RearImageID) +
                                        " where DocumentNumber = " + SequenceNumber + " and NoteID = " + NoteID + ";";
                        values = new string[0];
                    }
                    else
                    {

                        // Denomination, SerialNumber and Currency are bound in that order to match
                        // the three markers. The image ID, series and keys are embedded as
                        // numbers.
                        queryUpdate = "update Notes set Denomination = ?, SerialNumber = ?, ImageID = " + ((i64RearImageID == 0) ? i64FrontImageID : i64RearImageID) +
                                        ", CurrencyCode = ?, Series = " + Series + " where DocumentNumber = " + SequenceNumber + " and NoteID = " + NoteID + ";";
                        values = new string[] { Denomination, SerialNumber, Currency };
                    }
                        OdbcCommand update = new OdbcCommand(queryUpdate, ODBCConn);
                        AddTextParameters(update, values);
                        update.ExecuteNonQuery();
                        return NoteID;
                }
                catch
                {
                    return -1;
                }
            }
        }


        /// <summary>
        /// A CheckID of -1 inserts a check and returns the generated CheckID. Any other value
        /// updates the check found by sub-batch and document number and returns CheckID unchanged.
        /// Failure returns -1.
        /// </summary>
        public override Int64 InsertCheck(string MicrNumber, Int64 CheckID, Int64 i64FrontImageID, Int64 i64RearImageID, Int64 i64CurrentSubBatch, int SequenceNumber, string Currency, float amount, bool modified)
        {
            if (CheckID == -1)
            {
                // CheckID is -1.  This doesn't exist in the DB, yet.
                try
                {
                    OdbcCommand DS;
                    // A zero rear image drops the BackImageID column. The binding below skips that
                    // parameter in the same case, so markers and values stay aligned.
                    if (i64RearImageID == 0)
                    {
                        //back image not there
                        DS = new OdbcCommand("select CheckID from Final table(insert into Checks (Micr#, FrontImageID, SubBatchID, CurrencyCode, DocumentNumber) values (?, ?, ?, ?, ?))", ODBCConn);
                    }
                    else
                    {
                        DS = new OdbcCommand("select CheckID from Final table(insert into Checks (Micr#, FrontImageID, BackImageID, SubBatchID, CurrencyCode, DocumentNumber) values (?, ?, ?, ?, ?, ?))", ODBCConn);
                    }

                    DS.Parameters.AddWithValue("@Micr#", System.Data.DbType.AnsiString).Value = MicrNumber;
                    DS.Parameters.Add("@FrontImageID", System.Data.DbType.Int64).Value = i64FrontImageID;
                    if (i64RearImageID != 0)
                    {
                        //both sides present
                        DS.Parameters.Add("@BackImageID", System.Data.DbType.Int64).Value = i64RearImageID;
                    }
                    DS.Parameters.Add("@SubBatchID", System.Data.DbType.Int64).Value = i64CurrentSubBatch;
                    DS.Parameters.Add("@CurrencyCode", System.Data.DbType.AnsiString).Value = Currency;
                    DS.Parameters.Add("@DocumentNumber", System.Data.DbType.Int32).Value = SequenceNumber;

                    System.Data.DataSet returnDataSet = new System.Data.DataSet();
                    OdbcDataReader reader = DS.ExecuteReader();
                    reader.Read();
                    string identity = reader[0].ToString();
                    reader.Close();

                    return Int64.Parse(identity);
                }
                catch
                {
                    return -1;
                }
            }
            else
            {
                // CheckID is not -1.  Assume it exists and update insted.
                try
                {
                    string queryUpdate;
                    string[] values;
                    // A non-zero front image updates the front image and the MICR number.
                    // Otherwise only the back image is set. The row is found by sub-batch and
                    // document number, and CheckID only supplies the return value.
                    if (0 != i64FrontImageID)
                    {
                        queryUpdate = "update Checks set FrontImageID = " + i64FrontImageID + ", Micr# = ? where SubBatchID = " + i64CurrentSubBatch + " and DocumentNumber = " + SequenceNumber;
                        values = new string[] { MicrNumber };
                    }
                    else
                    {
                        queryUpdate = "update Checks set BackImageID = " + i64RearImageID + " where SubBatchID = " + i64CurrentSubBatch + " and DocumentNumber = " + SequenceNumber;
                        values = new string[0];
                    }

                    OdbcCommand update = new OdbcCommand(queryUpdate, ODBCConn);
                    AddTextParameters(update, values);
                    update.ExecuteNonQuery();
                    return CheckID;
                }
                catch
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Always inserts, whatever TicketID holds. It returns 0 on success and -1 on failure, so
        /// no ticket ID is reported back. Only the front image ID is stored, and the currency is
        /// fixed to USD.
        /// </summary>
        public override Int64 InsertTicket(string TicketNumber, Int64 TicketID, Int64 i64FrontImageID, Int64 i64RearImageID, Int64 i64CurrentSubBatch, int SequenceNumber)
        {
            try
            {
                OdbcCommand DS = new OdbcCommand("insert into Tickets (TicketNumber, ImageID, SubBatchID, CurrencyCode, DocumentNumber) values (?, ?, ?, 'USD', ?)", ODBCConn);
                DS.Parameters.Add("@TicketNumber", System.Data.DbType.AnsiString).Value = TicketNumber;
                DS.Parameters.Add("@ImageID", System.Data.DbType.Int64).Value = i64FrontImageID;
                DS.Parameters.Add("@SubBatchID", System.Data.DbType.Int64).Value = i64CurrentSubBatch;
                DS.Parameters.Add("@DocumentNumber", System.Data.DbType.Int32).Value = SequenceNumber;

                DS.ExecuteNonQuery();
                return 0;
            }
            catch (Exception e)
            {
                return (-1);
            }
        }
        /// <summary>
        /// An UnknownID of -1 inserts an unknown-type document. Any other ID updates one of its
        /// images and returns that ID. Failure returns -1.
        /// </summary>
        public override Int64 InsertUnknown(Int64 UnknownID, Int64 i64FrontImageID, Int64 i64RearImageID, Int64 i64CurrentSubBatch, int SequenceNumber)
        {
            if (UnknownID == -1)
            {
                try
                {
                    // A missing front image is replaced by the rear one, so ImageID is filled
                    // whenever either side exists. Example: front 0 and rear 9 stores ImageID 9
                    // and BackImageID 9.
                    if (0 == i64FrontImageID)
                    {
                        i64FrontImageID = i64RearImageID;
                    }

                    OdbcCommand DS;
                    if (i64RearImageID == 0)
                    {
                        //no back image
                        DS = new OdbcCommand("insert into UnknownDocs (ImageID, SubBatchID, DocumentNumber) values (?, ?, ?)", ODBCConn);
                    }
                    else
                    {
                        DS = new OdbcCommand("insert into UnknownDocs (ImageID, SubBatchID, DocumentNumber, BackImageID) values (?, ?, ?, ?)select scope_identity()", ODBCConn);
                        //both sides
                        DS.Parameters.Add("@BackImageID", System.Data.DbType.Int64).Value = i64RearImageID;
                    }
                    DS.Parameters.Add("@ImageID", System.Data.DbType.Int64).Value = i64FrontImageID;
                    DS.Parameters.Add("@SubBatchID", System.Data.DbType.Int64).Value = i64CurrentSubBatch;
                    DS.Parameters.Add("@DocumentNumber", System.Data.DbType.Int64).Value = SequenceNumber;
                    OdbcDataReader reader = DS.ExecuteReader();
                    reader.Read();
                    string identity = reader[0].ToString();
                    reader.Close();

                    return Int64.Parse(identity);
                }
                catch
                {
                    return -1;
                }
            }
            else
            {
                // UnknownID is not -1.  Assume it exists and update instead.
                try
                {
                    string queryUpdate;
                    // The front image takes priority. A non-zero front ID updates ImageID;
                    // otherwise BackImageID takes the rear ID. The row must match both
                    // UnknownDocsID and the document number.
                    if (0 != i64FrontImageID)
                    {
                        queryUpdate = "update UnknownDocs set ImageID = " + i64FrontImageID + " where UnknownDocsID = " + UnknownID + " and documentnumber = " + SequenceNumber;
                    }
                    else
                    {
                        queryUpdate = "update UnknownDocs set BackImageID = " + i64RearImageID + " where UnknownDocsID = " + UnknownID + " and documentnumber = " + SequenceNumber;
                    }
                    OdbcCommand update = new OdbcCommand(queryUpdate, ODBCConn);
                    update.ExecuteNonQuery();
                    return UnknownID;
                }
                catch
                {
                    return -1;
                }
            }

        }

        /// <summary>
        /// Marks a document valid by trying Notes, Checks, Tickets and then Documents, and stops at
        /// the first update that reports affected rows. If none does, a MissingDocuments row
        /// records the sub-batch, the document number and the serial. docType and DocID are not
        /// used.
        /// </summary>
        public override bool SetNoteValid(Int64 i64CurrentSubBatch, int DocumentNumber, string serialNumber, string docType, Int64 DocID)
        {
            try
            {
                OdbcCommand DS = new OdbcCommand("update Notes set Valid = 1 where SubBatchID = '" + i64CurrentSubBatch + "' and DocumentNumber = '" + DocumentNumber + "'' SET @RecordCount = @@ROWCOUNT", ODBCConn);
                int count = DS.ExecuteNonQuery();
                if (0 == count)
                {
                    DS = new OdbcCommand("update Checks set Valid = 1 where SubBatchID = '" + i64CurrentSubBatch + "' and DocumentNumber = '" + DocumentNumber + "'' SET @RecordCount = @@ROWCOUNT", ODBCConn);
                    count = DS.ExecuteNonQuery();
                }
                if (0 == count)
                {
                    DS = new OdbcCommand("update Tickets set Valid = 1 where SubBatchID = '" + i64CurrentSubBatch + "' and DocumentNumber = '" + DocumentNumber + "'' SET @RecordCount = @@ROWCOUNT", ODBCConn);
                    count = DS.ExecuteNonQuery();
                }
                if (0 == count)
                {
                    DS = new OdbcCommand("update Documents set Valid = 1 where SubBatchID = '" + i64CurrentSubBatch + "' and DocumentNumber = '" + DocumentNumber + "'' SET @RecordCount = @@ROWCOUNT", ODBCConn);
                    count = DS.ExecuteNonQuery();
                }
                if (0 == count)
                {
                    // A null serial is recorded as NONE. The serial is the only value bound as a
                    // parameter.
                    string dn = serialNumber == null ? "NONE" : serialNumber;
                    OdbcCommand cmd = new OdbcCommand("INSERT INTO [MissingDocuments] VALUES ('" + i64CurrentSubBatch + "', '" + DocumentNumber + "', ?)", ODBCConn);
                    AddTextParameters(cmd, dn);
                    cmd.ExecuteNonQuery();
                }

                return true;
            }
            catch (Exception e)
            {
                return (false);
            }
        }

        /// <summary>
        /// Uses the same table order as SetNoteValid but sets Valid to 0. A document found in no
        /// table is left alone rather than recorded as missing.
        /// </summary>
        public override bool SetNoteInvalid(Int64 i64CurrentSubBatch, int DocumentNumber, string serialNumber, string docType, Int64 DocID)
        {
            try
            {
                OdbcCommand DS = new OdbcCommand("update Notes set Valid = 0 where SubBatchID = '" + i64CurrentSubBatch + "' and DocumentNumber = '" + DocumentNumber + "'' SET @RecordCount = @@ROWCOUNT", ODBCConn);
                int count = DS.ExecuteNonQuery();
                if (0 == count)
                {
                    DS = new OdbcCommand("update Checks set Valid = 0 where SubBatchID = '" + i64CurrentSubBatch + "' and DocumentNumber = '" + DocumentNumber + "'' SET @RecordCount = @@ROWCOUNT", ODBCConn);
                    count = DS.ExecuteNonQuery();
                }
                if (0 == count)
                {
                    DS = new OdbcCommand("update Tickets set Valid = 0 where SubBatchID = '" + i64CurrentSubBatch + "' and DocumentNumber = '" + DocumentNumber + "'' SET @RecordCount = @@ROWCOUNT", ODBCConn);
                    count = DS.ExecuteNonQuery();
                }
                if (0 == count)
                {
                    DS = new OdbcCommand("update Documents set Valid = 0 where SubBatchID = '" + i64CurrentSubBatch + "' and DocumentNumber = '" + DocumentNumber + "'' SET @RecordCount = @@ROWCOUNT", ODBCConn);
                    count = DS.ExecuteNonQuery();
                }

                return true;
            }
            catch (Exception e)
            {
                return (false);
            }

        }

        /// <summary>
        /// Replaces a note's serial number only when it differs from the stored one, and keeps the
        /// previous value in OrgSerialNumber. Any error returns false.
        /// </summary>
        public override bool SetSerialNumber(Int64 i64CurrentSubBatch, int DocumentNumber, string SerialNumber)
        {
            try
            {
                OdbcCommand DS = new OdbcCommand("SELECT [SerialNumber] FROM [Notes] WHERE [SubBatchID] = '" + i64CurrentSubBatch + "' AND [DocumentNumber] = '" + DocumentNumber, ODBCConn);
                string OrgSerialNumber = (string)DS.ExecuteScalar();
                if (OrgSerialNumber != SerialNumber)
                {
                    // Insert the new serial number and store the original serial number
                    OdbcCommand DS2 = new OdbcCommand("UPDATE [Notes] SET [SerialNumber] = ?, [OrgSerialNumber] = ? WHERE [SubBatchID] = '" + i64CurrentSubBatch + "' AND [DocumentNumber] = '" + DocumentNumber + "'", ODBCConn);
                    // The new serial is bound first and the original second, in marker order.
                    AddTextParameters(DS2, SerialNumber, OrgSerialNumber);
                    DS2.ExecuteNonQuery();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Moves the current serial into OrgSerialNumber and sets the new one in one update. Both
        /// SET expressions read the row's values from before the update, so OrgSerialNumber
        /// receives the old serial. A second correction overwrites OrgSerialNumber with the first
        /// correction.
        /// </summary>
        public override bool CorrectNoteSerialNumber(Int64 i64CurrentSubBatch, string SerialNumber, int DocumentNumber)
        {
            try
            {
                string query = "update notes set OrgSerialNumber = SerialNumber, SerialNumber = ? where NoteID IN (select NoteID from Notes where DocumentNumber = " + DocumentNumber + " and SubBatchID = " + i64CurrentSubBatch + ")";
                OdbcCommand DS = new OdbcCommand(query, ODBCConn);
                AddTextParameters(DS, SerialNumber);
                DS.ExecuteNonQuery();
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Same pattern as CorrectNoteSerialNumber, applied to a check's MICR number. The argument
        /// named SerialNumber carries the new MICR value, and the old one is kept in OrgMicr#.
        /// </summary>
        public override bool CorrectCheckMicrNumber(Int64 i64CurrentSubBatch, string SerialNumber, int DocumentNumber)
        {
            try
            {
                string query = "update Checks set OrgMicr# = Micr#, Micr# = ? where CheckID IN (select CheckID from Checks where DocumentNumber = " + DocumentNumber + " and SubBatchID = " + i64CurrentSubBatch + ")";
                OdbcCommand DS = new OdbcCommand(query, ODBCConn);
                AddTextParameters(DS, SerialNumber);
                DS.ExecuteNonQuery();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same pattern for a ticket number, with the previous value kept in orgTicketNumber.
        /// </summary>
        public override bool CorrectTicketNumber(Int64 i64CurrentSubBatch, string TicketNumber, int DocumentNumber)
        {
            try
            {
                string query = "update Tickets set orgTicketNumber = TicketNumber, TicketNumber = ? where TicketID IN (select TicketID from Tickets where DocumentNumber = " + DocumentNumber + " and SubBatchID = " + i64CurrentSubBatch + ")";
                OdbcCommand DS = new OdbcCommand(query, ODBCConn);
                AddTextParameters(DS, TicketNumber);
                DS.ExecuteNonQuery();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// If the document sits in UnknownDocs, it is recreated as a ticket (denomination "0") or
        /// as a note carrying the looked-up enumeration. Otherwise the existing note's denomination
        /// is set to that enumeration. A missing denominations row gives a null scalar, the Int32
        /// cast then throws, and the method returns false.
        /// </summary>
        public override bool CorrectDenomination(Int64 i64CurrentSubBatch, int DocumentNumber, string CurrencyCode, string Denomination)
        {
            try
            {
                string query = "select ImageID, BackImageID, SubBatchID, DocumentNumber from UnknownDocs where SubBatchID = " + i64CurrentSubBatch + " and DocumentNumber = " + DocumentNumber;
                OdbcCommand DS = new OdbcCommand(query, ODBCConn);
                OdbcDataReader reader = DS.ExecuteReader();
                if (reader.HasRows)
                {
                    // Ordinals are taken before Read. Only the first matching UnknownDocs row is
                    // used, and null image IDs become 0.
                    int imageIdOrdinal = reader.GetOrdinal("ImageID");
                    int backImageIdOrdinal = reader.GetOrdinal("BackImageID");
                    int subBatchIdOrdinal = reader.GetOrdinal("SubBatchID");
                    int documentNumberOrdinal = reader.GetOrdinal("DocumentNumber");
                    reader.Read();
                    Int64 imageId = 0;
                    Int64 backImageId = 0;
                    if (!(reader.IsDBNull(imageIdOrdinal)))
                    {
                        imageId = reader.GetInt64(imageIdOrdinal);
                    }
                    if (!(reader.IsDBNull(backImageIdOrdinal)))
                    {
                        backImageId = reader.GetInt64(backImageIdOrdinal);
                    }
                    Int64 subBatchId = reader.GetInt64(subBatchIdOrdinal);
                    int documentNumber = reader.GetInt32(documentNumberOrdinal);
                    // The reader is closed before the inserts because the same connection runs the
                    // next commands.
                    reader.Close();

                    // Check for an exception note of "0".
                    if (Denomination.Equals("0"))
                    {
                        // Create a valid, unknown document.
                        // Insert the proper fields into the Tickets table.
                        Int64 frontTicketId = this.InsertTicket("UNKNOWN", -1, imageId, 0, subBatchId, documentNumber);
                        Int64 backTicketId = this.InsertTicket("UNKNOWN", frontTicketId, 0, backImageId, subBatchId, documentNumber);
                    }
                    else
                    {
                        // Get the enumeration encoding for this denomination
                        string query2 = "select enumeration from denominations where currencycode = ? and denomination = ?";
                        OdbcCommand DS2 = new OdbcCommand(query2, ODBCConn);
                        AddTextParameters(DS2, CurrencyCode, Denomination);
                        int enumeration = (Int32)DS2.ExecuteScalar();


                        // Create a valid, unknown document.
                        // Insert the proper fields into the Notes table.
                        Int64 frontNoteId = this.InsertNote(CurrencyCode, -1, imageId, 0, subBatchId, "UNKNOWN", enumeration.ToString(), documentNumber, 0, "");
                        // Traced through InsertNote: the first call (NoteID -1, empty device,
                        // serial UNKNOWN) inserts with the front image and a back image of 0. The
                        // second call passes that new ID, takes the update path because the serial
                        // is UNKNOWN, and sets BackImageID to backImageId.
                        Int64 backNoteId = this.InsertNote(CurrencyCode, frontNoteId, 0, backImageId, subBatchId, "UNKNOWN", enumeration.ToString(), documentNumber, 0, "");
                    }
                }
                else
                {
                    reader.Close();

                    // Get the enumeration encoding for this denomination
                    string query3 = "select enumeration from denominations where currencycode = ? and denomination = ?";
                    OdbcCommand DS3 = new OdbcCommand(query3, ODBCConn);
                    AddTextParameters(DS3, CurrencyCode, Denomination);
                    int enumeration = (Int32)DS3.ExecuteScalar();


                    // Writes the enumeration, not the given denomination text, so this path stores
                    // the same encoding as the note path above.
                    string queryUpdate = "update notes set denomination = '" + enumeration + "' where noteID IN (select noteID from notes where documentnumber = " + DocumentNumber + " and SubBatchID = " + i64CurrentSubBatch + ")";
                    OdbcCommand update = new OdbcCommand(queryUpdate, ODBCConn);
                    update.ExecuteNonQuery();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Records the code and the user-action flag on the note at this sub-batch and document
        /// number. UserAction is embedded through bool.ToString, which gives True or False.
        /// </summary>
        public override bool InsertSDNotification(Int64 i64CurrentSubBatch, int DocumentNumber, string SDCode, bool UserAction)
        {
            try
            {
                string query = "update Notes set SDCode = ?, UserAction = '" + UserAction + "' where DocumentNumber = " + DocumentNumber + " and SubBatchID = " + i64CurrentSubBatch;
                OdbcCommand DS = new OdbcCommand(query, ODBCConn);
                AddTextParameters(DS, SDCode);
                DS.ExecuteNonQuery();
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Parses any date text DateTime.Parse accepts under the current culture and rewrites it in
        /// the yyyy-MM-dd hh:mm:ss form used by the queries. Null, empty or unparsable input
        /// returns an empty string, which the batch and sub-batch methods treat as absent.
        /// </summary>
        private string TransformDate(string sDate)
        {
            try
            {
                sDate = DateTime.Parse(sDate).ToString("yyyy-MM-dd hh:mm:ss");
                return sDate;
            }
            catch { return ""; }
        }

        // Configration table functions

        public override string GetConfigurationValue(string Parameter)
        {
            // Returns null when no configuration row exists, because ExecuteScalar then yields
            // null. Any error returns an empty string.
            try
            {
                string query = "Select Value from Configuration where Parameter = ?";
                OdbcCommand odbcCommand = new OdbcCommand(query, ODBCConn);
                AddTextParameters(odbcCommand, Parameter);
                return (string)odbcCommand.ExecuteScalar();
            }
            catch  (Exception e)
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the number of device rows, or 0 if the query or the int unboxing fails.
        /// </summary>
        public override int GetDeviceCount()
        {
            try
            {
                string query = "Select count(DeviceID) from Device";
                OdbcCommand odbcCommand = new OdbcCommand(query, ODBCConn);
                return (int)odbcCommand.ExecuteScalar();
            }
            catch (Exception e)
            {
                return 0;
            }
        }

        /// <summary>
        /// Looks the parameter up first: no row (a null scalar) inserts the pair, and an existing
        /// row is updated. A row whose value is database null returns DBNull rather than null, so
        /// it is updated, not duplicated.
        /// </summary>
        public override bool SetConfigurationValue(string Parameter, string value)
        {
            try
            {
                string query = "Select value from Configuration where Parameter = ?";
                OdbcCommand odbcCommand = new OdbcCommand(query, ODBCConn);
                AddTextParameters(odbcCommand, Parameter);

                if (odbcCommand.ExecuteScalar() == null)
                {
                    // The insert lists no columns, so Parameter and value must match the table's
                    // column order.
                    query = "insert into Configuration values(?, ?)";
                    odbcCommand = new OdbcCommand(query, ODBCConn);
                    AddTextParameters(odbcCommand, Parameter, value);
                    odbcCommand.ExecuteNonQuery();
                }
                else
                {
                    query = "update Configuration set Value = ? where Parameter = ?";
                    odbcCommand = new OdbcCommand(query, ODBCConn);
                    // Value comes before Parameter to match the marker order of the update.
                    AddTextParameters(odbcCommand, value, Parameter);
                    odbcCommand.ExecuteNonQuery();
                }
            return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        // Write new complete image record function 
        public override Int64 WriteCompleteImageRecord(int height, int width, System.IO.MemoryStream ms, string filetype, string DeviceID,
                                                    string BatchNumber, string SubBatchNumber, string FileName)
        {
            // Returns the new ImageID. It returns 0 if the target escapes the repository, the file
            // write returns null, or anything throws.
            string imgRepositoryNetPath = sDocumentStorageDirPath;
            
            try
            {
                // Build the document storage directory and reference paths
                string DeviceBatch_ReferencePath = sDocumentReferencePath + DeviceID + "/" + BatchNumber + "/" + SubBatchNumber + "/";
                // A trailing separator makes the root prefix end at a directory boundary. A
                // sibling folder such as images2 then fails the StartsWith test against images.
                if (!imgRepositoryNetPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                {
                    imgRepositoryNetPath += System.IO.Path.DirectorySeparatorChar;
                }
                string repositoryRoot = System.IO.Path.GetFullPath(imgRepositoryNetPath);
                // Example: root D, device A, batch 7 and sub-batch 2 give D/A/7/2, using the
                // platform separator.
                imgRepositoryNetPath = System.IO.Path.Combine(imgRepositoryNetPath, DeviceID, BatchNumber, SubBatchNumber);

                // The target directory and file must stay inside the image repository.
                string targetDirectory = System.IO.Path.GetFullPath(imgRepositoryNetPath);
                string targetFile = System.IO.Path.GetFullPath(System.IO.Path.Combine(imgRepositoryNetPath, FileName));
                // Both paths are checked because FileName, like the device, batch and sub-batch
                // parts, could contain .. segments or a rooted path that Combine would follow. The
                // comparison ignores case.
                if (!targetDirectory.StartsWith(repositoryRoot, StringComparison.OrdinalIgnoreCase) ||
                    !targetFile.StartsWith(repositoryRoot, StringComparison.OrdinalIgnoreCase))
                {
                    return 0;
                }

                // Create the directory as needed, impersonating the domain user if required.
                VELLENOCommon.CaUserImpersonation impersonater = new VELLENOCommon.CaUserImpersonation();
                // Impersonation covers only the existence check and the directory creation. The
                // file itself is written after it ends.
                if (impersonater.ImpersonationRequired)
                    impersonater.BeginImpersonation();

                if (!System.IO.Directory.Exists(imgRepositoryNetPath))
                {
                    // try and make the directory
                    FlexLog.WriteLine("Creating " + imgRepositoryNetPath, FlexLog.LogLevel.INFO, DeviceID);
                    System.IO.Directory.CreateDirectory(imgRepositoryNetPath);
                }

                if (impersonater.ImpersonationRequired)
                    impersonater.EndImpersonation();

                FlexLog.WriteLine("Writing file to disk", FlexLog.LogLevel.DEBUG_OUT, DeviceID);
                // The path returned here replaces the requested one. Its file name goes into the
                // reference path, and the full path is stored with the image.
                imgRepositoryNetPath = this.WriteImageFile(ms, System.IO.Path.Combine(imgRepositoryNetPath, FileName), filetype);
                if (imgRepositoryNetPath == null)
                {
                    return 0;
                }

                // Example: reference prefix R, device A, batch 7, sub-batch 2 and written file f
                // gives R + A/7/2/f. Forward slashes are used on every platform.
                DeviceBatch_ReferencePath += System.IO.Path.GetFileName(imgRepositoryNetPath);


                // Insert the information into the DB.
                FlexLog.WriteLine("Image file written or moved! inserting image", FlexLog.LogLevel.DEBUG_OUT, DeviceID);
                // The database row is written only after the file exists, so a failed insert
                // leaves the file on disk and returns 0.
                return InsertImage(height, width, imgRepositoryNetPath, DeviceBatch_ReferencePath);

            }
            catch (Exception e)
            {
                return 0;
            }

        }
    }
}
