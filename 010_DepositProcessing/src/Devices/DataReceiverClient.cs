/*
 * The deposit application's link to the Data Receiver service: a DraviTia CAClient that keeps
 * reconnecting, asks for the device list on connect and whenever the receiver's status broadcast
 * reports another device count, and hands every message on to MessageReceived.
 */
using System;
using System.Collections.ObjectModel;
using DraviTia;
using VelroTo;

namespace DepositProcessing.Devices
{
    public class DataReceiverClient : IDataReceiverClient
    {
        private readonly CAClient _client = new CAClient();
        private readonly DeviceStatus _status = new DeviceStatus("Data Receiver");
        private readonly ObservableCollection<string> _devices = new ObservableCollection<string>();
        private readonly string _host;
        private readonly int _port;

        public DataReceiverClient(string host, int port)
        {
            _host = host;
            _port = port;
            _client.HostConnected += OnHostConnected;
            _client.HostLost += OnHostLost;
            _client.MessageReceived += OnMessageReceived;
        }

        public ObservableCollection<string> Devices
        {
            get { return _devices; }
        }

        public event Action<CAMessage> MessageReceived = m => { };

        public DeviceStatus Status
        {
            get { return _status; }
        }

        public void Connect()
        {
            _status.State = ConnectionState.Connecting;
            _client.connect(_host, _port);
        }

        public void Disconnect()
        {
            _client.ShutDown();
            _status.State = ConnectionState.Disconnected;
        }

        public void SendMessage(CAMessage message)
        {
            _client.Send(message);
        }

        private CAMessage OnHostConnected()
        {
            _status.State = ConnectionState.Connected;
            return new ListAllDev(OperationMode.VELLENO);
        }

        private bool OnHostLost()
        {
            _status.State = ConnectionState.Disconnected;
            return true;
        }

        private CAMessage OnMessageReceived(CAMessage msg)
        {
            switch (msg.Type)
            {
                case CAMessageType.DevList:
                    _devices.Update(((DevList)msg).DeviceList);
                    break;
                case CAMessageType.AvailDevList:
                    _devices.Update(((AvailDevList)msg).DeviceList);
                    break;
                case CAMessageType.CAReceiverStatusMessage:
                    if (((CAReceiverStatusMessage)msg).DeviceCount != _devices.Count)
                        _client.Send(new ListAllDev(OperationMode.VELLENO));
                    break;
            }
            MessageReceived(msg);
            return null;
        }
    }
}
