/*
 * Turns one counting device's socket traffic into batch, sub-batch and document records. Packets
 * starting with CONTROL are split into semicolon-separated commands and answered with
 * length-prefixed ACK or NAK text. Other packets are document images: each is routed to a matching
 * sub-batch, handed to the WriteDataToDisk event and forwarded as an application message. Batch
 * state changes are mirrored into one-table XML DataSets, which LoadFile and FinalizeFile later
 * read back, dispatching on the table name, to update the database. STARTBATCH refuses without a
 * DeviceID, STARTSUB without a batch and ENDBATCH while a sub-batch is open.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DraviTia;
using PribeDex;
using VELLENODataBase;
using System.IO;
using System.Net;
using System.Reflection;
using System.Data;
using System.Xml.Linq;
using System.Linq;
using System.Globalization;
using Microsoft.Win32;

namespace EvbeVio
{
    /// <summary>
    /// Derives from DeviceDataAdapter, whose members (ActiveBatch, WaitingBatch, Batches, DeviceID,
    /// DeviceType, Database, CurrentMode, the i64 batch IDs and the like) hold the state that every
    /// handler below reads and changes; this class declares almost none of it itself.
    /// </summary>
    class ELROLIADataAdapter : DeviceDataAdapter
    {
        /// <summary>
        /// Counts packets that ProcessAppMessage treats as image data in LEARN mode, meaning
        /// packets that match none of the named collection commands.
        /// </summary>
        private int numberOfDspPackets;
    
        /// <summary>
        /// The batch, sub-batch and device XML, the document-record XML and the raw image bytes are
        /// handed to subscribers of this event as a path plus bytes. With no subscriber they are
        /// dropped, because doWriteDataToDisk checks for null.
        /// </summary>
        public override event WriteDataEvent WriteDataToDisk;
        /// <summary>
        /// Carries the application messages built by the Send* methods, such as batch starts and
        /// ends, counts, errors and raw documents.
        /// </summary>
        public override event ApplicationMessage ApplicationMessageEvent;
        /// <summary>
        /// Lets a subscriber veto a new batch; HandleStartMessage turns any result other than
        /// Allowed into a numbered NAK.
        /// </summary>
        public override event BatchStartHandler BatchStartEvent;
        /// <summary>
        /// Raised by HandleEndMessage with the batch folder path after a batch has ended normally;
        /// removing the folder is left to the subscriber.
        /// </summary>
        public override event DeleteDataEvent DeleteDataFromDisk;
        
        /// <summary>
        /// Each raising helper calls its event only when at least one handler is attached, so
        /// callers never need their own null checks.
        /// </summary>
        protected void doWriteDataToDisk(string DataFilePath, byte[] DataBytes)
        {
            if (WriteDataToDisk != null)
            {
                WriteDataToDisk(DataFilePath, DataBytes);
            }
        }

        protected void doDeleteDataFromDisk(string DataFilePath)
        {
            if (DeleteDataFromDisk != null)
            {
                DeleteDataFromDisk(DataFilePath);
            }
        }

        protected void doApplicationMessageEvent(CAMessage msg)
        {
            if (ApplicationMessageEvent != null)
            {
                ApplicationMessageEvent(msg);
            }
        }

        /// <summary>
        /// Returns Allowed when nobody subscribes; with several subscribers, C# multicast
        /// invocation returns only the last handler's result.
        /// </summary>
        protected BatchRejection doBatchStartEvent()
        {
            if (BatchStartEvent != null)
            {
                return BatchStartEvent();
            }
            return BatchRejection.Allowed;
        }

        /// <summary>
        /// Loads the file as XML and answers true when any DeviceType element anywhere in it has
        /// exactly the text ELROLIA. DeviceType is set to that name as a side effect even when the
        /// answer is false. A file that cannot be loaded or parsed is logged and answered false.
        /// </summary>
        public override bool IsThisDeviceType(string sFilePath)
        {
            try
            {

                DeviceType = "ELROLIA";
                XDocument dsTemp = XDocument.Load(sFilePath);
                IEnumerable<string> x = from devices in dsTemp.Descendants("DeviceType")
                                        select devices.Value;
                foreach (string deviceType in x)
                {
                    if (deviceType.Equals(DeviceType))
                    {
                        return true;
                    }   
                }
                return false;  
            }
            catch (Exception xcp)
            {
                FlexLog.WriteLine(xcp.Message, FlexLog.LogLevel.ERROR, DeviceID);
                return false;
            }
        }

        /// <summary>
        /// Treats the packet as comma-separated UTF-8 text: field 3 must equal ELROLIA, and on a
        /// match field 2 becomes DeviceID. For example, a,b,42,ELROLIA yields DeviceID 42 and true.
        /// A packet with fewer than four fields throws inside the try and ends as false.
        /// </summary>
        public override bool IsThisDeviceType(byte[] byDeviceInfoPacket)
        {
            try
            {
                DeviceType = "ELROLIA";
                string stest = Encoding.UTF8.GetString(byDeviceInfoPacket, 0, byDeviceInfoPacket.Length);
                string[] splittest = stest.Split(new char[] { ',' });
                if (splittest[3] == DeviceType)
                {
                    DeviceID = splittest[2];
                    return true;
                }
            }
            catch (Exception e)
            {
                FlexLog.WriteLine(e.Message, FlexLog.LogLevel.ERROR, DeviceID);
            }
            return false;
        }
        
        /// <summary>
        /// Imports one saved file into the database layer. The extension test is a substring check,
        /// so any path containing .xml is read as a DataSet and dispatched on the first matching
        /// table name, in the order listed; .dat paths are image files. Device, batch and sub-batch
        /// files return the Update* result and record files return their processor's result. An XML
        /// file with an unknown table returns true, a path with neither extension returns false,
        /// and any exception is logged and gives false.
        /// </summary>
        public override bool LoadFile(string sFilePath)
        {
            // Opened before any branch so that the Database calls in the parse and process helpers
            // have a connection; FinalizeFile does not open one.
            OpenDatabaseConnection();
            bool result = false;
            try
            {
                if (sFilePath.Contains(".xml"))
                {
                    DataSet ds = new DataSet();
                    ds.ReadXml(sFilePath);
                    if (ds.Tables.Contains("Device"))
                    {
                        // ParseDeviceXml sets DeviceID, DeviceType and the sign-on times, which
                        // UpdateDeviceInformation then sends to the database together with the
                        // current batch ID.
                        if (ParseDeviceXml(ds))
                        {
                            sDeviceInformationFilePath = sFilePath;
                            result = UpdateDeviceInformation();
                        }
                    }
                    else if (ds.Tables.Contains("Batch"))
                    {
                        // ParseBatchXml fills ActiveBatch, creating it if needed, so the path can
                        // be stored on it. UpdateBatchInformation returns true only once the batch
                        // has an end time, so a batch file that is still open yields false here.
                        if (ParseBatchXml(ds))
                        {
                            ActiveBatch.sBatchInformationFilePath = sFilePath;
                            result = UpdateBatchInformation();
                        }
                    }
                    else if (ds.Tables.Contains("SubBatch"))
                    {
                        // ParseSubBatchXml needs an ActiveBatch; without one it logs and returns
                        // false, and result stays false.
                        if (ParseSubBatchXml(ds))
                        {
                            ActiveBatch.ActiveSubBatch.sSubBatchInformationFilePath = sFilePath;
                            result = UpdateSubBatchInformation();
                        }
                    }
                    else if (ds.Tables.Contains("ValidDocuments"))
                    {
                        // These record types are the files written by WriteValidDocumentsXML,
                        // WriteInvalidDocumentsXML, WriteOCRCorrectionXML,
                        // WriteDENOMCorrectionXML, WriteSDNotificationXML and WriteVirtualDocXML,
                        // matched by their table names. Their processors return true even when a
                        // row fails.
                        return ProcessValidDocumentsXML(ds);
                    }
                    else if (ds.Tables.Contains("InvalidDocuments"))
                    {
                        return ProcessInvalidDocumentsXML(ds);
                    }
                    else if (ds.Tables.Contains("OCRCorrection"))
                    {
                        return ProcessOCRCorrectionXML(ds);
                    }
                    else if (ds.Tables.Contains("DENOMCorrection"))
                    {
                        return ProcessDENOMCorrectionXML(ds);
                    }
                    else if (ds.Tables.Contains("SDNotification"))
                    {
                        return ProcessSDNotificationXML(ds);
                    }
                    else if (ds.Tables.Contains("VirtualDocument"))
                    {
                        return ProcessVirtualDocumentXML(ds);
                    }
                    else
                    {
                        // An XML file of unknown shape is logged and reported as handled (true),
                        // unlike a path with an unknown extension, which reports false.
                        FlexLog.WriteLine(sFilePath + " File Type not identified!", FlexLog.LogLevel.WARN, DeviceID);
                        return true;
                    }
                }
                else if (sFilePath.Contains(".dat"))
                {
                    // ProcessDocumentFile returns true for canceled sub-batches, unreadable files
                    // and files it copied aside after an error, and false only when an image or
                    // document insert reports failure.
                    result = ProcessDocumentFile(sFilePath);
                }
                else
                {
                    FlexLog.WriteLine(sFilePath + " File Type not identified!", FlexLog.LogLevel.WARN, DeviceID);
                    return false;
                }
                return result;            
            }
            catch (Exception x)
            {
                FlexLog.WriteLine(x.Message, FlexLog.LogLevel.ERROR, DeviceID);
                return false;
            }
        }

        /// <summary>
        /// Works like LoadFile but closes records: batch and sub-batch files get the current time
        /// as their end time before the database update. UpdateBatchInformation and
        /// UpdateSubBatchInformation therefore see a non-null end time and return true on success.
        /// Only device, batch, sub-batch and .dat files are handled here; every other XML table is
        /// logged and reported as true. No database connection is opened here.
        /// </summary>
        public override bool FinalizeFile(string sFilePath)
        {
            bool result = false;
            try
            {
                if (sFilePath.Contains(".xml"))
                {
                    DataSet ds = new DataSet();
                    ds.ReadXml(sFilePath);
                    if (ds.Tables.Contains("Device"))
                    {
                        if (ParseDeviceXml(ds))
                        {
                            sDeviceInformationFilePath = sFilePath;
                            result = UpdateDeviceInformation();
                        }
                    }
                    else if (ds.Tables.Contains("Batch"))
                    {
                        if (ParseBatchXml(ds))
                        {
                            ActiveBatch.sBatchInformationFilePath = sFilePath;
                            // The en-US formatting matches the culture that the STARTBATCH and
                            // ENDBATCH handlers use with DateTime.TryParse when they check times.
                            ActiveBatch.BatchEndTime = DateTime.Now.ToString(new CultureInfo("en-US"));
                            result = UpdateBatchInformation();
                        }
                    }
                    else if (ds.Tables.Contains("SubBatch"))
                    {
                        if (ParseSubBatchXml(ds))
                        {
                            ActiveBatch.ActiveSubBatch.sSubBatchInformationFilePath = sFilePath;
                            ActiveBatch.ActiveSubBatch.SubBatchEndTime = DateTime.Now.ToString(new CultureInfo("en-US"));
                            result = UpdateSubBatchInformation();
                        }
                    }
                    else
                    {
                        FlexLog.WriteLine(sFilePath + " File Type not identified!", FlexLog.LogLevel.WARN, DeviceID);
                        return true;
                    }
                }
                else if (sFilePath.Contains(".dat"))
                {
                    result = ProcessDocumentFile(sFilePath);
                }
                else
                {
                    FlexLog.WriteLine(sFilePath + " File Type not identified!", FlexLog.LogLevel.WARN, DeviceID);
                    return false;
                }
                return result;
            }
            catch (Exception x)
            {
                FlexLog.WriteLine(x.Message, FlexLog.LogLevel.ERROR, DeviceID);
                return false;
            }
        }

        /*
         *  Message contains the image.  If there is a problem the message still contains an image but it cannot be resolved
         *  The doc count must still be incremented because it may or may not be a valid doc.  We have no way of knowing.
         * 
         */
        public override bool ProcessAppMessage(byte[] msg, ref CAMessage outMsg)
        {
            // Outside LEARN mode nothing is consumed, outMsg is untouched and the caller gets
            // false.
            if (CurrentMode == OperatingMode.LEARN)
            {
                // Only the first 20 bytes, or the whole message if it is shorter, are decoded to
                // look for the command keyword, so the keyword must start within that prefix.
                Int32 numCharacters = 20;
                if (msg.Length <= 20)
                {
                    numCharacters = msg.Length;
                }
                string localCommand = Encoding.ASCII.GetString(msg, 0, numCharacters);
                // CONTROL packets are left for ProcessMessage; false tells the caller that no
                // collection message was produced. This test runs first, so it wins over any later
                // keyword in the same prefix.
                if (localCommand.Contains("CONTROL"))
                {
                    return false;
                }
                if (localCommand.Contains("COLLECTION_READY"))
                {
                    outMsg = new CACollectionReadyMessage(default(OperationMode), GetDeviceName(), "0", 0);
                    return true;
                }
                // These three are parsed from the whole message split on commas, and field 0 must
                // equal the keyword exactly for outMsg to be set. If the keyword only appears
                // inside the prefix, outMsg is left as passed in, yet true is still returned.
                if (localCommand.Contains("DENSITY_DATA") ||
                    localCommand.Contains("ACF_DATA") ||
                    localCommand.Contains("MAG_DATA"))
                {
                    string commandString = Encoding.ASCII.GetString(msg);
                    string[] commandLines = commandString.Split(new char[] { ',' });
                    string Command = commandLines[0];
                    switch (Command)
                    {
                        case "DENSITY_DATA":
                            outMsg = ProcessDensityData(commandLines);
                            break;
                        case "ACF_DATA":
                            outMsg = ProcessAcfData(commandLines);
                            break;
                        case "MAG_DATA":
                            outMsg = ProcessMagData(commandLines);
                            break;
                    }
                    return true;
                }
                if (localCommand.Contains("COLLECTION_PROCESS"))
                {
                    outMsg = new CACollectionProcessMessage(default(OperationMode), GetDeviceName());
                    return true;
                }
                if (localCommand.Contains("COLLECTION_DELETE"))
                {
                    outMsg = new CACollectionDeleteMessage(default(OperationMode), GetDeviceName());
                    return true;
                }
                if (localCommand.Contains("COLLECTION_START"))
                {
                    outMsg = new CACollectionStartMessage(default(OperationMode), GetDeviceName());
                    return true;
                }
                if (localCommand.Contains("COLLECTION_DONE"))
                {
                    outMsg = new CACollectionFinishedMessage(default(OperationMode), GetDeviceName());
                    return true;
                }
                // Any LEARN packet matching none of the keywords is taken as image data.
                // PickDocumentNumber reads its sequence number with the same parser that
                // ProcessMessage uses.
                numberOfDspPackets++;
                outMsg = new CACollectionDataMessage(default(OperationMode), LearnDataType.IMAGE, PickDocumentNumber(msg).ToString(), GetDeviceName(), msg);
                return true;
            }
            return false;
         }

        private enum LearnData
        {
            DENSITY,
            ACF,
            MAG
        };
        private void WriteLearnDatXML(string path, LearnData type, uint id, string data)
        {
            DataSet ds = new DataSet();
            ds.DataSetName = "root";
            switch (type)
            {
                case LearnData.DENSITY:
                    break;
                case LearnData.ACF:
                    break;
                case LearnData.MAG:
                    break;
                default:
                    break;
            }
            DataTable dt = new DataTable("LearnData");
            dt.Columns.Add("Type");
            dt.Columns.Add("ID");
            dt.Columns.Add("Data");
            DataRow dr = dt.NewRow();
            dr["Type"] = type;
            dr["ID"] = id;
            dr["Data"] = data;
            dt.Rows.Add(dr);
            ds.Tables.Add(dt);

            Stream s = new MemoryStream();
            ds.WriteXml(s);
            byte[] Data = new byte[s.Length];
            s.Position = 0;
            s.Read(Data, 0, Data.Length);

            doWriteDataToDisk(path + Enum.GetName(typeof(LearnData), type) + DateTime.Now.Ticks.ToString() + ".xml", Data);
            
        }

        /// <summary>
        /// Expects at least seven fields: field 1 is the ID and fields 2 to 6 are passed on as
        /// text, with the trailing semicolon trimmed from the last one. Fewer fields throw
        /// IndexOutOfRangeException to the caller.
        /// </summary>
        private CAMessage ProcessDensityData(string[] data)
        {
            string id = data[1];
            CAMessage retCaMessage = new CACollectionDensityMessage(default(OperationMode),id, GetDeviceName(), data[2],data[3], data[4], data[5], data[6].TrimEnd(new char [] {';'}) );
            return retCaMessage;
        }

        /// <summary>
        /// Field 1 is the ID; field 2, minus its trailing semicolons, is passed on as ASCII bytes
        /// with the MAG data type.
        /// </summary>
        private CAMessage ProcessMagData(string[] data)
        {
            string id = data[1];
            string mag = data[2].TrimEnd(new char[] { ';' });
            CAMessage retCaMessage = new CACollectionDataMessage(default(OperationMode), LearnDataType.MAG, id, GetDeviceName(), Encoding.ASCII.GetBytes(mag));
            return retCaMessage;
        }

        /// <summary>
        /// Expects 29 fields: the ID at 1, eleven single values at 2 to 12, then four MagZones of
        /// four values each. Zone k, value j sits at index 13 + 4k + j, so MagZones[2].thirdZone (k
        /// = 2, j = 2) comes from index 23. The semicolon is trimmed from the last field, 28.
        /// </summary>
        private CAMessage ProcessAcfData(string[] data)
        {
            CACollectionACFMessage.ACFDataStr acfData = new CACollectionACFMessage.ACFDataStr();
            string id = data[1];
            acfData.leftRUV = data[2];
            acfData.leftRFL = data[3];
            acfData.leftTUV = data[4];
            acfData.rightRUV = data[5];
            acfData.rightRLF = data[6];
            acfData.rightTUV = data[7];
            acfData.topIrDiff = data[8];
            acfData.bottomIrDiff = data[9];
            acfData.bitMap = data[10];
            acfData.leftZMag = data[11];
            acfData.rightZMag = data[12];
            acfData.MagZones[0].firstZone = data[13];
            acfData.MagZones[0].secondZone = data[14];
            acfData.MagZones[0].thirdZone = data[15];
            acfData.MagZones[0].fourthZone = data[16];
            acfData.MagZones[1].firstZone = data[17];
            acfData.MagZones[1].secondZone = data[18];
            acfData.MagZones[1].thirdZone = data[19];
            acfData.MagZones[1].fourthZone = data[20];
            acfData.MagZones[2].firstZone = data[21];
            acfData.MagZones[2].secondZone = data[22];
            acfData.MagZones[2].thirdZone = data[23];
            acfData.MagZones[2].fourthZone = data[24];
            acfData.MagZones[3].firstZone = data[25];
            acfData.MagZones[3].secondZone = data[26];
            acfData.MagZones[3].thirdZone = data[27];
            acfData.MagZones[3].fourthZone = data[28].TrimEnd(new char[] { ';' });

            CAMessage retCaMessage = new CACollectionACFMessage(default(OperationMode),id, GetDeviceName(), acfData);
            return retCaMessage;
        }

        public CAMessage ProcessLearnModeMessage(byte[] msg)
        {
            return null;
        }

        /// <summary>
        /// Entry point for socket packets. The first seven bytes are decoded to test for CONTROL,
        /// so a packet must be at least that long. A control packet returns its reply framed with a
        /// length prefix, or null when no reply is due. Any other packet is an image or
        /// document-declare message, which is routed and stored; for those, null is always
        /// returned.
        /// </summary>
        public override byte[] ProcessMessage(byte[] messageBytesIn)
        {
            int iLength = messageBytesIn.Length;
            
            string sTest = Encoding.UTF8.GetString(messageBytesIn, 0, 7);
            if (sTest.Contains("CONTROL"))
            {
                FlexLog.WriteLine("ProcessMessage : CONTROL Message Received : " + Encoding.UTF8.GetString(messageBytesIn), FlexLog.LogLevel.DEBUG, "New Device");
                string sReturnMessage=HandleControlMessage(Encoding.UTF8.GetString(messageBytesIn));
                if (sReturnMessage == null)
                {
                    // null means the command wants no reply at all, not even a length prefix.
                    return null;
                }
                // There needs to be a "ping" ack in the form of a length.  The actual messages being passed are xml strings
                // BatchStart, BatchEnd, CountValues, etc... we reply with something direct.
                byte[] byReturnMessage = ASCIIEncoding.UTF8.GetBytes(sReturnMessage);
                // The frame is a 4-byte length from BitConverter, in the machine's byte order,
                // followed by the UTF-8 text. For ACK; that is the length 4 plus four text bytes,
                // eight bytes in all.
                byte[] byFinalMessage = new byte[4 + byReturnMessage.Length];
                BitConverter.GetBytes(byReturnMessage.Length).CopyTo(byFinalMessage, 0);
                byReturnMessage.CopyTo(byFinalMessage, 4);
                return byFinalMessage;
            }
            else // image copy over to the appropriate batch/subbatch area
            {
                SubBatchInProcess CurrentSubBatch = null;
                // A fresh parser is created for each packet; only the sequence number and the
                // document-declare flag are needed to route the packet.
                ELROLIADataFileParsing dataFileParser = new ELROLIADataFileParsing();
                uint sequenceNumber = dataFileParser.GetSequenceNumber(messageBytesIn);
                bool doc_declare_msg = dataFileParser.DocDeclareMsg(messageBytesIn);
                // Get the subbatch it belongs in.
                if (WaitingBatch != null)
                {
                    // The waiting batch is tried first. Its waiting sub-batch keeps the packet
                    // only if DocumentBelongs accepts the sequence number; when there is no
                    // waiting sub-batch, its active sub-batch is tested instead.
                    CurrentSubBatch = WaitingBatch.WaitingSubBatch;
                    if (CurrentSubBatch == null)
                    {
                        FlexLog.WriteLine(DeviceID + " Writing Image to Waiting Batch", FlexLog.LogLevel.DEBUG, DeviceID);
                        if (WaitingBatch.ActiveSubBatch.DocumentBelongs(sequenceNumber))
                        {
                            CurrentSubBatch = WaitingBatch.ActiveSubBatch;
                        }
                    }
                    else
                    {
                        if (!CurrentSubBatch.DocumentBelongs(sequenceNumber))
                        {
                            CurrentSubBatch = null;
                        }
                    }
                }
                // If the waiting batch gave no match, the same two-step test runs on ActiveBatch,
                // here with a null check on its active sub-batch.
                if (CurrentSubBatch == null)
                {
                    if (ActiveBatch != null)
                    {
                        CurrentSubBatch = ActiveBatch.WaitingSubBatch;
                        if (CurrentSubBatch == null)
                        {
                            FlexLog.WriteLine(DeviceID + " Writing Image to Active Batch", FlexLog.LogLevel.DEBUG, DeviceID);
                            if (ActiveBatch.ActiveSubBatch != null && ActiveBatch.ActiveSubBatch.DocumentBelongs(sequenceNumber))
                            {
                                CurrentSubBatch = ActiveBatch.ActiveSubBatch;
                            }
                        }
                        else
                        {
                            if (!CurrentSubBatch.DocumentBelongs(sequenceNumber))
                            {
                                CurrentSubBatch = null;
                            }
                        }
                    }
                }
                // A packet that fits no sub-batch is logged and dropped, with no reply.
                if (CurrentSubBatch == null)
                {
                    FlexLog.WriteLine("No Subbatch for image file", FlexLog.LogLevel.DEBUG, DeviceID);

                    return null;
                }

                // The VERIFY check comes after routing, so in that mode a routable image is also
                // dropped without being counted, stored or forwarded.
                if (OperatingMode.VERIFY == CurrentMode)
                {
                    FlexLog.WriteLine("ProcessMessage : Currently in Verify Mode", FlexLog.LogLevel.DEBUG, DeviceID);
                    return null;
                }

                // Ordinary images are counted on the sub-batch. A declare message is not counted,
                // but when the parser reports two images the sub-batch is flagged as dual-image.
                if (doc_declare_msg == false)
                {
                    CurrentSubBatch.AddDocumentReceived(sequenceNumber);
                    FlexLog.WriteComms("Received image from DSP.  Sequence Number: " + sequenceNumber);
                    FlexLog.WriteLine("Received image from DSP.  Sequence Number: " + sequenceNumber, FlexLog.LogLevel.DEBUG, "Data Receiver");
                }
                else
                {
                    if (dataFileParser.ImageCount == 2)
                    {
                        CurrentSubBatch.dualImages = true;
                    }
                    FlexLog.WriteComms("Received a doc declare message from DSP. Sequence Number: " + sequenceNumber);
                }
                // Both kinds are stored in the sub-batch folder, named by the current tick count
                // with no extension, and then forwarded as a RawDocument application message.
                doWriteDataToDisk(CurrentSubBatch.sSubBatchDirPath + DateTime.Now.Ticks.ToString(), messageBytesIn);

                SendRawDocument(messageBytesIn, sequenceNumber);

            }
            return null;
        }
        
        public override void SetBaseIPAddress(IPAddress IPAddressIn)
        {
            return;
        }

        public override bool PerformRecovery()
        {
            return false;
        }

        /// <summary>
        /// A batch counts as open only while ActiveBatch is set; a WaitingBatch alone does not
        /// count.
        /// </summary>
        public override Boolean InBatch()
        {
            return (ActiveBatch != null);
        }
        /// <summary>
        /// The catch turns the NullReferenceException raised when there is no ActiveBatch into
        /// false.
        /// </summary>
        public override Boolean InSubBatch()
        {
            try
            {
                return (ActiveBatch.ActiveSubBatch != null);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Handles one CONTROL packet, which may hold several commands separated by semicolons;
        /// each command is split on commas and element 1 picks the handler. The first NAK stops
        /// processing and is returned. COUNTVALUES, DEVCFG, DEVCFGEX, DOCACCEPTED, ACK, NAK and
        /// GETTIME also return at once, so later commands in the same packet are not handled. If
        /// every command runs through, the reply is ACK;.
        /// </summary>
        protected string HandleControlMessage(string incomingMessage)
        {
            // Scrubbing runs first and turns commas and semicolons inside double quotes into dots
            // and colons, so quoted text cannot split a command or its elements.
            incomingMessage = ScrubMessage(incomingMessage);
            string[] messages = incomingMessage.Split(new char[] { ';' });
            foreach (string sMessage in messages)
            {
                if (sMessage.Length > 0)	// Can end up empty if the original message is properly formed.
                {
                    string[] sMessageElements = sMessage.Split(new char[] { ',' });
                    // Element 0 is not checked; a command only needs a second element naming it.
                    if (sMessageElements.Length < 2)
                    {
                        FlexLog.WriteLine("HandleControlMessage : Bad Message : " + sMessage, FlexLog.LogLevel.ERROR, DeviceID);
                        return "NAK,Bad Message : " + sMessage.ToString() + ";";
                    }
                    else
                    {
                        if (sMessageElements[1].Equals("DEVINIT"))
                        {
                            // HandleDevInitMessage receives the whole scrubbed packet, which it
                            // quotes in its NAK text, plus this command's elements.
                            string result = HandleDevInitMessage(incomingMessage, sMessageElements);
                            if(result.Contains("NAK"))
                                return result;
                            continue;
                        }
                        if (sMessageElements[1].Equals("COUNTVALUES"))
                        {
                            // Batch totals produce an application message and no reply, even when
                            // more commands follow in the packet.
                            SendBatchTotals(sMessageElements);
                            return null;
                        }
                        if (sMessageElements[1].Equals("COUNTINGSTOPPED"))
                        {
                            SendCountingStopped();
                        }
                        else if (sMessageElements[1].Equals("COUNTINGSTARTED"))
                        {
                            SendCountingStarted();
                        }
                        else if (sMessageElements[1].Equals("MACHINESTATUS"))
                        {
                            SendMachineStatus(sMessageElements);
                        }
                        else if (sMessageElements[1].Equals("DEVCFG") || sMessageElements[1].Equals("DEVCFGEX"))
                        {
                            SendMachineCfg(sMessageElements);
                            return null;
                        }
                        else if (sMessageElements[1].Equals("READYTOFEEDSTATUS"))
                        {
                            SendFeedStatusError(sMessageElements);
                        }
                        else if (sMessageElements[1].Equals("ERROR"))
                        {
                            SendError(sMessageElements);
                        }
                        else if (sMessageElements[1].Equals("ERRORCLEARED"))
                        {
                            SendErrorCleared();
                        }
                        else if (sMessageElements[1].Equals("POCKETCANCELLED"))
                        {
                            SendPocketCancelled(sMessageElements);
                        }
                        else if (sMessageElements[1].Equals("DOCACCEPTED"))
                        {
                            SendDocumentConfirmation(sMessageElements);
                            return null;
                        }
                        else if (sMessageElements[1].Equals("DOCCONFIRMATION"))
                        {
                            // Element 3 must be exactly Enable to turn confirmation on; any other
                            // value turns it off, and fewer than four elements throws.
                            if (sMessageElements[3] == "Enable")
                            {
                                confirmDocuments = true;
                            }
                            else
                            {
                                confirmDocuments = false;
                            }
                        }
                        else if (sMessageElements[1].Equals("ACK", StringComparison.OrdinalIgnoreCase))
                        {
                            return null;
                        }
                        else if (sMessageElements[1].Equals("NAK", StringComparison.OrdinalIgnoreCase))
                        {
                            return null;
                        }
                        else if (sMessageElements[1].Equals("GETTIME"))
                        {
                            // Replies with the local time in 24-hour month/day/year form. This
                            // reply is sent instead of an ACK and ends the packet.
                            string sTimeReply = "SETTIME," + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") + ";";
                            FlexLog.WriteLine("GETTIME response = " + sTimeReply, FlexLog.LogLevel.DSP, DeviceID);
                            return sTimeReply;
                        }
                        else if (sMessageElements[1].Equals("STARTBATCH") || sMessageElements[1].Equals("FORCEBATCH"))
                        {
                            // Batch and sub-batch commands pass only their own command text. A NAK
                            // ends the packet; any other reply moves on to the next command.
                            string result = HandleStartMessage(sMessage, sMessageElements);
                            if(result.Contains("NAK"))
                                return result;
                            continue;
                        }
                        else if (sMessageElements[1].Equals("STARTSUB") || sMessageElements[1].Equals("FORCESUB"))
                        {
                            string result = HandleStartSubMessage(sMessage, sMessageElements);
                            if(result.Contains("NAK"))
                                return result;
                            continue;

                        }
                        else if (sMessageElements[1].Equals("ENDSUB"))
                        {
                            string result = HandleEndSubMessage(sMessage,sMessageElements);
                            if(result.Contains("NAK"))
                                return result;
                            continue;
                        }
                        else if (sMessageElements[1].Equals("ENDBATCH"))
                        {
                            string result = HandleEndMessage(sMessage,sMessageElements);
                            if(result.Contains("NAK"))
                                return result;
                            continue;
                        }
                        else if (sMessageElements[1].Equals("PING"))
                        {
                            // PING carries an optional third element, which is only logged.
                            if(sMessageElements.Length > 2)
                                FlexLog.WriteLine("HandleControlMessage : PING : " + sMessageElements[2], FlexLog.LogLevel.DMPKT, DeviceID);
                        }
                        else if (sMessageElements[1].Equals("VALDOC") || sMessageElements[1].Equals("VALDOCEX"))
                        {
                            // Each verdict is saved as an XML record in the current sub-batch
                            // folder and also sent to the application.
                            WriteValidDocumentsXML(sMessage);
                            SendValDoc(sMessageElements);

                        }
                        else if (sMessageElements[1].Equals("INVALDOC"))
                        {
                            WriteInvalidDocumentsXML(sMessage);
                            SendInvalDoc(sMessageElements);
                        }
                        else if (sMessageElements[1].Equals("OCRCorrection"))
                        {
                            WriteOCRCorrectionXML(sMessage);
                        }
                        else if (sMessageElements[1].Equals("DENOMCorrection"))
                        {
                            WriteDENOMCorrectionXML(sMessage);
                        }
                        else if (sMessageElements[1].Equals("STARTVERIFY"))
                        {
                            // VERIFY mode makes ProcessMessage drop image packets until ENDVERIFY
                            // sets NORMAL again.
                            CurrentMode = OperatingMode.VERIFY;
                        }
                        else if (sMessageElements[1].Equals("ENDVERIFY"))
                        {
                            CurrentMode = OperatingMode.NORMAL;
                        }
                        else if (sMessageElements[1].Equals("VIRTUALDOC"))
                        {
                            WriteVirtualDocXML(sMessage);
                        }
                        else if (sMessageElements[1].Equals("ConfigChange"))
                        {
                        }
                        else if (sMessageElements[1].Equals("RESUMESUB"))
                        {
                            // RESUMESUB only checks that a batch and a sub-batch are open, and
                            // NAKs otherwise; it changes nothing.
                            if (ActiveBatch == null)
                            {
                                return "NAK;";
                            }
                            if (ActiveBatch.ActiveSubBatch == null)
                            {
                                return "NAK;";
                            }
                            continue;
                        }
                        else if (sMessageElements[1].Equals("SD_DETECTED"))
                        {
                            WriteSDNotificationXML(sMessage);
                        }
                        else if (sMessageElements[1].Equals("CANCELSUB"))
                        {
                            // CANCELSUB closes the active sub-batch with the current time and a
                            // document count of 0, marks it canceled, writes the sub-batch, batch
                            // and device records and sends EndSub with no totals. The three NAK
                            // checks come first, so nothing changes when one of them fails. A
                            // third element must exist, but its value is not read.
                            FlexLog.WriteLine("HandleControlMessage : CANCELSUB : " + DeviceID, FlexLog.LogLevel.DMPKT, DeviceID);
                            if (ActiveBatch == null)
                            {
                                FlexLog.WriteLine("HandleControlMessage : CANCELSUB : not in Batch : " + DeviceID, FlexLog.LogLevel.ERROR, DeviceID);
                                return "NAK,CANCELSUB,NOTINBATCH;";
                            }
                            if (ActiveBatch.ActiveSubBatch == null)
                            {
                                FlexLog.WriteLine("HandleControlMessage : CANCELSUB : not in subbatch : " + DeviceID, FlexLog.LogLevel.ERROR, DeviceID);
                                return "NAK,CANCELSUB,NOTINSUBBATCH;";
                            }
                            if (sMessageElements.Length < 3)
                            {
                                FlexLog.WriteLine("HandleControlMessage : CANCELSUB : Bad Message : " + sMessage, FlexLog.LogLevel.ERROR, DeviceID);
                                return "NAK,CANCELSUB : Bad Message : " + sMessage.ToString() + ";";
                            }

                            ActiveBatch.ActiveSubBatch.SubBatchEndTime = System.DateTime.Now.ToString(new CultureInfo("en-US"));
                            ActiveBatch.ActiveSubBatch.SubBatchDocumentCount = "0";
                            ActiveBatch.ActiveSubBatch.Cancel();
                            WriteSubBatchDatXML(ActiveBatch, ActiveBatch.ActiveSubBatch);
                            SendEndSub(ActiveBatch.BatchNumber, ActiveBatch.ActiveSubBatch.SubBatchNumber, null);
                            WriteBatchDatXML(ActiveBatch);
                            WriteDeviceDatXML();
                            ActiveBatch.ActiveSubBatch.End();
                        }
                        else if (sMessageElements[1].Equals("CANCELBATCH"))
                        {
                            // CANCELBATCH first cancels any open sub-batch through a nested
                            // CANCELSUB command and ignores its reply. The synthetic
                            // CONTROL,CANCELSUB,, splits into four elements, enough for that
                            // command. This runs before the length check below, so a short
                            // CANCELBATCH still cancels the sub-batch before it NAKs. The batch
                            // then gets the current time, a sub-batch count of 0 and the canceled
                            // mark; its records are written and EndBatch is sent.
                            FlexLog.WriteLine("HandleControlMessage : CANCELBATCH : " + DeviceID, FlexLog.LogLevel.DMPKT, DeviceID);
                            if (ActiveBatch == null)
                            {
                                FlexLog.WriteLine("HandleControlMessage : CANCELBATCH : not in batch : " + DeviceID, FlexLog.LogLevel.ERROR, DeviceID);
                                return "NAK,CANCELBATCH,NOTINBATCH;";
                            }
                            if (ActiveBatch.ActiveSubBatch != null)
                            {
                                FlexLog.WriteLine("HandleControlMessage : CANCELBATCH : still in subbatch : " + DeviceID, FlexLog.LogLevel.ERROR, DeviceID);
                                HandleControlMessage("CONTROL,CANCELSUB,,");
                            }
                            if (sMessageElements.Length < 3)
                            {
                                FlexLog.WriteLine("HandleControlMessage : CANCELBATCH : Bad Message : " + sMessage, FlexLog.LogLevel.ERROR, DeviceID);
                                return "NAK,CANCELBATCH : Bad Message : " + sMessage.ToString() + ";";
                            }

                            ActiveBatch.BatchEndTime = System.DateTime.Now.ToString(new CultureInfo("en-US"));
                            ActiveBatch.BatchSubBatchCount = "0";
                            ActiveBatch.Cancel();
                            WriteBatchDatXML(ActiveBatch);
                            SendEndBatch(ActiveBatch.BatchNumber, null);
                            WriteDeviceDatXML();
                            ActiveBatch.End();

                        }
                        else
                        {
                            // An unrecognised command name NAKs the packet, although earlier
                            // commands in the same packet have already taken effect.
                            FlexLog.WriteLine("HandleControlMessage : Unknown Message : " + sMessage, FlexLog.LogLevel.ERROR, DeviceID);
                            return "NAK,Bad Message : " + sMessage.ToString() + ";";
                        }
                    }

                }
            }
            return "ACK;";
        }

        /// <summary>
        /// DEVINIT needs seven elements: element 2 is the device ID and elements 4, 5 and 6 are
        /// dotted IPv4 addresses; element 3 is not read. It sets DeviceID and the device folder
        /// under the storage path and records the addresses. It then either creates the folder or
        /// scans it for an unfinished batch and sub-batch to resume, and finally writes the device
        /// record. Steps done before a NAK are not undone.
        /// </summary>
        protected virtual string HandleDevInitMessage(string messageIn, string[] msgElements)
        {

            if (msgElements.Length < 7)
            {
                FlexLog.WriteLine("HandleControlMessage : DEVINIT : Bad Message : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,DEVINIT : Bad Message : " + messageIn + ";";
            }

            // First parameter is Device ID
            string sDeviceIDIn = msgElements[2];

            // Set the paths and look for previous batches and sub-batches
            string sOutputPath = DetermineOutputPath();
            // The trailing separator lets the device folder be built by concatenation, and it is
            // also the base that IsPathInsideFolder compares against.
            if (!sOutputPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                sOutputPath += Path.DirectorySeparatorChar;
            }
            string sNewDeviceDirPath = sOutputPath + sDeviceIDIn + Path.DirectorySeparatorChar;
            // Rejects an ID whose folder would resolve outside the storage path, for example one
            // with .. segments. Storage c:\temp\ and ID ..\x resolve to c:\x\, which does not
            // start with c:\temp\. DeviceID is changed only after this check passes.
            if (!IsPathInsideFolder(sNewDeviceDirPath, sOutputPath))
            {
                FlexLog.WriteLine("HandleControlMessage : DEVINIT : Bad Device ID : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,DEVINIT : Bad Device ID : " + messageIn + ";";
            }

            DeviceID = sDeviceIDIn;
            FlexLog.WriteLine("HandleControlMessage : DEVINIT : " + DeviceID, FlexLog.LogLevel.DMPKT, DeviceID);

            sDeviceDirPath = sNewDeviceDirPath;
            FlexLog.WriteLine("File outpath will be " + sDeviceDirPath, FlexLog.LogLevel.DMPKT, DeviceID);


            // next is the primary address
            string[] sIPAddressParts = msgElements[4].Split(new char[] { '.' });
            // Only the first four dot-separated parts are used, so 10.0.0.1.5 becomes 10.0.0.1.
            // byte.Parse throws for a part that is not a number from 0 to 255, and neither this
            // method nor HandleControlMessage catches that.
            if (sIPAddressParts.Length < 4)
            {
                FlexLog.WriteLine("HandleControlMessage : DEVINIT : Bad IP Address 1 : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,DEVINIT : Bad IP Address 1 : " + messageIn + ";";
            }
            else
            {
                byte[] byIPAddressParts = new byte[4];

                byIPAddressParts[0] = byte.Parse(sIPAddressParts[0]);
                byIPAddressParts[1] = byte.Parse(sIPAddressParts[1]);
                byIPAddressParts[2] = byte.Parse(sIPAddressParts[2]);
                byIPAddressParts[3] = byte.Parse(sIPAddressParts[3]);

                IPAddress newIPAddress = new IPAddress(byIPAddressParts);

                // An address already in IPAddresses is not added again, so a repeated DEVINIT or
                // the same address in two slots adds it once.
                if (!IPAddresses.Contains(newIPAddress))
                {
                    IPAddresses.Add(newIPAddress);
                }
            }
            // followed by the secondary address
            sIPAddressParts = msgElements[5].Split(new char[] { '.' });
            if (sIPAddressParts.Length < 4)
            {
                FlexLog.WriteLine("HandleControlMessage : DEVINIT : Bad IP Address 2 : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,DEVINIT : Bad IP Address 2 : " + messageIn + ";";
            }
            else
            {
                byte[] byIPAddressParts = new byte[4];

                byIPAddressParts[0] = byte.Parse(sIPAddressParts[0]);
                byIPAddressParts[1] = byte.Parse(sIPAddressParts[1]);
                byIPAddressParts[2] = byte.Parse(sIPAddressParts[2]);
                byIPAddressParts[3] = byte.Parse(sIPAddressParts[3]);

                IPAddress newIPAddress = new IPAddress(byIPAddressParts);

                if (!IPAddresses.Contains(newIPAddress))
                {
                    IPAddresses.Add(newIPAddress);
                }
            }
            // followed by the tertiary address
            sIPAddressParts = msgElements[6].Split(new char[] { '.' });
            if (sIPAddressParts.Length < 4)
            {
                FlexLog.WriteLine("HandleControlMessage : DEVINIT : Bad IP Address 3 : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,DEVINIT : Bad IP Address 3 : " + messageIn + ";";
            }
            else
            {
                byte[] byIPAddressParts = new byte[4];

                byIPAddressParts[0] = byte.Parse(sIPAddressParts[0]);
                byIPAddressParts[1] = byte.Parse(sIPAddressParts[1]);
                byIPAddressParts[2] = byte.Parse(sIPAddressParts[2]);
                byIPAddressParts[3] = byte.Parse(sIPAddressParts[3]);

                IPAddress newIPAddress = new IPAddress(byIPAddressParts);

                if (!IPAddresses.Contains(newIPAddress))
                {
                    IPAddresses.Add(newIPAddress);
                }
            }

            // Look for batch and subbatch files to see where we were or where to pick up.
            DirectoryInfo MyDirectoryInfo = new DirectoryInfo(sDeviceDirPath);
            // A new folder means there is nothing to resume, so the sign-on time is recorded and
            // the device record written straight away.
            if (!MyDirectoryInfo.Exists)
            {
                try
                {
                    MyDirectoryInfo.Create();
                }
                catch (Exception exp)
                {
                    FlexLog.WriteLine("Error HandleControlMessage : DEVINIT : dir create : " + exp.Message, FlexLog.LogLevel.ERROR, DeviceID);
                    return "NAK,DEVINIT : Cannot create directory;";
                }
                SignedOn = DateTime.Now;
                WriteDeviceDatXML();
                System.Threading.Thread.Sleep(10);
            }
            else
            {
                // success lets the sub-batch scan run only when the batch scan finished without an
                // exception.
                bool success = true;

                // Start by seeing if there is a batch directory already here
                try
                {
                    // The newest subfolder by creation time is taken as the last batch folder, and
                    // the first .xml file that GetFiles returns there is read as its batch record.
                    string[] dirs = Directory.GetDirectories(sDeviceDirPath);
                    if (dirs.Count() > 0)
                    {
                        var directories = from dir in dirs
                                          orderby Directory.GetCreationTime(dir)
                                          select dir;
                        string batchpath = directories.Last();
                        string[] files = Directory.GetFiles(batchpath, "*.xml");
                        if (files.Count() > 0)
                        {
                            DataSet ds = new DataSet();
                            ds.ReadXml(files[0]);
                            DataTable BatchTable = ds.Tables["Batch"];

                            // ParseBatchXml reuses ActiveBatch or creates one, and it maps a blank
                            // or one-character EndTime to null. The test below therefore treats
                            // both null and empty as a batch that is still open.
                            ParseBatchXml(ds);

                            if ((ActiveBatch.BatchEndTime == null) || (ActiveBatch.BatchEndTime.Equals("")))
                            {
                                ActiveBatch.sBatchDirPath = batchpath + Path.DirectorySeparatorChar;
                                ActiveBatch.sBatchInformationFilePath = files[0];
                                FlexLog.WriteLine(DeviceID + " :  Batch ReStarted : " + batchpath, FlexLog.LogLevel.DMPKT, DeviceID);
                                // A resumed open batch gets its folder and info-file paths back
                                // and the BatchDone handler attached, so its records are again
                                // written through CurrentBatch_BatchDone. A batch that has an end
                                // time is ended instead.
                                ActiveBatch.BatchDone += new CABatchComplete(CurrentBatch_BatchDone);
                            }
                            else
                            {
                                ActiveBatch.End();
                            }
                        }
                    }
                }
                catch
                {
                    success = false;
                    FlexLog.WriteLine(DeviceID + " : Cannot retrieve Last Batch Info", FlexLog.LogLevel.DMPKT, DeviceID);
                }

                // Now look for subbatch
                try
                {
                    // The sub-batch scan runs only when the batch scan succeeded and ActiveBatch
                    // is still set.
                    if (success && (ActiveBatch != null))
                    {
                        string[] dirs = Directory.GetDirectories(ActiveBatch.sBatchDirPath);
                        if (dirs.Count() > 0)
                        {
                            var directories = from dir in dirs
                                              orderby Directory.GetCreationTime(dir)
                                              select dir;
                            // The newest subfolder is used again, but here the earliest-created
                            // .xml file is taken. The valid, invalid, correction, notification and
                            // virtual-document records written later in a sub-batch also end in
                            // .xml in that folder.
                            string subbatchpath = directories.Last();
                            string[] files = Directory.GetFiles(subbatchpath, "*.xml");
                            if (files.Count() > 0)
                            {
                                var xmlfiles = from file in files
                                               orderby File.GetCreationTime(file)
                                               select file;
                                string subbatchfilepath = xmlfiles.First();
                                DataSet ds = new DataSet();
                                ds.ReadXml(subbatchfilepath);
                                ParseSubBatchXml(ds);

                                // The same open test as for the batch: a null or empty end time
                                // resumes the sub-batch with its paths restored; otherwise it is
                                // ended.
                                if ((ActiveBatch.ActiveSubBatch.SubBatchEndTime == null) || (ActiveBatch.ActiveSubBatch.SubBatchEndTime.Equals("")))
                                {
                                    ActiveBatch.ActiveSubBatch.sSubBatchDirPath = subbatchpath+Path.DirectorySeparatorChar;
                                    ActiveBatch.ActiveSubBatch.sSubBatchInformationFilePath = subbatchfilepath;
                                    FlexLog.WriteLine(DeviceID + " : SubBatch ReStarted : " + subbatchpath, FlexLog.LogLevel.DMPKT, DeviceID);

                                }
                                else
                                {
                                    ActiveBatch.ActiveSubBatch.End();
                                }
                            }
                        }
                    }
                }
                catch
                {
                    success = false;
                    FlexLog.WriteLine(DeviceID + " : Cannot retrieve Last subBatch Info", FlexLog.LogLevel.DMPKT, DeviceID);
                }

                // Even when resuming fails, the sign-on time is refreshed and the device record
                // rewritten.
                SignedOn = DateTime.Now;
                WriteDeviceDatXML();
            }

            FlexLog.WriteLine("Device Connected : " + DeviceID, FlexLog.LogLevel.DMPKT, DeviceID);
            return "ACK;";
        }

        /// <summary>
        /// ENDBATCH needs an open batch with no open sub-batch and at least six elements: element 3
        /// is the end time and element 5 the sub-batch count. A missing or unparseable end time
        /// becomes the current time; a count that is empty or not an integer blanks the end time
        /// and NAKs. The forced form CONTROL,ENDBATCH,,,,-1 splits into exactly six elements, with
        /// an empty time and a count of -1, so it passes the length, time and count checks.
        /// </summary>
        protected virtual string HandleEndMessage(string messageIn, string[] msgElements)
        {
            FlexLog.WriteLine("HandleControlMessage : ENDBATCH : " + DeviceID, FlexLog.LogLevel.DMPKT, DeviceID);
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

            ActiveBatch.BatchEndTime = msgElements[3];
            if (ActiveBatch.BatchEndTime == null)
            {
                ActiveBatch.BatchEndTime = System.DateTime.Now.ToString(new CultureInfo("en-US"));
            }
            if (ActiveBatch.BatchEndTime.Length == 0)
            {
                ActiveBatch.BatchEndTime = System.DateTime.Now.ToString(new CultureInfo("en-US"));
            }
            DateTime Test;
            // Times are checked with en-US rules, the same culture used to produce the replacement
            // time.
            if (!DateTime.TryParse(ActiveBatch.BatchEndTime, new CultureInfo("en-US"), DateTimeStyles.None, out Test))
            {
                ActiveBatch.BatchEndTime = System.DateTime.Now.ToString(new CultureInfo("en-US"));
            }
            ActiveBatch.BatchSubBatchCount = msgElements[5];
            if (ActiveBatch.BatchSubBatchCount == null)
            {
                // Clearing the end time on a bad count makes the batch look open again to
                // WriteBatchDatXML and the resume logic.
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
            int result_xyz;
            if (!Int32.TryParse(ActiveBatch.BatchSubBatchCount, out result_xyz))
            {
                ActiveBatch.BatchEndTime = "";
                FlexLog.WriteLine("HandleControlMessage : ENDBATCH : Bad SubBatch Count : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,ENDBATCH : Bad SubBatch Count : " + messageIn + ";";
            }
            // With the end time set, WriteBatchDatXML only stores the DataSet and does not write
            // the file. SendEndBatch gets the full elements so it can read totals. The device
            // record is refreshed, and the batch folder is offered for deletion before End.
            WriteBatchDatXML(ActiveBatch);
            SendEndBatch(ActiveBatch.BatchNumber, msgElements);
            WriteDeviceDatXML();

            doDeleteDataFromDisk(ActiveBatch.sBatchDirPath);
            ActiveBatch.End();
            return "ACK;";
        }

        /// <summary>
        /// ENDSUB falls back to WaitingBatch, and to the waiting sub-batch, when nothing is active.
        /// It needs seven elements: element 3 is the end time and element 6 the document count. It
        /// applies the same end-time fallback and count check as ENDBATCH. The forced
        /// CONTROL,ENDSUB,,,,,-1 splits into exactly seven elements with a count of -1.
        /// </summary>
        protected virtual string HandleEndSubMessage(string messageIn, string[] msgElements)
        {
            BatchInProcess CurrentBatch = ActiveBatch;
            if (CurrentBatch == null)
            {
                CurrentBatch = WaitingBatch;
            }
            FlexLog.WriteLine("HandleControlMessage : ENDSUB : " + DeviceID, FlexLog.LogLevel.DMPKT, DeviceID);
            if (CurrentBatch == null)
            {
                FlexLog.WriteLine("HandleControlMessage : ENDSUB : not in Batch : " + DeviceID, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,ENDSUB,NOTINBATCH;";
            }
            SubBatchInProcess CurrentSubBatch = CurrentBatch.ActiveSubBatch;
            if (CurrentSubBatch == null)
            {
                CurrentSubBatch = CurrentBatch.WaitingSubBatch;
            }
            if (CurrentSubBatch == null)
            {
                FlexLog.WriteLine("HandleControlMessage : ENDSUB : not in subbatch : " + DeviceID, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,ENDSUB,NOTINSUBBATCH;";
            }
            if (msgElements.Length < 7)
            {
                FlexLog.WriteLine("HandleControlMessage : ENDSUB : Bad Message : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,ENDSUB : Bad Message : " + messageIn + ";";
            }
            CurrentSubBatch.SubBatchEndTime = msgElements[3];
            if (CurrentSubBatch.SubBatchEndTime == null)
            {
                CurrentSubBatch.SubBatchEndTime = System.DateTime.Now.ToString(new CultureInfo("en-US"));
            }
            if (CurrentSubBatch.SubBatchEndTime.Length == 0)
            {
                CurrentSubBatch.SubBatchEndTime = DateTime.Now.ToString(new CultureInfo("en-US"));
            }
            DateTime Test;
            if (!DateTime.TryParse(CurrentSubBatch.SubBatchEndTime, new CultureInfo("en-US"), DateTimeStyles.None, out Test))
            {
                CurrentSubBatch.SubBatchEndTime = DateTime.Now.ToString(new CultureInfo("en-US"));
            }
            CurrentSubBatch.SubBatchDocumentCount = msgElements[6];
            if (CurrentSubBatch.SubBatchDocumentCount == null)
            {
                CurrentSubBatch.SubBatchEndTime = "";
                FlexLog.WriteLine("HandleControlMessage : ENDSUB : Bad SubBatch Document Count : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,ENDSUB : Bad SubBatch Document Count : " + messageIn + ";";
            }
            if (CurrentSubBatch.SubBatchDocumentCount.Length == 0)
            {
                CurrentSubBatch.SubBatchEndTime = "";
                FlexLog.WriteLine("HandleControlMessage : ENDSUB : Bad SubBatch Document Count : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,ENDSUB : Bad SubBatch Document Count : " + messageIn + ";";
            }
            int iTestLength;
            // Any integer count is accepted and stored; -1 additionally calls ForceClear on the
            // sub-batch before it is closed.
            if (Int32.TryParse(CurrentSubBatch.SubBatchDocumentCount, out iTestLength))
            {
                if (iTestLength == -1)
                {
                    CurrentSubBatch.ForceClear();
                }
            }
            else
            {
                CurrentSubBatch.SubBatchEndTime = "";
                FlexLog.WriteLine("HandleControlMessage : ENDSUB : Bad SubBatch Document Count : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,ENDSUB : Bad SubBatch Document Count : " + messageIn + ";";
            }

            // The sub-batch record is written first; its end time is set, so CheckBatchStatus
            // runs. EndSub is then sent with the elements, the batch and device records are
            // written, and End comes last.
            WriteSubBatchDatXML(CurrentBatch, CurrentSubBatch);
            SendEndSub(CurrentBatch.BatchNumber, CurrentSubBatch.SubBatchNumber, msgElements);
            WriteBatchDatXML(CurrentBatch);
            WriteDeviceDatXML();
            CurrentSubBatch.End();

            return "ACK;";
        }

        /// <summary>
        /// STARTSUB and FORCESUB need an open batch with no active or waiting sub-batch, plus six
        /// elements: element 3 is the start time and element 5 the sub-batch number, with optional
        /// text fields at 6 to 9.
        /// </summary>
        protected virtual string HandleStartSubMessage(string messageIn, string[] msgElements)
        {
            SubBatchInProcess CurrentSubBatch = null;

            if (ActiveBatch != null)
            {
                CurrentSubBatch = ActiveBatch.ActiveSubBatch;
            }
            if (CurrentSubBatch == null && ActiveBatch != null)
            {
                CurrentSubBatch = ActiveBatch.WaitingSubBatch;
            }

            if (msgElements[1].Equals("FORCESUB"))
            {
                FlexLog.WriteLine("HandleControlMessage : FORCESUB : " + DeviceID, FlexLog.LogLevel.DMPKT, DeviceID);
                // FORCESUB first closes any open sub-batch through a synthetic ENDSUB with count
                // -1 and ignores its reply. When no sub-batch was open, that reply is a NAK and
                // changes nothing.
                HandleControlMessage("CONTROL,ENDSUB,,,,,-1");
                // the forced end may have closed the sub-batch read above
                CurrentSubBatch = ActiveBatch == null ? null : ActiveBatch.ActiveSubBatch ?? ActiveBatch.WaitingSubBatch;
            }

            FlexLog.WriteLine("HandleControlMessage : STARTSUB : " + DeviceID, FlexLog.LogLevel.DMPKT, DeviceID);

            if (CurrentSubBatch != null)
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

            // The sub-batch is created on the batch before its fields are checked. A missing or
            // unparseable start time falls back to now, but an empty number blanks the start time
            // and NAKs, and the created sub-batch stays on the batch.
            CurrentSubBatch = ActiveBatch.StartNewSubBatch();
            CurrentSubBatch.SubBatchStartTime = msgElements[3];
            if (CurrentSubBatch.SubBatchStartTime.Length == 0)
            {
                CurrentSubBatch.SubBatchStartTime = System.DateTime.Now.ToString(new CultureInfo("en-US"));
            }
            DateTime Test;
            if (!DateTime.TryParse(CurrentSubBatch.SubBatchStartTime, new CultureInfo("en-US"), DateTimeStyles.None, out Test))
            {
                CurrentSubBatch.SubBatchStartTime = System.DateTime.Now.ToString(new CultureInfo("en-US"));
            }
            CurrentSubBatch.SubBatchNumber = msgElements[5];
            if (CurrentSubBatch.SubBatchNumber.Length == 0)
            {
                CurrentSubBatch.SubBatchStartTime = "";
                FlexLog.WriteLine("HandleControlMessage : STARTSUB : Bad SubBatch Number : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,STARTSUB : Bad SubBatch Number : " + messageIn + ";";
            }
            CurrentSubBatch.SubBatchEndTime = "";
            CurrentSubBatch.SubBatchDocumentCount = "";

            // Each sub-batch gets its own folder below the batch folder, named by the current tick
            // count.
            CurrentSubBatch.sSubBatchDirPath = ActiveBatch.sBatchDirPath + System.DateTime.Now.Ticks + Path.DirectorySeparatorChar;

            if (msgElements.Length > 6)
            {
                CurrentSubBatch.SubBatchTextFieldA = msgElements[6];
            }
            if (msgElements.Length > 7)
            {
                CurrentSubBatch.SubBatchTextFieldB = msgElements[7];
            }
            if (msgElements.Length > 8)
            {
                CurrentSubBatch.SubBatchTextFieldC = msgElements[8];
            }
            if (msgElements.Length > 9)
            {
                CurrentSubBatch.SubBatchTextFieldD = msgElements[9];
            }

            // The sub-batch record is written first; its end time is empty, so CheckBatchStatus
            // runs. The batch record follows, and its file is written through
            // CurrentBatch_BatchDone when the batch end time is empty. StartSub then goes to the
            // application, and the device record comes last.
            WriteSubBatchDatXML(ActiveBatch, CurrentSubBatch);
            FlexLog.WriteLine(DeviceID + " : Starting SubBatch : " + CurrentSubBatch.SubBatchNumber, FlexLog.LogLevel.DMPKT, DeviceID);
            WriteBatchDatXML(ActiveBatch);
            SendStartSub(ActiveBatch.BatchNumber, CurrentSubBatch.SubBatchNumber);
            WriteDeviceDatXML();
            return "ACK;";
        }

        /// <summary>
        /// STARTBATCH and FORCEBATCH need no current batch and at least five elements: element 3 is
        /// the start time and element 4 the batch number. Elements 5 to 8 are optional text fields
        /// and element 9 is an optional cancel flag. NAKs carry a numeric BatchRejection code
        /// instead of text.
        /// </summary>
        protected virtual string HandleStartMessage(string messageIn, string[] msgElements)
        {
            TrimBatchList();

            BatchInProcess CurrentBatch = ActiveBatch;
            if (CurrentBatch == null)
            {
                CurrentBatch = WaitingBatch;
            }

            // FORCEBATCH closes any open sub-batch and then the batch using synthetic commands
            // whose replies are ignored; only ActiveBatch is read again afterwards. With no
            // current batch, the first check throws NullReferenceException, which is logged. The
            // forced ENDBATCH still runs and simply NAKs.
            if (msgElements[1].Equals("FORCEBATCH"))
            {
                FlexLog.WriteLine("HandleControlMessage : FORCEBATCH : " + DeviceID, FlexLog.LogLevel.DMPKT, DeviceID);
                try
                {
                    if ((CurrentBatch.ActiveSubBatch != null) || (CurrentBatch.WaitingSubBatch != null))
                    {
                        HandleControlMessage("CONTROL,ENDSUB,,,,,-1");
                    }
                }
                catch (Exception exx)
                {
                    FlexLog.WriteLine("Error forcing subbatch closed: " + exx.Message, FlexLog.LogLevel.ERROR, DeviceID);
                }
                try
                {
                    HandleControlMessage("CONTROL,ENDBATCH,,,,-1");
                    TrimBatchList();
                    CurrentBatch = ActiveBatch;
                }
                catch (Exception exx)
                {
                    FlexLog.WriteLine("Error forcing batch closed: " + exx.Message, FlexLog.LogLevel.ERROR, DeviceID);
                }
            }
            FlexLog.WriteLine("HandleControlMessage : STARTBATCH : " + DeviceID, FlexLog.LogLevel.DMPKT, DeviceID);
            if (CurrentBatch != null)
            {
                FlexLog.WriteLine("HandleControlMessage : STARTBATCH : already in batch : " + DeviceID, FlexLog.LogLevel.ERROR, DeviceID);
                // For example, a STARTBATCH while a batch is open replies NAK,STARTBATCH, followed
                // by the integer value of BatchRejection.AlreadyInBatch and a semicolon.
                return "NAK,STARTBATCH," + Convert.ToInt32(BatchRejection.AlreadyInBatch) + ";";
            }
            if (msgElements.Length < 5)
            {
                FlexLog.WriteLine("HandleControlMessage : STARTBATCH : Bad Message : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,STARTBATCH," + Convert.ToInt32(BatchRejection.MissingParam) + ";";
            }
            // The subscriber veto is asked only after the local checks pass, and before any batch
            // object exists.
            BatchRejection result = doBatchStartEvent();
            if (result != BatchRejection.Allowed)
            {
                return "NAK,STARTBATCH," + Convert.ToInt32(result) + ";";
            }

            FlexLog.WriteLine(DeviceID + " Creating new batch", FlexLog.LogLevel.DEBUG, DeviceID);
            // The new batch is added to Batches and given the BatchDone handler before its number
            // and DeviceID are checked; those NAKs only blank fields on it.
            CurrentBatch = new BatchInProcess();
            CurrentBatch.BatchDone += new CABatchComplete(CurrentBatch_BatchDone);
            Batches.Add(CurrentBatch);
            CurrentBatch.BatchStartTime = msgElements[3];
            if (CurrentBatch.BatchStartTime.Length == 0)
            {
                CurrentBatch.BatchStartTime = System.DateTime.Now.ToString(new CultureInfo("en-US"));
            }
            DateTime Test;
            if (!DateTime.TryParse(CurrentBatch.BatchStartTime, new CultureInfo("en-US"), DateTimeStyles.None, out Test))
            {
                CurrentBatch.BatchStartTime = System.DateTime.Now.ToString(new CultureInfo("en-US"));
            }
            // Element 4 becomes the batch number, which CurrentBatch_BatchDone later uses as the
            // batch file name.
            CurrentBatch.BatchNumber = msgElements[4];
            if (CurrentBatch.BatchNumber.Length == 0)
            {
                CurrentBatch.BatchStartTime = "";
                FlexLog.WriteLine("HandleControlMessage : STARTBATCH : Bad Batch Number : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,STARTBATCH," + Convert.ToInt32(BatchRejection.MissingBatchName) + ";";
            }
            CurrentBatch.BatchEndTime = "";
            CurrentBatch.BatchSubBatchCount = "";
            // An empty DeviceID leaves no device folder to build the batch folder from, so the
            // batch is refused.
            if (DeviceID == "")
            {
                CurrentBatch.BatchNumber = "";
                CurrentBatch.BatchStartTime = "";
                FlexLog.WriteLine("HandleControlMessage : STARTBATCH : No Device ID", FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,STARTBATCH," + Convert.ToInt32(BatchRejection.NoDeviceID) + ";";
            }
            // The batch folder sits under the device folder set by DEVINIT and is named by the
            // current tick count.
            CurrentBatch.sBatchDirPath = sDeviceDirPath + System.DateTime.Now.Ticks + Path.DirectorySeparatorChar;

            if (msgElements.Length > 5)
            {
                CurrentBatch.BatchTextFieldA = msgElements[5];
            }
            if (msgElements.Length > 6)
            {
                CurrentBatch.BatchTextFieldB = msgElements[6];
            }
            if (msgElements.Length > 7)
            {
                CurrentBatch.BatchTextFieldC = msgElements[7];
            }
            if (msgElements.Length > 8)
            {
                CurrentBatch.BatchTextFieldD = msgElements[8];
            }
            if (msgElements.Length > 9)
            {
                int iCancel;
                // A numeric element 9 equal to 0 creates the batch already canceled; any other
                // value, or a non-number, leaves it active.
                if (Int32.TryParse(msgElements[9], out iCancel))
                {
                    if (iCancel == 0)
                    {
                        CurrentBatch.Cancel();
                    }
                }
            }
            // With the end time empty, WriteBatchDatXML both stores the DataSet and writes it to
            // disk through CurrentBatch_BatchDone.
            WriteBatchDatXML(CurrentBatch);
            SendStartBatch(CurrentBatch.BatchNumber);
            FlexLog.WriteLine(DeviceID + " : Starting Batch : " + CurrentBatch.BatchNumber, FlexLog.LogLevel.DMPKT, DeviceID);
            WriteDeviceDatXML();
            return "ACK;";
        }

        /// <summary>
        /// Serves as the BatchDone handler and is also called directly. Each non-null DataSet is
        /// written as XML named after the number in the first row of its first table: batch files
        /// go under BatchPath and sub-batch files under SubBatchPath. For example, batch 17 with
        /// path P becomes P17.xml.
        /// </summary>
        protected void CurrentBatch_BatchDone(DataSet batchMessage, DataSet subbatchMessage, string BatchPath, string SubBatchPath)
        {
            if (batchMessage != null)
            {
                string batchNumber = batchMessage.Tables[0].Rows[0]["BatchNumber"].ToString();
                // WriteXml leaves the stream at its end, so it is rewound before the bytes are
                // read into an array sized to its length; the same pattern serialises every
                // DataSet in this class.
                Stream stream = new MemoryStream();
                batchMessage.WriteXml(stream);
                byte[] Data = new byte[stream.Length];
                stream.Position = 0;
                stream.Read(Data, 0, Data.Length);

                doWriteDataToDisk(BatchPath + batchNumber + ".xml", Data);
            }
            if (subbatchMessage != null)
            {
                string subbatchNumber = subbatchMessage.Tables[0].Rows[0]["SubBatchNumber"].ToString();

                Stream stream = new MemoryStream();
                subbatchMessage.WriteXml(stream);
                byte[] DataSub = new byte[stream.Length];
                stream.Position = 0;
                stream.Read(DataSub, 0, DataSub.Length);

                doWriteDataToDisk(SubBatchPath + subbatchNumber + ".xml", DataSub);
            }
        }

        /// <summary>
        /// Writes the device record with DeviceID, DeviceType and the sign-on and socket-lost
        /// times. The record is DeviceID.xml in the device folder, which ParseDeviceXml reads back.
        /// A failure while building the table is logged and nothing is written.
        /// </summary>
        protected void WriteDeviceDatXML()
        {
            DataSet ds = new DataSet();

            try
            {
                ds.DataSetName = "root";
                DataTable dt = new DataTable("Device");
                dt.Columns.Add("DeviceID");
                // LastBatch and LastSubBatch columns exist only while a batch, and a sub-batch
                // within it, are active, so the set of columns varies between writes.
                if (ActiveBatch != null)
                {
                    dt.Columns.Add("LastBatch");
                    if (ActiveBatch.ActiveSubBatch != null)
                    {
                        dt.Columns.Add("LastSubBatch");
                    }
                }
                dt.Columns.Add("DeviceType");
                dt.Columns.Add("SignOnDate");
                dt.Columns.Add("SocketLostDate");
				
                DataRow dr = dt.NewRow();
                dr["DeviceID"] = DeviceID;
                if (ActiveBatch != null)
                {
                    dr["LastBatch"] = ActiveBatch.BatchNumber.ToString();
                    if (ActiveBatch.ActiveSubBatch != null)
                    {
                        dr["LastSubBatch"] = ActiveBatch.ActiveSubBatch.SubBatchNumber.ToString();
                    }
                }
                dr["DeviceType"] = DeviceType;
                dr["SignOnDate"] = SignedOn;
                dr["SocketLostDate"] = SignedOff;
				
                dt.Rows.Add(dr);
                ds.Tables.Add(dt);
                
            }
            catch (Exception xep)
            {
                FlexLog.WriteLine("Error Creating Device XML Data : " + xep.Message, FlexLog.LogLevel.ERROR, DeviceID);
                return;
            }

            Stream s = new MemoryStream();
            ds.WriteXml(s);
            byte[] Data = new byte[s.Length];
            s.Position = 0;
            s.Read(Data, 0, Data.Length);

            doWriteDataToDisk(sDeviceDirPath + DeviceID + ".xml", Data);
        }

        /// <summary>
        /// Builds the one-row Batch DataSet and stores it on the batch; LastUpdate is the start
        /// time until an end time is set. The file is written right away through
        /// CurrentBatch_BatchDone only when the end time is exactly empty. With a null or a real
        /// end time, the DataSet is only stored on the batch.
        /// </summary>
        protected void WriteBatchDatXML(BatchInProcess CurrentBatch)
        {
            DataSet ds = new DataSet();
            try
            {
                ds.DataSetName = "root";
                DataTable dt = new DataTable("Batch");
                dt.Columns.Add("DeviceID");
                dt.Columns.Add("StartTime");
                dt.Columns.Add("EndTime");
                dt.Columns.Add("SubBatchCount");
                dt.Columns.Add("TextFieldA");
                dt.Columns.Add("TextFieldB");
                dt.Columns.Add("TextFieldC");
                dt.Columns.Add("TextFieldD");
                dt.Columns.Add("TextFieldE");
                dt.Columns.Add("TextFieldF");
                dt.Columns.Add("BatchNumber");
                dt.Columns.Add("LastUpdate");
                dt.Columns.Add("Canceled");
                DataRow dr = dt.NewRow();
                dr["DeviceID"] = DeviceID;
                dr["StartTime"] = CurrentBatch.BatchStartTime;
                dr["EndTime"] = CurrentBatch.BatchEndTime;
                dr["SubBatchCount"] = CurrentBatch.BatchSubBatchCount;
                dr["TextFieldA"] = CurrentBatch.BatchTextFieldA;
                dr["TextFieldB"] = CurrentBatch.BatchTextFieldB;
                dr["TextFieldC"] = CurrentBatch.BatchTextFieldC;
                dr["TextFieldD"] = CurrentBatch.BatchTextFieldD;
                dr["TextFieldE"] = CurrentBatch.BatchTextFieldE;
                dr["TextFieldF"] = CurrentBatch.BatchTextFieldF;
                dr["BatchNumber"] = CurrentBatch.BatchNumber;
                if (CurrentBatch.BatchEndTime == null)
                {
                    dr["LastUpdate"] = CurrentBatch.BatchStartTime;
                }
                else if (CurrentBatch.BatchEndTime.Equals(""))
                {
                    dr["LastUpdate"] = CurrentBatch.BatchStartTime;
                }
                else
                {
                    dr["LastUpdate"] = CurrentBatch.BatchEndTime;
                }
                // IsCanceled is written as True or False, which bool.Parse in ParseBatchXml reads
                // back.
                dr["Canceled"] = CurrentBatch.IsCanceled;
                dt.Rows.Add(dr);
                ds.Tables.Add(dt);
            }
            catch (Exception xep)
            {
                FlexLog.WriteLine("Error Creating Batch XML Data : " + xep.Message, FlexLog.LogLevel.ERROR, DeviceID);
                return;
            }

            CurrentBatch.batchMessage = ds;
            if (CurrentBatch.BatchEndTime != null)
            {
                if (CurrentBatch.BatchEndTime.Equals(""))
                {
                    CurrentBatch_BatchDone(ds, null, CurrentBatch.sBatchDirPath, null);
                }
            }
        }

        /// <summary>
        /// Elements 2, 3 and 4 are the serial number, currency code and card number; the rest are
        /// read as setting/value pairs. For example, a,b,S,C,N,s1,v1,s2,v2 gives settings [s1, s2]
        /// and values [v1, v2]. An odd number of trailing elements throws on the last, missing
        /// value.
        /// </summary>
        private void SendBatchTotals(string[] msgElements)
        {
            string SerialNumber = msgElements[2];
            string currencycode = msgElements[3];
            string cardnumber = msgElements[4];
            List<string> settings = new List<string>();
            List<string> values = new List<string>();
            for (int i = 5; i < msgElements.Length; i += 2)
            {
                settings.Add(msgElements[i]);
                values.Add(msgElements[i + 1]);
            }
            
            doApplicationMessageEvent(new CountValues(OperationMode.L3_EMBEDDED, SerialNumber, currencycode, cardnumber, settings, values));
        }
        /// <summary>
        /// Elements 2, 3 and 4 are passed on as the ID, device type and version.
        /// </summary>
        private void SendMachineStatus(string[] msgElements)
        {
            string id = msgElements[2];
            string deviceType = msgElements[3];
            string version = msgElements[4];
            doApplicationMessageEvent(new MachineStatus(OperationMode.L1_UPGRADE, id, deviceType, version));
        }
        /// <summary>
        /// DEVCFG passes elements 2 to 10. DEVCFGEX passes elements 2 to 6, 8 to 12, 14 to 18, 20
        /// to 24, 26 to 30 and 32, leaving out 7, 13, 19, 25 and 31, so it needs at least 33
        /// elements. A shorter message throws.
        /// </summary>
        private void SendMachineCfg(string[] msgElements)
        {
            if (msgElements[1].Equals("DEVCFG"))
            {
                doApplicationMessageEvent(new DevCfg(OperationMode.L1_UPGRADE,
                     msgElements[2],
                     msgElements[3],
                     msgElements[4],
                     msgElements[5],
                     msgElements[6],
                     msgElements[7],
                     msgElements[8],
                     msgElements[9],
                     msgElements[10]));
            }
            else if (msgElements[1].Equals("DEVCFGEX"))
            {
                doApplicationMessageEvent(new DevCfgEx(OperationMode.L1_UPGRADE,
                     msgElements[2],
                     msgElements[3],
                     msgElements[4],
                     msgElements[5],
                     msgElements[6],
                     msgElements[8],
                     msgElements[9],
                     msgElements[10],
                     msgElements[11],
                     msgElements[12],
                     msgElements[14],
                     msgElements[15],
                     msgElements[16],
                     msgElements[17],
                     msgElements[18],
                     msgElements[20],
                     msgElements[21],
                     msgElements[22],
                     msgElements[23],
                     msgElements[24],
                     msgElements[26],
                     msgElements[27],
                     msgElements[28],
                     msgElements[29],
                     msgElements[30], msgElements[32]));
            }
        }
        private void SendError(string[] msgElements)
        {
            doApplicationMessageEvent(new DraviTia.Error(OperationMode.L1_UPGRADE, msgElements[2]));
        }
        private void SendFeedStatusError(string[] msgElements)
        {
            doApplicationMessageEvent(new ReadyToFeedStatus(OperationMode.L1_UPGRADE, msgElements[2], msgElements[3]));
        }
        private void SendErrorCleared()
        {
            doApplicationMessageEvent(new ErrorCleared(OperationMode.L1_UPGRADE));
        }
        private void SendPocketCancelled(string[] msgElements)
        {
            doApplicationMessageEvent(new PocketCancelled(OperationMode.L1_UPGRADE,msgElements[2]));
        }
        /// <summary>
        /// Element 3 selects the type: $TK is a ticket, $CK a check and anything else a note.
        /// Element 2 must parse as an unsigned integer and element 6 as an integer; elements 4 and
        /// 5 are passed as text.
        /// </summary>
        private void SendDocumentConfirmation(string[] msgElements)
        {
            string DocumentType = "Note";
            if (msgElements[3].Equals("$TK"))
            {
                DocumentType = "Ticket";
            }
            else if (msgElements[3].Equals("$CK"))
            {
                DocumentType = "Check";
            }
            doApplicationMessageEvent(new DocumentConfirmation(UInt32.Parse(msgElements[2]), msgElements[4], DocumentType, msgElements[5], Int32.Parse(msgElements[6])));
        }
        /// <summary>
        /// Every element from 3 on is passed, so for VALDOCEX the list also holds the serial-number
        /// elements, interleaved with the document numbers.
        /// </summary>
        private void SendValDoc(string[] msgElements)
        {
            List<string> docnumbers = new List<string>();
            for (int i = 3; i < msgElements.Length; i++)
            {
                docnumbers.Add(msgElements[i]);
            }
            doApplicationMessageEvent(new ValDoc(OperationMode.L3_EMBEDDED, docnumbers));
        }
        private void SendInvalDoc(string[] msgElements)
        {
            List<string> docnumbers = new List<string>();
            for (int i = 3; i < msgElements.Length; i++)
            {
                docnumbers.Add(msgElements[i]);
            }
            doApplicationMessageEvent(new InvalDoc(OperationMode.L3_EMBEDDED, docnumbers));
        }
        protected void SendStartBatch(string batchNumber)
        {
            doApplicationMessageEvent(new StartBatch(OperationMode.L3_EMBEDDED, batchNumber));
        }
        private void SendCountingStarted()
        {
            doApplicationMessageEvent(new CountingStarted(OperationMode.L1_UPGRADE));                
        }
        private void SendCountingStopped()
        {
            doApplicationMessageEvent(new CountingStopped(OperationMode.L3_EMBEDDED));
            
        }

        /// <summary>
        /// Sends the short EndBatch unless there are at least 16 parameters and element 15 is
        /// non-empty, so null parameters and the six-element forced form always take the short
        /// form. The long form parses elements 5 to 9 as counts and a reject sum, using the current
        /// culture. Element 15 is a currency followed by denomination_count pairs separated by
        /// colons, so USD:1_10:20_3 gives USD with 10 of denomination 1 and 3 of denomination 20. A
        /// repeated denomination makes Add throw.
        /// </summary>
        protected void SendEndBatch(string batchNumber, string[] msgParams)
        {
            string valuestr = null;
            if ((msgParams != null) && (msgParams.Length >= 16) && (msgParams[15].Length > 0) )
            {
                valuestr = msgParams[15];
            }

            if (valuestr == null)  
            {
                doApplicationMessageEvent(new EndBatch(OperationMode.L3_EMBEDDED, batchNumber));
            }
            else
            {
                int notesinreject = Int32.Parse(msgParams[5]);
                decimal sumofnotesinreject = decimal.Parse(msgParams[6]);
                int valuenotesofdissimilardenom = Int32.Parse(msgParams[7]);
                int valuenotesintickets = Int32.Parse(msgParams[8]);
                int checkcount = Int32.Parse(msgParams[9]);

                // The first value should be the currency
                string[] pieces = valuestr.Split(new char[] { ':' });
                string currency = pieces[0];

                // the rest should be denomination details which we need to parse further
                SortedDictionary<decimal, int> denominations = new SortedDictionary<decimal, int>();
                for (int i = 1; i < pieces.Length; i++)
                {
                    string[] denom_and_count = pieces[i].Split(new char[] { '_' });
                    denominations.Add(decimal.Parse(denom_and_count[0]), Int32.Parse(denom_and_count[1]));
                }

                doApplicationMessageEvent(new EndBatch(OperationMode.L3_EMBEDDED, batchNumber, notesinreject,
                                                    sumofnotesinreject,valuenotesofdissimilardenom, 
                                                    checkcount,valuenotesintickets, currency, denominations));
            }
        }
        /// <summary>
        /// Uses the same scheme as SendEndBatch, shifted by one: the long form needs 13 parameters
        /// with a non-empty element 12, and it parses elements 6 to 10.
        /// </summary>
        protected void SendEndSub(string batchNumber, string subBatchNumber, string[] msgParams)
        {
            string valuestr = null;
            if ((msgParams != null) && (msgParams.Length >= 13) && (msgParams[12].Length > 0) )
            {
                valuestr = msgParams[12];
            }
            if (valuestr == null)  
            {
                doApplicationMessageEvent(new EndSub(OperationMode.L3_EMBEDDED, batchNumber, subBatchNumber)); 
            }
            else
            {

                int notesinreject = Int32.Parse(msgParams[6]);
                decimal sumofnotesinreject = decimal.Parse(msgParams[7]);
                int valuenotesofdissimilardenom = Int32.Parse(msgParams[8]);
                int valuenotesintickets = Int32.Parse(msgParams[9]);
                int checkcount = Int32.Parse(msgParams[10]);

                // The first value should be the currency
                string[] pieces = valuestr.Split(new char[] { ':' });
                string currency = pieces[0];

                // the rest should be denomination details which we need to parse further
                SortedDictionary<decimal, int> denominations = new SortedDictionary<decimal, int>();
                for (int i = 1; i < pieces.Length; i++)
                {
                    string[] denom_and_count = pieces[i].Split(new char[] { '_' });
                    denominations.Add(decimal.Parse(denom_and_count[0]), Int32.Parse(denom_and_count[1]));
                }

                doApplicationMessageEvent(new EndSub(OperationMode.L3_EMBEDDED, batchNumber, subBatchNumber, notesinreject,
                                                    sumofnotesinreject,valuenotesofdissimilardenom, 
                                                    checkcount,valuenotesintickets, currency, denominations));
            }
        }
        protected void SendStartSub(string batchNumber, string subBatchNumber)
        {
            doApplicationMessageEvent(new StartSub(OperationMode.L3_EMBEDDED, batchNumber, subBatchNumber));             
        }

        private void SendRawDocument(byte[] image, UInt32 seqNum)
        {
            doApplicationMessageEvent(new RawDocument(OperationMode.L1_UPGRADE, image, seqNum));
        }
        /// <summary>
        /// Builds the one-row SubBatch DataSet, with the parent batch number as BatchID, and stores
        /// it on the sub-batch. LastUpdate is the start time while the end time is empty. A null
        /// end time makes Equals throw; the catch logs it and returns without storing anything.
        /// Otherwise CheckBatchStatus is called on the sub-batch.
        /// </summary>
        protected void WriteSubBatchDatXML(BatchInProcess CurrentBatch, SubBatchInProcess CurrentSubBatch)
        {
            DataSet ds = new DataSet();
            try
            {
                ds.DataSetName = "root";
                DataTable dt = new DataTable("SubBatch");
                dt.Columns.Add("DeviceID");
                dt.Columns.Add("BatchID");
                dt.Columns.Add("StartTime");
                dt.Columns.Add("EndTime");
                dt.Columns.Add("DocumentCount");
                dt.Columns.Add("TextFieldA");
                dt.Columns.Add("TextFieldB");
                dt.Columns.Add("TextFieldC");
                dt.Columns.Add("TextFieldD");
                dt.Columns.Add("TextFieldE");
                dt.Columns.Add("TextFieldF");
                dt.Columns.Add("SubBatchNumber");
                dt.Columns.Add("LastUpdate");
                dt.Columns.Add("Canceled");
                DataRow dr = dt.NewRow();
                dr["DeviceID"] = DeviceID;
                dr["BatchID"] = CurrentBatch.BatchNumber;
                dr["StartTime"] = CurrentSubBatch.SubBatchStartTime;
                dr["EndTime"] = CurrentSubBatch.SubBatchEndTime;
                dr["DocumentCount"] = CurrentSubBatch.SubBatchDocumentCount;
                dr["TextFieldA"] = CurrentSubBatch.SubBatchTextFieldA;
                dr["TextFieldB"] = CurrentSubBatch.SubBatchTextFieldB;
                dr["TextFieldC"] = CurrentSubBatch.SubBatchTextFieldC;
                dr["TextFieldD"] = CurrentSubBatch.SubBatchTextFieldD;
                dr["TextFieldE"] = CurrentSubBatch.SubBatchTextFieldE;
                dr["TextFieldF"] = CurrentSubBatch.SubBatchTextFieldF;
                dr["SubBatchNumber"] = CurrentSubBatch.SubBatchNumber;
                if (CurrentSubBatch.SubBatchEndTime.Equals(""))
                {
                    dr["LastUpdate"] = CurrentSubBatch.SubBatchStartTime;
                }
                else
                {
                    dr["LastUpdate"] = CurrentSubBatch.SubBatchEndTime;
                }
                dr["Canceled"] = CurrentSubBatch.IsCanceled;
                dt.Rows.Add(dr);
                ds.Tables.Add(dt);
            }
            catch (Exception xep)
            {
                FlexLog.WriteLine("Error writing SubBatch Data XML File : " + xep.Message, FlexLog.LogLevel.ERROR, DeviceID);
                return;
            }

            CurrentSubBatch.subBatchMessage = ds;
            if (CurrentSubBatch.SubBatchEndTime != null)
            {
                CurrentSubBatch.CheckBatchStatus();
            }
        }
        /// <summary>
        /// Turns VALDOC or VALDOCEX into a ValidDocuments record in the active sub-batch folder,
        /// which LoadFile later sends to ProcessValidDocumentsXML. Each document number also goes
        /// to AddDocumentValidated, so it must parse as an unsigned integer. Any failure, including
        /// a missing batch or sub-batch, is logged and no file is written, although numbers already
        /// passed to AddDocumentValidated stay recorded.
        /// </summary>
        private void WriteValidDocumentsXML(string messageIn)
        {
            string[] msgElements = messageIn.Split(new char[] { ',' });
            bool bHasSerialNumber = false;
            if (msgElements[1].Equals("VALDOCEX"))
            {
                bHasSerialNumber = true;
            }
            if (msgElements.Length < 4)
            {
                FlexLog.WriteLine("WriteValidDocumentsXML : Bad Message : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return;
            }
            try
            {

                DataSet ds = new DataSet();
                ds.DataSetName = "root";
                DataTable dt = new DataTable("ValidDocuments");
                dt.Columns.Add("DeviceID");
                dt.Columns.Add("BatchNumber");
                dt.Columns.Add("SubbatchNumber");
                dt.Columns.Add("DocumentNumber");
                if (bHasSerialNumber)
                {
                    dt.Columns.Add("SerialNumber");
                }

                // 3rd element onward should be valid documents
                for (int i = 3; i < msgElements.Length; i++)
                {
                    DataRow dr = dt.NewRow();
                    dr["DeviceID"] = DeviceID;
                    dr["BatchNumber"] = ActiveBatch.BatchNumber;
                    dr["SubBatchNumber"] = ActiveBatch.ActiveSubBatch.SubBatchNumber;
                    dr["DocumentNumber"] = msgElements[i];
                    string sDocumentNumber = msgElements[i];
                    // VALDOCEX alternates document number and serial number. For example,
                    // CONTROL,VALDOCEX,x,101,SN1,102,,103 gives rows 101 with SN1, 102 with an
                    // empty serial, and 103 with an empty serial because i runs past the end.
                    if (bHasSerialNumber)
                    {
                        dr["SerialNumber"] = String.Empty;
                        i++;
                        if (i < msgElements.Length)
                        {
                            if (msgElements[i].Length > 0)
                            {
                                dr["SerialNumber"] = msgElements[i];
                            }
                        }
                    }
                    dt.Rows.Add(dr);
                    ActiveBatch.ActiveSubBatch.AddDocumentValidated(UInt32.Parse(sDocumentNumber));
                }
                ds.Tables.Add(dt);

                Stream s = new MemoryStream();
                ds.WriteXml(s);
                byte[] Data = new byte[s.Length];
                s.Position = 0;
                s.Read(Data, 0, Data.Length);

                doWriteDataToDisk(ActiveBatch.ActiveSubBatch.sSubBatchDirPath + "valid" + System.DateTime.Now.Ticks.ToString() + ".xml", Data);
            }
            catch (Exception)
            {
                FlexLog.WriteLine("WriteValidDocumentsXML : FAILED : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
            }
        }

        /// <summary>
        /// Works like the VALDOC record but without serial numbers, written as an InvalidDocuments
        /// table; these numbers are also passed to AddDocumentValidated.
        /// </summary>
        private void WriteInvalidDocumentsXML(string messageIn)
        {
            string[] msgElements = messageIn.Split(new char[] { ',' });
            if (msgElements.Length < 4)
            {
                FlexLog.WriteLine("WriteInvalidDocumentsXML : Bad Message : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return;
            }
            try
            {
                DataSet ds = new DataSet();
                ds.DataSetName = "root";
                DataTable dt = new DataTable("InvalidDocuments");
                dt.Columns.Add("DeviceID");
                dt.Columns.Add("BatchNumber");
                dt.Columns.Add("SubbatchNumber");
                dt.Columns.Add("DocumentNumber");

                // 3rd element onward should be invalid documents
                for (int i = 3; i < msgElements.Length; i++)
                {
                    DataRow dr = dt.NewRow();
                    dr["DeviceID"] = DeviceID;
                    dr["BatchNumber"] = ActiveBatch.BatchNumber;
                    dr["SubBatchNumber"] = ActiveBatch.ActiveSubBatch.SubBatchNumber;
                    dr["DocumentNumber"] = msgElements[i];
                    string sDocumentNumber = msgElements[i];
                    dt.Rows.Add(dr);
                    ActiveBatch.ActiveSubBatch.AddDocumentValidated(UInt32.Parse(sDocumentNumber));
                }
                ds.Tables.Add(dt);

                Stream s = new MemoryStream();
                ds.WriteXml(s);
                byte[] Data = new byte[s.Length];
                s.Position = 0;
                s.Read(Data, 0, Data.Length);

                doWriteDataToDisk(ActiveBatch.ActiveSubBatch.sSubBatchDirPath + "invalid" + System.DateTime.Now.Ticks.ToString() + ".xml", Data);
            }
            catch (Exception)
            {
                FlexLog.WriteLine("WriteInvalidDocumentsXML : FAILED : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
            }
        }

        /// <summary>
        /// Reads StoragePath0 from the local-machine registry key. If the key is missing,
        /// OpenSubKey returns null, so the read throws and is logged; that case and an empty value
        /// both fall back to c:\temp. A missing value under an existing key gets the same default
        /// directly from GetValue.
        /// </summary>
        protected string DetermineOutputPath()
        {
            string outputPath = "";
            try
            {
                RegistryKey storageKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\LanviTo\\VELLENO\\Receiver\\StoragePaths");
                outputPath = (string)storageKey.GetValue("StoragePath0", "c:\\temp");
                FlexLog.WriteLine("output path is " + outputPath, FlexLog.LogLevel.DSP, DeviceID);
            }
            catch (Exception ex)
            {
                string message = string.Format("Registry Key StoragePath Missing: {0}", ex);
                FlexLog.WriteLine(message, FlexLog.LogLevel.DSP, DeviceID);
            }
            if (outputPath.Length == 0)
            {
                outputPath = "c:\\temp";
                FlexLog.WriteLine("The \"StoragePath\" Registry Key is Missing. Output will be " + outputPath, FlexLog.LogLevel.ERROR, DeviceID);
            }
            return outputPath;
        }

        /// <summary>
        /// Copies whichever of the DeviceID, DeviceType, SignOnDate and SocketLostDate columns
        /// exist from the first row; dates are parsed with the current culture. Any exception,
        /// including one from an empty table, is logged and gives false.
        /// </summary>
        private bool ParseDeviceXml(DataSet ds)
        {
            try
            {
                DataTable dt = ds.Tables["Device"];
                if (dt.Columns.Contains("DeviceID"))
                {
                    DeviceID = dt.Rows[0]["DeviceID"].ToString();
                }
                if (dt.Columns.Contains("DeviceType"))
                {
                    DeviceType = dt.Rows[0]["DeviceType"].ToString();
                }
                if (dt.Columns.Contains("SignOnDate"))
                {
                    SignedOn = DateTime.Parse(dt.Rows[0]["SignOnDate"].ToString());
                }
                if (dt.Columns.Contains("SocketLostDate"))
                {
                    SignedOff = DateTime.Parse(dt.Rows[0]["SocketLostDate"].ToString());
                }
                return true;
            }
            catch (Exception ex)
            {
                FlexLog.WriteLine("failed parsing device XML " + ex.Message, FlexLog.LogLevel.ERROR, DeviceID);
                return false;
            }
        }

        /// <summary>
        /// Looks the device up and stores its fields together with i64CurrentBatch; exceptions
        /// become a warning and false.
        /// </summary>
        private bool UpdateDeviceInformation()
        {
            try
            {
                return Database.SetDeviceInfo(Database.FindDevice(DeviceID), DeviceID, DeviceType, i64CurrentBatch, SignedOn, SignedOff);
            }
            catch (Exception ex)
            {
                FlexLog.WriteLine("Error Processing device info file " + ex.Message, FlexLog.LogLevel.WARN, DeviceID);
                return false;
            }
        }

        /// <summary>
        /// Fills ActiveBatch from a Batch table, creating and registering a new BatchInProcess when
        /// none is active. Fields are applied only if the row's DeviceID equals the current one;
        /// otherwise true is still returned and the batch is left unchanged. Exceptions are logged
        /// and give false.
        /// </summary>
        protected bool ParseBatchXml(DataSet ds)
        {
            try
            {
                TrimBatchList();
                BatchInProcess CurrentBatch = ActiveBatch;
                if (CurrentBatch == null)
                {
                    CurrentBatch = new BatchInProcess();
                    Batches.Add(CurrentBatch);
                }
                DataTable dt = ds.Tables["Batch"];
                string fileDeviceID = dt.Rows[0]["DeviceID"].ToString();
                if (fileDeviceID.Equals(DeviceID))
                {
                    if (dt.Columns.Contains("StartTime"))
                    {
                        CurrentBatch.BatchStartTime = dt.Rows[0]["StartTime"].ToString();
                    }
                    if (dt.Columns.Contains("EndTime"))
                    {
                        string endTime = dt.Rows[0]["EndTime"].ToString();
                        FlexLog.WriteLine("EndTime = ->" + endTime + "<-", FlexLog.LogLevel.DEBUG, DeviceID);
                        // An EndTime of zero or one character counts as no end time and becomes
                        // null, which UpdateBatchInformation and the DEVINIT resume logic treat as
                        // still open.
                        if (endTime.Length > 1)
                        {
                            CurrentBatch.BatchEndTime = endTime;
                        }
                        else
                        {
                            CurrentBatch.BatchEndTime = null;
                        }
                    }
                    if (dt.Columns.Contains("BatchNumber"))
                    {
                        CurrentBatch.BatchNumber = dt.Rows[0]["BatchNumber"].ToString();
                    }
                    if (dt.Columns.Contains("SubBatchCount"))
                    {
                        CurrentBatch.BatchSubBatchCount = dt.Rows[0]["SubBatchCount"].ToString();
                    }
                    if (dt.Columns.Contains("TextFieldA"))
                    {
                        CurrentBatch.BatchTextFieldA = dt.Rows[0]["TextFieldA"].ToString();
                    }
                    if (dt.Columns.Contains("TextFieldB"))
                    {
                        CurrentBatch.BatchTextFieldB = dt.Rows[0]["TextFieldB"].ToString();
                    }
                    if (dt.Columns.Contains("TextFieldC"))
                    {
                        CurrentBatch.BatchTextFieldC = dt.Rows[0]["TextFieldC"].ToString();
                    }
                    if (dt.Columns.Contains("TextFieldD"))
                    {
                        CurrentBatch.BatchTextFieldD = dt.Rows[0]["TextFieldD"].ToString();
                    }
                    if (dt.Columns.Contains("TextFieldE"))
                    {
                        CurrentBatch.BatchTextFieldE = dt.Rows[0]["TextFieldE"].ToString();
                    }
                    if (dt.Columns.Contains("TextFieldF"))
                    {
                        CurrentBatch.BatchTextFieldF = dt.Rows[0]["TextFieldF"].ToString();
                    }
                    if (dt.Columns.Contains("Canceled"))
                    {
                        CurrentBatch.SetCancelState = bool.Parse(dt.Rows[0]["Canceled"].ToString());
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                FlexLog.WriteLine("failed parsing batch XML " + ex.Message, FlexLog.LogLevel.ERROR, DeviceID);
                return false;
            }
        }

        /// <summary>
        /// Canceled batches skip the database. The database batch ID is looked up only while
        /// i64CurrentBatch is 0; SetBatchInfo then returns the ID, which later sub-batch calls use
        /// as the parent. The result is true only when the batch has an end time.
        /// </summary>
        private bool UpdateBatchInformation()
        {
            try
            {
                if (!ActiveBatch.IsCanceled)
                {
                    if (i64CurrentBatch == 0)
                    {
                        i64CurrentBatch = Database.FindBatch(DeviceID, ActiveBatch.BatchNumber, ActiveBatch.BatchStartTime);
                    }
                    string[] textFields = new string[] { ActiveBatch.BatchTextFieldA, ActiveBatch.BatchTextFieldB, ActiveBatch.BatchTextFieldC, ActiveBatch.BatchTextFieldD, ActiveBatch.BatchTextFieldE, ActiveBatch.BatchTextFieldF };
                    i64CurrentBatch = Database.SetBatchInfo(DeviceID, i64CurrentBatch, ActiveBatch.BatchNumber, ActiveBatch.BatchStartTime, ActiveBatch.BatchEndTime, ActiveBatch.BatchSubBatchCount, textFields, null);
                    FlexLog.WriteLine("Batch data set batchid = " + i64CurrentBatch, FlexLog.LogLevel.DMPKT, DeviceID);
                }
                return (ActiveBatch.BatchEndTime != null);
            }
            catch (Exception ex)
            {
                FlexLog.WriteLine("Error Processing batch information " + ex.Message, FlexLog.LogLevel.WARN, DeviceID);
                return false;
            }
        }

        /// <summary>
        /// Follows the ParseBatchXml pattern for the active sub-batch and starts a new one on
        /// ActiveBatch if none is active. With no ActiveBatch, the NullReferenceException is logged
        /// and false returned.
        /// </summary>
        protected bool ParseSubBatchXml(DataSet ds)
        {
            try
            {
                DataTable dt = ds.Tables["SubBatch"];
                SubBatchInProcess CurrentSubBatch = ActiveBatch.ActiveSubBatch;
                if (CurrentSubBatch == null)
                {
                    CurrentSubBatch = ActiveBatch.StartNewSubBatch();
                }
                string fileDeviceID = dt.Rows[0]["DeviceID"].ToString();
                if (fileDeviceID.Equals(DeviceID))
                {
                    if (dt.Columns.Contains("StartTime"))
                    {
                        CurrentSubBatch.SubBatchStartTime = dt.Rows[0]["StartTime"].ToString();
                    }
                    if (dt.Columns.Contains("EndTime"))
                    {
                        string endTime = dt.Rows[0]["EndTime"].ToString();
                        if (endTime.Length > 1)
                        {
                            CurrentSubBatch.SubBatchEndTime = endTime;
                        }
                        else
                        {
                            CurrentSubBatch.SubBatchEndTime = null;
                        }
                    }
                    if (dt.Columns.Contains("SubBatchNumber"))
                    {
                        CurrentSubBatch.SubBatchNumber = dt.Rows[0]["SubBatchNumber"].ToString();
                    }
                    if (dt.Columns.Contains("DocumentCount"))
                    {
                        CurrentSubBatch.SubBatchDocumentCount = dt.Rows[0]["DocumentCount"].ToString();
                    }
                    if (dt.Columns.Contains("TextFieldA"))
                    {
                        CurrentSubBatch.SubBatchTextFieldA = dt.Rows[0]["TextFieldA"].ToString();
                    }
                    if (dt.Columns.Contains("TextFieldB"))
                    {
                        CurrentSubBatch.SubBatchTextFieldB = dt.Rows[0]["TextFieldB"].ToString();
                    }
                    if (dt.Columns.Contains("TextFieldC"))
                    {
                        CurrentSubBatch.SubBatchTextFieldC = dt.Rows[0]["TextFieldC"].ToString();
                    }
                    if (dt.Columns.Contains("TextFieldD"))
                    {
                        CurrentSubBatch.SubBatchTextFieldD = dt.Rows[0]["TextFieldD"].ToString();
                    }
                    if (dt.Columns.Contains("TextFieldE"))
                    {
                        CurrentSubBatch.SubBatchTextFieldE = dt.Rows[0]["TextFieldE"].ToString();
                    }
                    if (dt.Columns.Contains("TextFieldF"))
                    {
                        CurrentSubBatch.SubBatchTextFieldF = dt.Rows[0]["TextFieldF"].ToString();
                    }
                    if (dt.Columns.Contains("Canceled"))
                    {
                        CurrentSubBatch.SetCancelState = bool.Parse(dt.Rows[0]["Canceled"].ToString());
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                FlexLog.WriteLine("Failed Parsing SubBatch information file " + ex.Message, FlexLog.LogLevel.ERROR, DeviceID);
                return false;
            }
        }

        /// <summary>
        /// Mirrors UpdateBatchInformation for the active sub-batch, using i64CurrentBatch as the
        /// parent ID. The i64CurrentSubBatch it keeps is the ID that document inserts, verdicts and
        /// corrections below attach to.
        /// </summary>
        private bool UpdateSubBatchInformation()
        {
            try
            {
                SubBatchInProcess CurrentSubBatch = ActiveBatch.ActiveSubBatch;
                if (!CurrentSubBatch.IsCanceled)
                {
                    if (i64CurrentSubBatch == 0)
                    {
                        i64CurrentSubBatch = Database.FindSubBatch(DeviceID, CurrentSubBatch.SubBatchNumber, i64CurrentBatch);
                    }
                    string[] textFields = new string[] { CurrentSubBatch.SubBatchTextFieldA, CurrentSubBatch.SubBatchTextFieldB, CurrentSubBatch.SubBatchTextFieldC, CurrentSubBatch.SubBatchTextFieldD, CurrentSubBatch.SubBatchTextFieldE, CurrentSubBatch.SubBatchTextFieldF };
                    i64CurrentSubBatch = Database.SetSubBatchInfo(DeviceID, i64CurrentBatch, i64CurrentSubBatch, CurrentSubBatch.SubBatchNumber, CurrentSubBatch.SubBatchStartTime, CurrentSubBatch.SubBatchEndTime, CurrentSubBatch.SubBatchDocumentCount, textFields);
                }
                return (ActiveBatch.ActiveSubBatch.SubBatchEndTime != null);
            }
            catch (Exception ex)
            {
                FlexLog.WriteLine("Error Processing subbatch information " + ex.Message, FlexLog.LogLevel.WARN, DeviceID);
                return false;
            }
        }

        /// <summary>
        /// Imports one .dat document file: it stores the file's TIFF image, then inserts or
        /// completes a document row keyed by sequence number. It returns true for a canceled
        /// sub-batch, an unreadable file, a handled document, or an exception after which the file
        /// is copied aside. It returns false only when an image or document insert reports failure.
        /// </summary>
        private bool ProcessDocumentFile(string sFilePath)
        {
            try
            {
                // Files for a canceled sub-batch are accepted as handled but not stored.
                if (ActiveBatch.ActiveSubBatch.IsCanceled)
                {
                    return true;
                }
                ELROLIADataFileParsing dataFileParser = new ELROLIADataFileParsing();
                if (!dataFileParser.LoadRawDataFile(sFilePath))
                {
                    // A file the parser cannot load is reported as handled, so it is not offered
                    // again as a failure.
                    return true;
                }
                // The file name without its extension becomes the image's name in the database.
                string imageName = Path.GetFileNameWithoutExtension(sFilePath);
                MemoryStream imageStream = WriteImageFile(dataFileParser);
                long imageId = Database.WriteCompleteImageRecord(0, 0, imageStream, dataFileParser.DocType, DeviceID, ActiveBatch.BatchNumber, ActiveBatch.ActiveSubBatch.SubBatchNumber, imageName);
                FlexLog.WriteLine("Inserted an image, ImageID is " + imageId, FlexLog.LogLevel.DMPKT, DeviceID);
                // An image ID of 0 means the image was not stored, so no document row is
                // attempted.
                if (imageId == 0)
                {
                    return false;
                }

                // A file is either the front or the back. A facing that is neither leaves both
                // flags false, so no document row is written for it, although the type-specific
                // log line still runs.
                bool isFront = dataFileParser.documentFacing == ELROLIADataFileParsing.Facing.FRONT_SIDE;
                bool isBack = !isFront && dataFileParser.documentFacing == ELROLIADataFileParsing.Facing.BACK_SIDE;
                long frontImageId = isFront ? imageId : 0;
                long backImageId = isBack ? imageId : 0;
                int sequenceNumber = (int)dataFileParser.sequenceNumber;
                long docId = -1;

                // The document ID already known for this sequence number is passed to the insert
                // calls; -1 means none is known yet. In that case an entry with ID 0 and type
                // Unknown is recorded before the insert, and the real ID is recorded after it.
                InsertedDocData inserted = ActiveBatch.ActiveSubBatch.CheckInsertedDocs(dataFileParser.sequenceNumber);
                if (inserted.DocID == -1)
                {
                    ActiveBatch.ActiveSubBatch.AddToInsertedDocs(dataFileParser.sequenceNumber, 0, false, false, "Unknown");
                }

                // A document with denomination 0 and an SnMCnTn value of UNKNOWN or N/A goes to
                // the unknown table whatever its type, and the type switch is skipped.
                if (dataFileParser.denomination.Equals("0") &&
                    (dataFileParser.SnMCnTn.Equals("UNKNOWN") || dataFileParser.SnMCnTn.Equals("N/A")))
                {
                    if (isFront || isBack)
                    {
                        docId = Database.InsertUnknown(inserted.DocID, frontImageId, backImageId, i64CurrentSubBatch, sequenceNumber);
                        if (docId == -1)
                        {
                            return false;
                        }
                        ActiveBatch.ActiveSubBatch.AddToInsertedDocs(dataFileParser.sequenceNumber, docId, isFront, isBack, "Unknown");
                    }
                    FlexLog.WriteLine("image written to unknown folder, now writing to unknown table", FlexLog.LogLevel.DMPKT, DeviceID);
                    return true;
                }

                switch (dataFileParser.documentType)
                {
                    case ELROLIADataFileParsing.DOCTYPE.DOC_CHECK:
                        if (isFront || isBack)
                        {
                            docId = Database.InsertCheck(dataFileParser.SnMCnTn, inserted.DocID, frontImageId, backImageId, i64CurrentSubBatch, sequenceNumber, dataFileParser.Currency, 0f, false);
                            if (docId == -1)
                            {
                                return false;
                            }
                            ActiveBatch.ActiveSubBatch.AddToInsertedDocs(dataFileParser.sequenceNumber, docId, isFront, isBack, "Check");
                        }
                        FlexLog.WriteLine("image written to checks folder, now writing to checks table", FlexLog.LogLevel.DMPKT, DeviceID);
                        break;
                    case ELROLIADataFileParsing.DOCTYPE.DOC_TICKET:
                        if (isFront || isBack)
                        {
                            docId = Database.InsertTicket(dataFileParser.SnMCnTn, inserted.DocID, frontImageId, backImageId, i64CurrentSubBatch, sequenceNumber);
                            // Tickets and notes accept the returned ID only if it matches the
                            // known ID when there is one; checks reject only -1.
                            if (!DocumentInsertSucceeded(docId, inserted.DocID))
                            {
                                return false;
                            }
                            ActiveBatch.ActiveSubBatch.AddToInsertedDocs(dataFileParser.sequenceNumber, docId, isFront, isBack, "Ticket");
                        }
                        FlexLog.WriteLine("image written to tickets folder, now writing to tickets table", FlexLog.LogLevel.DMPKT, DeviceID);
                        break;
                    case ELROLIADataFileParsing.DOCTYPE.DOC_NOTE:
                        if (isFront || isBack)
                        {
                            docId = Database.InsertNote(dataFileParser.Currency, inserted.DocID, frontImageId, backImageId, i64CurrentSubBatch, dataFileParser.SnMCnTn, dataFileParser.denomination, sequenceNumber, dataFileParser.series, DeviceType);
                            if (!DocumentInsertSucceeded(docId, inserted.DocID))
                            {
                                return false;
                            }
                            ActiveBatch.ActiveSubBatch.AddToInsertedDocs(dataFileParser.sequenceNumber, docId, isFront, isBack, "Note");
                        }
                        FlexLog.WriteLine("image written to notes folder, now writing to notes table", FlexLog.LogLevel.DMPKT, DeviceID);
                        break;
                    default:
                        FlexLog.WriteLine("Unknown Document type encountered!", FlexLog.LogLevel.DSP, "ELROLIADataAdapter");
                        break;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Recovery copies the failing file into a BadDataFiles folder next to the folder
                // holding the entry assembly, so an executable in X\bin gives X\BadDataFiles. When
                // the name is taken, a _dd.MM.yyyy_HH.mm.ss stamp is appended. The file counts as
                // handled (true) whether or not the copy succeeds.
                try
                {
                    FlexLog.WriteLine("Error Processing a data file " + ex, FlexLog.LogLevel.WARN, DeviceID);
                    FlexLog.WriteLine("sFilePath = " + sFilePath, FlexLog.LogLevel.WARN, DeviceID);
                    string badFileName = Path.GetFileName(sFilePath);
                    string badFileDir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                    badFileDir = Path.GetDirectoryName(badFileDir);
                    badFileDir = Path.Combine(badFileDir, "BadDataFiles");
                    if (!Directory.Exists(badFileDir))
                    {
                        Directory.CreateDirectory(badFileDir);
                    }
                    if (File.Exists(Path.Combine(badFileDir, badFileName)))
                    {
                        badFileName = Path.GetFileNameWithoutExtension(sFilePath) + DateTime.Now.ToString("_dd.MM.yyyy_HH.mm.ss") + Path.GetExtension(sFilePath);
                    }
                    File.Copy(sFilePath, Path.Combine(badFileDir, badFileName));
                    return true;
                }
                catch (Exception recoverEx)
                {
                    FlexLog.WriteLine("Failed to recover from bad file!" + recoverEx, FlexLog.LogLevel.WARN, DeviceID);
                    return true;
                }
            }
        }

        /// <summary>
        /// With no known ID (-1), any returned ID other than -1 is success; with a known ID, only
        /// that same ID is. Known 57 with 57 returned is true and with 58 returned is false; known
        /// -1 with 12 returned is true.
        /// </summary>
        private static bool DocumentInsertSucceeded(long docId, long existingDocId)
        {
            if (existingDocId != -1)
            {
                return docId == existingDocId;
            }
            return docId != -1;
        }

        /// <summary>
        /// Copies the parser's TIFF bytes into a new MemoryStream; the stream comes back positioned
        /// after the written bytes.
        /// </summary>
        private MemoryStream WriteImageFile(ELROLIADataFileParsing dfp)
        {
            MemoryStream imageStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(imageStream);
            writer.Write(dfp.TiffImage);
            return imageStream;
        }
    
        /// <summary>
        /// The three socket helpers each create a fresh parser, which holds the framing rules for
        /// this device's packets.
        /// </summary>
        public override int GetSocketMessageHeaderLength()
        {
            ELROLIADataFileParsing dataFileParser = new ELROLIADataFileParsing();
            return dataFileParser.GetSocketMSGSize();
        }

        public override int GetMessageLengthFromSocketHeader(byte[] btSocketHeader)
        {
            ELROLIADataFileParsing dataFileParser = new ELROLIADataFileParsing();
            return dataFileParser.GetMessageLength(btSocketHeader);
        }

        public override byte[] SocketMsgPing()
        {
            ELROLIADataFileParsing dataFileParser = new ELROLIADataFileParsing();
            return dataFileParser.SocketMessagePing();
        }

        /// <summary>
        /// No acknowledgement is built for images here; null is returned.
        /// </summary>
        public override byte[] GetImageAck()
        {
            return null;
        }

        /// <summary>
        /// Records the disconnect time and rewrites the device record; it always reports true.
        /// </summary>
        public override bool WriteShutDownInfo()
        {
            SignedOff = System.DateTime.Now;
            WriteDeviceDatXML();
            return true;
        }
        
        /// <summary>
        /// OCRCorrection needs five elements: the value type at 2, the document number at 3 and the
        /// value at 4. VIRTUALDOC, DENOMCorrection and SD_DETECTED put the document number at 2
        /// instead. The record goes to the active sub-batch folder for ProcessOCRCorrectionXML.
        /// </summary>
        private void WriteOCRCorrectionXML(string messageIn)
        {
            string[] msgElements = messageIn.Split(new char[] { ',' });
            if (msgElements.Length < 5)
            {
                FlexLog.WriteLine("WriteOCRCorrectionXML : Bad Message : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return;
            }
            try
            {

                DataSet ds = new DataSet();
                ds.DataSetName = "root";
                DataTable dt = new DataTable("OCRCorrection");
                dt.Columns.Add("DeviceID");
                dt.Columns.Add("BatchNumber");
                dt.Columns.Add("SubbatchNumber");
                dt.Columns.Add("DocumentNumber");
                dt.Columns.Add("ValueType");
                dt.Columns.Add("Value");
                DataRow dr = dt.NewRow();
                dr["DeviceID"] = DeviceID;
                dr["BatchNumber"] = ActiveBatch.BatchNumber;
                dr["SubbatchNumber"] = ActiveBatch.ActiveSubBatch.SubBatchNumber;
                dr["DocumentNumber"] = msgElements[3];
                dr["ValueType"] = msgElements[2];
                dr["Value"] = msgElements[4];
                dt.Rows.Add(dr);
                ds.Tables.Add(dt);

                Stream s = new MemoryStream();
                ds.WriteXml(s);
                byte[] Data = new byte[s.Length];
                s.Position = 0;
                s.Read(Data, 0, Data.Length);

                doWriteDataToDisk(ActiveBatch.ActiveSubBatch.sSubBatchDirPath + "OCRCorrection" + System.DateTime.Now.Ticks.ToString() + ".xml", Data);
            }
            catch (Exception)
            {
                FlexLog.WriteLine("WriteOCRCorrectionXML : FAILED : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
            }
        }

        /// <summary>
        /// VIRTUALDOC puts the document number at 2, the type at 3 and the first value at 4; values
        /// at 5 and 6 are optional and stored empty when absent.
        /// </summary>
        private void WriteVirtualDocXML(string messageIn)
        {
            string[] msgElements = messageIn.Split(new char[] { ',' });
            if (msgElements.Length < 5)
            {
                FlexLog.WriteLine("WriteVirtualDocXML : Bad Message : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return;
            }
            try
            {

                DataSet ds = new DataSet();
                ds.DataSetName = "root";
                DataTable dt = new DataTable("VirtualDocument");
                dt.Columns.Add("DeviceID");
                dt.Columns.Add("BatchNumber");
                dt.Columns.Add("SubbatchNumber");
                dt.Columns.Add("DocumentNumber");
                dt.Columns.Add("DocumentType");
                dt.Columns.Add("Value1");
                dt.Columns.Add("Value2");
                dt.Columns.Add("Value3");
                DataRow dr = dt.NewRow();
                dr["DeviceID"] = DeviceID;
                dr["BatchNumber"] = ActiveBatch.BatchNumber;
                dr["SubbatchNumber"] = ActiveBatch.ActiveSubBatch.SubBatchNumber;
                dr["DocumentNumber"] = msgElements[2];
                dr["DocumentType"] = msgElements[3];
                dr["Value1"] = msgElements[4];
                dr["Value2"] = msgElements.Length > 5 ? msgElements[5] : "";
                dr["Value3"] = msgElements.Length > 6 ? msgElements[6] : "";
                dt.Rows.Add(dr);
                ds.Tables.Add(dt);

                Stream s = new MemoryStream();
                ds.WriteXml(s);
                byte[] Data = new byte[s.Length];
                s.Position = 0;
                s.Read(Data, 0, Data.Length);

                doWriteDataToDisk(ActiveBatch.ActiveSubBatch.sSubBatchDirPath + "VirtualDocument" + System.DateTime.Now.Ticks.ToString() + ".xml", Data);
            }
            catch (Exception)
            {
                FlexLog.WriteLine("WriteOCRCorrectionXML : FAILED : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
            }

        }

        /// <summary>
        /// Creates a document that has no scanned image. A standard image is generated for the type
        /// and stored with the fixed first arguments 625 and 1700 and a new GUID as its name. The
        /// document is inserted as new (known ID -1, image as the front) and marked valid at once.
        /// Unknown types do nothing, errors are logged, and the result is always true.
        /// </summary>
        private bool ProcessVirtualDocumentXML(DataSet ds)
        {
            try
            {
                if (ActiveBatch.ActiveSubBatch.IsCanceled)
                {
                    return true;
                }

                FlexLog.WriteLine("Processing Virtual Document XML file", FlexLog.LogLevel.DSP, DeviceID);
                DataTable dt = ds.Tables["VirtualDocument"];
                
                Int32 docnum = Int32.Parse(dt.Rows[0]["DocumentNumber"].ToString());
                string doctype = dt.Rows[0]["DocumentType"].ToString();
                string value1 = dt.Rows[0]["Value1"].ToString();
                string value2 = dt.Rows[0]["Value2"].ToString();
                string value3 = dt.Rows[0]["Value3"].ToString();

                switch (doctype)
                {
                    case "TICKET":
                        // TICKET: Value1 is the ticket number, used both for the generated image
                        // and for the ticket row.
                        VirtualDocument ticketData = VirtualDocGen.MakeStdTicket(value1, true);
                        MemoryStream fileStream = new MemoryStream(ticketData.frontImage, false);
                        long imageid = Database.WriteCompleteImageRecord(625, 1700, fileStream, "Ticket", DeviceID, ActiveBatch.BatchNumber, ActiveBatch.ActiveSubBatch.SubBatchNumber, Guid.NewGuid().ToString());
                        long ticketid = Database.InsertTicket(value1, -1, imageid, 0, i64CurrentSubBatch, docnum);
                        Database.SetNoteValid(i64CurrentSubBatch, docnum, value1, "Ticket", ticketid);
                        break;
                    // CHECK: Value1 is the amount, or 0 if it does not parse. Value2 is the MICR
                    // text given to the generator and goes where scanned checks pass SnMCnTn;
                    // Value3 takes the currency position.
                    case "CHECK":
                        DocumentDataBlock ddb = new DocumentDataBlock();
                        ddb.completeMicr = value2;
                        decimal result_ten;
                        if (!Decimal.TryParse(value1, out result_ten))
                        {
                            result_ten = 0;
                        }
                        ticketData = VirtualDocGen.MakeStdCheck(result_ten, ddb);
                        fileStream = new MemoryStream(ticketData.frontImage, false);
                        imageid = Database.WriteCompleteImageRecord(625, 1700, fileStream, "Check", DeviceID, ActiveBatch.BatchNumber, ActiveBatch.ActiveSubBatch.SubBatchNumber, Guid.NewGuid().ToString());
                        ticketid = Database.InsertCheck(value2, -1, imageid, 0, i64CurrentSubBatch, docnum, value3, (float)result_ten, false);
                        Database.SetNoteValid(i64CurrentSubBatch, docnum, value1, "Check", ticketid);
                        break;
                    // NOTE: Value2 is parsed as an integer (0 on failure) for the generator and
                    // passed as text in the denomination position. Value1 takes the SnMCnTn
                    // position and Value3 the currency position.
                    case "NOTE":
                        Int32 forgedvalue;
                        if (!Int32.TryParse(value2, out forgedvalue))
                        {
                            forgedvalue = 0;
                        }
                        ticketData = VirtualDocGen.MakeStdNote(forgedvalue, value1, value3);
                        fileStream = new MemoryStream(ticketData.frontImage, false);
                        imageid = Database.WriteCompleteImageRecord(625, 1700, fileStream, "Note", DeviceID, ActiveBatch.BatchNumber, ActiveBatch.ActiveSubBatch.SubBatchNumber, Guid.NewGuid().ToString());
                        ticketid = Database.InsertNote(value3, -1, imageid, 0, i64CurrentSubBatch, value1, value2, docnum, 0, "");
                        Database.SetNoteValid(i64CurrentSubBatch, docnum, value1, "Note", ticketid);
                        break;
                }
            }
            catch (Exception ex)
            {
                FlexLog.WriteLine("error processing SD Notification xml file " + ex.Message, FlexLog.LogLevel.ERROR, DeviceID);
            }
            return true;
        }

        /// <summary>
        /// DENOMCorrection puts the document number at 2, the currency code at 3 and the
        /// denomination at 4.
        /// </summary>
        private void WriteDENOMCorrectionXML(string messageIn)
        {
            string[] msgElements = messageIn.Split(new char[] { ',' });
            if (msgElements.Length < 5)
            {
                FlexLog.WriteLine("WriteDENOMCorrectionXML : Bad Message : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return;
            }
            try
            {

                DataSet ds = new DataSet();
                ds.DataSetName = "root";
                DataTable dt = new DataTable("DENOMCorrection");
                dt.Columns.Add("DeviceID");
                dt.Columns.Add("BatchNumber");
                dt.Columns.Add("SubbatchNumber");
                dt.Columns.Add("DocumentNumber");
                dt.Columns.Add("CurrencyCode");
                dt.Columns.Add("Denomination");
                DataRow dr = dt.NewRow();
                dr["DeviceID"] = DeviceID;
                dr["BatchNumber"] = ActiveBatch.BatchNumber;
                dr["SubbatchNumber"] = ActiveBatch.ActiveSubBatch.SubBatchNumber;
                dr["DocumentNumber"] = msgElements[2];
                dr["CurrencyCode"] = msgElements[3];
                dr["Denomination"] = msgElements[4];
                dt.Rows.Add(dr);
                ds.Tables.Add(dt);

                Stream s = new MemoryStream();
                ds.WriteXml(s);
                byte[] Data = new byte[s.Length];
                s.Position = 0;
                s.Read(Data, 0, Data.Length);

                doWriteDataToDisk(ActiveBatch.ActiveSubBatch.sSubBatchDirPath + "DENOMCorrection" + System.DateTime.Now.Ticks.ToString() + ".xml", Data);
            }
            catch (Exception)
            {
                FlexLog.WriteLine("WriteDENOMCorrectionXML : FAILED : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
            }
        }

        /// <summary>
        /// Marks each listed document valid. A non-empty SerialNumber is passed along and also
        /// stored with SetSerialNumber. When CheckInsertedDocs returns an entry, its type and ID
        /// are passed; otherwise null and -1 are passed with the document number. The first failing
        /// row stops the loop, and the result is always true.
        /// </summary>
        private bool ProcessValidDocumentsXML(DataSet ds)
        {
            try
            {
                if (ActiveBatch.ActiveSubBatch.IsCanceled)
                {
                    return true;
                }
                FlexLog.WriteLine("Processing Val Doc xml file", FlexLog.LogLevel.DSP, DeviceID);
                DataTable dt = ds.Tables["ValidDocuments"];
                foreach (DataRow dr in dt.Rows)
                {
                    string SerialNumber = null;
                    if ((dr.Table.Columns.Contains("SerialNumber")) && ((string)dr["SerialNumber"] != string.Empty))
                    {
                        SerialNumber = (string)dr["SerialNumber"];
                    }
                    InsertedDocData Inserted = ActiveBatch.ActiveSubBatch.CheckInsertedDocs(long.Parse(dr["DocumentNumber"].ToString()));
                    if (Inserted != null)
                    {
                        FlexLog.WriteLine("Fast Validating Document", FlexLog.LogLevel.DMPKT, "ELROLIADataAdapter");
                        Database.SetNoteValid(i64CurrentSubBatch, Int32.Parse((string)dr["DocumentNumber"]), SerialNumber, Inserted.DocType, Inserted.DocID);
                    }
                    else
                    {
                        FlexLog.WriteLine("Slow Validating Document", FlexLog.LogLevel.DMPKT, "ELROLIADataAdapter");
                        Database.SetNoteValid(i64CurrentSubBatch, Int32.Parse((string)dr["DocumentNumber"]), SerialNumber, null, -1);
                    }

                    if ((dr.Table.Columns.Contains("SerialNumber")) && ((string)dr["SerialNumber"] != string.Empty))
                    {
                        Database.SetSerialNumber(i64CurrentSubBatch, Int32.Parse((string)dr["DocumentNumber"]), (string)dr["SerialNumber"]);
                    }
                }
            }
            catch (Exception ex)
            {
                FlexLog.WriteLine("error processing valdoc xml file " + ex.Message, FlexLog.LogLevel.ERROR, DeviceID);
            }
            return true;
        }

        /// <summary>
        /// Works like the valid case, using SetNoteInvalid with an empty serial.
        /// </summary>
        private bool ProcessInvalidDocumentsXML(DataSet ds)
        {
            try
            {
                if (ActiveBatch.ActiveSubBatch.IsCanceled)
                {
                    return true;
                }
                FlexLog.WriteLine("Processing InVal Doc xml file", FlexLog.LogLevel.DSP, DeviceID);
                DataTable dt = ds.Tables["InvalidDocuments"];
                foreach (DataRow dr in dt.Rows)
                {
                    InsertedDocData Inserted = ActiveBatch.ActiveSubBatch.CheckInsertedDocs(long.Parse(dr["DocumentNumber"].ToString()));
                    if (Inserted != null)
                    {
                        FlexLog.WriteLine("Fast Invalidating Document", FlexLog.LogLevel.DMPKT, "ELROLIADataAdapter");
                        Database.SetNoteInvalid(i64CurrentSubBatch, Int32.Parse((string)dr["DocumentNumber"]), "", Inserted.DocType, Inserted.DocID);
                    }
                    else
                    {
                        FlexLog.WriteLine("Slow Invalidating Document", FlexLog.LogLevel.DMPKT, "ELROLIADataAdapter");
                        Database.SetNoteInvalid(i64CurrentSubBatch, Int32.Parse((string)dr["DocumentNumber"]), "", null, -1);
                    }

                }
            }
            catch (Exception ex)
            {
                FlexLog.WriteLine("error processing valdoc xml file " + ex.Message, FlexLog.LogLevel.ERROR, DeviceID);
            }
            return true;
        }

        /// <summary>
        /// Applies one correction, storing an empty value as ?. SerialNumber corrects a note, Check
        /// corrects a check's MICR and BarCode corrects a ticket number; other value types change
        /// nothing.
        /// </summary>
        private bool ProcessOCRCorrectionXML(DataSet ds)
        {
            try
            {
                if (ActiveBatch.ActiveSubBatch.IsCanceled)
                {
                    return true;
                }
                FlexLog.WriteLine("Processing OCR Correction XML file", FlexLog.LogLevel.DSP, DeviceID);
                DataTable dt = ds.Tables["OCRCorrection"];
                string value = (string)dt.Rows[0]["Value"];
                if (value.Equals("") || value.Length == 0)
                {
                    value = "?";
                }
                string VType = (string)dt.Rows[0]["ValueType"];
                if (VType.Equals("SerialNumber"))
                {
                    Database.CorrectNoteSerialNumber(i64CurrentSubBatch, value, Int32.Parse((string)dt.Rows[0]["DocumentNumber"]));
                }
                if (VType.Equals("Check"))
                {
                    Database.CorrectCheckMicrNumber(i64CurrentSubBatch, value, Int32.Parse((string)dt.Rows[0]["DocumentNumber"]));
                }
                if (VType.Equals("BarCode"))
                {
                    Database.CorrectTicketNumber(i64CurrentSubBatch, value, Int32.Parse((string)dt.Rows[0]["DocumentNumber"]));
                }

            }
            catch (Exception ex)
            {
                FlexLog.WriteLine("error processing OCR Correction xml file " + ex.Message, FlexLog.LogLevel.ERROR, DeviceID);
            }
            return true;
        }

        /// <summary>
        /// Applies the first row's currency code and denomination to its document number; any error
        /// is logged and the result is always true.
        /// </summary>
        private bool ProcessDENOMCorrectionXML(DataSet ds)
        {
            try
            {
                if (ActiveBatch.ActiveSubBatch.IsCanceled)
                {
                    return true;
                }
                FlexLog.WriteLine("Processing DENOM Correction XML file", FlexLog.LogLevel.DSP, DeviceID);
                DataTable dt = ds.Tables["DENOMCorrection"];
                Database.CorrectDenomination(i64CurrentSubBatch, Int32.Parse((string)dt.Rows[0]["DocumentNumber"]), (string)dt.Rows[0]["CurrencyCode"], (string)dt.Rows[0]["Denomination"]);

            }
            catch (Exception ex)
            {
                FlexLog.WriteLine("error processing DENOM Correction xml file " + ex.Message, FlexLog.LogLevel.ERROR, DeviceID);
            }
            return true;
        }

        /// <summary>
        /// UserAction must be exactly ACCEPTED to count as accepted; any other text is stored as
        /// not accepted.
        /// </summary>
        private bool ProcessSDNotificationXML(DataSet ds)
        {
            try
            {
                if (ActiveBatch.ActiveSubBatch.IsCanceled)
                {
                    return true;
                }
                FlexLog.WriteLine("Processing SD Notification XML file", FlexLog.LogLevel.DSP, DeviceID);
                DataTable dt = ds.Tables["SDNotification"];
                bool fAccepted = ((string)dt.Rows[0]["UserAction"]).Equals("ACCEPTED");
                Database.InsertSDNotification(i64CurrentSubBatch, Int32.Parse((string)dt.Rows[0]["DocumentNumber"]), (string)dt.Rows[0]["SDCode"], fAccepted);

            }
            catch (Exception ex)
            {
                FlexLog.WriteLine("error processing SD Notification xml file " + ex.Message, FlexLog.LogLevel.ERROR, DeviceID);
            }
            return true;
        }

        /// <summary>
        /// SD_DETECTED puts the document number at 2, the code at 3 and the user action at 4.
        /// </summary>
        private void WriteSDNotificationXML(string messageIn)
        {
            string[] msgElements = messageIn.Split(new char[] { ',' });
            if (msgElements.Length < 5)
            {
                FlexLog.WriteLine("WriteSDNotificationXML : Bad Message : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return;
            }
            try
            {

                DataSet ds = new DataSet();
                ds.DataSetName = "root";
                DataTable dt = new DataTable("SDNotification");
                dt.Columns.Add("DeviceID");
                dt.Columns.Add("BatchNumber");
                dt.Columns.Add("SubbatchNumber");
                dt.Columns.Add("DocumentNumber");
                dt.Columns.Add("SDCode");
                dt.Columns.Add("UserAction");
                DataRow dr = dt.NewRow();
                dr["DeviceID"] = DeviceID;
                dr["BatchNumber"] = ActiveBatch.BatchNumber;
                dr["SubbatchNumber"] = ActiveBatch.ActiveSubBatch.SubBatchNumber;
                dr["DocumentNumber"] = msgElements[2];
                dr["SDCode"] = msgElements[3];
                dr["UserAction"] = msgElements[4];
                dt.Rows.Add(dr);
                ds.Tables.Add(dt);

                Stream s = new MemoryStream();
                ds.WriteXml(s);
                byte[] Data = new byte[s.Length];
                s.Position = 0;
                s.Read(Data, 0, Data.Length);

                doWriteDataToDisk(ActiveBatch.ActiveSubBatch.sSubBatchDirPath + "SDNotification" + System.DateTime.Now.Ticks.ToString() + ".xml", Data);
            }
            catch (Exception)
            {
                FlexLog.WriteLine("WriteSDNotificationXML : FAILED : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
            }
        }

        /// <summary>
        /// Splits on double quotes and scrubs every second piece, which is the text inside each
        /// quoted pair, while dropping the quote marks. For example, A,"x,y;z",B splits into A,
        /// then x,y;z then ,B and becomes A,x.y:z,B. An unmatched quote scrubs everything after it.
        /// </summary>
        protected string ScrubMessage(string messageIn)
        {
            if (!messageIn.Contains('"'))
            {
                return messageIn;
            }
            string[] elements = messageIn.Split(new char[] { '"' });
            bool isString = false;

            StringBuilder sb = new StringBuilder();
            foreach (string element in elements)
            {
                if (!isString)
                {
                    sb.Append(element);
                }
                else
                {
                    sb.Append(ScrubString(element));
                }
                isString = !isString;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Doubles single quotes and turns commas into dots and semicolons into colons, so quoted
        /// text survives the later splits; it's becomes it''s.
        /// </summary>
        protected string ScrubString(string s)
        {
            s = s.Replace("'", "''");
            s = s.Replace(',', '.');
            s = s.Replace(';', ':');
            return s;
        }
        /// <summary>
        /// Compares full paths with a separator forced onto the base, so c:\temp2\ is not inside
        /// c:\temp\ even though the strings share a prefix; case is ignored. A path that
        /// GetFullPath cannot resolve gives false.
        /// </summary>
        private static bool IsPathInsideFolder(string path, string baseFolder)
        {
            try
            {
                string fullBase = Path.GetFullPath(baseFolder);
                if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    fullBase += Path.DirectorySeparatorChar;
                }
                string fullPath = Path.GetFullPath(path);
                return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Reads the sequence number with a fresh parser, the same way ProcessMessage does.
        /// </summary>
        UInt32 PickDocumentNumber(byte[] messagein)
        {
            ELROLIADataFileParsing dataFileParser = new ELROLIADataFileParsing();
            return dataFileParser.GetSequenceNumber(messagein);
        }
    }
}
