using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace DepositManager.DepositProxyService
{
    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class DepositProxyClient : ClientBase<IDepositProxy>, IDepositProxy
    {
        public DepositProxyClient()
        {
        }

        public DepositProxyClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }

        public DepositProxyClient(string endpointConfigurationName, string remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public DepositProxyClient(string endpointConfigurationName, EndpointAddress remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public DepositProxyClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public string StartDeposit(string DepositXml)
        {
            return Channel.StartDeposit(DepositXml);
        }

        public int AppendDepositData(string DepositID, byte[] dataChunk)
        {
            return Channel.AppendDepositData(DepositID, dataChunk);
        }

        public bool DepositComplete(string DepositID, string MD5)
        {
            return Channel.DepositComplete(DepositID, MD5);
        }

        public int AppendFileData(string DepositID, string filename, byte[] dataChunk)
        {
            return Channel.AppendFileData(DepositID, filename, dataChunk);
        }

        public bool FileComplete(string DepositID, string filename, string orgMD5)
        {
            return Channel.FileComplete(DepositID, filename, orgMD5);
        }
    }
}
