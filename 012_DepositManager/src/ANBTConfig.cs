/*
 * Holds the saved settings for one deposit profile: SFTP connection details plus values written
 * into the ICL file. The property-grid attributes group these into the "SFTP Transfer" and "ICL"
 * categories, and [DataMember] marks what the data-contract serializer stores. The password is
 * kept only as ciphertext. Password converts it on each get and set, and EncryptedPassword exposes
 * the stored form for serialization. SetBankSpecificDefaults gives a new profile its starting
 * values.
 */
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Activities.Presentation.PropertyEditing;

using DrataTix;
using PribeDex;
using DBMDataModels;

namespace DepositManager
{
    [DataContract]
    public class ANBTConfig : Profile
    {
        /// <summary>
        /// Ciphertext shared by Password and EncryptedPassword, and the only place the password is
        /// held.
        /// </summary>
        private string encryptedPassword;

        [DataMember]
        [Category("SFTP Transfer"), DisplayName("SFTP User Name"), Description("User Name for the SFTP server")]
        public string UserName { get; set; }

        /// <summary>
        /// Not a [DataMember], so the plain text is never serialized. Each read decrypts the
        /// backing field and each write re-encrypts it.
        /// </summary>
        [Category("SFTP Transfer"), DisplayName("SFTP Password"), Description("The SFTP login password"), Editor(typeof(PasswordEditor), typeof(PropertyValueEditor))]
        public string Password
        {
            get { return PasswordEncryptor.DecryptString(encryptedPassword); }
            set { encryptedPassword = PasswordEncryptor.EncryptString(value); }
        }

        /// <summary>
        /// Hidden from the grid but serialized, so saving and loading carry the ciphertext without
        /// ever decrypting it.
        /// </summary>
        [Browsable(false)]
        [DataMember]
        public string EncryptedPassword
        {
            get { return encryptedPassword; }
            set { encryptedPassword = value; }
        }

        [Category("SFTP Transfer"), DisplayName("SFTP Address"), Description("The domain name or ip address of the SFTP server")]
        [DataMember]
        public string Address { get; set; }

        [Category("SFTP Transfer"), DisplayName("SSFTP Port"), Description("The TCP port of the SFTP server.")]
        [DataMember]
        public int Port { get; set; }

        [Category("SFTP Transfer"), DisplayName("Destination Path"), Description("The folder on the remote server to place the file into.")]
        [DataMember]
        public string DestinationPath { get; set; }

        [Category("ICL"), DisplayName("Account Number"), Description("Account Number")]
        [DataMember]
        [AccountProperty]
        public string AccountNumber { get; set; }

        /// <summary>
        /// When true, the file's TestFileIndicator becomes 'T'; when false, it becomes 'P'.
        /// </summary>
        [Category("ICL"), DisplayName("Test File"), Description("Determines if the test indicator is a T or a P")]
        [DataMember]
        public bool TestFile { get; set; }

        /// <summary>
        /// The deposit manager puts this value at the start of the generated file name and also
        /// writes it as ImmediateOriginName in the file section.
        /// </summary>
        [Category("ICL"), DisplayName("Customer Name"), Description("Used in file naming and record 01")]
        [DataMember]
        public string CustomerName { get; set; }
        /// <summary>
        /// Assigning Password here runs the encrypting setter, so even the empty default is stored
        /// as ciphertext. Port 22 is the standard SSH port that SFTP uses.
        /// </summary>
        protected override void SetBankSpecificDefaults()
        {
            Address = "tumble.anbtx.com";
            UserName = "";
            Password = "";
            Port = 22;
            DestinationPath = "To-ANB";
            AccountNumber = "";
            CustomerName = "";
            TestFile = true;
        }
    }
}
