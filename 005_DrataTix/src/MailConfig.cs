/*
 * Holds the settings for an upload notification email. It is serialized as a data contract and
 * laid out for a property grid under one category through its DisplayName, Category and
 * Description attributes. The plain password is reachable only through EmailPassword, which
 * encrypts on set and decrypts on get through PasswordEncryptor. Only the encrypted form,
 * EncryptedPassword, is a DataMember, so serialized settings carry no plain password. The other
 * properties store and return their values unchanged.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace DrataTix
{
    [DataContract]
    public class MailConfig
    {
        private bool sendMail;

        private string server;
        private int port;
        private string emailUsername;
        /// <summary>
        /// Base64 text of the protected password, shared by EmailPassword and EncryptedPassword,
        /// which are two views of this one field.
        /// </summary>
        private string encryptedEmailPassword;
        private string destinationEmail;
        private string subject;
        private string bodyTitle;
        private emailTypes type;
        private contentTypes ctype;

        [DataMember]
        [Category("Upload Notification")]
        [DisplayName("Email Type")]
        public emailTypes Type
        {
            get { return type; }
            set { type = value; }
        }

        [DisplayName("Send Upload Notification")]
        [DataMember]
        [Category("Upload Notification")]
        public bool SendMail
        {
            get { return sendMail; }
            set { sendMail = value; }
        }

        [DataMember]
        [Category("Upload Notification")]
        [DisplayName("Server")]
        public string Server
        {
            get { return server; }
            set { server = value; }
        }

        [DisplayName("SMTP Port")]
        [DataMember]
        [Category("Upload Notification")]
        public int SmtpPort
        {
            get { return port; }
            set { port = value; }
        }

        [DisplayName("Sender Email Address")]
        [Category("Upload Notification")]
        [DataMember]
        public string EmailUsername
        {
            get { return emailUsername; }
            set { emailUsername = value; }
        }


        [System.ComponentModel.Editor(typeof(System.Windows.Controls.PasswordEditor), typeof (System.Activities.Presentation.PropertyEditing.PropertyValueEditor))]
        [DisplayName("Sender Email Password")]
        [Category("Upload Notification")]
        public string EmailPassword
        {
            // Decrypts on every read; an unset, empty or undecryptable value reads back as an
            // empty string instead of throwing.
            get
            {
                return PasswordEncryptor.DecryptString(encryptedEmailPassword);
            }
            // Encrypts on every write with machine-scope protection, so the stored value can be
            // read back only on the same machine; assigning null throws from Encoding.GetBytes.
            set
            {
                encryptedEmailPassword = PasswordEncryptor.EncryptString(value);
            }
        }
        
        /// <summary>
        /// Hidden from the grid but serialized; deserialization restores the encrypted text through
        /// this setter without decrypting it.
        /// </summary>
        [Browsable(false)]
        [DataMember]
        public string EncryptedPassword
        {
            get { return encryptedEmailPassword; }
            set { encryptedEmailPassword = value; }
        }

        [DisplayName("Destination")]
        [DataMember]
        [Category("Upload Notification")]
        [Description("Semicolon seperated list of email addresses to which the notification email is to be sent")]
        public string DestinationEmail
        {
            get { return destinationEmail; }
            set { destinationEmail = value; }
        }

        [Category("Upload Notification")]
        [DisplayName("Email Subject")]
        [Description("Single line of text that will appear in the subject line")]
        [DataMember]
        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        [DisplayName("Email Body")]
        [DataMember]
        [Description("A single line of text that will appear in the body of the email.")]
        [Category("Upload Notification")]
        public string BodyTitle
        {
            get { return bodyTitle; }
            set { bodyTitle = value; }
        }

        [Category("Upload Notification")]
        [DisplayName("Email Body Type")]
        [DataMember]

        public contentTypes cType
        {
            get { return ctype; }
            set { ctype = value; }
        }
    }
}
