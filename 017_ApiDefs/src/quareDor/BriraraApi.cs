using System;
using System.Threading;
using DraviTia;
using ApiDefs;

namespace quareDor
{
    public class BriraraApi : IDisposable
    {
        // Event for application to receive a notification of result of its posted command
        public event API_MsgReceived apiMsgEvent;

        // Overrides Dispose method of IDisposable
        public void Dispose()
        {
            if (commClient != null)
            {
                // Any control-->API message could follow, communication channel closing is after event notification setting to null
                apiMsgEvent = null;
                commClient.ShutDown();
                commClient.MessageReceived -= new CAHostMessageReceived(DataReceiverMsg);
                commClient.HostConnected -= new CAHostConnected(DataReceiverConnected);
                commClient.HostLost -= new CAHostLost(DataReceiverLost);
                commClient = null;
            }
        }

        #region Exec_BriraraApi_Vars

        private object cmdExeLock;      // Locks thread of blocking sending command mechanizm.
                                        // Receiving responses does not use this lock
        private object rcvrExeLock;     // Lock of handling receiver responses; They are executed in socket library thread

        private ManualResetEvent respRcvEvent;    // Event to wait for receiver response before returning from blocking function
                                        // to the application
        private CAClient commClient;      // CAControl communicator
        private DocList docList;        // Locally logged documents when batch reconciliation is on
        private bool initCompleted;     // Program has completed initialization (for blocking system calls)
        private bool rcvrConnected;     // Connection has been acquired successfully
        private bool batchReconOn;      // Batch Reconciliation FLAG
        private RcvrRespType expResp;   // Expected Receiver response
        private CAMessageType rcvdResp; // Type of response from Receiver received, or message type
        private string rcvrIpAddr;      // Receiver name via IP address
        private int rcvrPortNum;        // Receiver socket port
        private string[] devNameList;   // Temporary "Info-container" to return deviceNames for list device commands
        private API_DevCfg currentDevCfg;// Temporary "Info-container" to store device configuration
        private bool scannerIdle;       // Used to trace and recognize the respective first/last message standard to API
        private bool stopPending;       // Use to signal button timer thread to wait
        private Thread scannerStopTh;   // Counting stop thread
        private long scannerStopTimestamp;  // Used to handle STOP PRESSED reset; 64 bits

        #endregion

        public BriraraApi()
        {
            InitClassVariables();
        }

        // Used to initialize class variables also to set the correct state after socket connection drop
        private void InitClassVariables()
        {
            apiMsgEvent = null;
            expResp = RcvrRespType.None;
            rcvdResp = CAMessageType.Nak;

            devNameList = null;

            commClient = null;
            rcvrConnected = false;
            initCompleted = false;
            batchReconOn = false;
            docList = null;

            cmdExeLock = new object();
            rcvrExeLock = new object();

            respRcvEvent = new ManualResetEvent(true);      // Initially Signalled

            currentDevCfg = new API_DevCfg();

            scannerIdle = true;     // Init is in idle state
            stopPending = false;
            scannerStopTh = null;
            scannerStopTimestamp = 0;
        }

        #region API_SEND_WAIT_REC_FUNCTIONS

        public ApiResultCode API_ClientInit(string receiverIp, int receiverPort)
        {
            if (initCompleted)
            {
                // Prevent reinitialization
                return ApiResultCode.AlreadyInit;
            }

            if (apiMsgEvent == null)
            {
                // Fatal
                ExceptionHandler.Error("8J7V", "Message event handler not specified");
            }

            // Resource protection
            lock (cmdExeLock)
            {
                rcvrIpAddr = receiverIp;
                rcvrPortNum = receiverPort;

                // Start CAHost - Scanner's Client communication
                commClient = new CAClient();

                // Register event handlers for data Receiver
                commClient.MessageReceived += new CAHostMessageReceived(DataReceiverMsg);
                commClient.HostConnected += new CAHostConnected(DataReceiverConnected);
                commClient.HostLost += new CAHostLost(DataReceiverLost);

                expResp = RcvrRespType.Command;
                respRcvEvent.Reset();
                commClient.connect(rcvrIpAddr, rcvrPortNum);
                // Wait until event is set by message handling thread
                if (respRcvEvent.WaitOne(ApiConst.RECEIVER_RESPONSE_TIMEOUT) == false)
                    return ApiResultCode.RcvrNotResp;       // Sync loss with receiver
                // Check if connection conditions have been matched
                if (rcvrConnected == false)
                {
                    return ApiResultCode.RcvrNotConnected;
                }
            }
            initCompleted = true;   // Make filter top-level interface functions
            return ApiResultCode.Success;
        }
        
        public ApiResultCode API_EnableBatchReconciliation()
        {
            if (batchReconOn == false)
            {
                try
                {
                    docList = new DocList();
                }
                catch (Exception)
                {
                    ExceptionHandler.Error("M790", "Cannot create document list");
                }
                batchReconOn = true;
            }
            return ApiResultCode.Success;
        }

        public ApiResultCode API_DisableBatchReconciliation()
        {
            // Dropping the list releases all logged document objects
            if (batchReconOn == true)
            {
                docList = null;
                batchReconOn = false;
            }
            return ApiResultCode.Success;
        }

        public bool API_IsBatchReconciliationOn()
        {
            return batchReconOn;
        }
        
        // ---------------------------------------------------------------------------
        //  Query commands

        public ApiResultCode API_ListAllDev(ref string[] deviceNames)
        {
            if ((commClient != null) && (rcvrConnected == true))
            {
                lock (cmdExeLock)
                {
                    expResp = RcvrRespType.Command;
                    respRcvEvent.Reset();
                    commClient.Send(new ListAllDev(OperationMode.Single));
                    // Wait until event is set by message handling thread
                    if (respRcvEvent.WaitOne(ApiConst.RECEIVER_RESPONSE_TIMEOUT) == false)
                        return ApiResultCode.RcvrNotResp;       // Sync loss with receiver

                    // check if message handler has set up an error code
                    if (rcvdResp == CAMessageType.Nak)
                    {
                        return ApiResultCode.RcvrNak;
                    }
                    // Check response message is the correct one
                    if (rcvdResp != CAMessageType.DevList)
                        return ApiResultCode.RcvrInvResp;

                    // Copy array of device names
                    deviceNames = (string[])devNameList.Clone();
                }
                return ApiResultCode.Success;
            }
            else
            {
                return ApiResultCode.RcvrNotConnected;
            }
        }

        // Used by socket event thread; Should not be blocking
        private void MsgListAllDevices(DevList msg)
        {
            try
            {
                devNameList = msg.DeviceList.ToArray();
            }
            catch (Exception)
            {
                ExceptionHandler.Error("M99S", "Insufficient memory");
            }
            // Unblock waiting thread
            respRcvEvent.Set();
        }

        // ---------------------------------------------------------------------------
        //  Device management commands

        public ApiResultCode API_ListAvailDev(ref string[] deviceNames)
        {
            if ((commClient != null) && (rcvrConnected == true))
            {
                lock (cmdExeLock)
                {
                    expResp = RcvrRespType.Command;
                    respRcvEvent.Reset();
                    commClient.Send(new ListAvailDev(OperationMode.Single));
                    // Wait until event is set by message handling thread
                    if (respRcvEvent.WaitOne(ApiConst.RECEIVER_RESPONSE_TIMEOUT) == false)
                        return ApiResultCode.RcvrNotResp;       // Sync loss with receiver

                    // check if message handler has set up an error code
                    if (rcvdResp == CAMessageType.Nak)
                    {
                        return ApiResultCode.RcvrNak;
                    }
                    // Check response message is the correct one
                    if (rcvdResp != CAMessageType.AvailDevList)
                        return ApiResultCode.RcvrInvResp;
                    deviceNames = (string[])devNameList.Clone();
                }
                return ApiResultCode.Success;
            }
            else
            {
                return ApiResultCode.RcvrNotConnected;
            }
        }

        private void MsgListAvailDevices(AvailDevList msg)
        {
            try
            {
                devNameList = msg.DeviceList.ToArray();
            }
            catch (Exception)
            {
                ExceptionHandler.Error("M99S", "Insufficient memory");
            }
            // Unblock waiting thread
            respRcvEvent.Set();
        }

        public ApiResultCode API_ConnectDev( string deviceName)
        {
            if ((commClient != null) && (rcvrConnected == true))
            {
                lock (cmdExeLock)
                {
                    expResp = RcvrRespType.Command;
                    respRcvEvent.Reset();
                    commClient.Send(new ConnectDev(OperationMode.Count, deviceName, false));
                    // Wait until event is set by message handling thread
                    if (respRcvEvent.WaitOne(ApiConst.RECEIVER_RESPONSE_TIMEOUT) == false)
                        return ApiResultCode.RcvrNotResp;       // Sync loss with receiver

                    // check if message handler has set up an error code
                    if (rcvdResp == CAMessageType.Nak)
                    {
                        return ApiResultCode.RcvrNak;
                    }
                    // Check response message is the correct one
                    if (rcvdResp != CAMessageType.DevConnected)
                        return ApiResultCode.RcvrInvResp;
                }
                return ApiResultCode.Success;
            }
            else
            {
                return ApiResultCode.RcvrNotConnected;
            }
        }

        private void MsgDevConnected(DevConnected msg)
        {
            respRcvEvent.Set();
        }

        public ApiResultCode API_DisconnectDev(string deviceName)
        {
            if ((commClient != null) && (rcvrConnected == true))
            {
                lock (cmdExeLock)
                {
                    expResp = RcvrRespType.AckNak;
                    respRcvEvent.Reset();
                    commClient.Send(new DisconnectDev(OperationMode.Single, deviceName));
                    // Wait until event is set by message handling thread
                    if (respRcvEvent.WaitOne(ApiConst.RECEIVER_RESPONSE_TIMEOUT) == false)
                        return ApiResultCode.RcvrNotResp;       // Sync loss with receiver

                    // check if message handler has set up an error code
                    if (rcvdResp == CAMessageType.Nak)
                    {
                        return ApiResultCode.RcvrNak;
                    }
                }
                return ApiResultCode.Success;
            }
            else
            {
                return ApiResultCode.RcvrNotConnected;
            }
        }

        // ---------------------------------------------------------------------------
        //  Configuration management commands

        public ApiResultCode API_GetDevCfg(string deviceName, ref API_DevCfg cfg)
        {
            if ((commClient != null) && (rcvrConnected == true))
            {
                lock (cmdExeLock)
                {
                    expResp = RcvrRespType.Command;
                    respRcvEvent.Reset();
                    commClient.Send(new GetDevCfgEx(OperationMode.Count));
                    // Wait until event is set by message handling thread
                    if (respRcvEvent.WaitOne(ApiConst.RECEIVER_RESPONSE_TIMEOUT) == false)
                        return ApiResultCode.RcvrNotResp;       // Sync loss with receiver

                    // check if message handler has set up an error code
                    if (rcvdResp == CAMessageType.Nak)
                    {
                        return ApiResultCode.RcvrNak;
                    }
                    // Check response message is the correct one
                    if (rcvdResp != CAMessageType.DevCfgEx)
                        return ApiResultCode.RcvrInvResp;
                    cfg = new API_DevCfg(currentDevCfg);
                }
                return ApiResultCode.Success;
            }
            else
            {
                return ApiResultCode.RcvrNotConnected;
            }
        }

        public void MsgDevCfgEx(DevCfgEx msg)
        {
            // Note attributes that completely control receiver's settings
            currentDevCfg.AutoStart = msg.AutoStart;
            currentDevCfg.Currency = msg.Currency;
            currentDevCfg.Mode = msg.Mode;
            currentDevCfg.Speed = msg.Speed;

            // Currency
            currentDevCfg.CurrencyEnabled = msg.CurrencyEnabled;
            currentDevCfg.CurrencySize = msg.CurrencySize;
            currentDevCfg.CurrencyFacing = msg.CurrencyFacing;
            currentDevCfg.CurrencyDepth = msg.CurrencyDepth;
            currentDevCfg.CurrencyDpi = msg.CurrencyDpi;
            
            // Ticket
            currentDevCfg.TicketEnabled = msg.TicketEnabled;
            currentDevCfg.TicketSize = msg.TicketSize;
            currentDevCfg.TicketFacing = msg.TicketFacing;
            currentDevCfg.TicketDepth = msg.TicketDepth;
            currentDevCfg.TicketDpi = msg.TicketDpi;

            // Check
            currentDevCfg.CheckEnabled = msg.CheckEnabled;
            currentDevCfg.CheckSize = msg.CheckSize;
            currentDevCfg.CheckFacing = msg.CheckFacing;
            currentDevCfg.CheckDepth = msg.CheckDepth;
            currentDevCfg.CheckDpi = msg.CheckDpi;

            // Generic Doc
            currentDevCfg.GenDocEnabled = msg.GenericEnabled;
            currentDevCfg.GenDocSize = msg.GenericSize;
            currentDevCfg.GenDocFacing = msg.GenericFacing;
            currentDevCfg.GenDocDepth = msg.GenericDepth;
            currentDevCfg.GenDocDpi = msg.GenericDpi;

            // Unblock thread
            respRcvEvent.Set();
        }

        public ApiResultCode API_SetDevCfg(string deviceName, API_DevCfg cfg)
        {
            if ((commClient != null) && (rcvrConnected == true))
            {
                lock (cmdExeLock)
                {
                    expResp = RcvrRespType.AckNak;
                    respRcvEvent.Reset();
                    commClient.Send(new SetDevCfgEx(OperationMode.Count, cfg.Speed, 
                        cfg.AutoStart, cfg.Mode, cfg.Currency,
                        // Attributes for each type of document
                        cfg.CurrencyEnabled ? "ON" : "OFF", cfg.CurrencyDpi, cfg.CurrencySize, cfg.CurrencyFacing, cfg.CurrencyDepth,
                        cfg.CheckEnabled ? "ON" : "OFF", cfg.CheckDpi, cfg.CheckSize, cfg.CheckFacing, cfg.CheckDepth,
                        cfg.TicketEnabled ? "ON" : "OFF", cfg.TicketDpi, cfg.TicketSize, cfg.TicketFacing, cfg.TicketDepth,
                        cfg.GenDocEnabled ? "ON" : "OFF", cfg.GenDocDpi, cfg.GenDocSize, cfg.GenDocFacing, cfg.GenDocDepth,
                        cfg.SlipEnabled ? "ON" : "OFF"));
                    // Wait until event is set by message handling thread
                    if (respRcvEvent.WaitOne(ApiConst.RECEIVER_RESPONSE_TIMEOUT) == false)
                        return ApiResultCode.RcvrNotResp;       // Sync loss with receiver

                    // check if message handler has set up an error code
                    if (rcvdResp == CAMessageType.Nak)
                    {
                        return ApiResultCode.RcvrNak;
                    }
                }
                return ApiResultCode.Success;
            }
            else
            {
                return ApiResultCode.RcvrNotConnected;
            }
        }

        // ---------------------------------------------------------------------------
        //  Control commands

        public ApiResultCode API_StartScanning(string deviceName)
        {
            if ((commClient != null) && (rcvrConnected == true))
            {
                lock (cmdExeLock)
                {
                    expResp = RcvrRespType.AckNak;
                    respRcvEvent.Reset();
                    commClient.Send(new StartCounting(OperationMode.Count));
                    // Wait until event is set by message handling thread
                    if (respRcvEvent.WaitOne(ApiConst.RECEIVER_RESPONSE_TIMEOUT) == false)
                        return ApiResultCode.RcvrNotResp;       // Sync loss with receiver

                    // check if message handler has set up an error code
                    if (rcvdResp == CAMessageType.Nak)
                    {
                        return ApiResultCode.RcvrNak;
                    }
                }
                return ApiResultCode.Success;
            }
            else
            {
                return ApiResultCode.RcvrNotConnected;
            }
        }

        // Stop counting automatically after "STOP COUNT" pressed and counting was started; or explicitly
        public ApiResultCode API_StopScanning(string deviceName)
        {
            // Nothing directly; API waits "Counting Stopped" message
            // from the receiver
            return ApiResultCode.Success;
        }

        #endregion

        // --------------------------------------------------------------------------
        // Message handlers block

        // This function executed by the event thread
        private void MsgDocument(Document doc)
        {
            Document docTmp;

            // Notes are re-created with both data buffers left empty
            if (doc.DocType.ToLower() == "note")
            {
                docTmp = new Document(doc.Operation, doc.Currency, doc.Denomination, 
                    doc.DocType, doc.SequenceNumber, doc.Serial, null, null, 
                    doc.PocketNumber);
                doc = docTmp;
            }

            if (batchReconOn == true)
            {
                // Documents in batch reconciliation mode are sent at the 
                // time the batch is confirmed only
                if (docList.IsDocValid(doc.SequenceNumber) == true)
                {
                    // Send this doc back to the app for processing
                    apiMsgEvent(doc);
                }
                else
                {
                    // Log doc until ValDoc message arrives
                    docList.AddDoc(doc);
                }
            }
            else
            {
                // Forward doc to client
                apiMsgEvent(doc);

                if (stopPending == true)
                {
                    ScannerStopPending();
                }
            }
        }

        // Cancels a pending stop and reports the first start of counting
        public void MsgCountingStarted(CountingStarted msg)
        {
            ScannerStopCancel();

            if (scannerIdle == true)
            {
                scannerIdle = false;
                // Concern all start counting events
                apiMsgEvent(msg);
            }
        }

        private void MsgCountingStopped(CountingStopped msg)
        {
            if (scannerIdle == false)
            {
                if ((batchReconOn == false) || (batchReconOn == true && docList.IsDocListEmpty() == true))
                {
                    // Got to do everything right away
                    ScannerStopPending();
                }
                else
                {
                    stopPending = true;

                    // Every arriving ValDoc message resets timer, what results
                    // in delay of making a decision (to stop/not to stop counting)
                    // See ValDoc handler
                }
            }
        }

        private void MsgStartBatch(StartBatch msg)
        {
            apiMsgEvent(msg);
        }

        private void MsgStartSub(StartSub msg)
        {
            apiMsgEvent(msg);
        }

        private void MsgEndBatch(EndBatch msg)
        {
            apiMsgEvent(msg);
        }

        private void MsgEndSubBatch(EndSub msg)
        {
            apiMsgEvent(msg);
        }

        private void MsgCountValues(CountValues msg)
        {
            apiMsgEvent(msg);
        
        }

        // If batch reconciliation is off
        //      -- forward message to Client
        // else
        //      -- forward to Client every doc in ValList
        //      -- forward message to Client
        // if list of unvalidated docs is empty and a stop is pending,
        //  start the stop handling
        private void MsgValDoc(ValDoc msg)
        {
            string[] valArr;
            int i;
            Document nextDoc;

            if (batchReconOn == true)
            {
                // Transform msg.ValidList into string[]
                valArr = msg.ValidList.ToArray();
                docList.ValidateDocList(valArr);
                i = 0;      // Initial index
                nextDoc = null;
                do
                {
                    nextDoc = docList.GetNextValidDoc(ref i);
                    i++;
                    // Document option
                    if (nextDoc != null)
                    {
                        apiMsgEvent(nextDoc);
                        docList.ClearDoc(nextDoc.SequenceNumber);
                        docList.ClearSqnum(nextDoc.SequenceNumber);
                    }
                } while (nextDoc != null);
                // After Validated Doc msg ap will be presented with:
                // 1. zero or more Document messages
                // 2. ValDoc message itself
                apiMsgEvent(msg);
                // If device has stopped scanning, no more validation will be coming
                if (docList.IsDocListEmpty() == true && stopPending == true)
                {
                    ScannerStopPending();
                }
            }
            else
            {
                apiMsgEvent(msg);
            }
        }

        private void MsgDevError(Error msg)
        {
            apiMsgEvent(msg);
        }

        private void MsgDevDisconnected(DevDisconnected msg)
        {
            apiMsgEvent(msg);
        }

        // Implicitly erase all documents while processing PocketCancelled message
        private void MsgPocketCancelled(PocketCancelled msg)
        {
            if (batchReconOn == true)
                docList.PurgeInvalidSqDoc(Convert.ToUInt32(msg.PocketNumber));
        }

        private void MsgAck(Ack msg)
        {
            // If API call in progress
            if (expResp == RcvrRespType.AckNak)
                respRcvEvent.Set();
        }

        private void MsgNak(Nak msg)
        {
            respRcvEvent.Set();
        }


        // Main thread of Receiver event processing
        // Executes in "CommandBroker" thread belonging to "DraviTia"
        // This is an entry point that affects the flow of execution in "Main" thread,
        // having stopped on SendWaitRespond of some API command
        private CAMessage DataReceiverMsg(CAMessage msg)
        {
            if(apiMsgEvent == null)
                return null;    // "Null"

            lock (rcvrExeLock)
            {
                // Reset STOP timer
                ScannerStopReset();

                // check if message blocks waiting for a particular response
                rcvdResp = msg.Type;
                // Concern with either explicit response messages or spontaneous messages

                switch (msg.Type)       // Response from Receiver to Client
                {
                    case CAMessageType.DevList:
                        MsgListAllDevices((DevList)msg);
                        break;
                    case CAMessageType.AvailDevList:
                        MsgListAvailDevices((AvailDevList)msg);
                        break;

                    // Explicit commands response
                    case CAMessageType.DevConnected:
                        MsgDevConnected((DevConnected)msg);
                        break;
                    case CAMessageType.DevCfgEx:
                        MsgDevCfgEx((DevCfgEx)msg);
                        break;
                    // New counting mode handler
                    case CAMessageType.CountingStarted:
                        MsgCountingStarted((CountingStarted)msg);
                        break;
                    case CAMessageType.CountingStopped:
                        MsgCountingStopped((CountingStopped)msg);
                        break;

                    // Spontaneous messages
                    case CAMessageType.StartBatch:
                        MsgStartBatch((StartBatch)msg);
                        break;
                    case CAMessageType.StartSub:
                        MsgStartSub((StartSub)msg);
                        break;
                    case CAMessageType.EndBatch:
                        MsgEndBatch((EndBatch)msg);
                        break;
                    case CAMessageType.EndSub:
                        MsgEndSubBatch((EndSub)msg);
                        break;
                    case CAMessageType.Document:
                        MsgDocument((Document)msg);
                        break;
                    case CAMessageType.CountValues:
                        MsgCountValues((CountValues)msg);
                        break;
                    case CAMessageType.ValDoc:
                        MsgValDoc((ValDoc)msg);
                        break;

                    case CAMessageType.PocketCancelled:
                        MsgPocketCancelled((PocketCancelled)msg);
                        break;
                    case CAMessageType.DevDisconnected:
                        // Make sure app. understands its state
                        MsgDevDisconnected((DevDisconnected)msg);
                        break;
                    case CAMessageType.Error:
                        MsgDevError((Error)msg);
                        break;

                    // Response from Rcvr
                    case CAMessageType.Ack:
                        MsgAck((Ack)msg);
                        break;
                    case CAMessageType.Nak:
                        MsgNak((Nak)msg);
                        break;

                    default:
                        rcvdResp = default(CAMessageType);        // Type unknown
                        break;
                }
            }
            return null;    // "Null"
        }

        private CAMessage DataReceiverConnected()
        {
            rcvrConnected = true;
            respRcvEvent.Set();
            return null;    // "Null"
        }

        // Called by thread "DataReceiver Lost"
        private bool DataReceiverLost()
        {
            CAErrorMessage msg = new CAErrorMessage("Host connection lost", EWNotification.Error);
            // This event handler will be invoked only if there is a subscriber
            if (apiMsgEvent != null)
                apiMsgEvent(msg);
            // Now, return to the initial class state, keeping the application's subscription
            API_MsgReceived subscribers = apiMsgEvent;
            InitClassVariables();
            apiMsgEvent = subscribers;
            return false;
        }

        // Posts the "counting stopped" event to the application
        // and returns the scanner to idle state
        private void CountingStopped()
        {
            CountingStopped msg = new CountingStopped(OperationMode.Count);

            // Always post an event from here, unless the application has disposed the API
            if (apiMsgEvent != null)
                apiMsgEvent(msg);
            // Ready to place next scanner job
            scannerIdle = true;
        }

        // If Receiver stops counting, we need always to post an event.
        // In batch reconciliation there may be unvalidated documents
        // expected, so the event is posted by a timer thread that waits
        // for further messages first.
        private void ScannerStopPending()
        {
            if (scannerStopTh != null)
            {
                // Timer thread is running; restart its waiting period
                ScannerStopReset();
            }
            else
            {
                stopPending = true;
                scannerStopTh = new Thread(ScannerStopTimerThread);
                scannerStopTh.Priority = ThreadPriority.BelowNormal;
                scannerStopTh.Start();
            }
        }


        // Used to reset timer thread
        private void ScannerStopReset()
        {
            if (scannerStopTh != null)
                scannerStopTimestamp = DateTime.Now.Ticks;
            else
                scannerStopTimestamp = 0;
        }

        private void ScannerStopCancel()
        {
            if (scannerStopTh != null)
            {
                stopPending = false;        // Tell timer thread to stop delay
                while (scannerStopTh != null)
                    Thread.Sleep(ApiConst.STOP_CHECK_PERIOD);
            }
            scannerStopTimestamp = 0;
        }

        // Timer thread function
        // Reports counting stopped unless the stop is cancelled, once no
        // message has reset the timestamp within the stop counting period.
        //  Polling is every 50 ms, the period is 0.5 sec.
        private void ScannerStopTimerThread()
        {
            scannerStopTimestamp = DateTime.Now.Ticks;
            while (stopPending == true)
            {
                long lastTimestamp = scannerStopTimestamp;
                long period = DateTime.Now.Ticks - lastTimestamp;
                if (period >= ApiConst.STOP_COUNTING_PERIOD)
                    break;
                Thread.Sleep(ApiConst.STOP_CHECK_PERIOD);
            }
            // Stop pending can be canceled by a counting start
            //  before timer expiration
            if (stopPending == true)
            {
                CountingStopped();
            }
            stopPending = false;
            scannerStopTh = null;
        }

    }
}
