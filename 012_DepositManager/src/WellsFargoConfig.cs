/*
 * Holds one bank profile's settings, serialized through DataContract and shown in a property grid
 * where DisplayName, Category and Description attributes set labels and grouping. The first group
 * is the FTP connection: user name, password, server address, certificate path and passphrase, and
 * the inbound and outbound paths; the second is the ICL header fields. The two secrets are kept
 * only in encrypted form: the visible properties decrypt on read and encrypt on write, while
 * hidden twins carry the ciphertext through serialization. SetBankSpecificDefaults, an override of
 * the Profile hook, fills every field with starting values.
 */
using System;
using System.Linq;
using DrataTix;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Windows.Controls;
using System.Activities.Presentation.PropertyEditing;

namespace DepositManager
{
    [DataContract]
    public class WellsFargoConfig : Profile
    {
        #region FTP Properties
        private string userName;
        /// <summary>
        /// Holds only ciphertext; the plaintext password is never kept in a field.
        /// </summary>
        private string encryptedPassword;
        private string certPath;
        private string address;
        /// <summary>
        /// Despite its name this also holds the encrypted passphrase, written by the
        /// Digital_Certificate_Passphrase setter and exposed as is by Encrypted_Passphrase.
        /// </summary>
        private string certPass;
        private string inboundPath;
        private string outboundPath;

        [DataMember]
        [DisplayName("FTP User Name")]
        [Category("FTP Transfer")]
        [Description("User Name for the FTP server")]
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        /// <summary>
        /// Not a DataMember: each get decrypts and each set encrypts through PasswordEncryptor, so
        /// the saved form comes only from EncryptedPassword.
        /// </summary>
        [Editor(typeof(PasswordEditor), typeof(PropertyValueEditor))]
        [DisplayName("FTP Password")]
        [Category("FTP Transfer")]
        [Description("The FTP login password")]
        public string Password
        {
            get { return PasswordEncryptor.DecryptString(encryptedPassword); }
            set { encryptedPassword = PasswordEncryptor.EncryptString(value); }
        }

        /// <summary>
        /// Hidden from the property grid but serialized, so the ciphertext is what is saved and
        /// loaded; a value set here is stored as given, without encrypting.
        /// </summary>
        [Browsable(false)]
        [DataMember]
        public String EncryptedPassword
        {
            get { return encryptedPassword; }
            set { encryptedPassword = value; }
        }

        [DisplayName("Path to Digital Certificate")]
        [Description("The path to the digital certificate. Leave blank if not used")]
        [Category("FTP Transfer")]
        [DataMember]
        public string Digital_Certificate_Path
        {
            get { return certPath; }
            set { certPath = value; }
        }

        [DisplayName("FTP Address")]
        [Description("The domain name or ip address of the ftp server")]
        [DataMember]
        [Category("FTP Transfer")]
        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        /// <summary>
        /// Same pattern as Password, backed by certPass and serialized through
        /// Encrypted_Passphrase.
        /// </summary>
        [Editor(typeof(PasswordEditor), typeof(PropertyValueEditor))]
        [DisplayName("Digital Certificate Passphrase")]
        [Category("FTP Transfer")]
        [Description("Digitial certificate passphrase. Leave blank if not used")]
        public string Digital_Certificate_Passphrase
        {
            get { return PasswordEncryptor.DecryptString(certPass); }
            set { certPass = PasswordEncryptor.EncryptString(value); }
        }

        [Browsable(false)]
        [DataMember]
        public String Encrypted_Passphrase
        {
            get { return certPass; }
            set { certPass = value; }
        }

        [DisplayName("Inbound FTP Path")]
        [Category("FTP Transfer")]
        [Description("Path to upload files to")]
        [DataMember]
        public string Inbound_Path
        {
            get { return inboundPath; }
            set { inboundPath = value; }
        }

        [DisplayName("Outbound FTP Path")]
        [Category("FTP Transfer")]
        [Description("Path to download files from")]
        [DataMember]
        public string Outbound_Path
        {
            get { return outboundPath; }
            set { outboundPath = value; }
        }
        #endregion

        #region ICL Properties
        /// <summary>
        /// Values in the ICL category; each is stored and serialized as entered, with no checks on
        /// length or format.
        /// </summary>
        private string senderECE;
        private string cashLetterID;
        private string originName;
        private string contactName;
        private string originPhoneNumber;
        private string creditAccountNumber;
        private bool testFile;

        [DataMember]
        [DisplayName("Sender ECE")]
        [Category("ICL")]
        [Description("ICING Sender ECE")]
        public string SenderECE
        {
            get { return senderECE; }
            set { senderECE = value; }
        }

        [DataMember]
        [DisplayName("Cash Letter ID Prefix")]
        [Category("ICL")]
        [Description("Cash Letter ID Prefix")]
        public string CashLetterID
        {
            get { return cashLetterID; }
            set { cashLetterID = value; }
        }

        [DataMember]
        [DisplayName("Origin Name")]
        [Category("ICL")]
        [Description("Immediate Origin Name")]
        public string OriginName
        {
            get { return originName; }
            set { originName = value; }
        }

        [DataMember]
        [DisplayName("Origin Contact Name")]
        [Category("ICL")]
        [Description("Origin Contact Name")]
        public string ContactName
        {
            get { return contactName; }
            set { contactName = value; }
        }

        [DataMember]
        [DisplayName("Origin Phone Number")]
        [Category("ICL")]
        [Description("Origin Phone Number")]
        public string OriginPhoneNumber
        {
            get { return originPhoneNumber; }
            set { originPhoneNumber = value; }
        }

        [DataMember]
        [DisplayName("Credit Account Number")]
        [Category("ICL")]
        [Description("Credit Account Number")]
        public string CreditAccountNumber
        {
            get { return creditAccountNumber; }
            set { creditAccountNumber = value; }
        }

        /// <summary>
        /// Only the flag is kept here; no letter is produced in this class.
        /// </summary>
        [DataMember]
        [DisplayName("Test File")]
        [Category("ICL")]
        [Description("Determines if the test indicator is a T or a P")]
        public bool TestFile
        {
            get { return testFile; }
            set { testFile = value; }
        }

        #endregion

        /// <summary>
        /// Writes some values straight to backing fields and others through properties; Password
        /// goes through its setter so it is stored encrypted, while certPass is assigned directly
        /// and so bypasses PasswordEncryptor.
        /// </summary>
        protected override void SetBankSpecificDefaults()
        {
            address = "safetrans.wellsfargo.com";
            UserName = "User";
            Password = "password";
            certPath = "";
            certPass = "";
            inboundPath = "inbound";
            outboundPath = "outbound";

            // Starting values for the ICL fields, set through their plain properties.
            SenderECE         = "111111118";
            CashLetterID      = "1111";
            ContactName       = "Contact";
            OriginPhoneNumber = "5555555555";
            OriginName        = "Company";
            CreditAccountNumber = "111111118";
            TestFile         = true;
        }
    }
}
