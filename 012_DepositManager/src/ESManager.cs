/*
 * Builds an image cash letter file and uploads it over FTP, and defines the FTP settings profile
 * that the upload reads. ETDeposit plugs into the ICLManager pipeline. CreateDepositEx feeds each
 * batch's optional scanned deposit slip and its checks into the shared factory, one bundle per
 * batch, and WriteICL saves the file. A later Upload runs transferICL on a worker thread.
 * transferICL takes the host, credentials, certificate and inbound path from the first profile of
 * the deposit being uploaded, which must be an ETConfig. ANSIConfig keeps the password and the
 * certificate passphrase only in encrypted form, so the serialized profile carries ciphertext.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Controls;
using DrataTix;
using DBMDataModels;
using VELLENOCommon;
using System.Activities.Presentation.PropertyEditing;
using ICLBuilder;
using System.IO;

namespace DepositManager
{
    /// <summary>
    /// ICL manager whose factory is configured from ETICL.ini in the shared config folder and whose
    /// transfer is an FTPTransfer.
    /// </summary>
    public class ETDeposit : ICLManager
    {
        public ETDeposit()
        {
            // The base constructor has already called getFileTransfer before this assignment, so
            // that override must not use iclFactory.
            iclFactory = new ICLFactoryET(System.IO.Path.Combine(iclConfigPath, "ETICL.ini"));
        }

        protected override FileTransfer getFileTransfer()
        {
            return new FTPTransfer();
        }

        public override Type GetProfileType()
        {
            return typeof(ETConfig);
        }

        protected override void transferICL()
        {
            // transfer was set in the base constructor from getFileTransfer, which here always
            // returns an FTPTransfer, so this cast holds.
            FTPTransfer ftp = (FTPTransfer)transfer;

            FileInfo iclFile = new FileInfo(getFullDepositFilePath(currentIclUpload));
            // Only the first profile of the deposit is used, and the cast throws
            // InvalidCastException if it is not an ETConfig.
            ETConfig cfg = (ETConfig)currentIclUpload.Profiles[0];

            // Password and passphrase are read through the decrypting getters, so the upload
            // receives the plain values.
            ftp.upload(iclFile, cfg.Address, cfg.UserName, cfg.Password, cfg.Digital_Certificate_Path, cfg.Digital_Certificate_Passphrase, cfg.Inbound_Path, cfg.Use_SSL);
        }

        public override String ToString()
        {
            return "Evertec";
        }

        protected override void CreateDepositEx(List<Batch> batchList)
        {
            iclFactory.clear();
            decimal totalAmount = 0;
            int itemCount = 0;
            foreach (Batch batch in batchList)
            {
                totalAmount += batch.Totals.CountedCheckTotal;
                itemCount += batch.allChecks.Count;

                // An unscanned slip adds nothing, so a batch may hold checks only; a scanned slip
                // goes in ahead of the batch's checks.
                if (batch.IsDepositSlipScanned)
                {
                    var ds = batch.DepositSlip;
                    // AddCreditRecord routes through the AddCreditRecordEx override below, so the
                    // slip is written as an ordinary check item and is also appended to the
                    // bundle's Checks list.
                    AddCreditRecord(ds);
                }

                foreach (CheckInfoModel check in batch.allChecks)
                {
                    AddCheck(check);
                }

                // Closes the bundle after each batch, so three batches give three bundles; no cash
                // letter close is issued here.
                EndBundle();
            }

            // itemCount counts checks only, so a scanned slip is not included in the count stored
            // in depositInfo.
            WriteICL(batchList, totalAmount, itemCount);
        }

        public override void AddCreditRecordEx(String micrLine, Byte[] frontImageData, Byte[] backImageData, Decimal amount, String imgRefKey, String seqNum)
        {
            // Overrides the base routing to AddCreditItem, so credit records are emitted through
            // the factory's check path instead.
            iclFactory.addCheck(micrLine, frontImageData, backImageData, amount, imgRefKey, seqNum);
        }

        override protected string GetFileExtension()
        {
            return ".x937";
        }
    }

    /// <summary>
    /// Serializable FTP profile; the DataMember and Browsable attributes decide which properties
    /// are saved and which are shown in the property editor.
    /// </summary>
    [DataContract]
    public class ANSIConfig : Profile
    {
        string userName;
        string certPath;
        string address;
        string certPass;
        string inboundPath;
        string outboundPath;
        bool use_ssl;
        string encryptedPassword;

        [DataMember]
        [Category("FTP Transfer")]
        [DisplayName("FTP User Name")]
        [Description("User Name for the FTP server")]
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        /// <summary>
        /// Not a DataMember: only EncryptedPassword is serialized, and every read of this property
        /// decrypts the stored ciphertext.
        /// </summary>
        [Editor(typeof(PasswordEditor), typeof(PropertyValueEditor))]
        [Category("FTP Transfer")]
        [DisplayName("FTP Password")]
        [Description("The FTP login password")]
        public string Password
        {
            get
            {
                return PasswordEncryptor.DecryptString(encryptedPassword);
            }
            set
            {
                encryptedPassword = PasswordEncryptor.EncryptString(value);
            }
        }

        /// <summary>
        /// Hidden from the editor; it lets the serializer save and restore the ciphertext without
        /// decrypting it.
        /// </summary>
        [DataMember]
        [Browsable(false)]
        public String EncryptedPassword
        {
            get { return encryptedPassword; }
            set { encryptedPassword = value; }
        }

        [DataMember]
        [Category("FTP Transfer")]
        [DisplayName("Path to Digital Certificate")]
        [Description("The path to the digital certificate. Leave blank if not used")]
        public string Digital_Certificate_Path
        {
            get { return certPath; }
            set { certPath = value; }
        }

        [DataMember]
        [Category("FTP Transfer")]
        [DisplayName("FTP Address")]
        [Description("The domain name or ip address of the ftp server")]
        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        /// <summary>
        /// Same scheme as Password: certPass holds the encrypted passphrase, and
        /// Encrypted_Passphrase is its serialized form.
        /// </summary>
        [Editor(typeof(PasswordEditor), typeof(PropertyValueEditor))]
        [Category("FTP Transfer")]
        [DisplayName("Digital Certificate Passphrase")]
        [Description("Digitial certificate passphrase. Leave blank if not used")]
        public string Digital_Certificate_Passphrase
        {
            get
            {
                return PasswordEncryptor.DecryptString(certPass);
            }
            set
            {
                certPass = PasswordEncryptor.EncryptString(value);
            }
        }

        [DataMember]
        [Browsable(false)]
        public string Encrypted_Passphrase
        {
            get { return certPass; }
            set { certPass = value; }
        }

        [DataMember]
        [Category("FTP Transfer")]
        [DisplayName("Inbound FTP Path")]
        [Description("Path to upload files to")]
        public string Inbound_Path
        {
            get { return inboundPath; }
            set { inboundPath = value; }
        }

        [DataMember]
        [Category("FTP Transfer")]
        [DisplayName("Outbound FTP Path")]
        [Description("Path to download files from")]
        public string Outbound_Path
        {
            get { return outboundPath; }
            set { outboundPath = value; }
        }

        [DataMember]
        [Category("FTP Transfer")]
        [DisplayName("Use SSL")]
        [Description("Use SSL to encrypt the FTP connection. (Explicit FTPS)")]
        public bool Use_SSL
        {
            get { return use_ssl; }
            set { use_ssl = value; }
        }

        /// <summary>
        /// Most fields are set directly, but Password goes through its setter so that the stored
        /// value is encrypted.
        /// </summary>
        protected override void SetBankSpecificDefaults()
        {
            address = "ftpsite.com";
            UserName = "User";
            Password = "";
            certPath = "";
            certPass = "";
            inboundPath = "inbound";
            outboundPath = "outbound";
            use_ssl = true;
        }
    }

    /// <summary>
    /// Empty subclass whose type is what ETDeposit.GetProfileType returns, giving these profiles
    /// their own DataContract type with the same members.
    /// </summary>
    [DataContract]
    public class ETConfig : ANSIConfig
    {
    }
}
