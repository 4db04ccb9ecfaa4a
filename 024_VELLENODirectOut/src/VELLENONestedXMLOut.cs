/*
 * Turns each queued DataSet into one nested XML file on an endless background loop. Each pass
 * takes a DataSet from WriteQueue, makes sure its folder under InterimFilePath exists, then writes
 * a Batch element. That element holds the batch parameters and one SubBatch element per sub-batch
 * row, and each SubBatch lists its notes, checks and tickets with their front and rear image
 * paths. Documents are tied to a sub-batch by comparing SubbatchID text, and images are found by
 * ImageID in the Images table. Folder creation and file writing each run in their own optional
 * impersonation scope, and any failure is logged before the loop moves on to the next DataSet.
 */
using System;
using System.Collections.Generic;

using System.Threading;
using System.Data;
using DraviTia;
using VELLENOCommon;

using System.IO;
using System.Xml;

namespace VELLENODirectOut
{
    /// <summary>
    /// Relies on the base class for WriteQueue and InterimFilePath and overrides only the write
    /// loop.
    /// </summary>
    class VELLENONestedXMLOut : VELLENODirectOut
    {
        /// <summary>
        /// The loop has no exit condition, so it runs until its thread is stopped; each pass
        /// handles exactly one DataSet.
        /// </summary>
        protected override void WriteThreadMain()
        {
            while (true)
            {
                // All per-DataSet work sits in this try, so a failed DataSet is logged and skipped
                // rather than ending the thread.
                try
                {
                    FlexLog.WriteLine("Write Queue Thread blocking", FlexLog.LogLevel.Debug, "VELLENODirectOut");
                    // Dequeues a DataSet object to process - blocks if there is no items in Queue
                    DataSet XMLDataset = WriteQueue.Dequeue();
                    FlexLog.WriteLine("Write Queue Thread deuque complete", FlexLog.LogLevel.Debug, "VELLENODirectOut");


                    // The file is named after the DataSet, so a DataSetName of B001 gives B001.xml
                    // directly inside InterimFilePath.
                    string dataSetPath = Path.Combine(InterimFilePath, XMLDataset.DataSetName + ".xml");

                    // determines whether ca impersonation is required if so start it.
                    CaUserImpersonation ImpersonationObj = new CaUserImpersonation();

                    // A fresh impersonation object is made per DataSet and begun twice, once for
                    // the folder and once for the write, reverting in between and after each, so
                    // the thread does not wait in Dequeue while impersonating.
                    if (ImpersonationObj.ImpersonationRequired)
                    {
                        ImpersonationObj.BeginImpersonation();
                    }

                    try
                    {
                    // check that the directory exists
                    if (!Directory.Exists(Path.GetDirectoryName(dataSetPath)))
                    {
                        // The folder is created before the tables are checked, so it exists even
                        // when this DataSet is later skipped.
                        Directory.CreateDirectory(Path.GetDirectoryName(dataSetPath));
                    }
                    }
                    finally
                    {
                    // if impersonating revert now
                    if (ImpersonationObj.ImpersonationRequired)
                    {
                        ImpersonationObj.EndImpersonation();
                    }
                    }

                    // Tables are looked up by name and are null when absent; Batch and Subbatch
                    // are required, while Notes, Checks and Tickets are each optional.
                    DataTable BatchTable = XMLDataset.Tables["Batch"];
                    DataTable SubBatchTable = XMLDataset.Tables["Subbatch"];
                    DataTable NotesTable = XMLDataset.Tables["Notes"];
                    DataTable ChecksTable = XMLDataset.Tables["Checks"];
                    DataTable TicketsTable = XMLDataset.Tables["Tickets"];
                    DataTable ImageTable = XMLDataset.Tables["Images"];

                    // Without both a Batch and a Subbatch table no file is written and nothing is
                    // logged for this DataSet.
                    if(BatchTable != null && SubBatchTable != null)
                    {
                        if (ImpersonationObj.ImpersonationRequired)
                        {
                            ImpersonationObj.BeginImpersonation();
                        }

                        try
                        {
                        // The using blocks sit inside the try, so the writer and stream are
                        // already disposed when the catch deletes the partial file.
                        using (Stream s = FileManager.OpenWrite(dataSetPath))
                        using (XmlWriter outputwriter = XmlWriter.Create(s))
                        {
                            outputwriter.WriteStartDocument();
                            // Root element; it is not ended explicitly, and Close below closes it.
                            outputwriter.WriteStartElement("Batch");

                            // Output batch fields
                            foreach (DataRow BatchRow in BatchTable.Rows)
                            {
                                // Each Batch row becomes one element named by its Parameter
                                // column, e.g. Parameter Operator with Value 7 gives an Operator
                                // element containing 7. Every Parameter value must therefore be a
                                // valid XML name, or WriteElementString throws and the file is
                                // discarded.
                                outputwriter.WriteElementString(BatchRow["Parameter"].ToString(), BatchRow["Value"].ToString());
                            }

                            // Each sub-batch scans the whole Notes, Checks and Tickets tables, so
                            // work grows with sub-batch count times document count.
                            foreach (DataRow SubBatchRow in SubBatchTable.Rows)
                            {
                                outputwriter.WriteStartElement("SubBatch");
                                    // subbatch specific fields
                                    outputwriter.WriteElementString("SubBatchNumber", SubBatchRow["SubBatchNumber"].ToString());
                                    outputwriter.WriteElementString("SubBatchStartTime", SubBatchRow["SubBatchStartTime"].ToString());
                                    outputwriter.WriteElementString("SubBatchEndTime", SubBatchRow["SubBatchEndTime"].ToString());
                                    outputwriter.WriteElementString("SubBatchDocumentCount", SubBatchRow["SubBatchDocumentCount"].ToString());
                                    outputwriter.WriteElementString("SubBatchLabel0", SubBatchRow["SubBatchLabel0"].ToString());
                                    outputwriter.WriteElementString("SubBatchLabel1", SubBatchRow["SubBatchLabel1"].ToString());
                                    outputwriter.WriteElementString("SubBatchLabel2", SubBatchRow["SubBatchLabel2"].ToString());
                                    outputwriter.WriteElementString("SubBatchLabel3", SubBatchRow["SubBatchLabel3"].ToString());
                                    outputwriter.WriteElementString("SubBatchLabel4", SubBatchRow["SubBatchLabel4"].ToString());
                                    outputwriter.WriteElementString("SubBatchLabel5", SubBatchRow["SubBatchLabel5"].ToString());
                                    // Inside Documents all notes come first, then checks, then
                                    // tickets, each in table row order rather than SequenceNumber
                                    // order.
                                    outputwriter.WriteStartElement("Documents");
                                        // Loop through each note in the subbatch
                                        if (NotesTable != null)
                                        {
                                            foreach (DataRow NotesRow in NotesTable.Rows)
                                            {
                                                // SubbatchID is compared as text, so values must
                                                // render identically in both tables: 5 and 5 match,
                                                // but 5 and 05 do not.
                                                if (NotesRow["SubbatchID"].ToString().Equals(SubBatchRow["SubbatchID"].ToString()))
                                                {
                                                    outputwriter.WriteStartElement("Note");
                                                        // Outut Note detials
                                                        outputwriter.WriteElementString("SerialNumber", NotesRow["SerialNumber"].ToString());
                                                        outputwriter.WriteElementString("Denomination", NotesRow["Denomination"].ToString());
                                                        outputwriter.WriteElementString("Currency", NotesRow["Currency"].ToString());
                                                        outputwriter.WriteElementString("SequenceNumber", NotesRow["SequenceNumber"].ToString());

                                                        // locate and output related image paths
                                                        DataRow[] Rows;

                                                        // Get front filepath
                                                        Rows = ImageTable.Select("ImageID = '" + NotesRow["FrontImageID"].ToString().Replace("'", "''") + "'");
                                                        // Select takes a DataTable filter expression, and
                                                        // single quotes are doubled so an ID of A'1 becomes
                                                        // the literal 'A''1'. ImageTable is used directly,
                                                        // so the Images table must exist whenever a document
                                                        // matches, or the write fails through the catch
                                                        // below. Only the first matching row is used, and an
                                                        // ID with no image row just omits the element.
                                                        if (Rows.Length > 0)
                                                        {
                                                            outputwriter.WriteElementString("FrontImagePath", Rows[0]["ImageFilePath"].ToString());
                                                        }

                                                        // Get Rear file path
                                                        Rows = ImageTable.Select("ImageID = '" + NotesRow["RearImageID"].ToString().Replace("'", "''") + "'");
                                                        // The rear image follows the same rule as the front:
                                                        // no matching row means no RearImagePath element.
                                                        if (Rows.Length > 0)
                                                        {
                                                            outputwriter.WriteElementString("RearImagePath", Rows[0]["ImageFilePath"].ToString());
                                                        }
                                                    outputwriter.WriteEndElement();
                                                }
                                            }
                                        }

                                        // Loop through each cheque in the subbatch
                                        if(ChecksTable != null)
                                        {
                                            foreach (DataRow ChecksRow in ChecksTable.Rows)
                                            {
                                                // Checks are matched to the sub-batch by the same
                                                // text comparison of SubbatchID as notes.
                                                if (ChecksRow["SubbatchID"].ToString().Equals(SubBatchRow["SubbatchID"].ToString()))
                                                {
                                                    outputwriter.WriteStartElement("Check");
                                                    // Outut Check detials
                                                    outputwriter.WriteElementString("MicrNumber", ChecksRow["MicrNumber"].ToString());
                                                    outputwriter.WriteElementString("Value", ChecksRow["Value"].ToString());
                                                    outputwriter.WriteElementString("Currency", ChecksRow["Currency"].ToString());
                                                    outputwriter.WriteElementString("SequenceNumber", ChecksRow["SequenceNumber"].ToString());

                                                    // locate and output related image paths
                                                    DataRow[] Rows;

                                                    // Get front filepath
                                                    Rows = ImageTable.Select("ImageID = '" + ChecksRow["FrontImageID"].ToString().Replace("'", "''") + "'");
                                                    // Same image lookup as for notes, with quotes
                                                    // doubled and only the first match written.
                                                    if (Rows.Length > 0)
                                                    {
                                                        outputwriter.WriteElementString("FrontImagePath", Rows[0]["ImageFilePath"].ToString());
                                                    }

                                                    // Get Rear file path
                                                    Rows = ImageTable.Select("ImageID = '" + ChecksRow["RearImageID"].ToString().Replace("'", "''") + "'");
                                                    if (Rows.Length > 0)
                                                    {
                                                        outputwriter.WriteElementString("RearImagePath", Rows[0]["ImageFilePath"].ToString());
                                                    }
                                                    outputwriter.WriteEndElement();
                                                }
                                            }
                                        }

                                        // Loop through each ticket in the subbatch
                                        if (TicketsTable != null)
                                        {
                                            foreach (DataRow TicketsRow in TicketsTable.Rows)
                                            {
                                                // Tickets are matched by SubbatchID text like notes
                                                // and checks, and carry only Barcode and
                                                // SequenceNumber besides images.
                                                if (TicketsRow["SubbatchID"].ToString().Equals(SubBatchRow["SubbatchID"].ToString()))
                                                {
                                                    outputwriter.WriteStartElement("Ticket");
                                                    // Outut Ticket detials
                                                    outputwriter.WriteElementString("Barcode", TicketsRow["Barcode"].ToString());
                                                    outputwriter.WriteElementString("SequenceNumber", TicketsRow["SequenceNumber"].ToString());


                                                    // locate and output related image paths
                                                    DataRow[] Rows;

                                                    // Get front filepath
                                                    Rows = ImageTable.Select("ImageID = '" + TicketsRow["FrontImageID"].ToString().Replace("'", "''") + "'");
                                                    if (Rows.Length > 0)
                                                    {
                                                        outputwriter.WriteElementString("FrontImagePath", Rows[0]["ImageFilePath"].ToString());
                                                    }

                                                    // Get Rear file path
                                                    Rows = ImageTable.Select("ImageID = '" + TicketsRow["RearImageID"].ToString().Replace("'", "''") + "'");
                                                    if (Rows.Length > 0)
                                                    {
                                                        outputwriter.WriteElementString("RearImagePath", Rows[0]["ImageFilePath"].ToString());
                                                    }
                                                    outputwriter.WriteEndElement();
                                                }
                                            }
                                        }

                                        // Flush pushes this sub-batch's buffered output to the
                                        // stream before its elements are closed; it does not
                                        // change the XML produced.
                                        outputwriter.Flush();
                                    // Ends Documents and then SubBatch, the reverse of the order
                                    // they were started.
                                    outputwriter.WriteEndElement();
                                outputwriter.WriteEndElement();
                            }

                            outputwriter.Flush();
                            // Close ends any elements still open, here the Batch root, before the
                            // using blocks dispose the writer and stream.
                            outputwriter.Close();
                        }
                        }
                        catch
                        {
                        // a file cut short by the error is not left behind as output
                        File.Delete(dataSetPath);
                        // The delete runs while still impersonating, since the finally runs after
                        // the catch; rethrowing passes the error to the outer catch for logging.
                        throw;
                        }
                        finally
                        {
                        if (ImpersonationObj.ImpersonationRequired)
                        {
                            // Reverts after success and failure alike, so the next Dequeue wait
                            // runs under the thread's own identity.
                            ImpersonationObj.EndImpersonation();
                        }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only the message text is logged, under the XMLDirectOut category, and the
                    // loop goes back to Dequeue; the failed DataSet is not retried.
                    FlexLog.WriteLine("XML Direct Out Error writing XML " + ex.Message, FlexLog.LogLevel.Error, "XMLDirectOut");
                }
            }
        }                                                                                   
    }
}
