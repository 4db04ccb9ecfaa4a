/*
 * Keeps a client link to a local amount-recognition service on port 5160, forwards scanned
 * documents to it, and raises readiness and result events for the rest of deposit processing. The
 * constructor wires the host-connected, host-lost and message callbacks before it starts the
 * connection. Connect, comms_HostConnected and Disconnect share the b2BConnected flag, which
 * decides whether a start request is sent each time the host link comes up. Readiness flows
 * through isReady into OnCarLarReady, which both moves the DeviceStatus state and raises
 * CarLarReady. ImagePipelineEmpty turns an asynchronous query into a blocking answer by polling a
 * nullable field.
 */
using DepositLicensing;using System;
using System.Timers;
using System.Threading;
using DraviTia;

namespace DepositProcessing.Devices
{
    public partial class ARServiceConnection : IAmountRecognition, IConnectable
    {
        DeviceStatus stat = new DeviceStatus("Amount Recognition Service Connection");
        CAClient comms;
        /// <summary>
        /// True between Connect and Disconnect. It tells the host-connected callback to resend the
        /// start request after any reconnect.
        /// </summary>
        bool b2BConnected;
        /// <summary>
        /// Null means the latest empty-pipeline query has no answer yet.
        /// </summary>
        bool? imagePipelineEmpty = null;

        public ARServiceConnection()
        {
            comms = new CAClient();
            comms.HostConnected += comms_HostConnected;
            comms.HostLost += comms_HostLost;
            comms.MessageReceived += comms_MessageReceived;
            comms.connect("localhost", 5160);
        }
        ~ARServiceConnection()
        {	
            // Make sure we shutdown the CAClient, otherwise we will leak a connection.
            comms.ShutDown();
        }

        /// <summary>
        /// Clearing isReady goes through OnCarLarReady, so a Connected status drops to Disconnected
        /// and CarLarReady listeners receive false.
        /// </summary>
        bool comms_HostLost()
        {
            isReady = false;
            return true;
        }

        CAMessage comms_HostConnected()
        {
            // The start request is resent only if Connect was called, so a link restored after
            // Disconnect stays idle.
            if (b2BConnected)
                comms.Send(new CarLarStart(OperationMode.VELLENO));
            return null;
        }

        public void Connect()
        {
            DraviTia.FlexLog.WriteLine("ARServiceConnection Connecting", DraviTia.FlexLog.LogLevel.DEBUG, "ScanningControl");
            stat.State = ConnectionState.Connecting;
            // Set before the send or connect so that, if the link comes up later,
            // comms_HostConnected sends the start request. The status stays Connecting until the
            // service reports readiness through isReady.
            b2BConnected = true;
            if (comms.Connected)
                comms.Send(new CarLarStart(OperationMode.VELLENO));
            else
                comms.connect();
            DraviTia.FlexLog.WriteLine("ARServiceConnection Connection Complete", DraviTia.FlexLog.LogLevel.DEBUG, "ScanningControl");
        }

        public void Disconnect()
        {
            // Cleared first so a host-connected callback during shutdown does not send another
            // start request.
            b2BConnected = false;
            comms.Send(new CarLarStop(OperationMode.VELLENO));
            comms.ShutDown();
        }

        public void ClearImagePipeline()
        {
            comms.Send(new CarLarStream(OperationMode.VELLENO, CarLarStream.Info.Flush));
        }

        public bool ImagePipelineEmpty
        {
            get
            {
                if (comms.Connected)
                {
                    // Reset before sending so an answer left over from an earlier query cannot end
                    // the wait below.
                    imagePipelineEmpty = null;
                    comms.Send(new CarLarStream(OperationMode.VELLENO, CarLarStream.Info.IsEmpty));
                    int waitCounter = 0;
                    // Waits at most about one second (100 sleeps of 10 ms). If no answer arrives,
                    // the getter returns false, the same result as a non-empty pipeline.
                    while (waitCounter < 100 && imagePipelineEmpty.HasValue == false)
                    {
                        waitCounter++;
                        Thread.Sleep(10);
                    }
                    if (imagePipelineEmpty == true)
                    {
                        return true;
                    }
                    return false;
                }
                else return false;
            }
        }

        public bool IquaEnabled { get; set; }

        bool bisready = false;
        public bool isReady
        {
            get { return bisready; }
            set
            {
                // Every assignment, even one with an unchanged value, runs OnCarLarReady and
                // raises CarLarReady.
                bisready = value;
                OnCarLarReady();
            }
        }

        public DeviceStatus Status
        {
            get { return stat; }
        }

        public void CarLarDocument(ScannerDocument doc)
        {
            // A document passed in while disconnected is dropped, not queued.
            if (comms.Connected)
            {
                comms.Send(new Document(OperationMode.VELLENO, "USD", doc.Denomination, doc.DocType, doc.SequenceNumber,
                                        doc.Micr, doc.FrontImage, doc.BackImage, 0));
            }
        }

        /// <summary>
        /// Starts with an empty handler, so the delegate has a target before anyone subscribes.
        /// </summary>
        private Action<ProcessedCheck> checkRecognitionResponse = new Action<ProcessedCheck>(c => { });
        public event Action<ProcessedCheck> CarLarResultsReceived
        {
            add { checkRecognitionResponse += value; }
            remove { checkRecognitionResponse -= value; }
        }
        public void OnProcessedCheck(ProcessedCheck p)
        {
            if (checkRecognitionResponse != null)
                checkRecognitionResponse(p);
        }

        private Action<bool> checkRecognitionReady;
        public event Action<bool> CarLarReady
        {
            add { checkRecognitionReady += value; }
            remove { checkRecognitionReady -= value; }
        }
        public void OnCarLarReady()
        {
            // Only two transitions happen: Connecting becomes Connected when ready turns true, and
            // Connected becomes Disconnected when it turns false. Any other combination, such as
            // Disconnected, leaves the state unchanged.
            if ((stat.State == ConnectionState.Connecting && isReady) || (stat.State == ConnectionState.Connected && !isReady))
                stat.State = (isReady ? ConnectionState.Connected : ConnectionState.Disconnected);
            if (checkRecognitionReady != null)
                checkRecognitionReady(isReady);
        }

        private Action<string> checkRecognitionError;
        public event Action<string> CarLarError
        {
            add { checkRecognitionError += value; }
            remove { checkRecognitionError -= value; }
        }
    }
}
