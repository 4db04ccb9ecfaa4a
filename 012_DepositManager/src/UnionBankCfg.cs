/*
 * Holds the SFTP and ICL header settings for one deposit profile, each exposed as a serialized
 * property that a property editor groups and labels. Include26 switches between two modes. When it
 * is false, the six routing and indicator fields are forced to fixed values and
 * GetHiddenProperties hides them. When it is true, those fields are shown and keep whatever the
 * user enters. StringLength attributes record maximum widths, such as 9 for routing numbers and 17
 * for the origin name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using DrataTix;

namespace DepositManager
{
    [DataContract]
    public class UnionBankCfg : Profile
    {
        [DataMember]
        [Category("Transfer")]
        [DisplayName("SFTP Server Address")]
        [Description("The server address of the SFTP server")]
        public string Host
        {
            get { return sftpHost; }
            set { sftpHost = value; }
        }
        private string sftpHost;

        [DataMember]
        [Category("Transfer")]
        [DisplayName("SFTP User Name")]
        public string User
        {
            get {return sftpUser;}
            set{sftpUser=value;}
        }
        private string sftpUser;

        [DataMember]
        [Category("Transfer")]
        [DisplayName("SFTP Password")]
        public string Password
        {
            get {return sftpPassword;}
            set{sftpPassword=value;}
        }
        private string sftpPassword;

        /// <summary>
        /// Kept as a string rather than an int; the default assigned in SetBankSpecificDefaults is
        /// "22".
        /// </summary>
        [DataMember]
        [Category("Transfer")]
        [DisplayName("SFTP Server PortNumber")]
        [Description("Port number for SFTP access")]
        public string Port {
            get {return sftpPort;}
            set {sftpPort=value;}
        }
        private string sftpPort;

        /// <summary>
        /// [DataMember] without a Name serializes under the member name, so renaming dPath changes
        /// the stored key.
        /// </summary>
        [DataMember]
        [Category("Transfer")]
        [DisplayName("Destination Path")]
        [Description("Destination Path for ICL deliveries")]
        public string dPath {
            get { return sftpPath;}
            set {sftpPath=value;}
        }
        private string sftpPath;

        /// <summary>
        /// StringLength(8) caps the destination bank name at eight characters for any validator
        /// that reads the attribute.
        /// </summary>
        [DataMember]
        [Category("ICL Information")]
        [DisplayName("Destination Bank Name")]
        [StringLength(8)]
        public string DestBankName
        {
            get {return bankName;}
            set{bankName=value;}
        }
        private string bankName;

        [DataMember]
        [Category("ICL Information")]
        [DisplayName("Destination Routing Number")]
        [StringLength(9)]
        public string DpseudoRT
        {
            get {return pseudoRT;}
            set{pseudoRT=value;}
        }
        private string pseudoRT;

        [DataMember]
        [Category("ICL Information")]
        [DisplayName("Origin Routing Number")]
        [StringLength(9)]
        public string OpseudoRT
        {
            get {return opseudoRT;}
            set{opseudoRT=value;}
        }
        private string opseudoRT;

        [DataMember]
        [Category("ICL Information")]
        [DisplayName("ECE Routing Number")]
        [StringLength(9)]
        public string ERT
        {
            get {return eRT;}
            set{eRT=value;}
        }
        private string eRT;

        [DataMember]
        [Category("ICL Information")]
        [DisplayName("Return Routing Number")]
        [StringLength(9)]
        public string RRT
        {
            get {return rRT;}
            set {rRT=value;}
        }
        private string rRT;

        [DataMember]
        [Category("ICL Information")]
        [DisplayName("Origin Name")]
        [StringLength(17)]
        public string ImmediateOriginName
        {
            get {return immediateOriginName;}
            set{immediateOriginName=value;}
        }
        private string immediateOriginName;

        [DataMember]
        [Category("ICL Information")]
        [DisplayName("Bank of First Deposit Indicator")]
        [StringLength(1)]
        public string BofdIndicator
        {
            get {return bofdIndicator;}
            set{bofdIndicator=value;}
        }
        private string bofdIndicator;

        [DataMember]
        [Category("ICL Information")]
        [DisplayName("Return Acceptance Indicator")]
        [StringLength(1)]
        public string ReturnAcceptanceIndicator{
            get {return returnAcceptanceIndicator;}
            set{returnAcceptanceIndicator=value;}
        }
        private string returnAcceptanceIndicator;

        [DataMember]
        [Category("ICL Information")]
        [DisplayName("Test File")]
        [StringLength(1)]
        public bool TestFile{
            get{return testFile;}
            set{testFile=value;}
        }
        private bool testFile;

        /// <summary>
        /// Setting this to false overwrites ERT, OpseudoRT, RRT and BoFD and resets the two
        /// indicators to "Y" and "6". Setting it to true changes only the flag, so the earlier
        /// values stay until edited. Either way the change is raised through OnPropertyChanged
        /// under the name Include26.
        /// </summary>
        [DataMember]
        [Category("Financial Institution")]
        [DisplayName("Create as Bank of First Deposit")]
        public bool Include26
        {
            get {return include26;}
            set {include26=value;
                if (!include26)
                {
                    // The same fixed value fills all four routing fields, matching the defaults in
                    // SetBankSpecificDefaults.
                    ERT = "122000496";
                    OpseudoRT = "122000496";
                    RRT = "122000496";
                    BoFD = "122000496";
                    BofdIndicator = "Y";
                    ReturnAcceptanceIndicator = "6";
                }                
                OnPropertyChanged("Include26");
            }
        }
        private bool include26;

        [DataMember]
        [Category("Financial Institution")]
        [DisplayName("Bank Of First Deposit Routing Number")]
        [StringLength(9)]
        public string BoFD
        {
            get {return boFD;}
            set {boFD=value;}
        }
        private string boFD;

        /// <summary>
        /// Returns the six names that Include26 controls when the flag is false and an empty list
        /// when it is true, so every field is visible in the second case.
        /// </summary>
        protected override List<string> GetHiddenProperties()
        {
            var paths = new List<string> { "ERT", "OpseudoRT", "RRT", "BoFD", "BofdIndicator", "ReturnAcceptanceIndicator" };
            if (include26)
            {
                paths.Clear();
            }
            return paths;
        }

        /// <summary>
        /// Include26 is set to false here, which already assigns the fixed routing and indicator
        /// values, and the assignments after it write the same values again. The port is written
        /// straight to its field, bypassing the property.
        /// </summary>
        protected override void SetBankSpecificDefaults()
        {
            this.Host = "10.0.2.15";
            this.User="Depositor";
            this.Password="Password";
            this.DestBankName="UB123456";
            this.DpseudoRT="123456789";
            this.ERT="122000496";
            this.ImmediateOriginName="Example Origin";
            this.Include26=false;
            this.OpseudoRT="122000496";
            this.RRT="122000496";
            this.BoFD="122000496";
            this.sftpPort="22";
            this.BofdIndicator="Y";
            this.ReturnAcceptanceIndicator="6";
            this.TestFile=true;
        }
    }
}
