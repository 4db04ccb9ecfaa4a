/*
 * Drives an LS-family document scanner through LsApiWrapper and raises each scanned document on a
 * WPF dispatcher. Connect tries each supported unit type in turn, then starts a one-shot
 * two-second timer that re-arms itself to track the connection state until Disconnect clears the
 * shared polling flag. StartCounting claims the device through an AutoResetEvent and runs a
 * background task that loads the endorsement, starts an asynchronous feed and drains the document
 * data into ScannerDocument objects, repeating while FeedContinuously is set. The same event keeps
 * the connectivity probe from querying the unit during a scan. Runs that end in a negative reply
 * alternate between raising ExceptionEvent and resetting the feeder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using PribeDex;
using CAInterfaces;
using CARanger;
using VelroTo;
using LsFamily;
using LsDefines = LsFamily.LsDefines;

namespace DepositProcessing.Devices
{
    public class LsScanner : IRangerScanner, IConnectable, IDocumentScanner
    {
        /// <summary>
        /// Reported through ExceptionEvent when a fetched document cannot be turned into images;
        /// the current run is then stopped and the unit's remaining document data is discarded.
        /// </summary>
        private const string DocumentError =
            "The scanner failed to produce an image. Please rescan all documents after the last successfully scanned document.";

        private readonly Dispatcher _dispatcher;
        private readonly IEndorsementTransformer _endorsementTransformer;
        private readonly ISequenceNumberProvider _sequenceNumberProvider;
        /// <summary>
        /// Set when a run ends in a negative reply that was reported; the next run that ends in a
        /// negative reply resets the feeder instead of reporting and clears the flag. A run that
        /// ends without error leaves the flag unchanged, so failures alternate between a report and
        /// a reset.
        /// </summary>
        private bool _inErrorState;

        /// <summary>
        /// AutoReset is false, so each tick fires once and PollForConnectivity re-arms the timer,
        /// which keeps polls from overlapping; Elapsed runs on a thread-pool thread.
        /// </summary>
        private readonly System.Timers.Timer _connectivityPoller = new System.Timers.Timer(2000) { AutoReset = false };
        private readonly LsApiWrapper _welvanixScanner = new LsApiWrapper();
        /// <summary>
        /// Connect tries these unit types in this order and stops at the first that connects or
        /// reports being reserved.
        /// </summary>
        private readonly LsDefines.LsUnitType[] _potentialScanners = { LsDefines.LsUnitType.LS40, LsDefines.LsUnitType.LS100, LsDefines.LsUnitType.LS150, LsDefines.LsUnitType.LS515 };
        /// <summary>
        /// Held by whoever is talking to the unit: a scan run for its whole length, or the
        /// connectivity probe for one status query. It starts signalled, meaning free; WaitOne(0)
        /// claims it without blocking and Set releases it.
        /// </summary>
        private readonly AutoResetEvent _scannerMutex = new AutoResetEvent(true);

        /// <summary>
        /// Handle filled by LSConnect and passed to every later call on the unit.
        /// </summary>
        private int _scannerId;
        /// <summary>
        /// Set by StopCounting and read by the scan task, which ends its continuous-feed loop after
        /// the current pass.
        /// </summary>
        private bool _userStop;
        /// <summary>
        /// Guards _pollingEnabled and the timer restart together, so Disconnect cannot race a poll
        /// that is about to re-arm the timer.
        /// </summary>
        private readonly object _pollLock = new object();
        private bool _pollingEnabled;

        /// <summary>
        /// Initializes a new instance of the <see cref="LsScanner"/> class.
        /// </summary>
        /// <param name="dispatcher">The dispatcher that receives scanned documents.</param>
        /// <param name="sequenceNumberProvider">The sequence number provider.</param>
        /// <param name="endorsementTransformer">The endorsement transformer.</param>
        public LsScanner
            (
            Dispatcher dispatcher,
            ISequenceNumberProvider sequenceNumberProvider,
            IEndorsementTransformer endorsementTransformer
            )
        {
            _dispatcher = dispatcher;
            _sequenceNumberProvider = sequenceNumberProvider;
            _endorsementTransformer = endorsementTransformer;
            Status = new DeviceStatus("WELVANIX LS Scanner");
            _connectivityPoller.Elapsed += (sender, args) => PollForConnectivity();
            // Registers the %s to %d pair with the transformer before any endorsement text is
            // transformed in SetupEndorsement.
            _endorsementTransformer.AddTransform("%s", () => "%d");
        }

        private bool IsScannerConnected
        {
            get
            {
                // Do not perform check while scanning
                var workInProgress = !_scannerMutex.WaitOne(0);
                // While a scan holds the mutex, the unit is reported as connected without a query.
                // Otherwise the mutex has just been claimed here, and it is released right after
                // the status call.
                if (workInProgress) return true;

                var status = _welvanixScanner.LSUnitStatus(_scannerId, 0, new LsUnitStatus());
                _scannerMutex.Set();

                // Only these replies count as disconnected; any other status code leaves the unit
                // treated as connected.
                int[] errorList =
                    {
                        LsReply.LS_USB_ERROR,
                        LsReply.LS_INVALID_COMMAND,
                        LsReply.LS_INVALID_CONNECTION_HANDLE,
                        LsReply.LS_HARDWARE_ERROR,
                        LsReply.LS_PC_HW_ERROR
                    };

                return !errorList.Contains(status);
            }
        }

        public DeviceStatus Status { get; private set; }

        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check; the scan paths
        /// raise it on the background task's thread, not on the dispatcher.
        /// </summary>
        public event Action<RangerException> ExceptionEvent = x =>
            {
            };

        public bool PhysicalEndorsementEnabled { get; set; }

        public string PhysicalEndorsement { get; set; }

        public bool FeedContinuously { get; set; }

        /// <summary>
        /// GetImages raises this through the dispatcher, so subscribers run on the dispatcher's
        /// thread; the empty handler means BeginInvoke always has a delegate.
        /// </summary>
        public event Action<ScannerDocument> IncomingDocument = x =>
            {
            };

        /// <summary>
        /// Connects to the device.
        /// </summary>
        public void Connect()
        {
            // Only a disconnected scanner starts a new connection; a call made while connecting or
            // connected does nothing.
            if (Status.State != ConnectionState.Disconnected)
            {
                return;
            }
            Status.State = ConnectionState.Connecting;

            // Starting value for the loop; after the loop it holds the reply for the last unit
            // type tried.
            var connectionResult = LsReply.LS_PERIPHERAL_NOT_FOUND;
            foreach (var scanner in _potentialScanners)
            {
                connectionResult = _welvanixScanner.LSConnect(0, scanner, ref _scannerId, true);
                // ready for use or being used by another deposit comms component 
                if (connectionResult == LsReply.LS_OKAY || connectionResult == LsReply.LS_PERIPHERAL_RESERVED) break;
            }

            // A negative reply moves the state from Connecting to Disconnected with a reason.
            // Otherwise the state stays Connecting until the first poll reports Connected.
            if (connectionResult < 0)
            {
                SetScannerDisconnected(connectionResult);
            }
            // Check for faults periodically
            lock (_pollLock)
            {
                // Polling starts even after a failed connect, so a later successful status query
                // can move the state to Connected.
                _pollingEnabled = true;
                _connectivityPoller.Start();
            }
        }

        /// <summary>
        /// Disconnects from the device.
        /// </summary>
        public void Disconnect()
        {
            lock (_pollLock)
            {
                // Cleared under the lock, so a poll already waiting on it returns without
                // re-arming the timer.
                _pollingEnabled = false;
                _connectivityPoller.Stop();
            }
            // Any running feed is stopped before the handle is released.
            StopCounting();
            _welvanixScanner.LSDisconnect(_scannerId, 0);
            Status.State = ConnectionState.Disconnected;
        }


        /// <summary>
        /// Begins the processing of physical documents through the scanner.
        /// </summary>
        public void StartCounting()
        {
            // Only one process may use the device at a time
            var deviceInUse = !_scannerMutex.WaitOne(0);
            // A scan or a status query already holds the device, so the call returns without
            // scanning.
            if (deviceInUse) return;

            // The mutex claimed above is released in this task's finally block, so ownership
            // passes from the caller's thread to the task.
            Task.Factory.StartNew
                (
                    () =>
                        {
                            try
                            {
                            _userStop = false;

                            int returnCode;
                            do
                            {
                                // Each pass starts a new sequence batch and reloads the printed
                                // endorsement before feeding.
                                SetupEndorsement();
                                returnCode = BeginScanning();

                                // Check for scanner errors that indicate a document hasn't started feeding. 
                                if (IsFeedError(returnCode)) break;

                                // GetImages returns the reply that ended its fetch loop. For
                                // example, LS_NO_OTHER_DOCUMENT is not a feed error, so the loop
                                // repeats when FeedContinuously is set and StopCounting has not
                                // been called.
                                returnCode = GetImages();

                            } while (!IsFeedError(returnCode) && (FeedContinuously && !_userStop));

                            // Check if documents are jammed in the scanner.
                            // If this is the second error in a row, reset the scanner.
                            if (returnCode < 0)
                            {
                                if (_inErrorState)
                                {
                                    ResetScanner();
                                    
                                    _inErrorState = false;
                                }
                                else
                                {
                                    try
                                    {
                                        // Any exception while building or raising the report is
                                        // swallowed, so the flag is still set and the mutex is
                                        // still released.
                                        var message = GetErrorString(returnCode);
                                        ExceptionEvent(new RangerException(message, "Scanner"));
                                    }
                                    catch
                                    {
                                    }
                                    _inErrorState = true;
                                }
                            }

                            }
                            finally
                            {
                                // The device is released on every exit path, including exceptions
                                // from the driver calls.
                                _scannerMutex.Set(); // Release device for use
                            }
                        }
                );
        }

        /// <summary>
        /// Stops the processing of physical documents through the scanner.
        /// </summary>
        public void StopCounting()
        {
            // The scan task checks this only between passes; LSStopAutoDocHandle ends the running
            // feed, and the loop then exits.
            _userStop = true;

            /* There is nothing to clean up after a manual cancellation of the AutoDocHandle
             * because the function already ends when the handle is cancelled. */
            _welvanixScanner.LSStopAutoDocHandle(_scannerId, 0);
        }

        private void PollForConnectivity()
        {
            lock (_pollLock)
            {
                // Disconnect has run since this tick was scheduled, and returning without Start
                // ends polling.
                if (!_pollingEnabled) return;

                if (IsScannerConnected)
                {
                    Status.State = ConnectionState.Connected;
                }
                else
                {
                    // LS_USB_ERROR is used as the reason whatever status the unit returned;
                    // SetScannerDisconnected records it only on the change into Disconnected.
                    SetScannerDisconnected(LsReply.LS_USB_ERROR);
                }

                // The timer is re-armed on every enabled poll, including after a disconnect, so
                // the state can return to Connected.
                _connectivityPoller.Start();
            }
        }

        /// <summary>
        /// Returns true for any reply other than LS_OKAY, LS_NO_OTHER_DOCUMENT or LS_FEEDER_EMPTY,
        /// so an empty feeder counts as a normal end of a run.
        /// </summary>
        private bool IsFeedError(int returnCode)
        {
            int[] errorList = { LsReply.LS_OKAY, LsReply.LS_NO_OTHER_DOCUMENT, LsReply.LS_FEEDER_EMPTY };

            return !errorList.Contains(returnCode);
        }

        private void SetScannerDisconnected(int returnCode)
        {
            // The reason and the resolution are written only when the state changes, so repeated
            // failures keep the first reason.
            if (Status.State != ConnectionState.Disconnected)
            {
                Status.State = ConnectionState.Disconnected;
                Status.DisconnectReason = GetErrorString(returnCode);
                Status.DisconnectResolution = "Please ensure the scanner is powered on and connected to the PC";
            }
        }

        private void ResetScanner()
        {
            _welvanixScanner.LSReset(_scannerId, 0, LsDefines.Reset.RSETALIMENT);
        }

        private void SetupEndorsement()
        {
            _sequenceNumberProvider.NewBatch();

            if (PhysicalEndorsementEnabled)
            {
                var endorsement = _endorsementTransformer.Transform(PhysicalEndorsement);
                // The current sequence number is cast to uint and passed with the transformed
                // text.
                _welvanixScanner.LSLoadString(_scannerId, 0, LsDefines.PrintFont.NATIONAL, endorsement, (uint)_sequenceNumberProvider.CurrentSequenceNumber, 1);
            }
        }

        private int BeginScanning()
        {
            // Scanning params
            _welvanixScanner.LSConfigDoubleLeafingAndDocLength(_scannerId, 0, LsDefines.DoubleLeafing.DL_ACTIVATED, 33, 150, 216);

            // An endorsement is printed only when PhysicalEndorsementEnabled is set; its text was
            // loaded by SetupEndorsement in the same pass.
            var endorse = PhysicalEndorsementEnabled ? LsDefines.PrintValidate.ENDORSEMENT : LsDefines.PrintValidate.NONE;
            // Starts an asynchronous feed of all documents that reads the MICR codeline and both
            // sides. Images are not saved to files; GetImages fetches them afterwards, and the
            // caller checks this reply with IsFeedError.
            return _welvanixScanner.LSAutoDocHandle(
                _scannerId,
                0,
                LsDefines.Stamp.OPTION_STAMP_DOC_NONE,
                endorse,
                LsDefines.CodelineToRead.MICR,
                LsDefines.Side.SIDE_RECTO_VERSO,
                LsDefines.ScanMode.IMAGE_FLOW_SCAN,
                LsDefines.Sorter.ATTR_FEEDER_ACTIVE,
                0,
                LsDefines.ClearBlack.CODELINE_CLEARBANDWIDTH_2MM,
                LsDefines.ImageSave.SAVE_NONE,
                Path.GetTempPath(),
                "IMG",
                LsDefines.Unit.AUTODETECTION,
                0,
                0,
                0,
                0,
                LsDefines.FileType.fileTIFF,
                100,
                LsDefines.FileAttribute.SINGLE_TIFF_PER_SIDE,
                0,
                LsDefines.Wait.ASYNCHRONOUS_ALL_DOCS,
                LsDefines.Beep.BEEP_HIGHSPEED_SORT_ACTIVATED,
                PCallBack,
                LsDefines.ScanDocType.FEED);
        }

        private int GetImages()
        {
            // Ref buffers reused for every LSGetDocData call; only the sequence, the mag types,
            // the codeline and the two side bitmaps are read afterwards.
            uint docSequence = 0;
            string magType, magType2, numericCMC7Report, numericE13B;
            magType = magType2 = numericCMC7Report = numericE13B = "";

            Bitmap frontBitmap = null;
            Bitmap backBitmap = null;
            Bitmap unknown1 = null;
            Bitmap unknown2 = null;

            string codelineString, unknown;
            codelineString = unknown = "";

            var returnCode = LsReply.LS_OKAY;
            // Fetches documents until the unit returns anything other than LS_OKAY; that reply
            // becomes the method's result.
            while (returnCode == LsReply.LS_OKAY)
            {
                returnCode = _welvanixScanner.LSGetDocData
                    (
                        _scannerId, 0, ref docSequence, ref magType, ref magType2, ref numericCMC7Report, ref numericE13B,
                        ref frontBitmap, ref backBitmap, ref unknown1, ref unknown2, ref unknown, ref codelineString
                    );

                // A non-OK reply skips processing, and the loop condition then ends the fetch.
                if (returnCode != LsReply.LS_OKAY) continue;
                try
                {
                    // Each side is converted to TIFF and rewritten as a single strip before it
                    // goes into the document.
                    var rawFrontImg = TiffCompress.MakeSingleStrip(frontBitmap.ConvertToTiff());
                    var rawBackImg = TiffCompress.MakeSingleStrip(backBitmap.ConvertToTiff());
                    // The codeline's ';' and '!' characters become '$' and '?' before it is stored
                    // on the document.
                    var codelineWithoutSeparators = codelineString.Replace(';', '$').Replace('!', '?');

                    var document = new ScannerDocument(
                        "Check",
                        "1",
                        (uint)_sequenceNumberProvider.CurrentSequenceNumber,
                        codelineWithoutSeparators,
                        rawFrontImg,
                        rawBackImg);
                    // Queued on the dispatcher without waiting, so subscribers run later on its
                    // thread while this task keeps fetching.
                    _dispatcher.BeginInvoke(DispatcherPriority.Normal, IncomingDocument, document);

                    // Incremented only after a document is built and queued, so each document
                    // carries the number that was current when it was read; a failed conversion
                    // leaves the number unchanged.
                    _sequenceNumberProvider.IncrementSequenceNumber();
                }
                catch (Exception ex)
                {
                    var message =
                        string.Format(
                            "{0}, {1}, {2}, {3}, {4}",
                            _sequenceNumberProvider.CurrentSequenceNumber,
                            docSequence,
                            magType,
                            magType2,
                            codelineString);
                    // Logs the sequence number, the unit's document number, the mag types and the
                    // codeline of the failing document.
                    Console.WriteLine(message);
                    Console.WriteLine(ex);

                    // Stops the feed, reports the error and discards the unit's remaining document
                    // data through FlushBuffer.
                    StopCounting();
                    ExceptionEvent(new RangerException(DocumentError, "Scanner"));
                    FlushBuffer();
                }
                finally
                {
                    // Bitmaps are disposed after every document, whether it succeeded or failed,
                    // and reset to null before the next fetch.
                    if (frontBitmap != null) frontBitmap.Dispose();
                    if (backBitmap != null) backBitmap.Dispose();
                    frontBitmap = null;
                    backBitmap = null;
                }
            }

            return returnCode;
        }

        private void FlushBuffer()
        {
            uint docSequence = 0;
            string unusedString = "";
            Bitmap unusedImage = null;

            var returnCode = LsReply.LS_OKAY;
            // Reads and discards document data until the unit returns a non-OK reply; the same
            // variables receive every output of the same type.
            while (returnCode == LsReply.LS_OKAY)
            {
                returnCode = _welvanixScanner.LSGetDocData(_scannerId, 0, ref docSequence, ref unusedString, ref unusedString,
                                                      ref unusedString, ref unusedString, ref unusedImage, ref unusedImage,
                                                      ref unusedImage, ref unusedImage, ref unusedString, ref unusedString);
            }
        }
        
        private static byte[] ReadFile(string filePath)
        {
            // If the image was loaded too quickly, the entire bitmap may not be ready, so wait and try again
            try
            {
                return File.ReadAllBytes(filePath);
            }
            catch
            {
                Thread.Sleep(1000);
                return File.ReadAllBytes(filePath);
            }
        }

        /// <summary>
        /// Passed to LSAutoDocHandle as its per-document callback; it returns false and leaves the
        /// pocket, font and print string unchanged.
        /// </summary>
        private bool PCallBack(string codeline, int nrdoc, ref int pocket, ref LsDefines.PrintFont font, ref string stringtoprint)
        {
            return false;
        }

        private static string GetErrorString(int errorCode)
        {
            // Finds the first public LsReply field whose boxed value equals the code;
            // int.Equals(object) matches only an int field of the same value.
            var errorField = typeof(LsReply)
                                .GetFields()
                                .FirstOrDefault(info => errorCode.Equals(info.GetValue(null)));
            // An unmatched code gives "General Error"; for example, a field named LS_USB_ERROR
            // becomes "USB ERROR" after the prefix is stripped and the underscores are replaced.
            var errorName = errorField == null ? "General Error" : errorField.Name;

            if (errorName.StartsWith("LS_"))
            {
                errorName = errorName.Substring(3);
            }
            errorName = errorName.Replace("_", " ");
            return errorName;
        }
    }
}
