/*
 * Holds the settings for a deposit profile that sends ICL files over SFTP, shown in a property
 * grid grouped by category and saved by data-contract serialization. The password is kept only in
 * encrypted form: the grid edits the plaintext Password property, and only its encrypted twin is
 * serialized. SetBankSpecificDefaults supplies starting values for server, port, routing numbers,
 * upload file name and the test flag.
 */
namespace DepositManager
{
    using DrataTix;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using ICLBuilder;

    /// <summary>
    /// Under DataContract only members marked DataMember are written or read, so Password itself
    /// never reaches the serialized profile; EncryptedPassword carries it instead.
    /// </summary>
    [DataContract]
    public class DALBEREXConfig : Profile
    {

        #region -- Private fields --
        private string userName;
        /// <summary>
        /// Holds ciphertext only; Password encrypts on set and decrypts on every get, so plaintext
        /// is never stored in this object.
        /// </summary>
        private string encryptedPassword;
        private string address;
        private int port;
        private string senderECE;
        private string originName;
        private string depositAccountNumber;
        /// <summary>
        /// Backs TestFile, which by its description picks a T or P test indicator for the ICL
        /// output.
        /// </summary>
        private bool testFile;
        #endregion

        /// <summary>
        /// Sets no fields itself. DataContractSerializer does not run constructors, so on load any
        /// value missing from the data stays at its CLR default rather than the defaults below.
        /// </summary>
        public DALBEREXConfig() : base() { }

        #region SFTP Specific Properties

        /// <summary>
        /// Username of the sftp account
        /// </summary>
        [DataMember]
        [Category("SFTP Transfer")]
        [DisplayName("SFTP User Name")]
        [Description("User Name for the SFTP server")]
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        /// <summary>
        /// Password for the user name
        /// </summary>
        [DisplayName("SFTP Password")]
        [System.ComponentModel.Editor(typeof(System.Windows.Controls.PasswordEditor), typeof(System.Activities.Presentation.PropertyEditing.PropertyValueEditor))]
        [Description("The SFTP login password")]
        [Category("SFTP Transfer")]
        public string Password
        {
            // Decrypts on each read, so every caller pays the decrypt cost and gets a fresh
            // string; changing the EncryptedPassword value changes what this returns.
            get { return PasswordEncryptor.DecryptString(this.encryptedPassword); }
            set { encryptedPassword = PasswordEncryptor.EncryptString(value); }
        }

        /// <summary>
        /// Hidden from the grid but serialized, so it round-trips the password without ever
        /// exposing plaintext in the saved profile.
        /// </summary>
        [DataMember]
        [System.ComponentModel.Browsable(false)]
        public string EncryptedPassword
        {
            get { return encryptedPassword; }
            set { encryptedPassword = value; }
        }

        [DataMember]
        [Category("SFTP Transfer")]
        [DisplayName("SFTP Address")]
        [Description("The domain name or ip address of the sftp server")]
        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        /// <summary>
        /// Port to connect via SFTP
        /// </summary>
        [DataMember]
        [Category("SFTP Transfer")]
        [DisplayName("SFTP Port")]
        [Description("The port of the sftp server")]
        public int Port
        {
            get { return port; }
            set { port = value; }
        }

        /// <summary>
        /// Serialized flag that, by its description, switches to a newer SFTP library; it defaults
        /// to false in SetBankSpecificDefaults.
        /// </summary>
        [DataMember]
        [Category("SFTP Transfer")]
        [DisplayName("Experimental SFTP")]
        [Description("New SFTP library")]

        public bool NewSftpMethod { get; set; }

        #endregion SFTP Specific properties

        #region ICL Specific Properties

        /// <summary>
        /// Sender ECE
        /// </summary>
        [DataMember]
        [Category("ICL")]
        [DisplayName("ECE Routing Number")]
        [Description("ECE Insitution Routing Number")]
        public string SenderECE
        {
            get { return senderECE; }
            set { senderECE = value; }
        }

        /// <summary>
        /// Posting Bank Routing Number
        /// </summary>
        [DataMember]
        [Category("ICL")]
        [DisplayName("Posting Routing Number")]
        [Description("Posting Bank Routing Number")]
        public string Posting { get; set; }

        /// <summary>
        /// Origin Institution Name
        /// </summary>
        [DataMember]
        [Category("ICL")]
        [DisplayName("Origin Name")]
        [Description("Immediate Origin Name")]
        public string OriginName
        {
            get { return originName; }
            set { originName = value; }
        }

        /// <summary>
        /// name of upload file
        /// </summary>
        [DataMember]
        [Category("ICL")]
        [DisplayName("ICL File Name")]
        [Description("The name of the file that gets uploaded")]
        public string UploadFileName { get; set; }

        /// <summary>
        /// Designated account for deposit credit
        /// </summary>
        [DataMember]
        [Category("ICL")]
        [DisplayName("Deposit Account Number")]
        [AccountProperty]
        [Description("Deposit Account Number")]
        public string DepositAccountNumber
        {
            get { return depositAccountNumber; }
            set { depositAccountNumber = value; }
        }

        /// <summary>
        /// Test file indicator
        /// </summary>
        [DataMember]
        [Category("ICL")]
        [DisplayName("Test File")]
        [Description("Determines if the test indicator is a T or a P")]
        public bool TestFile
        {
            get { return this.testFile; }
            set { this.testFile = value; }
        }

        #endregion

        /// <summary>
        /// Override of the base hook that gives this profile type its starting values; fields and
        /// properties are mixed here, which is harmless since these setters have no side effects
        /// except Password.
        /// </summary>
        protected override void SetBankSpecificDefaults()
        {
            this.address = "sftp.depositbank.example";
            this.UserName = "";
            // Assigning through Password rather than the field means the empty value is run
            // through EncryptString, so encryptedPassword holds whatever that call returns for
            // empty input.
            this.Password = "";
            this.testFile = true;
            this.port = 10022;
            this.originName = "";
            this.Posting = "";
            this.SenderECE = "111111118";  // Nine digit routing number
            this.Posting = "11111118";
            this.UploadFileName = "imx.customer.in";
            this.NewSftpMethod = false;
        }
    }
}
