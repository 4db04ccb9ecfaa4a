/*
 * Drives the amount-recognition engine through one CheckScanner: the engine address and flat-file
 * mode are read from the registry once at construction, Connect opens the link on a background
 * task, and CarLarDocument submits a cheque's front image. The scanner's result, disconnect and
 * ready events are relayed outward. Results are posted to the WPF dispatcher, so
 * CarLarResultsReceived subscribers run on that thread. Connection changes are recorded in the
 * shared DeviceStatus, whose disconnect resolution text depends on flat-file mode.
 */
using System;
using System.Windows.Threading;
using CAInterfaces;
using VelroTo;
using DepositLicensing;
using DepositProcessing;
using Microsoft.Win32;

namespace DepositProcessing.Devices
{
    public class AmountRecognition : IAmountRecognition, IConnectable
    {
        /// <summary>
        /// Raised with true once the scanner reports that the engine is ready.
        /// </summary>
        public event Action<bool> CarLarReady;
        /// <summary>
        /// Set to true by the scanner's ready event; nothing shown here sets it back to false.
        /// </summary>
        public bool isReady { get; set; }

        public event Action<string> CarLarError;

        private const string RegistryPath = @"SOFTWARE\LanviTo\VELLENO\Deposit\Ips";
        private readonly IRegistrySettings _registrySettings;
        private readonly Dispatcher _dispatcher;
        /// <summary>
        /// Chooses the disconnect advice in SetCarLarDisconnected and is passed to the scanner's
        /// connect call.
        /// </summary>
        private bool isFlatFile;
        private string eltalinIP;
        private bool _iquaEnabled;
        /// <summary>
        /// Profile name handed to the scanner while image-quality checks are on; null turns them
        /// off.
        /// </summary>
        private const string IquaCurrentProfile = "current";

        private CheckScanner _checkScanner = new CheckScanner();
        private readonly DeviceStatus _carLarStatus = new DeviceStatus("Amount Recognition Engine");

        /// <summary>
        /// Starts as an empty delegate, so posting it to the dispatcher never invokes null even
        /// with no subscribers.
        /// </summary>
        private Action<ProcessedCheck> callback = delegate { };

        public AmountRecognition(IRegistrySettings registrySettings, Dispatcher dispatcher)
        {
            _registrySettings = registrySettings;
            _dispatcher = dispatcher;

            // Any registry failure falls back to the local engine in flat-file mode.
            try
            {
                eltalinIP = _registrySettings.GetString(RegistryHive.LocalMachine, RegistryPath, "EltalinIP", "localhost",
                    RegistryView.Default);

                isFlatFile = _registrySettings.GetBool(RegistryHive.LocalMachine, RegistryPath, "FlatFile", true,
                    RegistryView.Default);
            }
            catch
            {
                eltalinIP = "localhost";
                isFlatFile = true;
            }

            // These subscriptions last for the object's lifetime; the scanner's events reach this
            // class only through these three handlers.
            _checkScanner.CheckEvent += CheckScannerOnCheckEvent;
            _checkScanner.DisconnectedEvent += CheckScannerOnDisconnectedEvent;
            _checkScanner.CarLarReady += _checkScanner_CarLarReady;
        }

        private void _checkScanner_CarLarReady()
        {
            isReady = true;
            if (CarLarReady != null)
            {
                CarLarReady(isReady);
            }
        }

        /// <summary>
        /// The scanner raises this off the UI thread, so the result is queued on the dispatcher
        /// rather than delivered directly.
        /// </summary>
        private void CheckScannerOnCheckEvent(ProcessedCheck document)
        {
            _dispatcher.BeginInvoke(DispatcherPriority.Normal, callback, document);
        }

        public DeviceStatus Status
        {
            get { return _carLarStatus; }
        }

        public void CarLarDocument(ScannerDocument doc)
        {
            // Passes the sequence number as text, the MICR line with its amount part removed, and
            // only the front image.
            _checkScanner.scanCheck(doc.SequenceNumber.ToString(), new ICLBuilder.MICRLine(doc.Micr).MicrNoAmount, doc.FrontImage);
            // One document is counted against the license for every submission, whatever the
            // engine later returns.
            DepositLicense.License.decrementDocuments();
        }

        /// <summary>
        /// Explicit accessors keep subscribers on the private callback field, which
        /// CheckScannerOnCheckEvent posts to the dispatcher.
        /// </summary>
        public event Action<ProcessedCheck> CarLarResultsReceived
        {
            add { callback += value; }
            remove { callback -= value; }
        }

        private void CheckScannerOnDisconnectedEvent(string reason)
        {
            SetCarLarDisconnected(reason);
        }

        public void Connect()
        {
            Console.WriteLine("Connecting to orbograph at " + eltalinIP);
            // Returns at once; the attempt runs on a thread-pool task, so callers watch
            // Status.State for the outcome.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
                                                         {
                                                             // A second call while already connected does
                                                             // nothing.
                                                             if (_checkScanner.IsConnected) return;

                                                             try
                                                             {
                                                                 Status.State = ConnectionState.Connecting;
                                                                 var result = _checkScanner.connect(eltalinIP, isFlatFile);
                                                                 // A zero result means success; any other code is
                                                                 // turned into readable text by perror and becomes
                                                                 // the disconnect reason.
                                                                 if (result == 0)
                                                                 {
                                                                     Status.State = ConnectionState.Connected;
                                                                 }
                                                                 else
                                                                 {
                                                                     SetCarLarDisconnected(_checkScanner.perror(result));
                                                                 }
                                                             }
                                                             catch (InvalidOperationException)
                                                             {
                                                                 Console.WriteLine(
                                                                     "Error:  Attempt to connect to orbograph while another connection attempt was in progress");
                                                                 // just ignore. a connection attempt is in progress already.
                                                             }
                                                         });
        }

        /// <summary>
        /// Any error while disconnecting is only written to the console, so this method never
        /// throws.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                _checkScanner.disconnect();
            }
            catch
            {
                Console.WriteLine("Error Disconnecting from orbograph");
            }
        }

        /// <summary>
        /// Cancels checks already sent to the engine and not yet answered.
        /// </summary>
        public void ClearImagePipeline()
        {
            _checkScanner.cancelChecks();
        }

        /// <summary>
        /// True when no submitted check is still waiting for its result.
        /// </summary>
        public bool ImagePipelineEmpty
        {
            get { return _checkScanner.OutstandingCheckCount == 0; }
        }

        /// <summary>
        /// Setting this also switches the scanner's quality profile, so the choice takes effect on
        /// the next submitted check.
        /// </summary>
        public bool IquaEnabled
        {
            get { return _iquaEnabled; }
            set
            {
                _iquaEnabled = value;
                _checkScanner.IquaProfile = _iquaEnabled ? IquaCurrentProfile : null;
            }
        }

        /// <summary>
        /// Sets the state and both texts together, so a reader of Status sees a reason and a
        /// matching resolution.
        /// </summary>
        private void SetCarLarDisconnected(string reason)
        {
            string resolution;

            // Flat-file mode asks the user to relaunch the engine; otherwise the advice points to
            // the network.
            if (isFlatFile)
            {
                resolution = "Press the reconnect button to launch the Amount Recognition Engine.";
            }
            else
            {
                resolution = "Please ensure network connectivity and then press reconnect.";
            }

            Status.State = ConnectionState.Disconnected;
            Status.DisconnectReason = reason;
            Status.DisconnectResolution = resolution;
        }
    }
}
