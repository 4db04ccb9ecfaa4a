/*
 * Builds an ICL in which each distinct deposit account gets its own bundle with a virtual deposit
 * slip, then uploads the file over SFTP. CreateDepositEx clears the factory, sets the test
 * indicator from the first batch's profile and groups batches by the profile's AccountNumber. For
 * each group, AddDepositForAccount adds the slip and the checks and then closes the bundle.
 * WriteICL then receives the grand totals across all batches. The slip's MICR is rebuilt from the
 * profile's routing and account numbers using DepositSlipMicr.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DBMDataModels;
using ICLBuilder;

namespace DepositManager
{
    class FirstCommonWealthDeposit : ICLManager
    {
        //In the FCW ICL specification, the payor bank info is
        //<Routing Number>: <Account Number>, which in the implementation
        //I followed on the 835 side was <Routing Number>:<User ID>:<Account Number>
        //Since the deposits did not expect the user ID that was no longer 
        //the correct format.

        public FirstCommonWealthDeposit()
        {
            iclFactory = new ICLFactoryFCW(System.IO.Path.Combine(EDepositManager.iclConfigPath, "FCWICL.ini"));
        }

        protected override FileTransfer getFileTransfer()
        {
            return new SFTPtransfer();
        }

        /// <summary>
        /// Uploads into DestinationPath and uses the local file's name as the remote name. Every
        /// connection setting comes from the first profile of the current upload.
        /// </summary>
        protected override void transferICL()
        {
            SFTPtransfer ftp = (SFTPtransfer)this.transfer;
            string fileName = getFullDepositFilePath(currentIclUpload);
            FCWConfig cfg = (FCWConfig)currentIclUpload.Profiles[0];

            ftp.upload(cfg.Address, cfg.UserName, cfg.Password, fileName, cfg.Port, cfg.DestinationPath, System.IO.Path.GetFileName(fileName), true);
        }

        private void overrideICLValues(FCWConfig cfg)
        {
            iclFactory.setValue(ICLFactory.Section.File, "TestFileIndicator", cfg.TestFile ? "T" : "P");
        }

        /// <summary>
        /// Needs at least one batch, because batches[0] supplies the test indicator for the whole
        /// file. GroupBy keeps groups in the order each account first appears, so bundles follow
        /// the batch order.
        /// </summary>
        protected override void CreateDepositEx(List<Batch> batches)
        {
            iclFactory.clear();
            overrideICLValues((FCWConfig)batches[0].BatchProfile);

            var accountGroups = batches.GroupBy(batch =>
                {
                    return ((FCWConfig)batch.BatchProfile).AccountNumber;
                });

            foreach (var accountGroup in accountGroups)
            {
                AddDepositForAccount(accountGroup);
            }

                // The grand totals span every account. For account A with 100.00 over 3 checks and
                // account B with 50.25 over 2, WriteICL gets 150.25 and 5 items.
                decimal totalAmount = batches.Sum(batch =>
                    {
                        return batch.Totals.CountedCheckTotal;
                    });

                int itemCount = batches.Sum(batch =>
                    {
                        return batch.allChecks.Count;
                    });

                WriteICL(batches, totalAmount, itemCount);

        }

        /// <summary>
        /// The slip carries this group's own totals, not the file's. CreditsFirst from the group's
        /// first batch decides whether the slip goes before or after the checks. EndBundle must run
        /// last so that the next account starts a new bundle.
        /// </summary>
        private void AddDepositForAccount(IEnumerable<Batch> batches)
        { 
            decimal totalAmount = batches.Sum(batch =>
            {
                return batch.Totals.CountedCheckTotal;
            });

            int itemCount = batches.Sum(batch =>
            {
                return batch.allChecks.Count;
            });

            FCWConfig cfg = (FCWConfig)batches.First().BatchProfile;

            if (cfg.CreditsFirst == true)
            {
                InsertVirtualDepoistSlip(itemCount, totalAmount, cfg);
            }

            foreach (Batch b in batches)
            {
                foreach (CheckInfoModel cm in b.allChecks)
                {
                    AddCheck(cm);
                }
            }

            if (cfg.CreditsFirst == false)
            {
                InsertVirtualDepoistSlip(itemCount, totalAmount, cfg);
            }

            EndBundle();
        }

        public override Type GetProfileType()
        {
            return typeof(FCWConfig);
        }

        /// <summary>
        /// CreateVirtualDepositSlip builds the slip, and its MICR is replaced before
        /// AddDepositSlip. Routing number R and account number A give ":R: A&lt;".
        /// </summary>
        private void InsertVirtualDepoistSlip(int itemCount, decimal totalAmount, FCWConfig cfg)
        {
            CheckInfoModel dep = CreateVirtualDepositSlip(itemCount, totalAmount, cfg, true);
            dep.MICR = string.Format(DepositSlipMicr, cfg.RoutingNumber, cfg.AccountNumber);
            AddDepositSlip(dep);
        }

        private const string DepositSlipMicr = ":{0}: {1}<";

        public override string ToString()
        {
            return "First Commonwealth ICL Deposit";
        }
    }
}
