/*
 * Handles i400 devices for the shared data adapter: it recognises the device from an XML file or a
 * comma-separated info packet, and answers batch control messages by tracking batch and sub-batch
 * state. Each handler checks the state of ActiveBatch and its ActiveSubBatch and validates fields
 * at fixed positions in the split message. Missing or unparsable times default to the current
 * en-US time, and each handler returns "ACK;" or a "NAK,..." reply. Nesting is enforced: a
 * sub-batch can start or end only inside a batch, and a batch cannot end while a sub-batch is
 * open. The FORCE variants close any open level by feeding synthetic ENDSUB or ENDBATCH messages
 * back through HandleControlMessage before starting again.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Text;
using VELLENODataBase;
using DraviTia;
using PribeDex;
using System.Data;
using System.Xml.Linq;

namespace EvbeVio
{
    class i400DataAdapter : ELROLIADataAdapter
    {
        /// <summary>
        /// Checks a device description file and returns true when any DeviceType element in the XML
        /// has exactly the value "i400". A load or parse failure is logged and yields false.
        /// DeviceType is set to "i400" as a side effect whatever the result.
        /// </summary>
        public override bool IsThisDeviceType(string sFilePath)
        {
            bool bRetVal = false;
            try
            {
                DeviceType = "i400";

                XDocument xmlDoc = XDocument.Load(sFilePath);
                IEnumerable<string> deviceType = from devices in xmlDoc.Descendants("DeviceType")
                                       select devices.Value;
                foreach (string sDeviceType in deviceType)
                {
                    if (sDeviceType.Equals(DeviceType))
                    {
                        bRetVal = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                DraviTia.FlexLog.WriteLine(ex.Message, DraviTia.FlexLog.LogLevel.ERROR, DeviceID);
                bRetVal = false;
            }

            return bRetVal;
        }


        /// <summary>
        /// Decodes the info packet as UTF-8 and splits it on commas. Field 3 must be "i400", and on
        /// a match field 2 becomes DeviceID. A packet with fewer than four fields throws on the
        /// index, which is caught, logged and gives false.
        /// </summary>
        public override bool IsThisDeviceType(byte[] byDeviceInfoPacket)
        {
            try
            {
                DeviceType = "i400";
                String line = System.Text.Encoding.UTF8.GetString(byDeviceInfoPacket, 0, byDeviceInfoPacket.Length);
                String[] ar = line.Split(',');
                if (ar[3] == DeviceType)
                {
                    DeviceID = ar[2];
                    return true;
                }
            }
            catch (Exception ex)
            {
                FlexLog.WriteLine(ex.Message, FlexLog.LogLevel.ERROR, DeviceID);
            }
            return false;
        }

        /// <summary>
        /// Closes the active batch in reply to ENDBATCH. It refuses when no batch is open or a
        /// sub-batch is still open. It needs at least six fields: end time at index 3, sub-batch
        /// count at index 5, and optional text fields at 16 to 21.
        /// </summary>
        protected override string HandleEndMessage(string messageIn, string[] msgElements)
        {
            FlexLog.WriteLine("HandleControlMessage : ENDBATCH : " + DeviceID, FlexLog.LogLevel.DEBUG, DeviceID);

            if (ActiveBatch == null)
            {
                FlexLog.WriteLine("HandleControlMessage : ENDBATCH : not in batch : " + DeviceID, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,ENDBATCH,NOTINBATCH;";
            }

            if (ActiveBatch.ActiveSubBatch != null)
            {
                FlexLog.WriteLine("HandleControlMessage : ENDBATCH : still in subbatch : " + DeviceID, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,ENDBATCH,INSUBBATCH;";
            }

            if (msgElements.Length < 6)
            {
                FlexLog.WriteLine("HandleControlMessage : ENDBATCH : Bad Message : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,ENDBATCH : Bad Message : " + messageIn + ";";
            }

            // An empty or unparsable end time is replaced with the current time in en-US format
            // rather than rejected.
            ActiveBatch.BatchEndTime = msgElements[3];

            if (ActiveBatch.BatchEndTime == null)
            {
                ActiveBatch.BatchEndTime = DateTime.Now.ToString(new CultureInfo("en-US"));
            }

            if (ActiveBatch.BatchEndTime.Length == 0)
            {
                ActiveBatch.BatchEndTime =  DateTime.Now.ToString(new CultureInfo("en-US"));
            }

            DateTime t;
            if (DateTime.TryParse(ActiveBatch.BatchEndTime, new CultureInfo("en-US"), DateTimeStyles.None, out t) == false)
            {
                ActiveBatch.BatchEndTime = DateTime.Now.ToString(new CultureInfo("en-US"));
            }

            // The sub-batch count must parse as an integer. On any failure the end time just set
            // is cleared and the batch stays open. Only the string is kept, not the parsed value.
            ActiveBatch.BatchSubBatchCount = msgElements[5];
            if (ActiveBatch.BatchSubBatchCount == null)
            {
                ActiveBatch.BatchEndTime = "";
                FlexLog.WriteLine("HandleControlMessage : ENDBATCH : Bad SubBatch Count : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,ENDBATCH : Bad SubBatch Count : " + messageIn + ";";
            }

            if (ActiveBatch.BatchSubBatchCount.Length == 0)
            {
                ActiveBatch.BatchEndTime = "";
                FlexLog.WriteLine("HandleControlMessage : ENDBATCH : Bad SubBatch Count : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,ENDBATCH : Bad SubBatch Count : " + messageIn + ";";
            }

            int i;
            if (Int32.TryParse(ActiveBatch.BatchSubBatchCount, out i) == false)
            {
                ActiveBatch.BatchEndTime = "";
                FlexLog.WriteLine("HandleControlMessage : ENDBATCH : Bad SubBatch Count : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,ENDBATCH : Bad SubBatch Count : " + messageIn + ";";
            }

            // Text fields are optional; each is taken only if the message is long enough to hold
            // it.
            if (msgElements.Length > 16)
            {
                ActiveBatch.BatchTextFieldA = msgElements[16];
            }
            if (msgElements.Length > 17)
            {
                ActiveBatch.BatchTextFieldB = msgElements[17];
            }
            if (msgElements.Length > 18)
            {
                ActiveBatch.BatchTextFieldC = msgElements[18];
            }
            if (msgElements.Length > 19)
            {
                ActiveBatch.BatchTextFieldD = msgElements[19];
            }
            if (msgElements.Length > 20)
            {
                ActiveBatch.BatchTextFieldE = msgElements[20];
            }
            if (msgElements.Length > 21)
            {
                ActiveBatch.BatchTextFieldF = msgElements[21];
            }



            // The batch XML is written and the end is reported before the device XML is updated
            // and the batch directory is removed. End is called last, after every call here that
            // still reads ActiveBatch.
            WriteBatchDatXML(ActiveBatch);

            SendEndBatch(ActiveBatch.BatchNumber, msgElements);

            WriteDeviceDatXML();

            doDeleteDataFromDisk(ActiveBatch.sBatchDirPath);

            ActiveBatch.End();

            return "ACK;";
        }

        /// <summary>
        /// Closes the open sub-batch in reply to ENDSUB. A batch and a sub-batch must both be open,
        /// and the message needs at least seven fields: end time at index 3, document count at
        /// index 6, and optional text fields at 13 to 18. The time and the count are checked the
        /// same way as in HandleEndMessage.
        /// </summary>
        protected override string HandleEndSubMessage(string messageIn, string[] msgElements)
        {
            FlexLog.WriteLine("HandleControlMessage : ENDSUB : " + DeviceID, FlexLog.LogLevel.DEBUG, DeviceID);

            if (ActiveBatch == null)
            {
                FlexLog.WriteLine("HandleControlMessage : ENDSUB : not in Batch : " + DeviceID, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,ENDSUB,NOTINBATCH;";
            }

            if (ActiveBatch.ActiveSubBatch == null)
            {
                FlexLog.WriteLine("HandleControlMessage : ENDSUB : not in subbatch : " + DeviceID, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,ENDSUB,NOTINSUBBATCH;";
            }

            if (msgElements.Length < 7)
            {
                FlexLog.WriteLine("HandleControlMessage : ENDSUB : Bad Message : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,ENDSUB : Bad Message : " + messageIn + ";";
            }

            ActiveBatch.ActiveSubBatch.SubBatchEndTime = msgElements[3];

            if (ActiveBatch.ActiveSubBatch.SubBatchEndTime == null)
            {
                ActiveBatch.ActiveSubBatch.SubBatchEndTime = DateTime.Now.ToString(new CultureInfo("en-US"));
            }

            if (ActiveBatch.ActiveSubBatch.SubBatchEndTime.Length == 0)
            {
                ActiveBatch.ActiveSubBatch.SubBatchEndTime = DateTime.Now.ToString(new CultureInfo("en-US"));
            }

            DateTime t;
            if (DateTime.TryParse(ActiveBatch.ActiveSubBatch.SubBatchEndTime, new CultureInfo("en-US"), DateTimeStyles.None, out t) == false)
            {
                ActiveBatch.ActiveSubBatch.SubBatchEndTime = DateTime.Now.ToString(new CultureInfo("en-US"));
            }

            // A missing or non-integer document count clears the end time and returns NAK, leaving
            // the sub-batch open.
            ActiveBatch.ActiveSubBatch.SubBatchDocumentCount = msgElements[6];
            if (ActiveBatch.ActiveSubBatch.SubBatchDocumentCount == null)
            {
                ActiveBatch.ActiveSubBatch.SubBatchEndTime = "";
                FlexLog.WriteLine("HandleControlMessage : ENDSUB : Bad SubBatch Document Count : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,ENDSUB : Bad SubBatch Document Count : " + messageIn + ";";
            }

            if (ActiveBatch.ActiveSubBatch.SubBatchDocumentCount.Length == 0)
            {
                ActiveBatch.ActiveSubBatch.SubBatchEndTime = "";
                FlexLog.WriteLine("HandleControlMessage : ENDSUB : Bad SubBatch Document Count : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,ENDSUB : Bad SubBatch Document Count : " + messageIn + ";";
            }

            int i;
            if (Int32.TryParse(ActiveBatch.ActiveSubBatch.SubBatchDocumentCount, out i) == false)
            {
                ActiveBatch.ActiveSubBatch.SubBatchEndTime = "";
                FlexLog.WriteLine("HandleControlMessage : ENDSUB : Bad SubBatch Document Count : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,ENDSUB : Bad SubBatch Document Count : " + messageIn + ";";
            }

            if (msgElements.Length > 13)
            {
                ActiveBatch.ActiveSubBatch.SubBatchTextFieldA = msgElements[13];
            }
            if (msgElements.Length > 14)
            {
                ActiveBatch.ActiveSubBatch.SubBatchTextFieldB = msgElements[14];
            }
            if (msgElements.Length > 15)
            {
                ActiveBatch.ActiveSubBatch.SubBatchTextFieldC = msgElements[15];
            }
            if (msgElements.Length > 16)
            {
                ActiveBatch.ActiveSubBatch.SubBatchTextFieldD = msgElements[16];
            }
            if (msgElements.Length > 17)
            {
                ActiveBatch.ActiveSubBatch.SubBatchTextFieldE = msgElements[17];
            }
            if (msgElements.Length > 18)
            {
                ActiveBatch.ActiveSubBatch.SubBatchTextFieldF = msgElements[18];
            }

            // The sub-batch XML is written and the end is reported, then the batch and device XML
            // are refreshed. The sub-batch is ended only after these calls, which read it through
            // ActiveBatch.ActiveSubBatch.
            WriteSubBatchDatXML(ActiveBatch, ActiveBatch.ActiveSubBatch);

            SendEndSub(ActiveBatch.BatchNumber, ActiveBatch.ActiveSubBatch.SubBatchNumber, msgElements);

            WriteBatchDatXML(ActiveBatch);

            WriteDeviceDatXML();

            ActiveBatch.ActiveSubBatch.End();
            return "ACK;";

        }

        /// <summary>
        /// Opens a sub-batch in reply to STARTSUB or FORCESUB. It needs at least six fields: start
        /// time at index 3 and sub-batch number at index 5. Optional text fields are at 6 to 11.
        /// </summary>
        protected override string HandleStartSubMessage(string messageIn, string[] msgElements)
        {
            SubBatchInProcess sub = null;
            if (ActiveBatch != null)
            {
                sub = ActiveBatch.ActiveSubBatch;
            }

            // FORCESUB first closes an open sub-batch with a synthetic message. Split on commas,
            // "CONTROL,ENDSUB,,,,,-1" has seven fields, which meets the ENDSUB minimum. Index 3 is
            // empty, so the end time becomes now, and index 6 is "-1", which parses as an integer.
            if (msgElements[1].Equals("FORCESUB"))
            {
                if (sub != null)
                {
                    FlexLog.WriteLine("HandleControlMessage : FORCESUB : " + DeviceID, FlexLog.LogLevel.DEBUG, DeviceID);
                    //the subbatch is open, then close it
                    HandleControlMessage("CONTROL,ENDSUB,,,,,-1");
                    // Re-read so the check below sees the state left by the forced close. If the
                    // close left the sub-batch open, STARTSUB is refused as INSUBBATCH.
                    sub = ActiveBatch.ActiveSubBatch;
                }
            }

            FlexLog.WriteLine("HandleControlMessage : STARTSUB : " + DeviceID, FlexLog.LogLevel.DEBUG, DeviceID);

            if (sub != null)
            {
                FlexLog.WriteLine("HandleControlMessage : STARTSUB : already in subbatch : " + DeviceID, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,STARTSUB,INSUBBATCH;";
            }


            if (ActiveBatch == null)
            {
                FlexLog.WriteLine("HandleControlMessage : STARTSUB : not in batch : " + DeviceID, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,STARTSUB,NOTINBATCH;";
            }

            if (msgElements.Length < 6)
            {
                FlexLog.WriteLine("HandleControlMessage : STARTSUB : Bad Message : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,STARTSUB : Bad Message : " + messageIn + ";";
            }

            // The sub-batch is created before its number is checked. An empty number below returns
            // NAK after clearing only the start time.
            sub = ActiveBatch.StartNewSubBatch();
            sub.SubBatchStartTime = msgElements[3];

            // An empty or unparsable start time falls back to now in en-US format.
            if (sub.SubBatchStartTime.Length == 0)
            {
                sub.SubBatchStartTime = DateTime.Now.ToString(new CultureInfo("en-US"));
            }

            DateTime t;
            if (DateTime.TryParse(sub.SubBatchStartTime, new CultureInfo("en-US"), DateTimeStyles.None, out t) == false)
            {
                sub.SubBatchStartTime = DateTime.Now.ToString(new CultureInfo("en-US"));
            }

            sub.SubBatchNumber = msgElements[5];
            if (sub.SubBatchNumber.Length == 0)
            {
                sub.SubBatchStartTime = "";
                FlexLog.WriteLine("HandleControlMessage : STARTSUB : Bad SubBatch Number : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,STARTSUB : Bad SubBatch Number : " + messageIn + ";";
            }

            sub.SubBatchEndTime = "";
            sub.SubBatchDocumentCount = "";

            // The sub-batch directory is the batch directory plus the current tick count, ending
            // in a directory separator like the batch path it extends.
            sub.sSubBatchDirPath = ActiveBatch.sBatchDirPath + System.DateTime.Now.Ticks + System.IO.Path.DirectorySeparatorChar;

            if (msgElements.Length > 6)
            {
                sub.SubBatchTextFieldA = msgElements[6];
            }
            if (msgElements.Length > 7)
            {
                sub.SubBatchTextFieldB = msgElements[7];
            }
            if (msgElements.Length > 8)
            {
                sub.SubBatchTextFieldC = msgElements[8];
            }
            if (msgElements.Length > 9)
            {
                sub.SubBatchTextFieldD = msgElements[9];
            }
            if (msgElements.Length > 10)
            {
                sub.SubBatchTextFieldE = msgElements[10];
            }
            if (msgElements.Length > 11)
            {
                sub.SubBatchTextFieldF = msgElements[11];
            }

            // The sub-batch XML is written first, then the batch and device XML. SendStartSub
            // reads the number back through ActiveBatch.ActiveSubBatch.
            WriteSubBatchDatXML(ActiveBatch, sub);

            FlexLog.WriteLine(DeviceID + " : Starting SubBatch : " + sub.SubBatchNumber, FlexLog.LogLevel.DEBUG, DeviceID);

            WriteBatchDatXML(ActiveBatch);

            SendStartSub(ActiveBatch.BatchNumber, ActiveBatch.ActiveSubBatch.SubBatchNumber);

            WriteDeviceDatXML();


            return "ACK;";
        }



        /// <summary>
        /// Opens a batch in reply to STARTBATCH or FORCEBATCH. Rejections carry numeric
        /// BatchRejection codes, as in "NAK,STARTBATCH,&lt;code&gt;;". It needs at least five
        /// fields: start time at index 3 and batch number at index 4. Text fields are at 5 to 10,
        /// and a flag at index 11 cancels the batch when it is 0.
        /// </summary>
        protected override string HandleStartMessage(string messageIn, string[] msgElements)
        {
            TrimBatchList(); //Get rid of any dead batch

            BatchInProcess newBatch= null;
            if (ActiveBatch != null)
            {
                newBatch = ActiveBatch;
            }

            // FORCEBATCH closes any open sub-batch and then the batch with synthetic messages.
            // Split on commas, "CONTROL,ENDBATCH,,,,-1" has six fields, which is the ENDBATCH
            // minimum, with an empty end time and a count of -1. If no batch was open, reading
            // newBatch.ActiveSubBatch throws, and this is caught and logged before the batch close
            // is attempted.
            if (msgElements[1].Equals("FORCEBATCH"))
            {
                //we got a new start batch, but another batch was still active, close off the old one
                FlexLog.WriteLine("HandleControlMessage : FORCEBATCH : " + DeviceID, DraviTia.FlexLog.LogLevel.DEBUG, DeviceID);
                try
                {
                    if (newBatch.ActiveSubBatch != null)
                    {
                        HandleControlMessage("CONTROL,ENDSUB,,,,,-1");
                    }
                }
                catch (Exception ex)
                {
                    FlexLog.WriteLine("Error forcing subbatch closed: " + ex.Message, DraviTia.FlexLog.LogLevel.ERROR, DeviceID);
                }

                try
                {
                    //continue through to regular BATCHSTART

                    HandleControlMessage("CONTROL,ENDBATCH,,,,-1");

                    TrimBatchList();
                    // After the forced close and trim, ActiveBatch is read again. If it is still
                    // set, the start is refused below as BatchInProcess.
                    newBatch = ActiveBatch; // we are stealing this one
                }
                catch (Exception ex)
                {
                    FlexLog.WriteLine("Error forcing batch closed: " + ex.Message, DraviTia.FlexLog.LogLevel.ERROR, DeviceID);
                }

                    
            }

            FlexLog.WriteLine("HandleControlMessage : STARTBATCH : " + DeviceID, DraviTia.FlexLog.LogLevel.DEBUG, DeviceID);

            if (newBatch != null)
            {
                FlexLog.WriteLine("HandleControlMessage : STARTBATCH : already in batch : " + DeviceID, DraviTia.FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,STARTBATCH," + (int)BatchRejection.BatchInProcess + ";";
            }

            if (msgElements.Length < 5)
            {
                FlexLog.WriteLine("HandleControlMessage : STARTBATCH : Bad Message : " + messageIn, DraviTia.FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,STARTBATCH," + (int)BatchRejection.BadMessage + ";";
            }


            // doBatchStartEvent can veto the start; any result other than Accept is sent back as
            // its numeric code.
            BatchRejection startReject = doBatchStartEvent();
            if (startReject != BatchRejection.Accept)
            {
                return "NAK,STARTBATCH," + (int)startReject + ";";
            }


            FlexLog.WriteLine(DeviceID + " Creating new batch", FlexLog.LogLevel.INFO, DeviceID);
            //create a new batch

            newBatch = new BatchInProcess();
            // The completion handler is attached and the batch is added to Batches before its
            // number and device ID are checked. A start rejected below therefore still leaves the
            // batch in the list, with its start time cleared.
            newBatch.BatchDone += new CABatchComplete(CurrentBatch_BatchDone);
            Batches.Add(newBatch);

            newBatch.BatchStartTime = msgElements[3];

            if (newBatch.BatchStartTime.Length == 0)
            {
                newBatch.BatchStartTime = DateTime.Now.ToString(new CultureInfo("en-US"));
            }

            DateTime v;
            if (DateTime.TryParse(newBatch.BatchStartTime, new CultureInfo("en-US"), DateTimeStyles.None, out v) == false)
            {
                newBatch.BatchStartTime = DateTime.Now.ToString(new CultureInfo("en-US"));
            }

            newBatch.BatchNumber = msgElements[4];
            if (newBatch.BatchNumber.Length == 0)
            {
                newBatch.BatchStartTime = "";
                FlexLog.WriteLine("HandleControlMessage : STARTBATCH : Bad Batch Number : " + messageIn, DraviTia.FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,STARTBATCH," + (int)BatchRejection.BadBatchNumber + ";";
            }

            newBatch.BatchEndTime = "";
            newBatch.BatchSubBatchCount = "";

            // DeviceID is set by the packet-based IsThisDeviceType on a match. If it is empty, the
            // number and start time are cleared and the start is rejected with NoDeviceID.
            if (DeviceID == "")
            {
                newBatch.BatchNumber = "";
                newBatch.BatchStartTime = "";
                FlexLog.WriteLine("HandleControlMessage : STARTBATCH : No Device ID", DraviTia.FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,STARTBATCH," + (int)BatchRejection.NoDeviceID + ";";
            }

            // The batch directory is the device directory plus the current tick count and a
            // separator; sub-batch directories are built under it.
            newBatch.sBatchDirPath = sDeviceDirPath + System.DateTime.Now.Ticks + System.IO.Path.DirectorySeparatorChar;

            if (msgElements.Length > 5)
            {
                newBatch.BatchTextFieldA = msgElements[5];
            }
            if (msgElements.Length > 6)
            {
                newBatch.BatchTextFieldB = msgElements[6];
            }
            if (msgElements.Length > 7)
            {
                newBatch.BatchTextFieldC = msgElements[7];
            }
            if (msgElements.Length > 8)
            {
                newBatch.BatchTextFieldD = msgElements[8];
            }
            if (msgElements.Length > 9)
            {
                newBatch.BatchTextFieldE = msgElements[9];
            }
            if (msgElements.Length > 10)
            {
                newBatch.BatchTextFieldF = msgElements[10];
            }

            // Index 11 is a flag. The value 0 cancels the new batch straight away; any other
            // integer, or text that does not parse, is ignored.
            if (msgElements.Length > 11)
            {
                int parsedValue;
                if (Int32.TryParse(msgElements[11], out parsedValue))
                {
                    switch(parsedValue)
                    {
                        case 0:
                            newBatch.Cancel();
                            break;
                        default:
                            //Do Nothing
                            break;
                    }
                }
            }

            // Batch data is written before SendStartBatch reports the start, and the device XML is
            // updated last, the same order used when a sub-batch starts.
            WriteBatchDatXML(ActiveBatch);

            SendStartBatch(ActiveBatch.BatchNumber);

            FlexLog.WriteLine(DeviceID + " : Starting Batch : " + newBatch.BatchNumber, FlexLog.LogLevel.DEBUG, DeviceID);

            WriteDeviceDatXML();

            return "ACK;";
        }
    }
}
