/*
 * Abstract base for device adapters that keeps a device's identity, its known IP addresses, a list
 * of BatchInProcess records and a database connection, while subclasses supply device-specific
 * parsing, socket framing, file loading and recovery. The waiting and active batches are not
 * stored separately but found by scanning Batches for their flags. Learn mode swaps CurrentMode
 * and parks the prior mode in SavedMode for restoration. FlushBatchInfo uses Database and
 * ActiveBatch directly, so a connection from OpenDatabaseConnection and an active batch must exist
 * first; TrimBatchList then prunes finished batches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Data;
using System.Data.SqlClient;

using System.IO;
using DraviTia;



namespace EvbeVio
{
    public abstract class DeviceDataAdapter
    {
        protected enum BatchMode { COUNT, NORMAL };
        protected enum OperatingMode { NORMAL, VERIFY, LEARN };

        private OperatingMode savedMode = OperatingMode.NORMAL;
        protected bool confirmDocuments = false;
        
        
        protected VELLENODataBase.VELLENODatabase Database = null;
        protected List<IPAddress> IPAddresses = new List<IPAddress>();
        protected List<BatchInProcess> Batches = new List<BatchInProcess>();
        protected string sDeviceDirPath;
        protected string sDeviceInformationFilePath;
        
        protected string DeviceID;
        protected string DeviceType;
        protected long i64CurrentBatch = 0;
        protected long i64CurrentSubBatch = 0;
        protected DateTime SignedOn;
        protected DateTime SignedOff;
        
        protected OperatingMode CurrentMode = OperatingMode.NORMAL;
        protected OperatingMode SavedMode = OperatingMode.NORMAL;

        public bool ConfirmDocuments
        {
            get { return confirmDocuments; }
        }

        /// <summary>
        /// Returns the first batch flagged as waiting, or null when none is, since List.Find yields
        /// the default for a miss.
        /// </summary>
        protected BatchInProcess WaitingBatch
        {
            get
            {

                return Batches.Find(BIP => BIP.BatchWaiting == true);
            }
        }

        /// <summary>
        /// Returns the first batch flagged as active, or null when none is; callers such as
        /// FlushBatchInfo dereference it without a check.
        /// </summary>
        protected BatchInProcess ActiveBatch
        {
            get
            {

                return Batches.Find(BIP => BIP.BatchActive == true);

            }

        }



        public abstract event WriteDataEvent WriteDataToDisk;
        public abstract event DeleteDataEvent DeleteDataFromDisk;
        public abstract event ApplicationMessage ApplicationMessageEvent;
        public abstract event BatchStartHandler BatchStartEvent;


        public DeviceDataAdapter()
        {
        }


        public string GetDeviceName()
        {
            return DeviceID;
        }

        public string GetDeviceType()
        {
            return DeviceType;
        }
        
        public string GetDeviceInfoFilePath()
        {
            return sDeviceInformationFilePath;
        }


        public abstract bool IsThisDeviceType(string sFilePath);
        
        public abstract bool IsThisDeviceType(byte[] byDeviceInfoPacket);

        
        public abstract bool LoadFile(string sFilePath);

        /// <summary>
        /// The base version produces no outbound message: it returns false and leaves outMsg
        /// unchanged.
        /// </summary>
        public virtual bool ProcessAppMessage(byte[] msg, ref CAMessage outMsg)
        {
            return false; // No outbound messages.
        }

        public abstract byte[] ProcessMessage(byte[] messageBytesIn);
        
        public abstract void SetBaseIPAddress(IPAddress IPAddressIn);
        
        public void StartLearnMode()
        {
            // The guard keeps a second StartLearnMode from overwriting SavedMode with LEARN, so
            // one StopLearnMode still restores the mode in force before learning began.
            if (CurrentMode != OperatingMode.LEARN)
            {
                SavedMode = CurrentMode;
                CurrentMode = OperatingMode.LEARN;
            }
        }

        public void StopLearnMode()
        {
            // Called without a prior StartLearnMode, this restores whatever SavedMode holds, which
            // is NORMAL until learning has been started once.
            CurrentMode = SavedMode;
        }

        public abstract bool PerformRecovery();

        public bool IsMe(IPAddress IPAddressIn)
        {
            if (IPAddresses.Contains(IPAddressIn))
            { return true; }

            return false;
        }

        public int IPIndex(IPAddress IPAddressIn)
        {
            if (IPAddresses.Contains(IPAddressIn))
            { return IPAddresses.IndexOf(IPAddressIn); }

            // An unknown address also yields 0, the same index as the first entry, so IsMe is what
            // tells the two cases apart.
            return 0;
        }

        public abstract bool InBatch();

        public abstract bool InSubBatch();

        /// <summary>
        /// Keeps a still-connected Database and drops a disconnected one, then retries the
        /// arbitrator until it returns a connected instance. The method blocks for as long as the
        /// database stays down and returns true at both exits.
        /// </summary>
        public bool OpenDatabaseConnection()
        {
            if (Database != null)
            {
                if (!Database.Connected)
                {
                    Database = null;
                }
                else
                {
                    return true;
                }
            }
            do
            {
                try
                {
                    Database = VELLENODataBase.DatabaseArbitrator.GetDatabaseConnection();
                }
                catch (Exception ex)
                {
                    FlexLog.WriteLine("Failed to open Database connection " + ex.Message, FlexLog.LogLevel.ERROR,  DeviceID);
                }
                // waits a second before the next attempt, so a database that is down is not polled in a tight loop
                if ((Database == null) || (!Database.Connected))
                    System.Threading.Thread.Sleep(1000);
            } while ((Database == null) || (!Database.Connected));
            return true;
        }


        protected  void TrimBatchList()
        {
            if (Batches.Count > 1)
            {
                FlexLog.WriteLine(  "TrimBatchList " + DeviceID + " has " + Batches.Count + " Waiting Batches",  FlexLog.LogLevel.INFO, DeviceID);
            }
            // Removals are gathered in a separate list because removing from Batches inside its
            // own foreach would throw.
            List<BatchInProcess> trimmedbatches = new List<BatchInProcess>();

            foreach (BatchInProcess bip in Batches)
            {
                // Because && short-circuits, TrimSubbatchList runs only on batches that are
                // neither active nor waiting, and such a batch is dropped only when that call
                // returns true.
                if ((!bip.BatchActive) && (!bip.BatchWaiting) && bip.TrimSubbatchList())
                {
                    trimmedbatches.Add(bip);
                    FlexLog.WriteLine(DeviceID + " Removing batch from batch list", FlexLog.LogLevel.VERBOSE, DeviceID); 
                }
            }

            foreach (BatchInProcess bip in trimmedbatches)
            {
                Batches.Remove(bip);
            }

        }


        protected void WriteXMLDataToFile(DataSet dsXMLData, string sFilePath, string sErrorFilePath)
        {
            bool fileIO_Failed = false;
            int fileIO_Counter = 0;
            // Each failed write bumps the counter and sleeps 10 ms. On the fifth failure the
            // counter reaches 5, which exceeds 4, so the data is written once to sErrorFilePath
            // and the loop ends. A successful write returns at once.
            while (!fileIO_Failed) // retry file IO, falling back to the error file after five failures
            {
                try
                {
                    dsXMLData.WriteXml(sFilePath);
                    // Here the flag serves only to stop the loop; the return on the next line
                    // leaves the method anyway.
                    fileIO_Failed = true;
                    return;
                }
                catch (Exception ex)
                {
                    FlexLog.WriteLine("Error writing XML File : " + ex.Message, FlexLog.LogLevel.WARNING, DeviceID);
                    fileIO_Counter++;
                    if (fileIO_Counter > 4)
                    {
                        FlexLog.WriteLine("Writing XML_Error File : " + ex.Message, FlexLog.LogLevel.INFO, DeviceID);
                        try
                        {
                            dsXMLData.WriteXml(sErrorFilePath);
                        }
                        catch (Exception exi)
                        {
                            FlexLog.WriteLine("Error writing XML_Error File : " + exi.Message , FlexLog.LogLevel.INFO, DeviceID);
                        }
                        fileIO_Failed = true;
                    }
                    System.Threading.Thread.Sleep(10);

                }


            }


        }


        public abstract bool FinalizeFile(string sFilePath);

        public abstract int GetSocketMessageHeaderLength();

        public abstract int GetMessageLengthFromSocketHeader(byte[] btSocketHeader);

        public abstract byte[] SocketMsgPing();

        public abstract byte[] GetImageAck();

        public void FlushBatchInfo()
        {
            
            i64CurrentBatch = 0;
            // Database must already be open, as this call is made without a null check.
            Database.BatchComplete();
            // The active batch is ended before TrimBatchList runs, because trimming skips any
            // batch still flagged active or waiting.
            ActiveBatch.End();
            TrimBatchList();

        }

        public void FlushSubBatchInfo()
        {
            // Works at the sub-batch level and does not touch the database. Only the active
            // batch's sub-batch list is trimmed, so the active batch must have an active
            // sub-batch.
            i64CurrentSubBatch = 0;
            ActiveBatch.ActiveSubBatch.End();
            ActiveBatch.TrimSubbatchList();

        }

        public abstract bool WriteShutDownInfo();

    }
}
