/*
 * Holds the saved settings for a deposit profile that uploads over SFTP and fills many routing and
 * origin fields of the ICL records. Grid attributes sort the properties into the "SFTP Transfer"
 * and "ICL" groups, and [DataMember] picks what the data-contract serializer saves. The password
 * exists only as ciphertext: Password encrypts and decrypts through the backing field, and
 * EncryptedPassword carries the stored form. USBankDeposit copies these values into the factory
 * sections before each cash letter is built.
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
    public class USBankConfig : Profile
    {
        /// <summary>
        /// The only store of the password, always in encrypted form.
        /// </summary>
        private string encryptedPassword;

        [DataMember]
        [Category("SFTP Transfer"), DisplayName("SFTP User Name"), Description("User Name for the SFTP server")]
        public string UserName { get; set; }

        /// <summary>
        /// Left out of serialization. The getter decrypts on every read and the setter encrypts on
        /// every write.
        /// </summary>
        [Category("SFTP Transfer"), DisplayName("SFTP Password"), Description("The SFTP login password"), Editor(typeof(PasswordEditor), typeof(PropertyValueEditor))]
        public string Password
        {
            get { return PasswordEncryptor.DecryptString(encryptedPassword); }
            set { encryptedPassword = PasswordEncryptor.EncryptString(value); }
        }

        /// <summary>
        /// Serialized but hidden from the grid, so the ciphertext round-trips unchanged.
        /// </summary>
        [Browsable(false)]
        [DataMember]
        public string EncryptedPassword
        {
            get { return encryptedPassword; }
            set { encryptedPassword = value; }
        }

        [DataMember]
        [Category("SFTP Transfer"), DisplayName("SFTP Address"), Description("The domain name or ip address of the SFTP server")]
        public string Address { get; set; }

        [DataMember]
        [Category("SFTP Transfer"), DisplayName("SSFTP Port"), Description("The TCP port of the SFTP server.")]
        public int Port { get; set; }

        [DataMember]
        [Category("SFTP Transfer"), DisplayName("Destination Path"), Description("The folder on the remote server to place the file into.")]
        public string DestinationPath { get; set; }
        
        [DataMember]
        [Category("ICL"), DisplayName("ICL File Name"), Description("The name of th ICL to be uploaded")]
        public string FileName { get; set; }
        
        [DataMember]
        [Category("ICL"), DisplayName("Origin Name"), Description("Immediate Origin Name")]
        public string OriginName { get; set; }
        
        [DataMember]
        [Category("ICL"), DisplayName("Origin Contact Name"), Description("Origin Contact Name")]
        public string ContactName { get; set; }
        
        [DataMember]
        [Category("ICL"), DisplayName("Origin Phone Number"), Description("Origin Phone Number")]
        public string OriginPhoneNumber { get; set; }

        /// <summary>
        /// When true, TestFileIndicator is set to 'T'; when false, it is set to 'P'.
        /// </summary>
        [DataMember]
        [Category("ICL"), DisplayName("Test File"), Description("Determines if the test indicator is a T or a P")]
        public bool TestFile { get; set; }
        
        /// <summary>
        /// Written to the destination routing fields of the file, cash letter and bundle sections,
        /// so this one value controls all three.
        /// </summary>
        [DataMember]
        [Category("ICL"), DisplayName("Immediate Destination Routing Number"), Description("Destination Routing Number")]
        public string ImmediateDestinationRoutingNumber { get; set; } 
        
        [DataMember]
        [Category("ICL"), DisplayName("Immediate Origin Routing Number"), Description("Origin Routing Number")]
        public string ImmediateOriginRoutingNumber { get; set; }
        
        /// <summary>
        /// Copied into the cash letter, bundle and image view sections.
        /// </summary>
        [DataMember]
        [Category("ICL"), DisplayName("ECE Institution Routing Number"), Description("ECE Institution Routing Number")]
        public string ECEInstitutionRoutingNumber { get; set; }
        
        /// <summary>
        /// Used for both the item and the bundle return location fields.
        /// </summary>
        [DataMember]
        [Category("ICL"), DisplayName("Return Location Routing Number"), Description("Return Location Routing Number")]
        public string ReturnLocationRoutingNumber { get; set; } 
        
        [DataMember]
        [Category("ICL"), DisplayName("Image Creator Routing Number"), Description("Image Creator Routing Number")]
        public string ImageCreatorRoutingNumber { get; set; } 

        /// <summary>
        /// Port starts at -1, which is outside the TCP port range, so a real port has to be entered
        /// before an upload. Password is assigned through its encrypting setter, so the empty
        /// default is stored encrypted.
        /// </summary>
        protected override void SetBankSpecificDefaults()
        {
            Address = "";
            UserName = "";
            Password = "";
            Port = -1;
            DestinationPath = "";
            TestFile = true;
            ImmediateDestinationRoutingNumber = "111111118";
            ImmediateOriginRoutingNumber = "111111118";
            OriginName = "";
            ContactName = "";
            OriginPhoneNumber = "5556667777";
            ECEInstitutionRoutingNumber = "111111118";
            ReturnLocationRoutingNumber = "111111118";
            ImageCreatorRoutingNumber = "111111118";
        }
    }
}
