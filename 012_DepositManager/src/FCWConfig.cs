/*
 * Holds one FirstCommonWealthDeposit profile: SFTP connection details and the ICL values for a
 * deposit account. FirstCommonWealthDeposit groups batches by AccountNumber and builds each
 * group's deposit slip MICR from RoutingNumber and AccountNumber. It reads TestFile from the first
 * batch overall and CreditsFirst from the first batch of each account group. The password is kept
 * only as Base64 protected text in encryptedPassword, exposed for serialization by
 * EncryptedPassword and as plain text by Password.
 */
using System.Activities.Presentation.PropertyEditing;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Controls;
using DrataTix;

namespace DepositManager
{
    [DataContract]
    public class FCWConfig : Profile
    {
        private string encryptedPassword;

        #region SFTP Values

        [Description("User Name for the SFTP server")]
        [DataMember]
        [Category("SFTP Transfer")]
        [DisplayName("SFTP User Name")]
        public string UserName { get; set; }

        /// <summary>
        /// Decrypts on each read and encrypts on each write. It is not serialized, so saving a
        /// profile keeps only EncryptedPassword.
        /// </summary>
        [Category("SFTP Transfer")]
        [DisplayName("SFTP Password")]
        [Editor(typeof(PasswordEditor), typeof(PropertyValueEditor))]
        [Description("The SFTP login password")]
        public string Password
        {
            get { return PasswordEncryptor.DecryptString(encryptedPassword); }
            set { encryptedPassword = PasswordEncryptor.EncryptString(value); }
        }

        [DataMember]
        [Browsable(false)]
        public string EncryptedPassword
        {
            get { return this.encryptedPassword; }
            set { this.encryptedPassword = value; }
        }

        [DataMember]
        [Description("The domain name or ip address of the SFTP server")]
        [DisplayName("SFTP Address")]
        [Category("SFTP Transfer")]
        public string Address { get; set; }

        [DataMember]
        [Category("SFTP Transfer")]
        [Description("The TCP port of the SFTP server.")]
        [DisplayName("SSFTP Port")]
        public int Port { get; set; }

        [Description("The folder on the remote server to place the file into.")]
        [DataMember]
        [Category("SFTP Transfer")]
        [DisplayName("Destination Path")]
        public string DestinationPath { get; set; }

        #endregion

        #region FCW ICL Configuration values

        /// <summary>
        /// Batches whose profiles share this value are bundled together under one virtual deposit
        /// slip.
        /// </summary>
        [DisplayName("Account Number")]
        [DataMember]
        [Description("Account Number")]
        [Category("ICL")]
        [AccountProperty]
        public string AccountNumber { get; set; }

        [DataMember]
        [Category("ICL")]
        [DisplayName("Routing Number")]
        public string RoutingNumber { get; set; }

        [DataMember]
        [Category("ICL")]
        [Description("Determines if the test indicator is a T or a P")]
        [DisplayName("Test File")]
        public bool TestFile { get; set; }

        /// <summary>
        /// When false, the deposit slip follows its account group's checks instead of coming before
        /// them.
        /// </summary>
        [Category("ICL")]
        [DataMember]
        [Description("The virtual deposit slip will be placed before the checks in the ICL")]
        [DisplayName("Credits First")]
        public bool CreditsFirst { get; set; }

        #endregion

        /// <summary>
        /// Password = "" runs the encrypting setter, so even a default profile stores protected
        /// text. Port 22 is the standard SFTP port.
        /// </summary>
        protected override void SetBankSpecificDefaults()
        {
            Address = "203.0.113.40";
            UserName = "";
            Password = "";
            Port = 22;
            DestinationPath = "";
            AccountNumber = "";
            RoutingNumber = "50110001";
            TestFile = true;
            CreditsFirst = true;
        }
    }
}
