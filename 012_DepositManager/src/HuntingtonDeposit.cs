/*
 * Builds an ICL deposit file with one bundle per deposit account and sends it over SFTP.
 * CreateDepositEx applies the profile values to the ICL factory and groups the batches by account
 * number. For each group it adds a virtual deposit slip, then every check, then closes the bundle.
 * It then writes the file with the totals of all batches, and transferICL uploads the written file
 * under a timestamped name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ICLBuilder;

namespace DepositManager
{
    public class HuntingtonDeposit : ICLManager
    {
        private const string IniPath = "HuntingtonICL.ini";
        private const string DepositName = "Huntington ICL Deposit";
        /// <summary>
        /// Format for the virtual slip's MICR line. {0} takes the account number, so account
        /// "12345" yields ":598911106:12345&lt;".
        /// </summary>
        private const string DepositSlipMicr = ":598911106:{0}<";

        public HuntingtonDeposit()
        {
            // Field defaults come from this ini file in the shared ICL config folder.
            iclFactory = new ICLFactoryHNB(System.IO.Path.Combine(EDepositManager.iclConfigPath, IniPath));
        }

        /// <summary>
        /// to override default ICL ini values if required
        /// </summary>
        /// <param name="cfg"></param>
        private void overrideICLValues(HuntingtonConfig cfg)
        {
            iclFactory.setValue(ICLFactory.Section.File,"ImmediateOriginName", cfg.OriginName);
            iclFactory.setValue(ICLFactory.Section.File, "TestFileIndicator", cfg.TestFile ? "T" : "P");
            iclFactory.setValue(ICLFactory.Section.File, "ImmediateOriginPhoneNumber", cfg.OriginPhoneNumber);
            iclFactory.setValue(ICLFactory.Section.File, "ImmediateDestinationRoutingNumber", cfg.ImmediateDestinationRoutingNumber);
            iclFactory.setValue(ICLFactory.Section.File, "ImmediateOriginContactName", cfg.ContactName);

            iclFactory.setValue(ICLFactory.Section.Bundle, "ECEInstitutionRoutingNumber", cfg.ECEInstitutionRoutingNumber);
            iclFactory.setValue(ICLFactory.Section.Bundle, "DestinationRoutingNumber", cfg.ImmediateDestinationRoutingNumber);
            iclFactory.setValue(ICLFactory.Section.CashLetter, "OriginatorContactName", cfg.ContactName);
            iclFactory.setValue(ICLFactory.Section.CashLetter, "OriginatorContactPhoneNumber", cfg.OriginPhoneNumber);
            iclFactory.setValue(ICLFactory.Section.CashLetter, "ECEInstitutionName", cfg.OriginName);

            iclFactory.setValue(ICLFactory.Section.Bundle, "ECEInstitutionRoutingNumber", cfg.ECEInstitutionRoutingNumber);
            iclFactory.setValue(ICLFactory.Section.Bundle, "DestinationRoutingNumber", cfg.ImmediateDestinationRoutingNumber);
        }

        protected override void CreateDepositEx(List<DBMDataModels.Batch> batchList)
        {
            // The file-level values come only from the first batch's profile, even when later
            // batches carry other profiles.
            HuntingtonConfig cfg = batchList.First().BatchProfile as HuntingtonConfig;
            overrideICLValues(cfg);
            iclFactory.clear();

            // Example: A (account 1, 100.00, 2 checks), B (account 1, 50.00, 1 check) and C
            // (account 2, 30.00, 1 check) form two groups. Account 1 gets a slip for 3 items and
            // 150.00, account 2 a slip for 1 item and 30.00, and WriteICL receives 180.00 and 4. A
            // profile of another type throws InvalidCastException once the groups are enumerated.
            var batchByAccount = batchList.GroupBy(batch => ((HuntingtonConfig)batch.BatchProfile).AccountNumber);
            foreach (var accountGroup in batchByAccount)
            {
                AddDepositForAccount(accountGroup, accountGroup.Key);
            }            
            decimal totalAmount = batchList.Sum(batch => batch.Totals.CountedCheckTotal);
            int itemCount = batchList.Sum(batch => batch.allChecks.Count);
            WriteICL(batchList, totalAmount, itemCount);
        }

        private void AddDepositForAccount(IEnumerable<DBMDataModels.Batch> batchList, string accountNumber)
        {
            // Set before this group's slip and checks are added, so the items added afterwards use
            // this group's account number.
            iclFactory.setValue(ICLFactory.Section.Item, "DepositAccountNumberBOFD", accountNumber);

            decimal totalAmount = batchList.Sum(batch => batch.Totals.CountedCheckTotal);
            int itemCount = batchList.Sum(batch => batch.allChecks.Count);
            var cfg = batchList.First().BatchProfile;

            InsertVirtualDepoistSlip(itemCount, totalAmount, (HuntingtonConfig)cfg);

            foreach (var batch in batchList)
            {
                foreach (var check in batch.allChecks)
                {
                    AddCheck(check);
                }
            }
            EndBundle();
        }

        private void InsertVirtualDepoistSlip(int itemCount, decimal totalAmount, HuntingtonConfig cfg)
        {
            var slip = CreateVirtualDepositSlip(itemCount, totalAmount, cfg, true);
            // The MICR is replaced after the slip is created. The profile came from a batch in
            // this group, so its AccountNumber equals the group key.
            slip.MICR = String.Format(DepositSlipMicr, cfg.AccountNumber);
            AddDepositSlip(slip);
        }

        protected override FileTransfer getFileTransfer()
        {
            return new SFTPtransfer();
        }

        public override Type GetProfileType()
        {
            return typeof(HuntingtonConfig);
        }

        protected override void transferICL()
        {
            SFTPtransfer SSFTP = (SFTPtransfer)transfer;
            var path = getFullDepositFilePath(currentIclUpload);
            var cfg = (HuntingtonConfig)currentIclUpload.Profiles.First();
            // The remote name is FileName followed by the local time as 14 digits
            // (yyyyMMddHHmmss), with no extension added. The local path is passed separately.
            var name = cfg.FileName + DateTime.Now.ToString("yyyyMMddHHmmss");
            SSFTP.upload(cfg.Address, cfg.UserName, cfg.Password, path, cfg.Port, cfg.DestinationPath, name);
        }

        public override string ToString()
        {
            return DepositName;
        }
    }
}
