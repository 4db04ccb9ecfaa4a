using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ZennoMex;
using System.Reflection;
using Microsoft.Win32;

namespace DepositLicensing
{
    internal class DepositKey
    {
        private const string fileName = "key";
        private const string fileExtension = ".emk";

        private int systemID;
        private int remainingChecks;
        private int purchasedChecks;
        private DateTime lastExecuteDate;
        private DateTime demoStartDate;
        private bool basic;
        private bool icl;

        private string requestCode = "";
        private string fullFilePath;

        private PurchaseBlockList blockPurchases = new PurchaseBlockList();

        public string FullFilePath
        {
            get { return fullFilePath; }
            set { fullFilePath = value; }
        }

        internal List<PurchaseBlock> BlockPurchases
        {
            get { return blockPurchases.PurchaseBlocks; }
        }

        public bool Basic
        {
            get { return basic; }
            set { basic = value; }
        }

        public bool ICL
        {
            get { return icl; }
            set { icl = value; }
        }

        public int PurchasedChecks
        {
            get { return purchasedChecks; }
            set { purchasedChecks = value; }
        }

        public string RequestCode
        {
            get { return requestCode; }
            set { requestCode = value; }
        }

        public int RemainingChecks
        {
            get { return remainingChecks; }
            set { remainingChecks = value; }
        }

        public DateTime LastExecuteDate
        {
            get { return lastExecuteDate; }
            set { lastExecuteDate = value; }
        }

        public DateTime DemoStartDate
        {
            get { return demoStartDate; }
            set { demoStartDate = value; }
        }

        public int SystemID
        {
            get { return systemID; }
            set { systemID = value; }
        }

        public bool RegistryExists
        {
            get
            {
                RegistryKey registry = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\LanviTo\VELLENO\Deposit");
                bool exists = false;
                if (registry != null)
                {
                    if (registry.GetValueNames().Contains("Key"))
                        exists = true;
                }
                if (registry != null)
                    registry.Close();
                return exists;
            }
        }

        public bool FileExists
        {
            get { return File.Exists(FullFilePath); }
        }

        public DepositKey()
        {
            string assemblyDir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

            FullFilePath = Path.Combine(assemblyDir, fileName + fileExtension);
        }

        /// <summary>
        /// Loads the key from the file and registry. Checks whether or not the key was tampered with
        /// </summary>
        /// <returns>A boolean value indicating if the licese key is complete and valid.</returns>
        public bool loadKey()
        {
            NamedValueCollectionEX filenvc;
            NamedValueCollectionEX regnvc;

            // Open registry exists license key
            try
            {
                regnvc = GetKeyFromRegistry();
                populateKey(regnvc);
            }
            catch
            {
                Console.WriteLine("Failed to read license key from registry.");
                return false;
            }


            // Open and read license key
            try
            {
                filenvc = GetKeyFromFile();
                populateKey(filenvc);
            }
            catch
            {
                Console.WriteLine("Failed to read license key from file.");
                return false;
            }

            // Compare license keys
            foreach (string key in regnvc.AllKeys)
            {
                if (!regnvc[key].Equals(filenvc[key]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// This function tests for reading in the file as a way to test for file tampering.
        /// </summary>
        /// <returns>True: Success in reading. False: Exception reading.</returns>
        internal bool GetKeyFromFileTest()
        {
            try
            {
                NamedValueCollectionEX filenvc = GetKeyFromFile();
                populateKey(filenvc);
            }
            catch
            {
                return false;
            }
            return true;
        }

        private void populateKey(NamedValueCollectionEX nvc)
        {
            systemID = Int32.Parse(nvc["SystemID"]);
            remainingChecks = Int32.Parse(nvc["RemainingChecks"]);
            purchasedChecks = Int32.Parse(nvc["PurchasedChecks"]);
            requestCode = nvc["RequestCode"];
            lastExecuteDate = DateTime.Parse(nvc["LastExecuteDate"]);
            demoStartDate = DateTime.Parse(nvc["DemoStartDate"]);
            blockPurchases.parse(nvc["PurchaseBlocks"]);

            basic = bool.Parse(nvc["BasicApp"]);
            icl = bool.Parse(nvc["ICL"]);
        }

        public void SaveKey()
        {
            NamedValueCollectionEX nvc = new NamedValueCollectionEX();

            nvc["SystemID"] = systemID.ToString();
            nvc["RemainingChecks"] = remainingChecks.ToString();
            nvc["PurchasedChecks"] = purchasedChecks.ToString();
            nvc["RequestCode"] = requestCode;
            nvc["LastExecuteDate"] = lastExecuteDate.ToString();
            nvc["DemoStartDate"] = demoStartDate.ToString();

            nvc["BasicApp"] = basic.ToString();
            nvc["ICL"] = icl.ToString();

            nvc["PurchaseBlocks"] = blockPurchases.ToString();

            byte[] encryptedCodes = Encryption.EncryptBlock(System.Text.Encoding.ASCII.GetBytes(nvc.ToString()));

            SaveKeyToRegistry(encryptedCodes);

            SaveKeyToFile(encryptedCodes);
        }

        public void GenKey()
        {
            NamedValueCollectionEX nvc = new NamedValueCollectionEX();


            nvc["SystemID"] = CASysInfo.GetCompositeCPU().ToString();
            nvc["RemainingChecks"] = "100000";

            nvc["RequestCode"] = "";
            nvc["LastExecuteDate"] = DateTime.Now.ToString();
            nvc["DemoStartDate"] = "7/15/2011";

            nvc["PurchaseBlocks"] = "10000:2/2/2006,20000:2/21/2009,25000:2/15/2005";

            nvc["PurchasedChecks"] = "10000";
            nvc["BasicApp"] = "true";
            nvc["ICL"] = "true";

            byte[] encryptedCodes = Encryption.EncryptBlock(System.Text.Encoding.ASCII.GetBytes(nvc.ToString()));

            SaveKeyToRegistry(encryptedCodes);

            SaveKeyToFile(encryptedCodes);
        }

        private NamedValueCollectionEX GetKeyFromFile()
        {
            if (!File.Exists(FullFilePath))
                return null;

            NamedValueCollectionEX nvc;
            using (FileStream checkFile = File.Open(FullFilePath, FileMode.Open))
            {
                byte[] bytes = new byte[4];
                checkFile.Read(bytes, 0, 4);
                int length = BitConverter.ToInt32(bytes, 0);
                BinaryReader br = new BinaryReader(checkFile);
                bytes = br.ReadBytes(length);
                bytes = Encryption.DecryptBlock(bytes);
                string codes = System.Text.Encoding.ASCII.GetString(bytes).Trim('\0');

                nvc = NamedValueCollectionEX.FromString(codes);
            }
            return nvc;
        }

        private NamedValueCollectionEX GetKeyFromRegistry()
        {
            NamedValueCollectionEX nvc = new NamedValueCollectionEX();
            RegistryKey registry = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\LanviTo\VELLENO\Deposit", true);
            if (null != registry)
            {

                byte[] encryptedCodes = (byte[])registry.GetValue("Key");

                if (null != encryptedCodes)
                {
                    byte[] decryptedCodes = Encryption.DecryptBlock(encryptedCodes);

                    string codes = System.Text.Encoding.ASCII.GetString(decryptedCodes).Trim('\0');

                    nvc = NamedValueCollectionEX.FromString(codes);
                }
            }
            return nvc;
        }

        private void SaveKeyToRegistry(byte[] btKey)
        {
            RegistryKey registry;

            try
            {
                registry = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\LanviTo\VELLENO\Deposit");
            }
            catch
            {
                registry = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\LanviTo\VELLENO\Deposit", true);
            }
            registry.SetValue("Key", btKey, RegistryValueKind.Binary);
        }

        private void SaveKeyToFile(byte[] btKey)
        {
            FileStream checkFile = File.Create(FullFilePath);
            Byte[] length = BitConverter.GetBytes(btKey.Length);
            checkFile.Write(length, 0, length.Length);
            checkFile.Write(btKey, 0, btKey.Length);
            checkFile.Close();
        }

    }
}
