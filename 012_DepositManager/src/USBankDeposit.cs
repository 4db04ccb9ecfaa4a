/*
 * Builds an X9.37 image cash letter from a list of batches and uploads it over SFTP using a
 * USBankConfig profile. The constructor creates the factory from an ini template, so the factory
 * can be referenced before any deposit is built. CreateDepositEx clears the factory and copies
 * profile values into the file, cash letter, bundle, item and image view sections. It then adds
 * one virtual deposit slip for the whole cash letter, followed by every check, and writes the
 * file. transferICL uploads that file afterwards.
 */
using System;
using System.Collections.Generic;
using DBMDataModels;
using PribeDex;
using ICLBuilder;
using System.Linq;
using System.IO;

namespace DepositManager
{
    /// <summary>
    /// provides a UI to enter ICL specific file Header data
    /// </summary>
    public class USBankDeposit : ICLManager
    {
        /// <summary>
        /// A relative name, combined with EDepositManager.iclConfigPath in the constructor.
        /// </summary>
        const string IniPath = @"USBICL.ini";
        const string DepositName = "US Bank ICL Deposit";

        // creates an instance of iclFactory so it can be safely referenced before CreateDeposit is called.
        public USBankDeposit()
        {
            iclFactory = new ICLFactoryUSB(Path.Combine(EDepositManager.iclConfigPath, IniPath));
        }

        /// <summary>
        /// Several profile values go to more than one section. For example, the contact name and
        /// phone fill both the file header and the cash letter, so changing one config field
        /// updates every record that carries it.
        /// </summary>
        private void overrideICLValues(USBankConfig cfg)
        {
            iclFactory.setValue(ICLFactory.Section.File, "TestFileIndicator", cfg.TestFile ? "T" : "P");
            iclFactory.setValue(ICLFactory.Section.File, "ImmediateDestinationRoutingNumber", cfg.ImmediateDestinationRoutingNumber);
            iclFactory.setValue(ICLFactory.Section.File, "ImmediateOriginRoutingNumber", cfg.ImmediateOriginRoutingNumber);
            iclFactory.setValue(ICLFactory.Section.File, "ImmediateOriginName", cfg.OriginName);
            iclFactory.setValue(ICLFactory.Section.File, "ImmediateOriginContactName", cfg.ContactName);
            iclFactory.setValue(ICLFactory.Section.File, "ImmediateOriginPhoneNumber", cfg.OriginPhoneNumber);
            iclFactory.setValue(ICLFactory.Section.CashLetter, "DestinationRoutingNumber", cfg.ImmediateDestinationRoutingNumber);
            iclFactory.setValue(ICLFactory.Section.CashLetter, "ECEInstitutionRoutingNumber", cfg.ECEInstitutionRoutingNumber);
            iclFactory.setValue(ICLFactory.Section.CashLetter, "OriginatorContactName", cfg.ContactName);
            iclFactory.setValue(ICLFactory.Section.CashLetter, "OriginatorContactPhoneNumber", cfg.OriginPhoneNumber);
            iclFactory.setValue(ICLFactory.Section.Item, "ReturnLocationRoutingNumber", cfg.ReturnLocationRoutingNumber);
            iclFactory.setValue(ICLFactory.Section.Bundle, "DestinationRoutingNumber", cfg.ImmediateDestinationRoutingNumber);
            iclFactory.setValue(ICLFactory.Section.Bundle, "ECEInstitutionRoutingNumber", cfg.ECEInstitutionRoutingNumber);
            iclFactory.setValue(ICLFactory.Section.Bundle, "ReturnLocationRoutingNumber", cfg.ReturnLocationRoutingNumber);
            iclFactory.setValue(ICLFactory.Section.ImageView, "ImageCreatorRoutingNumber", cfg.ImageCreatorRoutingNumber);
            iclFactory.setValue(ICLFactory.Section.ImageView, "ECEInstitutionRoutingNumber", cfg.ECEInstitutionRoutingNumber);
        }
        /// <summary>
        /// The first batch's profile supplies the settings for every batch in the list, and First()
        /// throws if the list is empty.
        /// </summary>
        protected override void CreateDepositEx(List<Batch> batchList)
        {
            iclFactory.clear();

            //// configuration stuffs
            USBankConfig cfg = (USBankConfig)batchList.First().BatchProfile;
            overrideICLValues(cfg);

            decimal cashLetterDollars = batchList.Sum(batch => batch.Totals.CountedCheckTotal );
            int cashLetterItems = batchList.Sum(batch => batch.allChecks.Count() );

            ////virtual Deposit Setup
            CheckInfoModel virtDeposit = CreateVirtualDepositSlip(cashLetterItems, cashLetterDollars, cfg, true);
            AddDepositSlip(virtDeposit);
            foreach (Batch batch in batchList)
            {
                foreach (CheckInfoModel check in batch.allChecks)
                {
                    AddCheck(check);
                }
            }
            WriteICL(batchList, cashLetterDollars, cashLetterItems);
        }

        protected override FileTransfer getFileTransfer()
        {
            return new SFTPtransfer();
        }

        public override Type GetProfileType()
        {
            return typeof(USBankConfig);
        }

        /// <summary>
        /// Relies on getFileTransfer having supplied an SFTPtransfer. No remote file name argument
        /// is passed to upload here.
        /// </summary>
        protected override void transferICL()
        {
            SFTPtransfer xfer = (SFTPtransfer)transfer;
            string fileAndPath = getFullDepositFilePath(currentIclUpload);
            // Uses the first profile of the upload, and the cast throws if that profile is not a
            // USBankConfig.
            USBankConfig cfg = (USBankConfig)currentIclUpload.Profiles[0];
            xfer.upload(cfg.Address, cfg.UserName, cfg.Password, fileAndPath, cfg.Port, cfg.DestinationPath);
        }

        public override string ToString()
        {
            return DepositName;
        }
    }
}
