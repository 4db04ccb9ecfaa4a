using System.Collections.Generic;
using System.IO;
using System.Linq;
using DidiSoft.Pgp.Exceptions;
using ICLBuilder;
using VELLENOCommon;
using Renci.SshNet;

namespace DepositManager
{
    public class ChaseDeposit : ICLManager
    {
        /// <summary>
        /// the path to the ini for generating ICL files
        /// </summary>
        private const string IniPath = @"ChaseICL.ini";

        /// <summary>
        /// The name of this deposit type
        /// </summary>
        private const string DepositName = "Chase ICL Deposit";

        /// <summary>
        /// constructs a new ChaseDeposit object
        /// </summary>
        public ChaseDeposit()
        {
            iclFactory = new ICLFactory(Path.Combine(EDepositManager.iclConfigPath, IniPath));
        }

        /// <summary>
        /// chase ICLinis require some different values, so overwrite them here prior to ICL building
        /// </summary>
        /// <param name="cfg"></param>
        private void OverrideIclValues(ChaseConfig cfg)
        {
            iclFactory.setValue(ICLFactory.Section.File, "TestFileIndicator", cfg.TestFile ? "T" : "P");
            iclFactory.setValue(ICLFactory.Section.File, "ImmediateOriginRoutingNumber", cfg.ImmediateOriginRoutingNumber);
            iclFactory.setValue(ICLFactory.Section.File, "ImmediateOriginName", cfg.ImmediateOriginName);

            iclFactory.setValue(ICLFactory.Section.Bundle, "ECEInstitutionRoutingNumber", cfg.UniqueCustomerIdentifier);
            iclFactory.setValue(ICLFactory.Section.CashLetter, "OriginatorContactPhoneNumber", cfg.OriginPhoneNumber);

            iclFactory.setValue(ICLFactory.Section.Bundle, "ECEInstitutionRoutingNumber", cfg.UniqueCustomerIdentifier);
        }

        /// <summary>
        /// customized deposit creation for chase ICLs
        /// </summary>
        /// <param name="batchList">the list of checks to use in this deposit</param>
        protected override void CreateDepositEx(List<DBMDataModels.Batch> batchList)
        {
            iclFactory.clear();

            var cfg = (ChaseConfig)batchList.First().BatchProfile;
            OverrideIclValues(cfg);

            var totalAmount = batchList.Sum(batch => batch.Totals.CountedCheckTotal);
            var itemCount = batchList.Sum(batch => batch.allChecks.Count);

            foreach (var batch in batchList)
            {
                foreach (var check in batch.allChecks)
                {
                    AddCheck(check);
                }
            }

            WriteICL(batchList, totalAmount, itemCount);
        }

        /// <summary>
        /// Overriden to add deposit slips as regular check items.
        /// </summary>
        /// <param name="micrLine"></param>
        /// <param name="frontImageData"></param>
        /// <param name="backImageData"></param>
        /// <param name="amount"></param>
        /// <param name="imgRefKey"></param>
        /// <param name="seqNum"></param>
        public override void AddDepositSlipEx(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, string imgRefKey, string seqNum)
        {
            iclFactory.addCheck(micrLine, frontImageData, backImageData, amount, imgRefKey, seqNum);
        }

        /// <summary>
        /// gets an sftp transfer instance
        /// </summary>
        /// <returns></returns>
        protected override FileTransfer getFileTransfer()
        {
            return new SFTPtransfer();
        }

        /// <summary>
        /// gets the type of profile for this bank type
        /// </summary>
        /// <returns></returns>
        public override System.Type GetProfileType()
        {
            return typeof(ChaseConfig);
        }

        /// <summary>
        /// Chase has a very specific naming convention, so overwrite it here
        /// </summary>
        /// <param name="date"></param>
        /// <param name="cfg"></param>
        /// <returns></returns>
        protected override string BuildFileName(System.DateTime date, DrataTix.Profile cfg)
        {
            var strTime = date.ToString("MMddyyyyHHmmss");
            var customerName = ((ChaseConfig)cfg).CustomerName;
            var fileName = customerName + "." + strTime + GetFileExtension();
            return fileName;
        }

        /// <summary>
        /// chase wants a .x937 extension
        /// </summary>
        /// <returns></returns>
        protected override string GetFileExtension()
        {
            return ".x937";
        }

        /// <summary>
        /// chase has several additional requirements for the upload file, so over write it here
        /// </summary>
        protected override void transferICL()
        {
            var cfg = (ChaseConfig)currentIclUpload.Profiles.First();
            var filePath = getFullDepositFilePath(currentIclUpload);
            var signedFilepath = filePath + ".signed";

            FileManager.DecryptFile(filePath);

            try
            {
                PGPEncryption.SignFile(filePath, cfg.PgpPrivateKeyPath, cfg.PgpPrivateKeyPassword, signedFilepath);
            }
            catch (FileNotFoundException ex)
            {
                throw new FileNotFoundException("Incorrect PGP Private Key Path. " + ex.Message, ex.InnerException);
            }
            catch (WrongPasswordException ex)
            {
                throw new WrongPasswordException("Incorrect PGP Private Key Password.", ex.InnerException);
            }
            finally
            {
                FileManager.EncryptFile(filePath);
            }
            
            var SSFTP = (SFTPtransfer)transfer;
            var connection = GetConnectionInfo(cfg.SftpAddress, cfg.SftpPort, cfg.SftpUserName, cfg.SftpPassword, "aes128-cbc");
            var fileName = Path.GetFileName(filePath);
            try
            {
                SSFTP.Upload(connection, signedFilepath, cfg.SftpDestinationPath, fileName, true);
            }
            finally
            {
                File.Delete(signedFilepath);
            }
        }

        public override string ToString()
        {
            return DepositName;
        }
    }    
}
