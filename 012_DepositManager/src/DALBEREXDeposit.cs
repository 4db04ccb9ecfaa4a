using ICLBuilder;
using System;
using System.Collections.Generic;
using System.Linq;
using DBMDataModels;
using VELLENOCommon;
using System.Windows;

namespace DepositManager
{
    /// <summary>
    /// DALBEREX Bank Class, First class created that used the new object oriented ICL builder to help organize further classes of banks in a much
    /// better fashion. Code in this class should reflect this being the first deposit manager created.
    /// </summary>
    class DALBEREXDeposit : ICLManager
    {
        private const int DALBEREX_BUNDLE_LIMIT = 298;

        public DALBEREXDeposit() : base()
        {
            iclFactory = new ICLFactoryDALBEREX(System.IO.Path.Combine(EDepositManager.iclConfigPath, "PNCICL.ini"));
        }

        private SFTPtransfer sftp2;

        protected override FileTransfer getFileTransfer()
        {
            return new SFTPtransfer();
        }

        public override Type GetProfileType()
        {
            return typeof(DALBEREXConfig);
        }

        /// <summary>
        /// Similar to the override base ICL settings with the custom added functionality of overriding the underlying ICL sections for test files and sensitive information from the bank.
        /// </summary>
        /// <param name="cfg">DALBEREX Bank Configuration</param>
        private void overrideICLValues(DALBEREXConfig cfg)
        {
            iclFactory.setValue(ICLFactory.Section.CashLetter, "ECEInstitutionRoutingNumber", cfg.SenderECE);
            iclFactory.setValue(ICLFactory.Section.ImageView, "ECEInstitutionRoutingNumber", cfg.SenderECE);
            iclFactory.setValue(ICLFactory.Section.Bundle, "ECEInstitutionRoutingNumber", cfg.SenderECE);
            iclFactory.setValue(ICLFactory.Section.File, "ImmediateOriginRoutingNumber", cfg.SenderECE);
            iclFactory.setValue(ICLFactory.Section.CashLetter, "ECEInstitutionName", cfg.OriginName);
            iclFactory.setValue(ICLFactory.Section.File, "ImmediateOriginName", cfg.OriginName);
            iclFactory.setValue(ICLFactory.Section.Item, "DepositAccountNumberBOFD", cfg.DepositAccountNumber);
            iclFactory.setValue(ICLFactory.Section.Item, "PostingBankRoutingNumber", cfg.Posting);
            iclFactory.setValue(ICLFactory.Section.File, "TestFileIndicator", cfg.TestFile ? "T" : "P");
        }

        /// <summary>
        /// Generic create deposit functionality (Used to be where its located) but has now been moved for a more organize structure.
        /// </summary>
        /// <param name="batchList">The deposit object containing the batches to build ICL from.</param>
        protected override void CreateDepositEx(List<Batch> batchList)
        {
            iclFactory.clear();

            var accountGroups = batchList.GroupBy(
                batch =>
                {
                    return ((DALBEREXConfig)batch.BatchProfile).DepositAccountNumber;
                });
            foreach (var accountGroup in accountGroups)
            {
                CreateDepositForAccount(accountGroup);
            }

            var totalAmount = batchList.Sum(batch =>
            {
                return batch.Totals.CountedCheckTotal;
            });

            var itemCount = batchList.Sum(batch =>
            {
                return batch.allChecks.Count;
            });
            WriteICL(batchList, totalAmount, itemCount);
        }


        /// <summary>
        /// Create ICL for DALBEREX for a particular account/
        /// </summary>
        /// <param name="accountGroup"></param>
        private void CreateDepositForAccount(IEnumerable<Batch> accountGroup)
        {
            int bundleCount = 0;
            decimal totalBundleAmount = 0;
            DALBEREXConfig cfg = (DALBEREXConfig)accountGroup.First().BatchProfile;
            overrideICLValues(cfg);
            foreach (var batch in accountGroup)
            {
                foreach (CheckInfoModel check in batch.allChecks)
                {
                    AddCheck(check);
                    bundleCount++;
                    totalBundleAmount += check.Amount;
                    if (bundleCount == DALBEREX_BUNDLE_LIMIT)
                    {
                        CheckInfoModel dsc = CreateVirtualDepositSlip(bundleCount, totalBundleAmount, cfg, false);
                        AddCreditRecord(dsc);
                        EndBundle();
                        bundleCount = 0;
                        totalBundleAmount = 0;
                    }
                }
            }

            if (bundleCount > 0)
            {
                CheckInfoModel dsc = CreateVirtualDepositSlip(bundleCount, totalBundleAmount, cfg, false);
                AddCreditRecord(dsc);
            }
            try
            { EndBundle(); }
            catch { }
        }

        /// <summary>
        /// Custom override extended on behalf of the DALBEREX Bank which helps handle any special additional requirements for posting
        /// Deposit Slips and Credit Records to the bottom of the ICL.
        /// </summary>
        /// <param name="micrLine"></param>
        /// <param name="frontImageData"></param>
        /// <param name="backImageData"></param>
        /// <param name="amount"></param>
        /// <param name="imgRefKey"></param>
        /// <param name="seqNum"></param>
        public override void AddDepositSlipEx(string micrLine, byte[] frontImageData, byte[] backImageData, Decimal amount, string imgRefKey, string seqNum)
        {
            ((ICLFactoryDALBEREX)iclFactory).addDepositSlipAsFirstItem(micrLine, frontImageData, backImageData, amount, imgRefKey, Int32.Parse(seqNum));
        }

        public override void AddCreditRecordEx(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, string imgRefKey, string seqNum)
        {
            ((ICLFactoryDALBEREX)iclFactory).addDepositSlipAsFirstItem(micrLine, frontImageData, backImageData, amount, imgRefKey, Int32.Parse(seqNum));
        }

        /// <summary>
        /// To better handle SFTP established connection. (Includes cancel functionality and the ability to switch between other uploads easier.)
        /// </summary>
        protected override void transferICL()
        {
            DALBEREXConfig cfg = (DALBEREXConfig)currentIclUpload.Profiles[0];
            string inputPath = getFullDepositFilePath(currentIclUpload);
            if (cfg.NewSftpMethod == true)
                NewSftpTransfer(cfg, inputPath);
            else
                ((SFTPtransfer)transfer).upload(cfg.Address, cfg.UserName, cfg.Password, inputPath, cfg.Port, "", cfg.UploadFileName);
        }

        private void NewSftpTransfer(DALBEREXConfig cfg, string inputPath)
        {
            sftp2 = new SFTPtransfer();
            try
            {
                sftp2.UploadProgressEvent += ftp_UploadProgressEvent;
                sftp2.upload(cfg.Address, cfg.UserName, cfg.Password, inputPath, cfg.Port, "", cfg.UploadFileName, true, "aes128-cbc");
            }
            finally
            {
                sftp2.UploadProgressEvent -= ftp_UploadProgressEvent;
            }
        }

        /// <summary>
        /// Support for cancelling a SFTP upload
        /// </summary>
        public override void RequestCancelUpload()
        {
            if (sftp2 != null)
            {
                sftp2.cancelUpload();
            }
            else
            {
                base.RequestCancelUpload();
            }
        }

        /// <summary>
        /// This is common across most of the deposits, this function name can be changed to make it common.
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            return "DALBEREX ICL Deposit";
        }
    }
}
