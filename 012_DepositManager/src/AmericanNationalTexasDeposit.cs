/*
 * Builds an X9.37 image cash letter from a list of check batches and uploads it over SFTP using
 * the settings in an ANBTConfig profile. The constructor loads the factory from an ini template.
 * CreateDepositEx clears that factory, applies the profile overrides, adds every check and writes
 * the file, and transferICL later sends the file. The profile's CustomerName supplies both the
 * file name prefix and the origin name in the header.
 */
using System;
using System.Collections.Generic;
using DBMDataModels;
using DrataTix;
using PribeDex;
using ICLBuilder;
using System.Linq;
using System.IO;

namespace DepositManager
{
    /// <summary>
    /// provides a UI to enter ICL specific file Header data
    /// </summary>
    class AmericanNationalTexasDeposit : ICLManager
    {
        public AmericanNationalTexasDeposit()
        {
            iclFactory = new ICLFactoryANBT(System.IO.Path.Combine(EDepositManager.iclConfigPath, "ANBTICL.ini"));
        }

        protected override FileTransfer getFileTransfer()
        {
            return new SFTPtransfer();
        }

        /// <summary>
        /// Casts the transfer object created by getFileTransfer, so it depends on that object being
        /// an SFTPtransfer. The remote copy keeps the local file's name.
        /// </summary>
        protected override void transferICL()
        {
            SFTPtransfer xfer = (SFTPtransfer)transfer;
            string fileAndPath = getFullDepositFilePath(currentIclUpload);
            // Only the first profile is used. First() throws on an empty list, and the cast throws
            // if the profile is another type.
            ANBTConfig cfg = (ANBTConfig)currentIclUpload.Profiles.First();
            xfer.upload(cfg.Address, cfg.UserName, cfg.Password, fileAndPath, cfg.Port, cfg.DestinationPath, Path.GetFileName(fileAndPath)); 
        }

        private void overrideICLValues(ANBTConfig cfg)
        {
            iclFactory.setValue(ICLFactory.Section.File, "TestFileIndicator", cfg.TestFile ? "T" : "P");
            iclFactory.setValue(ICLFactory.Section.Item, "DepositAccountNumberBOFD", cfg.AccountNumber);
            iclFactory.setValue(ICLFactory.Section.File, "ImmediateOriginName", cfg.CustomerName);
        }

        /// <summary>
        /// No deposit slip is added here; only checks go into the cash letter. The totals passed to
        /// WriteICL are summed across all batches, e.g. batches of 3 and 4 checks give 7 items.
        /// </summary>
        protected override void CreateDepositEx(List<Batch> batches)
        {
            iclFactory.clear();
            //// configuration stuffs
            overrideICLValues((ANBTConfig)batches.First().BatchProfile);

            decimal cashLetterDollars = batches.Sum(batch => batch.Totals.CountedCheckTotal );
            int cashLetterItems = batches.Sum(batch => batch.allChecks.Count() );

            foreach (Batch batch in batches)
            {
                foreach (CheckInfoModel check in batch.allChecks)
                {
                    AddCheck(check);
                }
            }

            WriteICL(batches, cashLetterDollars, cashLetterItems);
        }
        public override Type GetProfileType()
        {
            return typeof(ANBTConfig);
        }
        public override string ToString()
        {
            return "American National Bank of Texas ICL Deposit";
        }

        protected override string GetFileExtension()
        {
            return ".x937";
            }

        /// <summary>
        /// The name is the customer name, a dot, the date as yyyyMMdd, a dot, the time as HHmmss,
        /// then '.x937'. For example, a customer name of X gives 'X.yyyyMMdd.HHmmss.x937' with the
        /// digits filled in.
        /// </summary>
        protected override string BuildFileName(DateTime date, Profile cfg)
        { 
                   string temp = ((ANBTConfig)cfg).CustomerName;
            string retval = temp + "." + date.ToString("yyyyMMdd.HHmmss") + GetFileExtension();
                  return retval;
          }
        }
}
