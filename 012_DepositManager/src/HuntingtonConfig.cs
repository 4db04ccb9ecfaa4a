/*
 * Holds one profile's settings for building and uploading an ICL deposit: SFTP login and
 * destination, origin and routing values for the ICL header records, and the deposit account
 * number. The attributes on each property group, label and describe it in a property editor, and
 * [DataMember] marks what is serialized. The password is kept only in encrypted form. Password
 * encrypts on set and decrypts on get, while EncryptedPassword exposes the stored ciphertext for
 * serialization. HuntingtonDeposit reads these values while building and transferring the file.
 */
using System.ComponentModel;
using System.Activities.Presentation.PropertyEditing;
using System.Runtime.Serialization;
using DrataTix;

namespace DepositManager
{
    [DataContract]
    public class HuntingtonConfig : Profile
    {
        [DataMember]
        [Category("SFTP Transfer")]
        [DisplayName("FTP User Name")]
        [Description("User Name for the SFTP server")]
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }
        private string userName;

        /// <summary>
        /// Has no [DataMember], so the plain password is never serialized. Only EncryptedPassword
        /// round-trips, and every read of Password decrypts the stored value again.
        /// </summary>
        [Category("SFTP Transfer")]
        [DisplayName("SFTP Password")]
        [Description("The SFTP login password")]
        [Editor(typeof(System.Windows.Controls.PasswordEditor), typeof(PropertyValueEditor))]
        public string Password
        {
            get { return PasswordEncryptor.DecryptString(encryptedPassword); }
            set { encryptedPassword = PasswordEncryptor.EncryptString(value); }
        }

        /// <summary>
        /// Hidden from the editor by Browsable(false). It lets the serializer store and restore the
        /// ciphertext directly, without passing it through encryption a second time.
        /// </summary>
        [DataMember]
        [Browsable(false)]
        public string EncryptedPassword
        {
            get { return encryptedPassword; }
            set { encryptedPassword = value; }
        }
        private string encryptedPassword;

        [DataMember]
        [Category("SFTP Transfer")]
        [DisplayName("SFTP Host")]
        [Description("The domain name or ip address of the sftp server")]
        public string Address
        {
            get { return address; }
            set { address = value; }
        }
        private string address;

        [DataMember]
        [Category("SFTP Transfer")]
        [DisplayName("SSFTP Port")]
        [Description("The TCP port of the SFTP server.")]
        public int Port { get; set; }

        [DataMember]
        [Category("SFTP Transfer")]
        [DisplayName("Destination Path")]
        [Description("The folder on the remote server to place the file into.")]
        public string DestinationPath { get; set; }

        [DataMember]
        [Category("ICL")]
        [DisplayName("ICL File Name")]
        [Description("The name of th ICL to be uploaded")]
        public string FileName { get; set; }

        [DataMember]
        [Category("ICL")]
        [DisplayName("Origin Name")]
        [Description("Immediate Origin Name")]
        public string OriginName { get; set; }

        [DataMember]
        [Category("ICL")]
        [DisplayName("Origin Contact Name")]
        [Description("Origin Contact Name")]
        public string ContactName { get; set; }

        [DataMember]
        [Category("ICL")]
        [DisplayName("Origin Phone Number")]
        [Description("Origin Phone Number")]
        public string OriginPhoneNumber { get; set; }

        /// <summary>
        /// HuntingtonDeposit writes "T" into the file section's TestFileIndicator when this is true
        /// and "P" when it is false.
        /// </summary>
        [DataMember]
        [Category("ICL")]
        [DisplayName("Test File")]
        [Description("Determines if the test indicator is a T or a P")]
        public bool TestFile { get; set; }

        [DataMember]
        [Category("ICL")]
        [DisplayName("Immediate Destination Routing Number")]
        [Description("Destination Routing Number")]
        public string ImmediateDestinationRoutingNumber { get; set; }

        [DataMember]
        [Category("ICL")]
        [DisplayName("ECE Institution Routing Number")]
        public string ECEInstitutionRoutingNumber { get; set; }

        /// <summary>
        /// HuntingtonDeposit groups batches by this value, so batches whose profiles share an
        /// account number go into one bundle behind one virtual deposit slip.
        /// </summary>
        [DataMember]
        [Category("ICL")]
        [DisplayName("Account Number")]
        [AccountProperty]
        public string AccountNumber { get; set; }

        /// <summary>
        /// Password is assigned through its property, so even the empty default is stored
        /// encrypted. FileName and AccountNumber get no default here.
        /// </summary>
        protected override void SetBankSpecificDefaults()
        {
            address = "ftpsite.com";
            UserName = "User";
            Password = "";
            Port = 22;
            DestinationPath = "";
            OriginName = "";
            ContactName = "";
            OriginPhoneNumber = "";
            TestFile = true;
            ImmediateDestinationRoutingNumber = "111111118";
            ECEInstitutionRoutingNumber = "111111118";
        }
    }
}
