/*
 * Builds an X9.37 cash letter for a UnionBankCfg profile and uploads it over SFTP. CreateDepositEx
 * writes a deposit slip before each batch's checks, splits the checks into bundles, closes the
 * cash letter and writes the file, summing totals along the way. getFileTransfer keeps the
 * SFTPtransfer it creates in a field that transferICL later uses, so the transfer has to be
 * created before the upload runs. The file name joins the destination bank name, a timestamp and a
 * random three-digit number.
 */
using System;
using System.Collections.Generic;
using DBMDataModels;
using DrataTix;
using PribeDex;
using ICLBuilder;

namespace DepositManager
{
    /// <summary>
    /// provides a UI to enter ICL specific file Header data
    /// </summary>
    class UnionBank : ICLManager
    {
        /// <summary>
        /// Set only by getFileTransfer. transferICL reads it, so calling transferICL first would
        /// hit a null reference.
        /// </summary>
        SFTPtransfer xfer;

        public UnionBank() 
        {
            iclFactory = new ICLFactoryUB(System.IO.Path.Combine(EDepositManager.iclConfigPath, "UnionBank.ini"));
        }

        /// <summary>
        /// Maps profile fields to factory keys. The DpseudoRT value goes to the file, cash letter
        /// and bundle sections. The ERT value goes to the cash letter, bundle and image view
        /// sections.
        /// </summary>
        private void overrideICLValues(UnionBankCfg cfg)
        {
            iclFactory.setValue(ICLFactory.Section.File, "ImmediateOriginName", cfg.ImmediateOriginName);
            iclFactory.setValue(ICLFactory.Section.File, "ImmediateDestinationRoutingNumber", cfg.DpseudoRT);
            iclFactory.setValue(ICLFactory.Section.File, "ImmediateOriginRoutingNumber", cfg.OpseudoRT);
            iclFactory.setValue(ICLFactory.Section.CashLetter, "DestinationRoutingNumber", cfg.DpseudoRT);
            iclFactory.setValue(ICLFactory.Section.CashLetter, "ECEInstitutionRoutingNumber", cfg.ERT);
            iclFactory.setValue(ICLFactory.Section.Bundle, "DestinationRoutingNumber", cfg.DpseudoRT);
            iclFactory.setValue(ICLFactory.Section.Bundle, "ECEInstitutionRoutingNumber", cfg.ERT);
            iclFactory.setValue(ICLFactory.Section.Bundle, "ReturnLocationRoutingNumber", cfg.RRT);
            iclFactory.setValue(ICLFactory.Section.ImageView, "ImageCreatorRoutingNumber", cfg.OpseudoRT);
            iclFactory.setValue(ICLFactory.Section.ImageView, "ECEInstitutionRoutingNumber", cfg.ERT);
            iclFactory.setValue(ICLFactory.Section.Item, "BOFDIndicator", cfg.BofdIndicator);
            iclFactory.setValue(ICLFactory.Section.Item, "ReturnAcceptanceIndicator", cfg.ReturnAcceptanceIndicator);
            iclFactory.setValue(ICLFactory.Section.Item, "BOFD_Required", cfg.Include26.ToString());
            iclFactory.setValue(ICLFactory.Section.Item, "BOFD_RT", cfg.BoFD);
        }

        protected override FileTransfer getFileTransfer()
        {
            xfer = new SFTPtransfer();
            return xfer;
        }

        protected override void transferICL()
        {
            UnionBankCfg cfg = (UnionBankCfg)currentIclUpload.Profiles[0];
            string fileAndPath = getFullDepositFilePath(currentIclUpload);
            // Port is stored as text and parsed here, so a non-numeric value throws a
            // FormatException before any connection is made.
            xfer.upload(cfg.Host, cfg.User, cfg.Password, fileAndPath, int.Parse(cfg.Port), cfg.dPath);
        }

        public override Type GetProfileType()
        {
            return typeof(UnionBankCfg);
        }
        public override string ToString()
        {
            return "Union Bank";
        }

        protected override void CreateDepositEx(List<Batch> batchList)
        {
            UnionBankCfg cfg = (UnionBankCfg)batchList[0].BatchProfile;
            overrideICLValues(cfg);
            iclFactory.clear();
            decimal totalDollars = 0; int totalItems = 0;
            foreach(Batch batch in batchList)
            {
                totalDollars += batch.Totals.CountedCheckTotal;
                totalItems += batch.allChecks.Count;
                // Each batch gets its own slip built from that batch's count, its total and the
                // account's data block. The slip is then converted to the check model the factory
                // accepts.
                var vSlip = PribeDex.VirtualDocGen.MakeStdDepositSlip(batch.allChecks.Count, batch.Totals.CountedCheckTotal, cfg.Account.GetDataBlock());
                var checkSlip = DocConverter.vDocToCheckInfo(vSlip);
                AddDepositSlip(checkSlip);
                // Counting starts at 1 and resets to 0, so the first bundle closes after 249
                // checks and later bundles after 250. The EndBundle call after the loop closes
                // whatever remains.
                int bldlCount = 1;
                foreach (CheckInfoModel check in batch.allChecks)
                {
                    AddCheck(check);
                    bldlCount++;
                    if (bldlCount == 250) { EndBundle(); bldlCount = 0; }
                }
                EndBundle();

            }
            // The cash letter is closed once, after all batches. WriteICL then receives the
            // running totals, e.g. batches of 3 and 4 checks give 7 items.
            iclFactory.endCashLetter();
            WriteICL(batchList, totalDollars, totalItems);
        }

        /// <summary>
        /// Routes deposit slips to the factory's own addDepositItem. The cast holds because the
        /// constructor creates an ICLFactoryUB.
        /// </summary>
        public override void AddDepositSlipEx(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, string imgRefKey, string seqNum)
        {
            ((ICLFactoryUB)iclFactory).addDepositItem(micrLine, frontImageData, backImageData, amount, imgRefKey, seqNum);
        }

        protected override string GetFileExtension()
        {
            return ".x937";
        }

        /// <summary>
        /// Next(0, 999) excludes 999, so the suffix runs from 000 to 998, and D3 zero-pads it, e.g.
        /// 42 becomes '042'. The name is the bank name, then yyyyMMddHHmmss, then the suffix, then
        /// '.x937'.
        /// </summary>
        protected override string BuildFileName(DateTime date, Profile cfg)
        {
            string fDate = date.ToString("yyyyMMddHHmmss");
            string fBank = ((UnionBankCfg)cfg).DestBankName;
            Random rnd = new Random();
            string sSeq = rnd.Next(0,999).ToString("D3"); 
            string fileName = fBank + fDate + sSeq + GetFileExtension();
            return fileName;
        }
    }
}
