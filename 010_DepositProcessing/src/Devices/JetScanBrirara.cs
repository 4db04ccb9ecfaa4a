/*
 * Manages one counting and scanning device reached through a data receiver client. It picks a
 * device from the receiver's list, reserves it, and tracks its connection status with a reason and
 * a resolution text. It also turns incoming messages into events for cash totals, scanned
 * documents, invalidated documents, batch ends and mode changes. Connection starts from three
 * places: explicit Connect, data receiver state changes and device list changes. The last two go
 * through AutomaticConnect, which is switched off once the user releases the device. A reservation
 * completes only when a DevConnected message arrives, and that device name is stored in the
 * registry so a later Connect or list update selects it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraviTia;
using VelroTo;
using DepositLicensing;
using Microsoft.Win32;

namespace DepositProcessing.Devices
{
    public class JetScanBrirara : IJetScanBrirara, IConnectable, IDocumentScanner, ICurrencyCounter
    {
        /// <summary>
        /// These texts are also the case labels in SetDeviceDisconnected, so editing one changes
        /// which resolution text it gets. Reasons 2 and 6 fall to the default resolution.
        /// </summary>
        private const string deviceReason1 = "Lost connection to briraRa.";
        private const string deviceReason2 = "The briraRa is not connected to the PC or the briraRa name is incorrect.";
        private const string deviceReason3 = "Lost connection to Data Receiver.";
        private const string deviceReason4 = "The briraRa is already in use by another user.";
        private const string deviceReason5 = "Manually disconnected from the briraRa";
        private const string deviceReason6 = "No devices are connected to the PC.";
        /// <summary>
        /// Path under HKEY_LOCAL_MACHINE whose MachineName value holds the last device that
        /// confirmed a connection.
        /// </summary>
        private const string RegistryKey = "SOFTWARE\\LanviTo\\VELLENO\\Deposit";
        private readonly IDataReceiverClient _dataReceiverClient;
        private readonly VelroTo.IRegistrySettings _registrySettings;
        private readonly DeviceStatus _briraraStatus;
        /// <summary>
        /// Maps a document sequence number to its pocket number, for documents delivered but not
        /// yet validated. ValDoc removes entries, and PocketCancelled removes them and reports them
        /// invalid.
        /// </summary>
        private readonly Dictionary<uint, int> _pocketDocuments;
        /// <summary>
        /// True after construction and after Connect; false after ReleaseDevice, so receiver and
        /// list changes stop reconnecting until Connect is called again.
        /// </summary>
        private bool automaticConnect;
        private string _previousConnectedMachine;

        public JetScanBrirara(IDataReceiverClient dataReceiverClient, VelroTo.IRegistrySettings registrySettings)
        {
            _briraraStatus = new DeviceStatus("briraRa");
            _pocketDocuments = new Dictionary<uint, int>();
            automaticConnect = true;

            _dataReceiverClient = dataReceiverClient;
            _registrySettings = registrySettings;

            _dataReceiverClient.MessageReceived += HandleCaMessage;
            // Lets the status object trigger a manual release, which also turns off automatic
            // reconnect.
            _briraraStatus.DisconnectAction = Disconnect;
            _dataReceiverClient.Status.PropertyChanged += DataReceiverConnectionChanged;
            _dataReceiverClient.Devices.CollectionChanged += DeviceListChanged;
        }

        public void Connect()
        {
            automaticConnect = true;
            // Reloads the remembered device name, so the next list update prefers it again after
            // an earlier manual release.
            _previousConnectedMachine = _registrySettings.GetString(RegistryHive.LocalMachine, RegistryKey, "MachineName");
            ConnectToDevice(_briraraStatus.SelectedSubDevice);
        }

        public void Disconnect()
        {
            ReleaseDevice(_briraraStatus.SelectedSubDevice);
        }

        public DeviceStatus Status
        {
            get { return _briraraStatus; }
        }

        public void SetMediaType(ProcessingMode procMode)
        {
            // Only the fifth configuration field is filled, with the enum member's name; every
            // other field is sent empty.
            string empty = String.Empty;
            _dataReceiverClient.SendMessage(
                new SetDevCfg(
                    OperationMode.VELLENO,
                    empty,
                    empty,
                    empty,
                    procMode.ToString(),
                    empty,
                    empty,
                    empty,
                    empty));
        }

        public bool Muted { get; set; }

        public void StartCounting()
        {
            _dataReceiverClient.SendMessage(new StartCounting(OperationMode.VELLENO));
        }

        public void StopCounting()
        {
            _dataReceiverClient.SendMessage(new StopCounting(OperationMode.VELLENO));
        }

        public void GetDeviceConfig()
        {
            _dataReceiverClient.SendMessage(new GetDevCfg(OperationMode.VELLENO));
        }

        /// <summary>
        /// Each event starts with an empty handler so the message handlers can invoke it without a
        /// null check.
        /// </summary>
        public event Action<DenominationTotals> CashValueUpdated = c => { };

        public event Action BatchEnded = () => { };

        public event Action<ScannerDocument> IncomingDocument = c => { };

        public event Action<InvalidDocumentList> DocumentsInvalidated = c => { };

        public event Action<ProcessingMode> ModeChanged = c => { };

        private void DataReceiverConnectionChanged(object sender,
            System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Other property changes on the receiver status are ignored.
            if (propertyChangedEventArgs.PropertyName == "State")
            {
                if (_dataReceiverClient.Status.State == ConnectionState.Disconnected)
                {
                    SetDeviceDisconnected(deviceReason3);
                }
                // Runs after the disconnect handling so a receiver that has just reconnected
                // immediately retries the selected device.
                AutomaticConnect();
            }
        }

        private void ConnectToDevice(string deviceName)
        {
            // A device that is Connecting or Connected is left alone, which keeps repeated
            // triggers from sending duplicate reservations.
            if (_briraraStatus.State == ConnectionState.Disconnected &&
                _dataReceiverClient.Status.State == ConnectionState.Connected)
            {
                // A null name means the device list has never offered a device to select.
                if (deviceName == null)
                {
                    SetDeviceDisconnected(deviceReason6);
                }
                else
                {
                    // Stays Connecting until a DevConnected message sets Connected or a -150 Nak
                    // sets Disconnected.
                    _briraraStatus.State = ConnectionState.Connecting;
                    ReserveDevice(deviceName);
                }
            }
        }

        private void HandleCaMessage(CAMessage msg)
        {
            try
            {
                // While muted, only Nak, DevConnected and DevDisconnected get through, so
                // connection status keeps updating but document and count messages are discarded.
                if (Muted && !IsConnectivityMessage(msg.Type))
                    return;

                switch (msg.Type)
                {
                    case CAMessageType.DevConnected:
                        ProcessDevConnectedMessage((DevConnected) msg);
                        break;
                    case CAMessageType.Nak:
                        processNak((Nak) msg);
                        break;
                    case CAMessageType.CountValues:
                        processCountValuesMessage((CountValues) msg);
                        break;
                    case CAMessageType.ValDoc:
                        processValDoc((ValDoc) msg);
                        break;
                    case CAMessageType.EndBatch:
                        processEndBatch();
                        break;
                    case CAMessageType.EndSub:
                        processEndSub((EndSub) msg);
                        break;
                    case CAMessageType.Document:
                        processDocument((Document) msg);
                        break;
                    case CAMessageType.DevDisconnected:
                        ProcessDevDisconnected();
                        break;
                    case CAMessageType.DevCfgEx:
                        ProcessDevCfgEx((DevCfgEx) msg);
                        break;
                    case CAMessageType.DevCfg:
                        ProcessDevCfg((DevCfg) msg);
                        break;
                    case CAMessageType.PocketCancelled:
                        ProcessPocketCancelled((PocketCancelled) msg);
                        break;
                }
            }
            catch (Exception e)
            {
                // Any exception, such as a failed cast or number parse, drops just this message
                // after the console log; message types not listed above are ignored.
                Console.WriteLine("Error processing message of type: " + msg.Type + "\nError: " + e.Message);
            }
        }

        private bool IsConnectivityMessage(CAMessageType msg)
        {
            return msg == CAMessageType.Nak ||
                   msg == CAMessageType.DevConnected ||
                   msg == CAMessageType.DevDisconnected;
        }

        private void ProcessPocketCancelled(PocketCancelled msg)
        {
            var pocketNumber = Int32.Parse(msg.PocketNumber);
            // The keys are copied into a list first because removing them from the dictionary
            // while enumerating Keys would throw. For example, with {101→1, 102→2, 103→1} and
            // pocket "1", documents 101 and 103 are reported invalid and only 102→2 remains.
            List<uint> invalidDocuments = (from sequenceNumber in _pocketDocuments.Keys
                where _pocketDocuments[sequenceNumber] == pocketNumber
                select sequenceNumber).ToList();
            foreach (uint sequenceNumber in invalidDocuments)
            {
                _pocketDocuments.Remove(sequenceNumber);
            }
            DocumentsInvalidated(new InvalidDocumentList(invalidDocuments));
        }

        private void ProcessDevCfg(DevCfg msg)
        {
            // Enum.Parse needs the exact member name; an unknown name throws and the message is
            // dropped by the handler above.
            var mode = (ProcessingMode) Enum.Parse(typeof (ProcessingMode), msg.DepProcMode);
            ModeChanged(mode);
        }

        private void ProcessDevCfgEx(DevCfgEx msg)
        {
            // The extended configuration carries only a check flag, so any state other than check
            // mode is treated as currency.
            var mode = msg.CheckEnabled ? ProcessingMode.CHECK : ProcessingMode.CURRENCY;
            ModeChanged(mode);
        }

        private void ProcessDevDisconnected()
        {
            SetDeviceDisconnected(deviceReason1);
        }

        private void SetDeviceDisconnected(string reason)
        {
            string disconnectResolution;
            switch (reason)
            {
                case deviceReason1:
                    disconnectResolution =
                        "Follow standard procedures to ensure the device is connected to the Data Receiver and then press the reconnect button.";
                    break;
                case deviceReason3:
                    disconnectResolution = "Resolve the Data Receiver connection issue.";
                    break;
                case deviceReason4:
                    disconnectResolution = "Please ensure the correct device is selected and press the reconnect button.";
                    break;
                case deviceReason5:
                    disconnectResolution = "Please select a device from the list and click reconnect.";
                    break;
                default:
                    disconnectResolution =
                        "Please ensure the device is connected to the Data Receiver and then press the reconnect button.";
                    break;
            }
            // All three status fields are set together so the reason and resolution always
            // describe the latest disconnect.
            _briraraStatus.State = ConnectionState.Disconnected;
            _briraraStatus.DisconnectReason = reason;
            _briraraStatus.DisconnectResolution = disconnectResolution;
        }

        private void processDocument(Document msg)
        {
            // The pocket is recorded before the event is raised. A repeated sequence number makes
            // Add throw, and that document is then never raised.
            _pocketDocuments.Add(msg.SequenceNumber, msg.PocketNumber);
            // Both sides are TIFF-compressed before they go into the ScannerDocument handed to
            // listeners.
            byte[] frontImage = PribeDex.TiffCompress.compress(msg.FrontImage);
            byte[] backImage = PribeDex.TiffCompress.compress(msg.BackImage);
            var doc = new ScannerDocument(msg.DocType, msg.Denomination, msg.SequenceNumber, msg.Serial, frontImage,
                backImage);
            IncomingDocument(doc);
        }

        private void processEndBatch()
        {
            BatchEnded();
        }

        private void processEndSub(EndSub endSub)
        {
            CashValueUpdated(new DenominationTotals(int.Parse(endSub.BatchNumber),
                int.Parse(endSub.SubBatchNumber),
                new Dictionary<decimal, int>(endSub.DenominationBreakdown)));
        }

        private void processValDoc(ValDoc msg)
        {
            // Select is deferred, so each entry is parsed during the loop. A bad entry throws
            // partway, leaving the earlier removals in place. Numbers not in the map are skipped
            // without error.
            IEnumerable<uint> validSequenceNumbers = msg.ValidList.Select(uint.Parse);

            foreach (uint sequenceNumber in validSequenceNumbers)
            {
                _pocketDocuments.Remove(sequenceNumber);
            }
        }

        private void processCountValuesMessage(CountValues msg)
        {
            CashValueUpdated(new DenominationTotals(msg.Denominations, msg.Counts, msg.BatchID, msg.SubBatchID));
        }

        private void processNak(Nak msg)
        {
            // Only code -150 changes the status: a reason containing "RESERVED" (case-sensitive)
            // means another user holds the device, and any other -150 reason means it is absent or
            // misnamed. Other Nak codes are ignored.
            if (msg.Code == "-150")
            {
                if (msg.Reason.Contains("RESERVED"))
                {
                    SetDeviceDisconnected(deviceReason4);
                }
                else
                {
                    SetDeviceDisconnected(deviceReason2);
                }
            }
        }

        private void DeviceListChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            var subDevices = _briraraStatus.SubDevices;
            subDevices.Update(_dataReceiverClient.Devices);

            // The remembered device wins; otherwise the first listed device is chosen. With an
            // empty list the previous selection is kept.
            if (subDevices.Contains(_previousConnectedMachine))
            {
                _briraraStatus.SelectedSubDevice = _previousConnectedMachine;
            }
            else if (subDevices.Count > 0)
            {
                _briraraStatus.SelectedSubDevice = subDevices[0];
            }
            AutomaticConnect();
        }

        private void AutomaticConnect()
        {
            if (_dataReceiverClient.Status.State == ConnectionState.Connected && automaticConnect)
            {
                ConnectToDevice(_briraraStatus.SelectedSubDevice);
            }
        }

        private void ProcessDevConnectedMessage(DevConnected msg)
        {
            _previousConnectedMachine = msg.Device;
            // Saved so a later Connect, or a later list update, selects this same device again.
            _registrySettings.SetValue(RegistryHive.LocalMachine, RegistryKey, "MachineName", msg.Device);
            _briraraStatus.State = ConnectionState.Connected;
        }

        private void ReserveDevice(string deviceName)
        {
            _dataReceiverClient.SendMessage(new ConnectDev(OperationMode.VELLENO, deviceName, false));
        }

        private void ReleaseDevice(string deviceName)
        {
            // Turned off before anything else so status and list changes triggered by the release
            // do not reserve the device again.
            automaticConnect = false;
            _dataReceiverClient.SendMessage(new DisconnectDev(OperationMode.None, deviceName));
            // The status goes to Disconnected at once, without waiting for a reply from the
            // receiver.
            SetDeviceDisconnected(deviceReason5);
        }
    }
}
