/*
 * Holds the settings for the BBTDeposit flow: FTP connection details plus the ICL values that
 * BBTDeposit writes into the factory and the file name. The DataContract serializes only members
 * marked DataMember. The FTP password and certificate passphrase are therefore saved only in
 * encrypted form, through EncryptedPassword and Encrypted_Passphrase. The browsable Password and
 * Digital_Certificate_Passphrase properties decrypt on read and encrypt on write through
 * PasswordEncryptor. Each pair shares one backing field, so setting either side changes the other.
 * Category, DisplayName, Description and Editor attributes drive how a property grid shows each
 * setting.
 */
using System.Activities.Presentation.PropertyEditing;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Controls;
using DrataTix;

namespace DepositManager
{
    [DataContract]
    public class BBTConfig : Profile
    {
        private string userName;
        [Description("User Name for the FTP server")]
        [DataMember]
        [Category("FTP Transfer")]
        [DisplayName("FTP User Name")]
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        private string encryptedPassword;
        /// <summary>
        /// Password is not a DataMember. Each get decrypts encryptedPassword and each set
        /// re-encrypts the plain text, so no field holds the plain value. A blank or unreadable
        /// stored value reads back as an empty string, because DecryptString returns "" for empty
        /// input and for any failure.
        /// </summary>
        [Category("FTP Transfer")]
        [DisplayName("FTP Password")]
        [Editor(typeof(PasswordEditor), typeof(PropertyValueEditor))]
        [Description("The FTP login password")]
        public string Password
        {
            get { return PasswordEncryptor.DecryptString(encryptedPassword); }
            set { encryptedPassword = PasswordEncryptor.EncryptString(value); }
        }

        /// <summary>
        /// This is the saved form of the password, and the serializer round-trips the Base64
        /// protected string as it is. PasswordEncryptor uses the LocalMachine scope, so a profile
        /// moved to another machine reads back an empty password.
        /// </summary>
        [DataMember]
        [Browsable(false)]
        public string EncryptedPassword
        {
            get { return this.encryptedPassword; }
            set { this.encryptedPassword = value; }
        }

        private string certPath;
        [Category("FTP Transfer")]
        [Description("The path to the digital certificate. Leave blank if not used")]
        [DisplayName("Path to Digital Certificate")]
        [DataMember]
        public string Digital_Certificate_Path
        {
            get { return certPath; }
            set { certPath = value; }
        }

        private string address;
        [DataMember]
        [Description("The domain name or ip address of the ftp server")]
        [DisplayName("FTP Address")]
        [Category("FTP Transfer")]
        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        private string certPass;
        /// <summary>
        /// Works like Password but over certPass. BBTDeposit passes the decrypted value to the FTP
        /// upload, and the description says a blank value means no certificate is used.
        /// </summary>
        [Description("Digitial certificate passphrase. Leave blank if not used")]
        [Category("FTP Transfer")]
        [DisplayName("Digital Certificate Passphrase")]
        [Editor(typeof(PasswordEditor), typeof(PropertyValueEditor))]
        public string Digital_Certificate_Passphrase
        {
            get { return PasswordEncryptor.DecryptString(certPass); }
            set { certPass = PasswordEncryptor.EncryptString(value); }
        }

        [Browsable(false)]
        [DataMember]
        public string Encrypted_Passphrase
        {
            get { return this.certPass; }
            set { this.certPass = value; }
        }

        private string inboundPath;
        [DataMember]
        [DisplayName("Inbound FTP Path")]
        [Category("FTP Transfer")]
        [Description("Path to upload files to")]
        public string Inbound_Path
        {
            get { return inboundPath; }
            set { inboundPath = value; }
        }

        private string outboundPath;
        [DataMember]
        [Category("FTP Transfer")]
        [Description("Path to download files from")]
        [DisplayName("Outbound FTP Path")]
        public string Outbound_Path
        {
            get { return outboundPath; }
            set { outboundPath = value; }
        }

        private bool use_ssl;
        [Description("Use SSL to encrypt the FTP connection. (Explicit FTPS)")]
        [Category("FTP Transfer")]
        [DataMember]
        [DisplayName("Use SSL")]
        public bool Use_SSL
        {
            get { return use_ssl; }
            set { use_ssl = value; }
        }

        private string companyName;
        [Category("ICL")]
        [DataMember]
        [Description("Name of the company creating the ICL. Used in the file name of the ICL.")]
        [DisplayName("Company Name")]
        public string CompanyName
        {
            get { return companyName; }
            set { companyName = value; }
        }

        private string clientID;
        /// <summary>
        /// BBTDeposit copies this into the bundle's routing number value. For WorkAndClientID it
        /// left-pads the ID with zeros to eight characters and adds the prefix "01", so "123456"
        /// becomes "00123456" and then "0100123456". An ID of eight or more characters gets no
        /// padding.
        /// </summary>
        [Description("Client ID assigned by BB&T")]
        [DataMember]
        [Category("ICL")]
        [DisplayName("Client ID")]
        public string ClientID
        {
            get { return clientID; }
            set { clientID = value; }
        }

        private bool testFile;
        /// <summary>
        /// True maps to "T" and false to "P". The letter goes both into the file header's
        /// TestFileIndicator and at the end of the ICL file name.
        /// </summary>
        [DataMember]
        [Category("ICL")]
        [Description("Determines if the test indicator is a T or a P")]
        [DisplayName("Test File")]
        public bool TestFile
        {
            get { return testFile; }
            set { testFile = value; }
        }

        /// <summary>
        /// Passed to the factory as the bundle value "UseAscii" in its bool string form, "True" or
        /// "False".
        /// </summary>
        [Description("Record 20 Field 12 will be encoded in ASCII, rather than EBCDIC")]
        [DisplayName("Ascii Encoding")]
        [DataMember]
        [Category("ICL")]
        public bool UseAscii { get; set; }

        /// <summary>
        /// Mixes field and property writes. Password = "" goes through the setter and stores an
        /// encrypted blob of the empty string. certPass = "" leaves the stored passphrase empty,
        /// and the getter returns "" for it without decrypting. SSL and the test flag start on, so
        /// a new profile sends test files over explicit FTPS until someone changes them.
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
            companyName = "Company Name";
            clientID = "123456";
            use_ssl = true;
            testFile = true;
            UseAscii = false;
        }
    }

}
