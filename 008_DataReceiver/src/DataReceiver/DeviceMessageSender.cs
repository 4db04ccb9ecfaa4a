/*
 * Buffers application messages for one device and forwards them to a client connection from a
 * background sender thread, applying queue-length flow control. SendApplicationMessage enqueues on
 * the caller's thread, and MessageSendThread dequeues and dispatches by message type. Raw images
 * and confirmations count toward queueLength: crossing the high watermark raises QueueFullEvent
 * and sets processingPaused, and falling to the low watermark raises QueueEmptyEvent and clears
 * it. Image packets and confirmations with the same sequence number are merged in DocumentBuffer
 * until complete (and confirmed, if the adapter requires it), then sent as a single Document.
 * Count values are forwarded only when they differ from the last ones sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Win32;
using DataReceiver;
using DraviTia;
using EvbeVio;

namespace DataReceiver
{
    internal class DeviceMessageSender
    {
        private int queueLength;
        /// <summary>
        /// Default pause threshold; a registry value can replace it, clamped to the range 10 to
        /// 1000.
        /// </summary>
        private uint QUEUE_HIGH_WM = 40;
        /// <summary>
        /// Default resume threshold; a registry value can replace it, capped at 1000 and forced to
        /// 0 if it is not below the high watermark.
        /// </summary>
        private uint QUEUE_LOW_WM = 8;
        /// <summary>
        /// Set on the enqueuing side when the high watermark is crossed and cleared by the sender
        /// thread at the low watermark; both transitions happen under theLock.
        /// </summary>
        private bool processingPaused;
        /// <summary>
        /// Shared between callers of SendApplicationMessage (producers) and the single sender
        /// thread (consumer).
        /// </summary>
        private VELLENODirectOut.BlockingQueue<CAMessage> packages = new VELLENODirectOut.BlockingQueue<CAMessage>();
        private object theLock = new object();
        public delegate void EventHandler();
        public event EventHandler QueueFullEvent;
        public event EventHandler QueueEmptyEvent;
        public int QueueLength
        {
            get { return this.queueLength; }
        }
        public Dictionary<CAClientConnection, bool> ApplicationListeners { get; private set; }
        /// <summary>
        /// Partially assembled documents keyed by sequence number; it is touched only from the
        /// sender thread, through processRawDocument, processDocConfirm and sendDocument.
        /// </summary>
        private Dictionary<uint, briraRaDocument> DocumentBuffer = new Dictionary<uint, briraRaDocument>();
        private DeviceDataAdapter deviceAdapter;
        /// <summary>
        /// Starts null, so the first CountValues is compared against null.
        /// </summary>
        private CountValues previousCountValues;

        private string sDeviceID;
        public DeviceMessageSender( DeviceDataAdapter deviceAdapter )
        {
            // If the key is absent the defaults stay in effect; a value that is missing or fails
            // to parse also keeps its default.
            RegistryKey queueControlKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\LanviTo\VELLENO\Receiver\Queueing");
            if (queueControlKey != null)
            {
                uint tmp;

                // Example: QueueHWM "5" becomes 10, "2000" becomes 1000, and "50" is used as is.
                if (uint.TryParse((string)queueControlKey.GetValue("QueueHWM"), out tmp))
                {
                    if (tmp < 10)
                        QUEUE_HIGH_WM = 10;
                    else if (tmp > 1000)
                        QUEUE_HIGH_WM = 1000;
                    else
                        QUEUE_HIGH_WM = tmp;
                }

                if (uint.TryParse((string)queueControlKey.GetValue("QueueLWM"), out tmp))
                {
                    if (tmp > 1000)
                        QUEUE_LOW_WM = 1000;
                    else
                        QUEUE_LOW_WM = tmp;
                }

                // Example: HWM "5" is clamped to 10 and LWM "20" stays 20, so LWM is reset to 0
                // and processing resumes only when no counted messages remain.
                if (QUEUE_LOW_WM >= QUEUE_HIGH_WM)
                    QUEUE_LOW_WM = 0;
                queueControlKey.Close();
            }

            this.sDeviceID = deviceAdapter.GetDeviceName();
            this.deviceAdapter = deviceAdapter;
            this.ApplicationListeners = new Dictionary<CAClientConnection, bool>();
            // Set before the thread starts so its loop runs; it is cleared again if the thread
            // cannot be started.
            this.bContinueWriting = true;
            try
            {
                Thread newThread = new Thread(new ThreadStart(MessageSendThread));
                newThread.Name = "SendMessageThread";
                // A background thread does not keep the process alive on exit.
                newThread.IsBackground = true;
                newThread.Start();
            }
            catch (Exception excep)
            {
                FlexLog.WriteLine("DeviceMessageSender : Thread Start Exception : " + excep, FlexLog.LogLevel.MainTrace, sDeviceID);
                bContinueWriting = false;
            }
        }
        /// <summary>
        /// Clearing the flag ends the sender loop after its current iteration; listeners are
        /// iterated over an array copy, so enumeration is unaffected if ShutDown changes the
        /// dictionary.
        /// </summary>
        public void StopWriterThread()
        {
            this.bContinueWriting = false;
            foreach (var appListener in ApplicationListeners.ToArray())
            {
                appListener.Key.ShutDown();
            }
        }
        public void SendApplicationMessage(CAMessage msg)
        {
            try
            {
                // With no listener, the message is discarded rather than queued.
                if (!this.ApplicationListeners.Any())
                    return;
                if (msg == null)
                {
                    FlexLog.WriteLine(sDeviceID + " Null message for being sent", FlexLog.LogLevel.Error, sDeviceID);
                    return;
                }

                packages.Enqueue(msg);

                // Only images and confirmations drive flow control; other message types are queued
                // but never change queueLength.
                if ((msg is RawDocument) || (msg is DocumentConfirmation))
                {
                    Interlocked.Increment(ref queueLength);

                    DraviTia.FlexLog.WriteComms("Added image. Queue size " + queueLength);
                    FlexLog.WriteLine("Added image. Queue size: " + queueLength, FlexLog.LogLevel.Info, sDeviceID);

                    // The unlocked test is a fast path. The count is checked again under the lock
                    // because the sender thread may have dequeued in between, and a return inside
                    // try still releases the lock in finally.
                    if (!this.processingPaused && queueLength > QUEUE_HIGH_WM)
                    {
                        bool lockTaken = false;
                        try
                        {
                            Monitor.Enter(this.theLock, ref lockTaken);

                            if (queueLength <= QUEUE_HIGH_WM)
                                return;

                            // The event fires only on the transition into the paused state, so
                            // repeated calls above the watermark do not repeat it.
                            if (this.QueueFullEvent != null && !this.processingPaused)
                            {
                                QueueFullEvent();
                            }

                            this.processingPaused = true;
                            DraviTia.FlexLog.WriteComms("Max Image queue size reached. Processing paused.");
                            FlexLog.WriteLine("Max queue sized reached, sending pause message.", FlexLog.LogLevel.Warning, sDeviceID);
                        }
                        finally
                        {
                            if (lockTaken)
                                Monitor.Exit(this.theLock);
                        }
                    }
                }
            }
            catch (Exception excep)
            {
                FlexLog.WriteLine("Failed to queue data : " + excep.Message, FlexLog.LogLevel.Error, sDeviceID);
            }
        }
        private bool bContinueWriting;
        /// <summary>
        /// Polls every 200 ms while the queue is empty. queueLength is decremented before dispatch,
        /// so a message whose processing throws still frees its slot; the loop then sleeps 100 ms
        /// and continues.
        /// </summary>
        private void MessageSendThread()
        {
            while (bContinueWriting)
            {
                if (packages.Count > 0)
                {
                    CAMessage msg = null;
                    try
                    {
                        msg = packages.Dequeue();

                        if ((msg is RawDocument) || (msg is DocumentConfirmation))
                        {
                            Interlocked.Decrement(ref queueLength);

                            DraviTia.FlexLog.WriteComms("Removed Image. Queue size: " + queueLength);
                            FlexLog.WriteLine("Removed Image. Queue size: " + queueLength, FlexLog.LogLevel.Info, sDeviceID);

                            lock (this.theLock)
                            {
                            // Example with 40/8: the pause happens when the count reaches 41, and
                            // the resume happens once it has dropped back to 8.
                            if (this.processingPaused && queueLength <= QUEUE_LOW_WM)
                            {
                                if (this.QueueEmptyEvent != null)
                                    QueueEmptyEvent();

                                this.processingPaused = false;

                                FlexLog.WriteLine("Queue low water mark reached, sending resume message.", FlexLog.LogLevel.Warning, sDeviceID);
                                DraviTia.FlexLog.WriteComms("Queue low water mark reached, resuming processing.");
                            }
                            }
                        }

                        if (msg == null)
                        {
                            FlexLog.WriteLine(sDeviceID + " : Null Package read from Queue", FlexLog.LogLevel.Error, sDeviceID);
                            DraviTia.FlexLog.WriteComms(sDeviceID + " : Null Package read from Queue");
                        }
                        else if (msg is RawDocument)
                        {
                            processRawDocument(((RawDocument)msg).DocumentData, ((RawDocument)msg).SequenceNumber);
                        }
                        else if (msg is DocumentConfirmation)
                        {
                            processDocConfirm(((DocumentConfirmation)msg));
                        }
                        else if (msg is CountValues)
                        {
                            processCountValues((CountValues)msg);
                        }
                        else
                        {
                            sendCAMessage(msg);
                        }
                    }
                    catch (Exception e)
                    {
                        FlexLog.WriteLine("Application message Exception: " + e, FlexLog.LogLevel.Warning, sDeviceID);
                        DraviTia.FlexLog.WriteComms("Application message Exception: + " + e);
                        Thread.Sleep(100);
                    }
                }
                else
                {
                    Thread.Sleep(200);
                }
            }
        }

        /// <summary>
        /// Sends to the last listener in the dictionary's enumeration order; with no listeners,
        /// Last throws and the sender loop's catch logs it.
        /// </summary>
        private void sendCAMessage(CAMessage msg)
        {
            ApplicationListeners.Last().Key.Send(msg);
        }

        private void processCountValues(CountValues countValues)
        {
            // Suppresses duplicate counter updates; previousCountValues changes only after a
            // successful send.
            if (!countValues.Equals(previousCountValues))
            {
                sendCAMessage(countValues);
                previousCountValues = countValues;
            }
        }

        /// <summary>
        /// A confirmation may arrive before or after its image packets; whichever arrives first
        /// creates the buffer entry, and sendDocument is tried after each arrival.
        /// </summary>
        private void processDocConfirm(DocumentConfirmation documentConfirmation)
        {
            uint sequenceNumber = documentConfirmation.SequenceNumber;
            if (!DocumentBuffer.ContainsKey(sequenceNumber))
            {
                var briraRaDoc = new briraRaDocument(documentConfirmation);
                DocumentBuffer.Add(sequenceNumber, briraRaDoc);

            }
            else
            {
                DocumentBuffer[sequenceNumber].AddConfirmation(documentConfirmation);
            }
            sendDocument(DocumentBuffer[sequenceNumber]);
        }

        /// <summary>
        /// Parses the raw bytes into an image packet, then merges it into the document for its
        /// sequence number.
        /// </summary>
        private void processRawDocument(byte[] rawImage, uint sequenceNumber)
        {
            var imagePacket = new ELROLIADataFileParsing();
            imagePacket.LoadDataBytes(rawImage);

            if (!DocumentBuffer.ContainsKey(sequenceNumber))
            {
                var briraRaDoc = new briraRaDocument(imagePacket);
                DocumentBuffer.Add(sequenceNumber, briraRaDoc);
            }
            else
            {
                DocumentBuffer[sequenceNumber].AddPacket(imagePacket);
            }

            sendDocument(DocumentBuffer[sequenceNumber]);
        }

        /// <summary>
        /// Does nothing until the document is complete; when the adapter requires confirmation, a
        /// complete but unconfirmed document stays buffered for a later confirmation. If several
        /// images share a facing, the last one wins.
        /// </summary>
        private void sendDocument(briraRaDocument document)
        {
            if (document.IsDocumentComplete)
            {
                if (deviceAdapter.ConfirmDocuments)
                {
                    //we'll only send the document if its confirmed.
                    if (!document.IsConfirmed)
                        return;

                    DraviTia.FlexLog.WriteComms("Document is complete and confirmed. Sequence number is " + document.SequenceNumber);
                }

                ELROLIADataFileParsing face = null;
                ELROLIADataFileParsing back = null;
                foreach (var currImage in document.Images)
                {
                    if (currImage.documentFacing == ELROLIADataFileParsing.Facing.Face)
                    {
                        face = currImage;
                    }
                    else if (currImage.documentFacing == (ELROLIADataFileParsing.Facing.Back))
                    {
                        back = currImage;
                    }
                }

                if ((face != null) || (back != null))
                {
                    byte[] frontImageData = null;
                    byte[] rearImageData = null;

                    if (face != null)
                    {
                        frontImageData = face.TiffImage;
                    }

                    if (back != null)
                    {
                        rearImageData = back.TiffImage;
                    }

                    // With only a rear image, its metadata stands in for the face's.
                    if (face == null)
                    {
                        face = back;
                    }

                    if (face != null)
                    {
                        string denomination, docType = string.Empty, serialNumber;
                        int pocket = 0;

                        // Confirmation data takes precedence over the image's own fields; without
                        // it the pocket stays 0.
                        if (document.IsConfirmed)
                        {
                            docType = document.DocumentConfirmation.DocType;
                            denomination = document.DocumentConfirmation.Denomination;
                            serialNumber = document.DocumentConfirmation.SerialNumber;
                            pocket = document.DocumentConfirmation.PocketNumber;
                        }
                        else
                        {
                            docType = face.DocType;
                            denomination = face.denomination;
                            serialNumber = face.SnMCnTn;
                        }

                        CAMessage msg = new Document(OperationMode.ModeELROLIA, face.Currency, denomination, docType, face.sequenceNumber, serialNumber, frontImageData, rearImageData, pocket);
                        sendCAMessage(msg);
                        DraviTia.FlexLog.WriteComms("Sent sequence number " + face.sequenceNumber);
                    }
                }
                // The entry is removed once complete and sendable, even when no Face or Back image
                // was found.
                DocumentBuffer.Remove(document.SequenceNumber);
            }
        }
    }
}
