/*
 * Builds an image cash letter for a destination bank and uploads it by SFTP. CreateDepositEx first
 * copies routing numbers, names, the phone number and the test flag from the first batch's
 * FiservICLSFTPCfg into the factory's File, CashLetter, Bundle and ImageView sections. It then
 * clears the factory and writes each batch as a deposit slip followed by its checks, closing a
 * bundle at the size limit and at batch end, and closes a single cash letter after the last batch.
 * WriteICL saves the file under a name prefixed with the destination bank name. transferICL later
 * sends that file to the profile's host with its user and password, through the SFTPtransfer kept
 * in xfer.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.IO;
using System.ComponentModel;
using System.Runtime.Serialization;
using DrataTix;
using VELLENOCommon;
using ICLBuilder;
using DBMDataModels;

namespace DepositManager
{
    /// <summary>
    /// ICL manager configured from FiservICL.ini; unlike the base CreateDepositEx, its build also
    /// writes deposit slips and closes a cash letter.
    /// </summary>
    class FiservICLSFTP : ICLManager
    {
        /// <summary>
        /// Same object as the inherited transfer field, kept with its concrete type so transferICL
        /// can call the SFTP upload without a cast.
        /// </summary>
        private SFTPtransfer xfer;
        
        public FiservICLSFTP()
        {
            iclFactory = new ICLFactoryFiserv(System.IO.Path.Combine(iclConfigPath, "FiservICL.ini"));
        }

        /// <summary>
        /// Pushes profile values into the factory's header records; one profile value may feed
        /// several sections, e.g. DestinationRoutingNumber goes to the File, CashLetter and Bundle
        /// sections.
        /// </summary>
        private void overrideICLValues(FiservICLSFTPCfg cfg)
        {
            iclFactory.setValue(ICLFactory.Section.File, "ImmediateOriginName", cfg.OriginatorName);
            // Maps the flag to one character: true gives "T", false gives "P".
            iclFactory.setValue(ICLFactory.Section.File, "TestFileIndicator", cfg.TestFileIndicator ? "T" : "P");

            iclFactory.setValue(ICLFactory.Section.File, "ImmediateOriginPhoneNumber", cfg.OriginatorContactNumber);
            iclFactory.setValue(ICLFactory.Section.File, "ImmediateDestinationRoutingNumber", cfg.DestinationRoutingNumber);
            iclFactory.setValue(ICLFactory.Section.File, "ImmediateOriginContactName", cfg.OriginatorContactName);
            iclFactory.setValue(ICLFactory.Section.File, "ImmediateDestinationName", cfg.DestBankName);

            iclFactory.setValue(ICLFactory.Section.CashLetter, "ECEInstitutionRoutingNumber", cfg.ECERoutingNumber);
            iclFactory.setValue(ICLFactory.Section.CashLetter, "DestinationRoutingNumber", cfg.DestinationRoutingNumber);
            iclFactory.setValue(ICLFactory.Section.CashLetter, "OriginatorContactName", cfg.OriginatorContactName);
            iclFactory.setValue(ICLFactory.Section.CashLetter, "OriginatorContactPhoneNumber", cfg.OriginatorContactNumber);
            iclFactory.setValue(ICLFactory.Section.CashLetter, "ECEInstitutionName", cfg.DestBankName);

            iclFactory.setValue(ICLFactory.Section.Bundle, "ECEInstitutionRoutingNumber", cfg.ECERoutingNumber);
            iclFactory.setValue(ICLFactory.Section.Bundle, "DestinationRoutingNumber", cfg.DestinationRoutingNumber);
            iclFactory.setValue(ICLFactory.Section.Bundle, "ReturnLocationRoutingNumber", cfg.ReturnLocationRoutingNumber);

            iclFactory.setValue(ICLFactory.Section.ImageView, "ECEInstitutionRoutingNumber", cfg.ECERoutingNumber);
            // The ECE routing number is also used as the image creator's routing number.
            iclFactory.setValue(ICLFactory.Section.ImageView, "ImageCreatorRoutingNumber", cfg.ECERoutingNumber);
        }
        

        protected override FileTransfer getFileTransfer()
        {
            // Runs from the base constructor, before this class's constructor body, so xfer is set
            // before iclFactory exists; xfer has no initializer that would overwrite it
            // afterwards.
            xfer = new SFTPtransfer();
            return xfer;
        }

        protected override void transferICL()
        {
            // Settings come from the first profile of the deposit being uploaded; if it is not a
            // FiservICLSFTPCfg the cast throws, and uploadFile reports that as a failure.
            FiservICLSFTPCfg cfg = (FiservICLSFTPCfg)currentIclUpload.Profiles[0];
            String depositFile = getFullDepositFilePath(currentIclUpload);

            // Uploads the saved file by its full path string.
            xfer.upload(cfg.Host, cfg.User, cfg.Password, depositFile);
        }

        public override Type GetProfileType()
        {
            return typeof(FiservICLSFTPCfg);
        }

        public override String ToString()
        {
            return "Fiserv";
        }

        protected override void CreateDepositEx(List<Batch> batchList)
        {
            //In ICL, each batch gets its own bundle, then a cash letter is created containing all the bundles
            FiservICLSFTPCfg cfg = (FiservICLSFTPCfg)batchList[0].BatchProfile;
            // The profile comes from the first batch only, so batchList must not be empty, and
            // that batch's settings apply to the whole file.
            overrideICLValues(cfg);

            iclFactory.clear();
            decimal totalAmount = 0;
            int itemCount = 0;
            foreach (Batch batch in batchList)
            {
                totalAmount += batch.Totals.CountedCheckTotal;
                itemCount += batch.allChecks.Count;

                // Every batch gets a slip, scanned or not; through the AddDepositSlipEx override
                // it is written as a check item and stored as the bundle's CreditRecord.
                AddDepositSlip(batch.DepositSlip);

                int count = 1;
                foreach (CheckInfoModel check in batch.allChecks)
                {
                    AddCheck(check);
                    count++; //max items in a bundle is 250
                    //Split the deposit into multiple bundles if more than 250 checks
                    if (count == 250)
                    {
                        // Closing here also starts a new bundle in depositInfo, so the batch's
                        // remaining checks go into the next bundle.
                        EndBundle();
                        count = 0;
                    }
                }

                // Closes the batch's last, possibly partial, bundle.
                EndBundle();
            }
            // One cash letter wraps every bundle of every batch; it must come after the final
            // EndBundle.
            EndCashLetter();

            // itemCount holds only checks, not the slips added per batch.
            WriteICL(batchList, totalAmount, itemCount);
        }
        protected override String BuildFileName(System.DateTime date, Profile cfg)
        {
            // Prepends the destination bank name with no separator; a null DestBankName adds
            // nothing, since string concatenation treats null as empty.
            return ((FiservICLSFTPCfg)cfg).DestBankName + base.BuildFileName(date, cfg);
        }
        protected override string GetFileExtension()
        {
            return ".x937";
        }
        public override void AddDepositSlipEx(String micrLine, Byte[] frontImageData, Byte[] backImageData, Decimal amount, String imgRefKey, String seqNum)
        {
            // Sends the slip through the factory's check path instead of the base AddDepositSlip
            // path.
            iclFactory.addCheck(micrLine, frontImageData, backImageData, amount, imgRefKey, seqNum);
        }
    }

    /// <summary>
    /// Serializable SFTP and header profile; the Transfer properties drive the upload, and the ICL
    /// Information properties are copied into the file by overrideICLValues.
    /// </summary>
    [DataContract]
    public class FiservICLSFTPCfg : Profile
    {
        private String sftpHost;
        private String sftpUser;
        private String sftpPassword;

        private String bankName;
        private String originatorName;
        private String originatorContactName;
        private String originatorContactNumber;
        private Boolean testFileIndicator;
        private String destinationRoutingNumber;
        private String eceRoutingNumber;
        private String returnLocationRoutingNumber;

        [DataMember]
        [DisplayName("SFTP Server Address")]
        [Description("The server address of the SFTP server")]
        [Category("Transfer")]
        public String Host
        {
            get { return sftpHost; }
            set { sftpHost = value; }
        }

        [DataMember]
        [DisplayName("SFTP User Name")]
        [Category("Transfer")]
        public String User
        {
            get { return sftpUser; }
            set { sftpUser = value; }
        }

        [DataMember]
        [DisplayName("SFTP Password")]
        [Category("Transfer")]
        public String Password
        {
            get { return sftpPassword; }
            set { sftpPassword = value; }
        }

        /// <summary>
        /// Also used as the file name prefix in BuildFileName, besides filling the destination and
        /// institution name fields of the File and CashLetter records.
        /// </summary>
        [DataMember]
        [DisplayName("Destination Bank Name")]
        [Category("ICL Information")]
        public String DestBankName
        {
            get { return bankName; }
            set { bankName = value; }
        }

        [DataMember]
        [DisplayName("Originator Contact Name")]
        [Category("ICL Information")]
        public String OriginatorContactName
        {
            get { return originatorContactName; }
            set { originatorContactName = value; }
        }

        [DataMember]
        [DisplayName("Originator Contact Phone Number")]
        [Category("ICL Information")]
        public String OriginatorContactNumber
        {
            get { return originatorContactNumber; }
            set { originatorContactNumber = value; }
        }

        [DataMember]
        [DisplayName("Originator Name")]
        [Category("ICL Information")]
        public String OriginatorName
        {
            get { return originatorName; }
            set { originatorName = value; }
        }

        /// <summary>
        /// Written to the file header as "T" when true and "P" when false.
        /// </summary>
        [DataMember]
        [DisplayName("Test File Indicator")]
        [Category("ICL Information")]
        public Boolean TestFileIndicator
        {
            get { return testFileIndicator; }
            set { testFileIndicator = value; }
        }

        [DataMember]
        [DisplayName("Destination Routing Number")]
        [Category("ICL Information")]
        public String DestinationRoutingNumber
        {
            get { return destinationRoutingNumber; }
            set { destinationRoutingNumber = value; }
        }

        [DataMember]
        [DisplayName("ECE Routing Number")]
        [Category("ICL Information")]
        public String ECERoutingNumber
        {
            get { return eceRoutingNumber; }
            set { eceRoutingNumber = value; }
        }

        [DataMember]
        [DisplayName("Return Items Routing Number")]
        [Category("ICL Information")]
        public String ReturnLocationRoutingNumber
        {
            get { return returnLocationRoutingNumber; }
            set { returnLocationRoutingNumber = value; }
        }

        /// <summary>
        /// Only the transfer fields, the bank name and the test flag get defaults here; the routing
        /// numbers and originator fields are left unchanged.
        /// </summary>
        protected override void SetBankSpecificDefaults()
        {
            Host = "10.0.2.15";
            User = "";
            Password = "";
            DestBankName = "Fiserv";
            // New profiles default to producing test files, marked "T".
            TestFileIndicator = true;
        }
    }
}
