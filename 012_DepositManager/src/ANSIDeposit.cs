/*
 * Builds X9.37 image cash letters through an ICLFactory loaded from ICL.ini in the shared ICL
 * config folder, then sends the written file over FTP. Profiles must be ANSIConfig. At transfer
 * time the first profile of the current upload supplies every FTP setting. transferICL casts the
 * inherited transfer object to FTPTransfer, so it relies on that object being the one
 * getFileTransfer creates.
 */
using System;
using System.IO;
using DBMDataModels;
using ICLBuilder;

namespace DepositManager
{
    public class ANSIDeposit : ICLManager
    {
        public ANSIDeposit()
        {
            iclFactory = new ICLFactory(System.IO.Path.Combine(EDepositManager.iclConfigPath, "ICL.ini"));
        }

        protected override FileTransfer getFileTransfer()
        {
            return new FTPTransfer();
        }

        public override Type GetProfileType()
        {
            return typeof(ANSIConfig);
        }

        protected override void transferICL()
        {
            FTPTransfer ftp = (FTPTransfer)this.transfer;
            FileInfo file = new FileInfo(getFullDepositFilePath(currentIclUpload));
            ANSIConfig cfg = (ANSIConfig)currentIclUpload.Profiles[0];

            ftp.upload(file, cfg.Address, cfg.UserName, cfg.Password, cfg.Digital_Certificate_Path, cfg.Digital_Certificate_Passphrase, cfg.Inbound_Path, cfg.Use_SSL);
        }

        public override string ToString()
        {
            return "DSTU X9.37–2003 ICL";
        }
    }
}
