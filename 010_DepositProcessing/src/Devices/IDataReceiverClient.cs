/*
 * Connectable client that exchanges CAMessage objects and exposes an observable list of device
 * names.
 */
using System;
using System.Collections.ObjectModel;
using DraviTia;

namespace DepositProcessing.Devices
{
    public interface IDataReceiverClient: IConnectable
    {
        ObservableCollection<string> Devices { get;}
        event Action<CAMessage> MessageReceived;
        void SendMessage(CAMessage message);
    }
}
