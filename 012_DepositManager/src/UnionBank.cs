using System;
using System.Collections.Generic;
using DBMDataModels;
using PribeDex;
using ICLBuilder;

namespace DepositManager
{
    /// <summary>
    /// provides a UI to enter ICL specific file Header data
    /// </summary>
    class UnionBank : ICLManager
    {
        SFTPtransfer xfer;

        public UnionBank() 
        {
            iclFactory = new ICLFactoryUB(EDepositManager.iclConfigPath + "UnionBank.ini");
        }

        private void overrideICLValues(UnionBankCfg cfg)
        {
            iclFactory.setValue(ICLFactory.Section.OG_HEADER_0001, "ImmediateOriginName", cfg.ImmediateOriginName);
            iclFactory.setValue(ICLFactory.Section.OG_HEADER_0001, "ImmediateDestinationRoutingNumber", cfg.DpseudoRT);
            iclFactory.setValue(ICLFactory.Section.OG_HEADER_0001, "ImmediateOriginRoutingNumber", cfg.OpseudoRT);
            iclFactory.setValue(ICLFactory.Section.OG_CASHLETTER_HEADER_0001, "DestinationRoutingNumber", cfg.DpseudoRT);
            iclFactory.setValue(ICLFactory.Section.OG_CASHLETTER_HEADER_0001, "ECEInstitutionRoutingNumber", cfg.ERT);
            iclFactory.setValue(ICLFactory.Section.OG_CHECK_0031, "DestinationRoutingNumber", cfg.DpseudoRT);
            iclFactory.setValue(ICLFactory.Section.OG_CHECK_0031, "ECEInstitutionRoutingNumber", cfg.ERT);
            iclFactory.setValue(ICLFactory.Section.OG_CHECK_0031, "ReturnLocationRoutingNumber", cfg.RRT);
            iclFactory.setValue(ICLFactory.Section.OG_IMAGE_VIEW_DATA_0001_ICON, "ImageCreatorRoutingNumber", cfg.OpseudoRT);
            iclFactory.setValue(ICLFactory.Section.OG_IMAGE_VIEW_DATA_0001_ICON, "ECEInstitutionRoutingNumber", cfg.ERT);
            iclFactory.setValue(ICLFactory.Section.OG_BOFD_PROCESSING_0026, "BOFDIndicator", cfg.BofdIndicator);
            iclFactory.setValue(ICLFactory.Section.OG_BOFD_PROCESSING_0026, "ReturnAcceptanceIndicator", cfg.ReturnAcceptanceIndicator);
            iclFactory.setValue(ICLFactory.Section.OG_BOFD_PROCESSING_0026, "BOFD_Required", cfg.Include26.ToString());
            iclFactory.setValue(ICLFactory.Section.OG_BOFD_PROCESSING_0026, "BOFD_RT", cfg.BoFD);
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
                var vSlip = PribeDex.VirtualDocGen.MakeStdDepositSlip(batch.allChecks.Count, batch.Totals.CountedCheckTotal, cfg.Account.GetDataBlock());
                var checkSlip = DocConverter.vDocToCheckInfo(vSlip);
                AddDepositSlip(checkSlip);
                int bldlCount = 1;
                foreach (CheckInfoModel check in batch.allChecks)
                {
                    AddCheck(check);
                    bldlCount++;
                    if (bldlCount == 250) { EndBundle(); bldlCount = 0; }
                }
                EndBundle();

            }
            iclFactory.endCashLetter();
            WriteICL(batchList, totalDollars, totalItems);
        }

        public override void AddDepositSlipEx(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, string imgRefKey, string seqNum)
        {
            ((ICLFactoryUB)iclFactory).addDepositItem(micrLine, frontImageData, backImageData, amount, imgRefKey, seqNum);
        }

        protected override string GetFileExtension()
        {
            return ".x937";
        }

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
