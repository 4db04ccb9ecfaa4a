/*
 * Imports files from a file-only device into the database. LoadFile opens the database connection,
 * reads an .xml file into a DataSet and branches on its tables: a Device table updates the
 * device's ID, type and sign-on times, and anything else is imported as a batch. The batch import
 * writes batch, sub-batch and ticket records in that order, passing each returned id down through
 * i64CurrentBatch and i64CurrentSubBatch. Missing ticket images are filled from a duplicate ticket
 * or a generated image, and the imported files are deleted afterwards. The socket, batch-state and
 * recovery overrides return fixed values.
 */
using System;

using System.Collections.Generic;





using System.Net;

using DraviTia;

using System.IO;

using System.Data;
using VELLENODataBase;
using PribeDex;

using System.Linq;
using System.Xml.Linq;





namespace EvbeVio
{
    class TITODataAdapter : DeviceDataAdapter
    {



        public override event WriteDataEvent WriteDataToDisk;
        public override event ApplicationMessage ApplicationMessageEvent;
        public override event BatchStartHandler BatchStartEvent;
        public override event DeleteDataEvent DeleteDataFromDisk;


        /// <summary>
        /// There is no try here, so a missing or non-XML file makes XDocument.Load throw out to the
        /// caller. DeviceType is set to "TITO" before loading and stays so whatever the result.
        /// </summary>
        public override bool IsThisDeviceType(string sFilePath)
        {


            //A file loaded from disk will never be an XFX xml file!
            DeviceType = "TITO";
            
            //Look to see if this is a xml file first.  If not then exit.
            XDocument doc = XDocument.Load(sFilePath);
            IEnumerable<string> name = doc.Descendants("DeviceType").Select(devices => devices.Value);

            foreach (string d in name)
            {
                if (d == DeviceType)
                    return true;
            }
            
            return false;
        }

           

        /// <summary>
        /// OpenDatabaseConnection runs first on every call because both parsing paths write through
        /// Database. Any exception while reading or parsing is logged and the method returns false.
        /// </summary>
        public override bool LoadFile(string sFilePath)
        {
            //Once we are on this thread then open the defaultdb
            OpenDatabaseConnection();
            bool loaded = false;
            try
            {
                // The extension test is a substring match on the whole path, in lower or upper
                // case only: "a.xml.bak" passes and "a.Xml" does not. A path that fails the test
                // returns false without reading anything.
                if (sFilePath.Contains(".xml") || sFilePath.Contains(".XML"))
                {
                    DataSet ds = new System.Data.DataSet();
                    ds.ReadXml(sFilePath);

                    if (ds.Tables.Contains("Device"))
                    {

                        if (ParseDeviceXml(ds))
                        {
                            // The device folder is taken from the device file's location.
                            // ParseBatchXml later uses sDeviceDirPath as its second place to look
                            // for ticket images.
                            sDeviceInformationFilePath = sFilePath;
                            sDeviceDirPath = Path.GetDirectoryName(sFilePath);
                            loaded = UpdateDeviceInformation();
                        }
                    }
                    else
                    {                        
                        loaded = ParseBatchXml(ds, sFilePath);
                    }
                }


            }
            catch (Exception e)
            {
                FlexLog.WriteLine("Tito Processing Exception:  " + e.Message, FlexLog.LogLevel.ERROR, "Tito Data Adapter");

            }


            return loaded;
        }

        /// <summary>
        /// Reads row 0 of the Device table only. Every column is optional, and a missing one leaves
        /// its field as it was. An empty table, or a date DateTime.Parse cannot read, throws and
        /// gives false, possibly after earlier fields have already been set.
        /// </summary>
        private bool ParseDeviceXml(DataSet ds)
        {
            try
            {
                DataTable dDevice = ds.Tables["Device"];

                if (dDevice.Columns.Contains("DeviceID"))
                {


                    DeviceID = dDevice.Rows[0].ItemArray[dDevice.Columns.IndexOf("DeviceID")].ToString();
                }


                if (dDevice.Columns.Contains("DeviceType"))
                {


                    DeviceType = dDevice.Rows[0].ItemArray[dDevice.Columns.IndexOf("DeviceType")].ToString();

                }


                if (dDevice.Columns.Contains("SignOnDate"))
                {


                    SignedOn = DateTime.Parse(dDevice.Rows[0].ItemArray[dDevice.Columns.IndexOf("SignOnDate")].ToString());

                }


                if (dDevice.Columns.Contains("SocketLostDate"))
                {


                    SignedOff = DateTime.Parse(dDevice.Rows[0].ItemArray[dDevice.Columns.IndexOf("SocketLostDate")].ToString());

                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Looks the device up by DeviceID and writes back its ID, type, current batch and sign-on
        /// and sign-off times. i64CurrentBatch holds whatever the last batch import in this adapter
        /// left in it. Any exception gives false.
        /// </summary>
        private bool UpdateDeviceInformation()
        {
            try
            {

                return Database.SetDeviceInfo(Database.FindDevice(DeviceID), DeviceID, DeviceType, i64CurrentBatch, SignedOn, SignedOff );
            }
            catch (Exception)
            {

                return false;
            }
        }

        /// <summary>
        /// Imports one batch file as batch, sub-batch and ticket records, then deletes the imported
        /// image files, empty subfolders and the batch file itself. Any exception returns false.
        /// Deletion only starts after the closing batch write, so a failure during the record
        /// writes leaves every file in place.
        /// </summary>
        private bool ParseBatchXml(DataSet ds, string batchfile)
        {


            try
            {
                String ticketSequenceNumber, ticketNumber, ticketFrontPath;
                //       <Batch>
                //    <BatchStartTime displayName="BatchStartTime" columnOrder="4">2014-08-12T16:53:44.8095</BatchStartTime>
                //    <BatchEndTime displayName="BatchEndTime" columnOrder="5">2014-08-12T16:55:12.4415</BatchEndTime>
                //    <BatchNumber displayName="BatchNumber" columnOrder="6">1407880424809</BatchNumber>
                //    <BatchSubBatchCount displayName="BatchSubBatchCount" columnOrder="7">1</BatchSubBatchCount>
                //  </Batch>
                String batchFile = Path.GetFileName(batchfile);
                String batchFileDir = Path.GetDirectoryName(batchfile);

                DataTable dBatch;

                dBatch = ds.Tables["Batch"];

                String BatchStartTime = dBatch.Rows[0]["BatchStartTime"].ToString();
                String BatchEndTime = dBatch.Rows[0]["BatchEndTime"].ToString();
                String BatchNumber = dBatch.Rows[0]["BatchNumber"].ToString();
                String BatchSubBatchCount = dBatch.Rows[0]["BatchSubBatchCount"].ToString();
                String sWorkstationID = "";

                // The workstation ID is the file name up to the first underscore:
                // "WS07_1407880424809.xml" gives "WS07". Without an underscore it stays empty. It
                // is passed in the third slot of the extra-fields array.
                if (batchFile.Contains('_'))
                {
                    sWorkstationID = batchFile.Substring(0, batchFile.IndexOf('_'));
                }


                // The batch is first written with id 0 and the returned id is kept so that
                // sub-batches can be linked to it. The same call is repeated with that id after
                // all sub-batches are done.
                i64CurrentBatch = Database.SetBatchInfo(DeviceID, 0, BatchNumber, BatchStartTime, BatchEndTime, BatchSubBatchCount, new string[] { null, null, sWorkstationID, null, null, null }, null);

                //       <SubBatch>
                //    <SubBatchStartTime displayName="SubBatchStartTime" columnOrder="2">2014-08-12T16:53:44.8095</SubBatchStartTime>
                //    <SubBatchEndTime displayName="SubBatchEndTime" columnOrder="3">2014-08-12T16:55:12.4415</SubBatchEndTime>
                //    <SubBatchNumber displayName="SubBatchNumber" columnOrder="4">1407880424809</SubBatchNumber>
                //    <TicketCount displayName="TicketCount" columnOrder="5">1</TicketCount>
                //  </SubBatch>

                List<String> listImageFilesInBatch = new List<String>();
                // The tickets follow one another in sub-batch order; each sub-batch takes its TicketCount of them
                int ticketsTaken = 0;

                foreach (DataRow drSub in ds.Tables["SubBatch"].Rows)
                {

                    String SubBatchStartTime = drSub["SubBatchStartTime"].ToString();
                    String SubBatchEndTime = drSub["SubBatchEndTime"].ToString();
                    String SubBatchNumber = drSub["SubBatchNumber"].ToString();
                    String TicketCount = drSub["TicketCount"].ToString();


                    i64CurrentSubBatch = Database.SetSubBatchInfo(DeviceID, i64CurrentBatch, 0, SubBatchNumber, SubBatchStartTime, SubBatchEndTime, TicketCount, new string[6]);
                    Dictionary<long,int> ticketSeqDict= new Dictionary<long,int>();
                    // The Ticket table holds the file's tickets in one run. With TicketCount
                    // values 3 and 2, the first sub-batch takes rows 0–2 and the second skips
                    // three rows and takes rows 3–4. A non-numeric TicketCount makes int.Parse
                    // throw and ends the import with false.
                    foreach (DataRow drTicket in ds.Tables["Ticket"].Rows.Cast<DataRow>().Skip(ticketsTaken).Take(int.Parse(TicketCount)))
                    {




                            ticketSequenceNumber = drTicket["TicketSequenceNumber"].ToString();
                            ticketNumber = drTicket["TicketNumber"].ToString();
                            ticketFrontPath = drTicket["TicketFrontImage"].ToString();
                            // Leading backslashes are stripped so the relative path is not rooted.
                            // Path.Combine returns a rooted second argument unchanged and would
                            // drop the folder.
                            ticketFrontPath = ticketFrontPath.TrimStart(new char[] { '\\' });
                            string sOpFrontImagePath;



                            // The image is looked for beside the batch file first, then in the
                            // device folder. An empty string marks that it is in neither place.
                            if (File.Exists(Path.Combine(batchFileDir,ticketFrontPath)))
                            {

                                sOpFrontImagePath = Path.Combine(batchFileDir, ticketFrontPath);
                            }
                            else if (File.Exists(Path.Combine(sDeviceDirPath, ticketFrontPath)))
                            {


                                sOpFrontImagePath = Path.Combine(sDeviceDirPath, ticketFrontPath);


                            }
                            else
                            {
                                sOpFrontImagePath = "";
                            }

                            long imageID;
                            
                            if (sOpFrontImagePath.Equals(string.Empty))
                            {



                                // With no image file, FindDuplicateTicket supplies an image file
                                // path and a sequence number, and that number replaces the one
                                // read from the XML. An empty path means an image is generated
                                // from the ticket number instead.
                                Tuple<String,int> sum_status = Database.FindDuplicateTicket(ticketNumber);

                                String file = sum_status.Item1;

                                ticketSequenceNumber = sum_status.Item2.ToString();

                                MemoryStream fileStreamInBMP;
                                if (file.Equals(""))
                                {

                                    //My Way Of Generating fake image

                                    VirtualDocument virdoc = VirtualDocGen.MakeStdTicket(ticketNumber,false);
                                    fileStreamInBMP = new MemoryStream(virdoc.frontImage,false);

                                }
                                else
                                {
                                    BinaryReader reader = new BinaryReader(new FileStream(file, FileMode.Open));

                                    Byte[] byReadData = reader.ReadBytes((int)reader.BaseStream.Length);

                                    reader.Close();


                                    // Taking the image from the Database based on Ticket Duplicate

                                    fileStreamInBMP = new MemoryStream();
                                    fileStreamInBMP.Write(byReadData, 0, byReadData.Length);


                                }
                                   // This record is named by the ticket number, whereas an image
                                   // found on disk is recorded under its file name without
                                   // extension.
                                   imageID = Database.WriteCompleteImageRecord(0, 0, fileStreamInBMP, "TITO", DeviceID, BatchNumber, "1", ticketNumber);

                            }
                            else
                            {


                                BinaryReader reader = new BinaryReader(new FileStream(sOpFrontImagePath, FileMode.Open));
                                // Only images found on disk are queued for deletion. A file
                                // reached through the duplicate lookup is read but left in place.
                                listImageFilesInBatch.Add(sOpFrontImagePath);

                                Byte[] byReadData = reader.ReadBytes((int)reader.BaseStream.Length);

                                reader.Close();

                                MemoryStream fileStreamInBMP = new MemoryStream();
                                fileStreamInBMP.Write(byReadData, 0, byReadData.Length);


                                imageID = Database.WriteCompleteImageRecord(0, 0, fileStreamInBMP, "TITO", DeviceID, BatchNumber, "1", Path.GetFileNameWithoutExtension(sOpFrontImagePath));
                            }

                            // The sequence number comes from the XML or from the duplicate lookup.
                            // ticketSeqDict.Add throws if InsertTicket returns the same id twice
                            // within one sub-batch, which ends the import with false.
                            long iNoteID = Database.InsertTicket(ticketNumber, -1, imageID, 0, i64CurrentSubBatch, int.Parse(ticketSequenceNumber));

                            ticketSeqDict.Add(iNoteID,int.Parse(ticketSequenceNumber));
                        
                        
                        }

                    foreach (long key in ticketSeqDict.Keys)
                    {
                        int seq = (int)key;
                        Database.SetNoteValid(i64CurrentSubBatch, ticketSeqDict[seq], null, "Ticket", seq);
                    }
                        
                        // The sub-batch record is written again with its id once its tickets are
                        // in. ticketsTaken then advances so the next sub-batch starts after these
                        // rows.
                        i64CurrentSubBatch = Database.SetSubBatchInfo(DeviceID, i64CurrentBatch, i64CurrentSubBatch, SubBatchNumber, SubBatchStartTime, SubBatchEndTime, TicketCount, new string[6]);
                        ticketsTaken += int.Parse(TicketCount);


                }


                i64CurrentBatch = Database.SetBatchInfo(DeviceID, i64CurrentBatch, BatchNumber, BatchStartTime, BatchEndTime, BatchSubBatchCount, new string[] { null, null, sWorkstationID, null, null, null }, null);

                foreach (String filetoDelete in listImageFilesInBatch)
                {

                    File.Delete(filetoDelete);
                }

                String[] dirs = Directory.GetDirectories(batchFileDir);


                foreach (String dir in dirs)
                {

                    // A subfolder of the batch folder is removed only when no file remains
                    // anywhere beneath it, so folders still holding images that were not imported
                    // are kept.
                    if (Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Length == 0)
                    {
                        Directory.Delete(dir, true);
                    }

                }
                // The batch file itself is deleted last, after its images and any empty folders.
                File.Delete(batchfile);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public override bool IsThisDeviceType(byte[] byDeviceInfoPacket)
        {
            //This will never be called from TITO since TITO is not a DSP.
            return false;
        }

        /// <summary>
        /// This override and the ones below return fixed results: nothing to finalise, no base
        /// address kept, never in a batch or sub-batch, no recovery, a zero-length socket header,
        /// and no ping, image ack or shutdown data.
        /// </summary>
        public override bool FinalizeFile(string sFilePath)
        {
            return true;
        }




        public override byte[] ProcessMessage(byte[] messageBytesIn)
        {
            //This will never be called from TITO.
            return null;
        }

        public override void SetBaseIPAddress(System.Net.IPAddress IPAddressIn)
        {
        }

        public override bool InBatch()
        {
            return false;
        }



        public override bool InSubBatch()
        {
            return false;
        }

        public override bool PerformRecovery()
        {
            return false;
        }

        public override int GetSocketMessageHeaderLength()
        {
            return 0;
        }

        public override int GetMessageLengthFromSocketHeader(byte[] btSocketHeader)
        {
            return 0;
        }

        public override byte[] SocketMsgPing()
        {
            return null;
        }

        public override byte[] GetImageAck()
        {
            return null;
        }

        public override bool WriteShutDownInfo()
        {
            return false;
        }
    }
}
