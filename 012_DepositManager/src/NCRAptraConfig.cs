namespace DepositManager
{
    using DrataTix;
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;

    [DataContract]
    public class NCRAptraConfig : Profile
    {
     

        #region Transmission Specific Properties

        /// <summary>
        /// folder to move files when generated
        /// </summary>
        [Category("Transmission")]
        [DisplayName("Destination Path")]
        [DataMember]
        [Description("The folder where the output files are to be placed.")]
        public string DestinationPath { get; set; }

        #endregion Transmission Specific properties

        #region ID Specific Properties

        /// <summary>
        /// source ID of this ATM
        /// </summary>
        [DataMember]
        [Category("ID")]
        [DisplayName("Source ID")]
        [Description("Assigned ID of the processing app (ATM_ID in NCR Parlance")]
        public string ATMID { get; set; }
        /// <summary>
        /// PAN of the card used for this deposit
        /// </summary>
        [DataMember]
        [Category("ID")]
        [DisplayName("PAN")]
        [Description("PAN As would be read from card")]
        public string PAN { get; set; }
        #endregion

        #region Business Specific Properties
        /// <summary>
        /// Business date of the source
        /// </summary>
        [DataMember]
        [Category("Business")]
        [DisplayName("Business Date for deposit")]
        [Description("Current Business Date")]
        public DateTime BusinessDate { get; set; }

        #endregion

        #region Transmission Specific Properties
        /// <summary>
        /// The type of integration where this deposit occurred
        /// </summary>
        [DataMember]
        [Category("Transmission")]
        [DisplayName("Source")]
        [Description("Source, Must be ATM for ATM's")]
        public string Source { get; set; }

        /// <summary>
        /// Location of the origin of the deposit
        /// </summary>
        [DataMember]
        [Category("Transmission")]
        [DisplayName("Location")]
        [Description("20 Characters describing the location of the depositing source")]
        public string Location { get; set; }

        /// <summary>
        /// The name of the branch.  Where applicable
        /// </summary>
        [DataMember]
        [Category("Transmission")]
        [DisplayName("Branch ID")]
        [Description("20 Characters describing the location of the depositing Branch")]
        public string BranchID { get; set; }

        /// <summary>
        /// The name of the teller or atm id.  where applicable
        /// </summary>
        [DataMember]
        [Category("Transmission")]
        [DisplayName("Teller ID")]
        [Description("20 Characters describing the location of the depositing Teller")]
        public string TellerID { get; set; }

        #endregion

        protected override void SetBankSpecificDefaults()
        {
            this.DestinationPath = @"c:\temp";
            this.Source = "ATM";
        }
    }
}
