/*
 * Wraps a Ranger ActiveX transport control and turns its transport-state callbacks into connect,
 * disconnect, exception and new-document events. Connect creates the control on a WinForms thread
 * and starts the transport. The first ready-to-feed callback after start-up or a shutdown marks
 * the client connected and reports make and model. Before each batch a new sequence batch is
 * started and the fixed endorsement text is set. Each item reaching a pocket is read out as two
 * bitonal images and MICR text, and stamped with the current sequence number, which is then
 * advanced.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using AxRANGERLib;
using CAInterfaces;
using VelroTo;

namespace CARanger
{
    public class RangerClient
    {
        // Enums

        private enum Sides
        {
            TransportFront = 0,
            TransportRear = 1
        }

        // Private Constants

        private const int BitonalColorType = 0;
        private const string Reason = "Ranger Transport has shutdown.";
        private const string Resolution = "Please ensure that the scanner is connected to the PC and powered on.";
        private const string ComReason = "No Ranger scanner plug-ins are installed.";
        private const string ComResolution = "Please install a Ranger scanner plug-in and restart DBM.";
        /// <summary>
        /// Compared with GetTransportState in StopScanning; only in this state is a stop requested
        /// and awaited.
        /// </summary>
        private const int FeedingState = 5;

        // Private Members

        private readonly AxRanger _ranger = new AxRanger();
        private readonly WinformsThread _winformsThread = new WinformsThread();
        private readonly IRegistrySettings _registrySettings;
        private readonly ISequenceNumberProvider _sequenceNumberProvider;
        private readonly IEndorsementTransformer _endorsementTransformer;
        /// <summary>
        /// Set once CreateControl succeeds. If creation throws it stays false, so Scan,
        /// StopScanning and Disconnect do nothing.
        /// </summary>
        private bool _controlCreated;

        // Public Events

        public event Action<RangerDocument> NewDocumentEvent = e => {}; 
        /// <summary>
        /// Each event starts with an empty handler, so raising one with no subscribers does nothing
        /// instead of throwing.
        /// </summary>
        public event Action<RangerDisconnect> DisconnectedEvent = e => {}; 
        public event Action<RangerConnect> ConnectedEvent = e => {}; 
        public event Action<RangerException> ExceptionEvent = e => {}; 

        // Public Properties

        public bool PhysicalEndorsementEnabled { get; set; }
        public bool FeedContinuously { get; set; }
        public string PhysicalEndorsement { get; set; }

        // Public Methods

        public RangerClient(ISequenceNumberProvider sequenceNumberProvider
                          , IEndorsementTransformer endorsementTransformer)
        {
            _sequenceNumberProvider = sequenceNumberProvider;
            _endorsementTransformer = endorsementTransformer;
            _ranger.TransportItemInPocket += OnTransportItemInPocket;
            _ranger.TransportChangeOptionsState += OnChangeOptions;
            _ranger.TransportShutDownState += RangerOnTransportShutDownState;
            _ranger.TransportInExceptionState += RangerOnTransportInExceptionState;
            _ranger.TransportReadyToSetEndorsement += RangerOnTransportReadyToSetEndorsement;
            _ranger.TransportReadyToFeedState += RangerOnTransportReadyToFeedState;
            // Registers the %s token with a lambda that formats the provider's current sequence
            // number into <CSN:n>; number 42 gives <CSN:42>.
            _endorsementTransformer.AddTransform("%s", () => "<CSN:{0}>".Format(_sequenceNumberProvider.CurrentSequenceNumber));
        }

        void RangerOnTransportReadyToFeedState(object sender, _DRangerEvents_TransportReadyToFeedStateEvent e)
        {
            // _connected keeps repeated ready-to-feed callbacks, such as the one after each
            // StopFeeding, from raising ConnectedEvent again. It is cleared only on shutdown.
            if (!_connected)
            {
                Initialize();    
            }
        }

        private void Initialize()
        {
            _connected = true;
            var make = _ranger.GetTransportInfo("General", "Make");
            var model = _ranger.GetTransportInfo("General", "Model");
            ConnectedEvent(new RangerConnect(make, model));
        }

        private void RangerOnTransportReadyToSetEndorsement(object sender, _DRangerEvents_TransportReadyToSetEndorsementEvent e)
        {
            _sequenceNumberProvider.NewBatch();

            if (PhysicalEndorsementEnabled)
            {
                var transformedEndorsement = _endorsementTransformer.Transform(PhysicalEndorsement);
                _ranger.SetFixedEndorseText(1, 1, transformedEndorsement);
            }
            else
            {
                _ranger.SetFixedEndorseText(1, 1, " ");
            }
        }

        void OnChangeOptions(object sender, _DRangerEvents_TransportChangeOptionsStateEvent e)
        {
            _ranger.SetGenericOption("ExceptionHandling", "Enabled", "false");
            _ranger.SetDriverOption("RearEndorser", "Mode", "Batch");
            _ranger.SetGenericOption("RearEndorser", "Mode", "Batch");
            _ranger.SetGenericOption("OptionalDevices", "NeedRearEndorser", "true");
            _ranger.EnableOptions();
        }

        void RangerOnTransportInExceptionState(object sender, EventArgs eventArgs)
        {
            // Both codes are read from the control during the callback and turned into text by
            // RangerErrors, which returns a fallback string for unlisted codes.
            var errorType = RangerErrors.GetException(_ranger.GetExceptionType());
            var device = RangerErrors.GetDevice(_ranger.GetExceptionDevice());
            ExceptionEvent(new RangerException(errorType, device));
        }

        void RangerOnTransportShutDownState(object sender, EventArgs eventArgs)
        {
            _connected = false;
            DisconnectedEvent(new RangerDisconnect(Reason, Resolution));
        }

        private bool _connected = false;

        public void Connect()
        {
            try
            {
                // Only control creation runs on the WinForms thread; StartUp is called afterwards
                // on the caller's thread.
                _winformsThread.Execute(() =>
                {
                    _ranger.CreateControl();
                    _controlCreated = true;
                });
                _ranger.StartUp();
            }
            catch (COMException e)
            {
                // A COMException from creation or start-up is written to the console and reported
                // as a disconnect with the plug-in message instead of being rethrown.
                Console.WriteLine(e);
                DisconnectedEvent(new RangerDisconnect(ComReason, ComResolution));
            }
        }

        public void Disconnect()
        {
            if (_controlCreated)
            {
                StopScanning();
                _ranger.ShutDown();
            }
        }

        public void StopScanning()
        {
            if (_controlCreated && _ranger.GetTransportState() == FeedingState)
            {
                // A temporary handler signals when the transport returns to ready-to-feed. The
                // wait is capped at 2000 ms, and the handler is removed afterwards whether or not
                // the signal came.
                var threadSignal = new AutoResetEvent(false);

                _DRangerEvents_TransportReadyToFeedStateEventHandler feedFinished = 
                    (sender, @event) => threadSignal.Set();

                _ranger.TransportReadyToFeedState += feedFinished;
                _ranger.StopFeeding();
                threadSignal.WaitOne(2000);
                _ranger.TransportReadyToFeedState -= feedFinished;
            }
        }

        public void Scan()
        {
            if (_controlCreated)
            {
                var feedType = FeedContinuously ? 2 : 0;
                _ranger.StartFeeding(feedType, 0);
            }
        }

        private byte[] GetImage(Sides transportSide)
        {
            // Count and address come from the control for the given side in the bitonal color
            // type. The int address becomes an IntPtr, and Marshal.Copy copies that many bytes
            // into a new managed array.
            int imageBytes = _ranger.GetImageByteCount((int) transportSide, BitonalColorType);
            var managedImage = new byte[imageBytes];
            int unmanagedImagePointer = _ranger.GetImageAddress((int) transportSide, BitonalColorType);
            Marshal.Copy(new IntPtr(unmanagedImagePointer), managedImage, 0, imageBytes);
            return managedImage;
        }

        private void OnTransportItemInPocket(object sender, _DRangerEvents_TransportItemInPocketEvent e)
        {
            // In the MICR text, b, c, -, d and ! are replaced in turn by $, <, =, : and ?.
            var item = new RangerDocument 
                        {
                            FrontImage = GetImage(Sides.TransportFront), 
                            BackImage = GetImage(Sides.TransportRear),
                            Micr = _ranger.GetMicrText(1).Replace('b', '$').Replace('c', '<').Replace('-', '=').Replace('d', ':').Replace('!', '?'),
                            SequenceNumber = _sequenceNumberProvider.CurrentSequenceNumber
                        };
            // The document keeps the number read above. The provider is advanced before the event
            // fires, so handlers already see the next number as current.
            _sequenceNumberProvider.IncrementSequenceNumber();
            NewDocumentEvent(item);
        }
    }
}
