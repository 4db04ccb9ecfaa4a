// Stand-in for the DepositProxy WCF service that 012_DepositManager SendViaProxy uploads to (the service is not
// in the tree). Self-hosted over BasicHttpBinding on a loopback URL. It stores what it is sent: each deposit's XML,
// its deposit file or its files appended chunk by chunk, and answers DepositComplete/FileComplete by comparing
// the MD5 of what it stored with the MD5 the client computed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.ServiceModel;

namespace DepositProxyHost
{
    [ServiceContract(Name = "IDepositProxy")]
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

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class DepositProxy : IDepositProxy
    {
        private readonly string storeFolder;

        /// <summary>Each completed deposit or file with whether its MD5 matched, e.g. "3/deposit.dat True".</summary>
        public readonly List<string> Completed = new List<string>();

        public DepositProxy(string storeFolder)
        {
            this.storeFolder = storeFolder;
        }

        public string StartDeposit(string DepositXml)
        {
            string id = Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Path.Combine(storeFolder, id));
            File.WriteAllText(Path.Combine(storeFolder, id, "deposit.xml"), DepositXml);
            return id;
        }

        public int AppendDepositData(string DepositID, byte[] dataChunk)
        {
            return Append(DepositPath(DepositID, "deposit.dat"), dataChunk);
        }

        public bool DepositComplete(string DepositID, string MD5)
        {
            return Complete(DepositPath(DepositID, "deposit.dat"), MD5);
        }

        public int AppendFileData(string DepositID, string filename, byte[] dataChunk)
        {
            return Append(DepositPath(DepositID, filename), dataChunk);
        }

        public bool FileComplete(string DepositID, string filename, string orgMD5)
        {
            return Complete(DepositPath(DepositID, filename), orgMD5);
        }

        /// <summary>The stored path of a file of a started deposit; names stay inside the deposit's folder.</summary>
        private string DepositPath(string depositID, string filename)
        {
            string folder = Path.GetFullPath(Path.Combine(storeFolder, Path.GetFileName(depositID)));
            if (!Directory.Exists(folder))
                throw new FaultException("Unknown deposit " + depositID);
            string path = Path.GetFullPath(Path.Combine(folder, filename.Replace('\\', '/').TrimStart('/')));
            if (!path.StartsWith(folder + Path.DirectorySeparatorChar))
                throw new FaultException("File name outside the deposit: " + filename);
            return path;
        }

        private static int Append(string path, byte[] chunk)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream file = new FileStream(path, FileMode.Append, FileAccess.Write))
                file.Write(chunk, 0, chunk.Length);
            return chunk.Length;
        }

        private bool Complete(string path, string md5)
        {
            if (!File.Exists(path))
                return false;
            string stored;
            using (MD5 hash = MD5.Create())
            using (FileStream file = File.OpenRead(path))
                stored = BitConverter.ToString(hash.ComputeHash(file));
            bool match = string.Equals(stored, md5, StringComparison.OrdinalIgnoreCase);
            lock (Completed)
                Completed.Add(path.Substring(storeFolder.Length).TrimStart(Path.DirectorySeparatorChar) + " " + match);
            return match;
        }
    }

    /// <summary>Hosts one DepositProxy at a loopback URL such as http://127.0.0.1:37008/DepositProxy.</summary>
    public class DepositProxyServer
    {
        private readonly ServiceHost host;
        public readonly DepositProxy Service;

        public DepositProxyServer(string url, string storeFolder)
        {
            Directory.CreateDirectory(storeFolder);
            Service = new DepositProxy(Path.GetFullPath(storeFolder));
            host = new ServiceHost(Service, new Uri(url));
            BasicHttpBinding binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            host.AddServiceEndpoint(typeof(IDepositProxy), binding, "");
        }

        public void Start()
        {
            host.Open();
        }

        public void Stop()
        {
            host.Close();
        }
    }
}
