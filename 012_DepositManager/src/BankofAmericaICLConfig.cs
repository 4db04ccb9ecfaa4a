using System.Activities.Presentation.PropertyEditing;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Controls;
using DrataTix;

namespace DepositManager
{
    /// <summary>
    /// Bank of America ICL profile: ICL header values, the cash-in, suspense and adjustment tickets,
    /// the transfer (HTTPS, SFTP or FTP) and optional PGP encryption of the ICL file.
    /// </summary>
    [DataContract]
    public class BankofAmericaICLConfig : Profile
    {
        #region ICL

        [DataMember]
        [Category("ICL")]
        [DisplayName("Client ID")]
        [Description("The client ID given by the bank (records 01 and 10)")]
        public string ClientID { get; set; }

        [DataMember]
        [Category("ICL")]
        [DisplayName("Test File")]
        [Description("Determines if the test indicator is a T or a P.")]
        public bool TestFile { get; set; }

        [DataMember]
        [Category("ICL")]
        [DisplayName("Include Addendum A (26)")]
        public bool Include26 { get; set; }

        [DataMember]
        [Category("ICL")]
        [DisplayName("BOFD Routing Number")]
        [Description("Return location routing number of the addendum A record")]
        public string BoFD { get; set; }

        [DataMember]
        [Category("ICL")]
        [DisplayName("Workstation ID")]
        [Description("Prefix of every item's image reference key")]
        public string WorkstationID { get; set; }

        [DataMember]
        [Browsable(false)]
        public int depositCummulativeCount { get; set; }

        #endregion

        #region Transfer

        [DataMember]
        [Category("Transfer")]
        [DisplayName("HTTPS Transfer")]
        [Description("Post the file to the HTTPS address with the client certificate")]
        public bool HttpTransfer { get; set; }

        [DataMember]
        [Category("Transfer")]
        [DisplayName("SFTP Transfer")]
        [Description("Upload the file by SFTP; when neither HTTPS nor SFTP is chosen, FTP is used")]
        public bool SFTPTransfer { get; set; }

        [DataMember]
        [Category("Transfer")]
        [DisplayName("Address")]
        [Description("HTTPS URL, or the domain name or IP address of the SFTP/FTP server")]
        public string Address { get; set; }

        [DataMember]
        [Category("Transfer")]
        [DisplayName("Port")]
        public int Port { get; set; }

        [DataMember]
        [Category("Transfer")]
        [DisplayName("User Name")]
        public string DeliveryUserName { get; set; }

        [Category("Transfer")]
        [DisplayName("Password")]
        [Editor(typeof(PasswordEditor), typeof(PropertyValueEditor))]
        public string Password
        {
            get { return PasswordEncryptor.DecryptString(EncryptedPassword); }
            set { EncryptedPassword = PasswordEncryptor.EncryptString(value); }
        }

        [DataMember]
        [Browsable(false)]
        public string EncryptedPassword { get; set; }

        [DataMember]
        [Category("Transfer")]
        [DisplayName("Client Certificate Path")]
        public string CertPath { get; set; }

        [Category("Transfer")]
        [DisplayName("Client Certificate Password")]
        [Editor(typeof(PasswordEditor), typeof(PropertyValueEditor))]
        public string CertPassword
        {
            get { return PasswordEncryptor.DecryptString(EncryptedCertPassword); }
            set { EncryptedCertPassword = PasswordEncryptor.EncryptString(value); }
        }

        [DataMember]
        [Browsable(false)]
        public string EncryptedCertPassword { get; set; }

        [DataMember]
        [Category("Transfer")]
        [DisplayName("Remote Folder")]
        public string SubFolder { get; set; }

        [DataMember]
        [Category("Transfer")]
        [DisplayName("PGP Public Key Path")]
        [Description("Encrypt the ICL file with this public key; leave blank to send it unencrypted")]
        public string PGPKeyPath { get; set; }

        [DataMember]
        [Category("Transfer")]
        [DisplayName("PGP Private Key Path")]
        [Description("Also sign the ICL file with this private key; leave blank to encrypt only")]
        public string PGPPrivateKeyPath { get; set; }

        [Category("Transfer")]
        [DisplayName("PGP Private Key Password")]
        [Editor(typeof(PasswordEditor), typeof(PropertyValueEditor))]
        public string PGPPassword
        {
            get { return PasswordEncryptor.DecryptString(EncryptedPGPPassword); }
            set { EncryptedPGPPassword = PasswordEncryptor.EncryptString(value); }
        }

        [DataMember]
        [Browsable(false)]
        public string EncryptedPGPPassword { get; set; }

        #endregion

        #region Cash In Ticket

        [DataMember]
        [Category("Cash")]
        [DisplayName("Cash Ticket Line 1")]
        public string CashInfoLine1 { get; set; }

        [DataMember]
        [Category("Cash")]
        [DisplayName("Cash Ticket Line 2")]
        public string CashInfoLine2 { get; set; }

        [DataMember]
        [Category("Cash")]
        [DisplayName("Cash Ticket Line 3")]
        public string CashInfoLine3 { get; set; }

        [DataMember]
        [Category("Cash")]
        [DisplayName("Cash Ticket Line 4")]
        public string CashInfoLine4 { get; set; }

        [DataMember]
        [Category("Cash")]
        [DisplayName("Cash Ticket Logo")]
        public string CashLogo { get; set; }

        [DataMember]
        [Category("Cash")]
        [DisplayName("Cash Account MICR")]
        public string CashAccountMicr { get; set; }

        #endregion

        #region Adjustments and Suspense

        [DataMember]
        [Category("Suspense Tickets")]
        [DisplayName("Suspense MICR")]
        public string SuspenseMICR { get; set; }

        [DataMember]
        [Category("Adjustments")]
        [DisplayName("Ticket Line 1")]
        public string AdjusmentInfoLine1 { get; set; }

        [DataMember]
        [Category("Adjustments")]
        [DisplayName("Ticket Line 2")]
        public string AdjusmentInfoLine2 { get; set; }

        [DataMember]
        [Category("Adjustments")]
        [DisplayName("Ticket Line 3")]
        public string AdjusmentInfoLine3 { get; set; }

        [DataMember]
        [Category("Adjustments")]
        [DisplayName("Ticket Line 4")]
        public string AdjusmentInfoLine4 { get; set; }

        [DataMember]
        [Category("Adjustments")]
        [DisplayName("Ticket Logo")]
        public string Logo { get; set; }

        [DataMember]
        [Category("Adjustments")]
        [DisplayName("Exclude Location Code")]
        public bool ExcludeLocationCode { get; set; }

        [DataMember]
        [Category("Adjustments")]
        [DisplayName("Adjustment Threshold")]
        [Description("Below this difference the adjustment goes to the debit/credit account MICRs, else to the deposit account (0: always)")]
        public decimal AdjustmentThreshold { get; set; }

        [DataMember]
        [Category("Adjustments")]
        [DisplayName("Debit Account MICR")]
        public string DebitAccountMicr { get; set; }

        [DataMember]
        [Category("Adjustments")]
        [DisplayName("Credit Account MICR")]
        public string CreditAccountMicr { get; set; }

        [DataMember]
        [Category("Adjustments")]
        [DisplayName("Enable Adjustments")]
        public bool EnableAdjustments { get; set; }

        [DataMember]
        [Category("Adjustments")]
        [DisplayName("Adjustment Before Checks")]
        [Description("Put the adjustment right after the deposit slip instead of after the checks")]
        public bool AdjustmentCreditOrder { get; set; }

        #endregion

        protected override void SetBankSpecificDefaults()
        {
            ClientID = string.Empty;
            TestFile = true;
            Include26 = false;
            BoFD = string.Empty;
            WorkstationID = "01";
            depositCummulativeCount = 0;
            HttpTransfer = true;
            SFTPTransfer = false;
            Address = string.Empty;
            Port = 22;
            DeliveryUserName = string.Empty;
            Password = string.Empty;
            CertPath = string.Empty;
            CertPassword = string.Empty;
            SubFolder = string.Empty;
            PGPKeyPath = string.Empty;
            PGPPrivateKeyPath = string.Empty;
            PGPPassword = string.Empty;
            AdjustmentThreshold = 0M;
        }
    }
}
