using System.Data;
using DraviTia;

namespace EvbeVio
{
    // Events of the device data adapters, handled by the receiver's DeviceInterface.
    public delegate void WriteDataEvent(string DataFilePath, byte[] DataBytes);
    public delegate void DeleteDataEvent(string DataFilePath);
    public delegate void ApplicationMessage(CAMessage msg);
    public delegate BatchRejection BatchStartHandler();

    // Batch and sub-batch completion, raised by BatchInProcess and SubBatchInProcess.
    public delegate void CABatchComplete(DataSet batchMessage, DataSet subBatchMessage, string BatchPath, string SubBatchPath);
    public delegate void CASubBatchComplete(DataSet subBatchMessage, string SubBatchPath);

    /// <summary>
    /// Why a batch start is refused; the number is sent to the device in "NAK,STARTBATCH,n;".
    /// The adapters and the receiver name the same reasons differently.
    /// </summary>
    public enum BatchRejection
    {
        NONE = 0,
        Allowed = NONE,
        Accept = NONE,
        AlreadyInBatch = 1,
        BatchInProcess = AlreadyInBatch,
        MissingParam = 2,
        BadMessage = MissingParam,
        MissingBatchName = 3,
        BadBatchNumber = MissingBatchName,
        NoDeviceID = 4,
        EXCEEDED_CONNECTION_LIMIT = 5,
        NO_LISTENERS = 6
    }
}
