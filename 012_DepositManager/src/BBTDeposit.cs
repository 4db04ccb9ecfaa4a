using System;
using System.IO;
using System.Collections.Generic;
using DBMDataModels;
using DrataTix;
using ICLBuilder;
using System.Security;

namespace DepositManager
{
    class BBTDeposit : ICLManager
    {
        public BBTDeposit()
        {
            iclFactory = new ICLFactoryBBT(System.IO.Path.Combine(EDepositManager.iclConfigPath, "BBTICL.ini"));
        }

        /// <summary>
        /// Overrides values form the INI file with values from the
        /// BBT profile. Unlike other banks, BBT does not specify all
        /// header information in the INI file
        /// </summary>
        private void overrideICLValues(BBTConfig cfg)
        {
            iclFactory.setValue(ICLFactory.Section.Bundle, "ECEInstitutionRoutingNumber", cfg.ClientID);
            iclFactory.setValue(ICLFactory.Section.Bundle, "WorkAndClientID", getWorkAndClientID(cfg));
            iclFactory.setValue(ICLFactory.Section.Bundle, "UseAscii", cfg.UseAscii.ToString());
            iclFactory.setValue(ICLFactory.Section.File, "TestFileIndicator", cfg.TestFile ? "T" : "P");
        }

        private string getWorkAndClientID(BBTConfig cfg)
        {
            int zerosToAdd = 8 - cfg.ClientID.Length;
            string result = cfg.ClientID;
            if (zerosToAdd > 0)
            {
                for (int i = 0; i < zerosToAdd; i++)
                    result = "0" + result;
            }
            result = "01" + result;
            return result;
        }

        protected override FileTransfer getFileTransfer()
        {
            return new FTPTransfer();
        }

        public override Type GetProfileType()
        {
            return typeof(BBTConfig);
        }

        protected override void CreateDepositEx(List<Batch> batchList)
        {
            //The batch profiles are required to all have the
            //same values, so we will just use the first profile
            BBTConfig cfg = (BBTConfig)batchList[0].BatchProfile;

            //Some ICL configuration values are specified in the 
            //BBTICL.ini file and others are in the batch profile
            //We need to override the ini values with values from
            //the bank profile
            overrideICLValues(cfg);

            //Clear out the old check and deposit values
            iclFactory.clear();

            decimal totalAmount = 0M;
            int itemCount = 0;
            //Add the checks from the batch list
            foreach (Batch b in batchList)
            {
                totalAmount += b.Totals.CountedCheckTotal;
                itemCount += b.allChecks.Count;
            }

            CheckInfoModel dep = CreateVirtualDepositSlip(itemCount, totalAmount, cfg, true);
            AddDepositSlip(dep);

            foreach (Batch b in batchList)
            {
                foreach (CheckInfoModel cm in b.allChecks)
                {
                    AddCheck(cm);
                }
            }

            //write the deposit file to the disk
            WriteICL(batchList, totalAmount, itemCount);
        }

        public override void AddDepositSlipEx(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, string imgRefKey, string seqNum)
        {
            iclFactory.addCheck(micrLine, frontImageData, backImageData, amount, imgRefKey, seqNum);
        }

        protected override string BuildFileName(DateTime date, Profile cfg)
        {
            string timeString = date.ToString("yyyyMMddHHmmss");
            BBTConfig bbtCfg = (BBTConfig)cfg;
            string company = bbtCfg.CompanyName;
            string testCharacter = getTestCharacter(bbtCfg);
            string fileName = company + "_" + timeString + "_" + testCharacter + GetFileExtension();
            return fileName;
        }

        protected override string GetFileExtension()
        {
            return ".X937I"; 
        }

        private string getTestCharacter(BBTConfig cfg)
        {
            if (cfg.TestFile == false)
                return "P";
            else
                return "T";
        }

        protected override void transferICL()
        {
            FTPTransfer ftp = (FTPTransfer)this.transfer;
            FileInfo file = new FileInfo(getFullDepositFilePath(currentIclUpload));
            BBTConfig cfg = (BBTConfig)currentIclUpload.Profiles[0];
            ftp.upload(file, cfg.Address, cfg.UserName, cfg.Password, cfg.Digital_Certificate_Path, cfg.Digital_Certificate_Passphrase, cfg.Inbound_Path, cfg.Use_SSL);
        }

        public override string ToString()
        {
            return "BB&T ICL Deposit";
        }
    }
}
