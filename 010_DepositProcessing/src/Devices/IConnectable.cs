/*
 * Common connection contract that exposes a status plus connect and disconnect operations.
 */
namespace DepositProcessing.Devices
{
    public interface IConnectable
    {
        DeviceStatus Status { get; }
        void Connect();
        void Disconnect();
    }
}
