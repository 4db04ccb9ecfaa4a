using System.ServiceModel;

namespace DepositManager.DepositProxyService
{
    /// <summary>
    /// The DepositProxy service contract that DepositProxyClient calls: a deposit is started with its XML, its file
    /// (or each of its files) is sent in chunks, and completion is confirmed by the MD5 of what was sent.
    /// </summary>
    [ServiceContract(ConfigurationName = "DepositProxyService.IDepositProxy")]
    public interface IDepositProxy
    {
        [OperationContract]
        string StartDeposit(string DepositXml);

        [OperationContract]
        int AppendDepositData(string DepositID, byte[] dataChunk);

        [OperationContract]
        bool DepositComplete(string DepositID, string MD5);

        [OperationContract]
        int AppendFileData(string DepositID, string filename, byte[] dataChunk);

        [OperationContract]
        bool FileComplete(string DepositID, string filename, string orgMD5);
    }
}
