/*
 * Stores the settings for a deposit profile that uploads over SFTP and fills a set of ICL header
 * fields. The DataContract serializer saves only the DataMember members. The two secrets,
 * SftpPassword and PgpPrivateKeyPassword, are not among them; they read and write Base64 protected
 * text in the hidden EncryptedSftpPassword and EncryptedPgpPrivateKeyPassword through
 * PasswordEncryptor. The ICL values carry StringLength limits and descriptions that name their
 * record and field, but nothing in this class truncates or checks them. Category, DisplayName,
 * Description and Editor attributes drive how each setting appears in a property grid.
 */
using System.Activities.Presentation.PropertyEditing;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Windows.Controls;
using DrataTix;

namespace DepositManager
{
    [DataContract]
    public class ChaseConfig : Profile
    {
        #region SFTP specific values

        [Category("SFTP Transfer")]
        [DataMember]
        [Description("The user name for the SFTP server")]
        [DisplayName("SFTP User Name")]
        public string SftpUserName { get; set; }

        /// <summary>
        /// Each get decrypts EncryptedSftpPassword, and each set encrypts the value and overwrites
        /// it. A missing or unreadable stored value reads back as an empty string rather than
        /// throwing.
        /// </summary>
        [Category("SFTP Transfer")]
        [DisplayName("SFTP Password")]
        [Editor(typeof(PasswordEditor), typeof(PropertyValueEditor))]
        [Description("The SFTP login password")]
        public string SftpPassword
        {
            get { return PasswordEncryptor.DecryptString(EncryptedSftpPassword); }
            set { EncryptedSftpPassword = PasswordEncryptor.EncryptString(value); }
        }

        /// <summary>
        /// This is the serialized copy of the SFTP password. PasswordEncryptor uses the
        /// LocalMachine scope, so a profile file moved to another machine decrypts to an empty
        /// password.
        /// </summary>
        [DataMember]
        [Browsable(false)]
        public string EncryptedSftpPassword { get; set; }

        [DataMember]
        [DisplayName("SFTP Address")]
        [Category("SFTP Transfer")]
        [Description("The domain name or IP address of the SFTP server.")]
        public string SftpAddress { get; set; }

        [DataMember]
        [Category("SFTP Transfer")]
        [Description("The TCP port of the SFTP server.")]
        [DisplayName("SFTP Port")]
        public int SftpPort { get; set; }

        [DisplayName("Destination Path")]
        [Category("SFTP Transfer")]
        [Description("The folder on the remote server to place the file into.")]
        [DataMember]
        public string SftpDestinationPath { get; set; }

        [DisplayName("PGP Private Key Path")]
        [Category("SFTP Transfer")]
        [Description("The path to the PGP private key file.")]
        [DataMember]
        public string PgpPrivateKeyPath { get; set; }

        /// <summary>
        /// Uses the same pattern as SftpPassword, encrypting on set and decrypting on get, backed
        /// by EncryptedPgpPrivateKeyPassword.
        /// </summary>
        [Category("SFTP Transfer")]
        [DisplayName("PGP Private Key Password")]
        [Editor(typeof(PasswordEditor), typeof(PropertyValueEditor))]
        [Description("The PGP private key password.")]
        public string PgpPrivateKeyPassword
        {
            get { return PasswordEncryptor.DecryptString(EncryptedPgpPrivateKeyPassword); }
            set { EncryptedPgpPrivateKeyPassword = PasswordEncryptor.EncryptString(value); }
        }

        [DataMember]
        [Browsable(false)]
        public string EncryptedPgpPrivateKeyPassword { get; set; }

        #endregion

        #region Chase.ICLConfig specific values

        [StringLength(1)]
        [Category("ICL")]
        [Description("Determines if the test indicator is a T or a P.")]
        [DisplayName("Test File")]
        [DataMember]
        public bool TestFile { get; set; }

        /// <summary>
        /// The StringLength limits here and below are only metadata, since these auto-properties
        /// accept any length.
        /// </summary>
        [Category("ICL")]
        [Description("Origin phone number (record 10, field 12). Max length: 10")]
        [DisplayName("Origin Phone Number (ULID)")]
        [StringLength(10)]
        [DataMember]
        public string OriginPhoneNumber { get; set; }

        [DataMember]
        [Category("ICL")]
        [Description("Immediate origin routing number (record 01, field 5). Max length: 9")]
        [DisplayName("Immediate Origin Routing Number")]
        [StringLength(9)]
        public string ImmediateOriginRoutingNumber { get; set; }

        [DataMember]
        [Category("ICL")]
        [Description("Routing number or unique customer ID (records 10 and 20, field 4). Max length: 9")]
        [DisplayName("Unique Customer ID")]
        [StringLength(9)]
        public string UniqueCustomerIdentifier { get; set; }

        [Description("Customer name, which must be prefixed with 'ICL' (record 01, field 10). Max length: 18")]
        [Category("ICL")]
        [DataMember]
        [DisplayName("Immediate Origin Name")]
        [StringLength(18)]
        public string ImmediateOriginName { get; set; }

        [DataMember]
        [Category("ICL")]
        [Description("Customer ID added to the beginning of the ICL file name. Max length: 8")]
        [DisplayName("File Name")]
        [StringLength(8)]
        public string CustomerName { get; set; }

        #endregion

        /// <summary>
        /// Sets every member, including both secrets through their encrypting setters. A new
        /// profile therefore already holds non-null encrypted text for each password even though
        /// the plain values are empty. Port 22 is the standard SSH port that SFTP uses. The test
        /// flag starts on, and the origin name and file-name prefix start empty for the user to
        /// fill in.
        /// </summary>
        protected override void SetBankSpecificDefaults()
        {
            SftpUserName = string.Empty;
            SftpPassword = string.Empty;
            SftpAddress = "fts4.mfts.jpmchase.com";
            SftpPort = 22;
            SftpDestinationPath = string.Empty;
            PgpPrivateKeyPath = string.Empty;
            PgpPrivateKeyPassword = string.Empty;
            TestFile = true;
            OriginPhoneNumber = "4445556666";
            ImmediateOriginRoutingNumber = "111111118";
            UniqueCustomerIdentifier = "111111118";
            ImmediateOriginName = string.Empty;
            CustomerName = string.Empty;
        }
    }
}
