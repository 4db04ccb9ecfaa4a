using System;
using System.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace DepositManager
{
    [DataContractAttribute]
    public class CheckAltErasConfig : DrataTix.Profile
    {
        /// <summary>
        /// Configurable Path for the output of CheckAlt Files
        /// (Note, This should be generic to all of the banks despite its initial naming)
        /// </summary>
        [DataMember]
        [DisplayName("Destination Path")]
        [Category("Transmission")]
        [Description("The folder where the output files are to be placed.")]
        public string DestinationPath { get; set; }

        #region CheckAltErasInfoz

        //Stuff that may be configurable (They may be used in checks)


        /// <summary>
        /// To be Skimmed off of the Machine
        /// </summary>
        [DataMember]
        [Category("ID")]
        [DisplayName("Source ID")]
        [Description("Assigned ID of the processing app (ATM_ID in NCR Parlance")]
        public string ATMID
        {
            get;
            set;
        }

        /// <summary>
        /// To be Skimmed off of the Machine
        /// </summary>
        [DataMember]
        [Category("ID")]
        [DisplayName("PAN")]
        [Description("PAN As would be read from card")]
        public string PAN
        {
            get;
            set;
        }

        /// <summary>
        /// To be Skimmed off of the Machine
        /// </summary>
        [DataMember]
        [Category("Business")]
        [DisplayName("Business Date for deposit")]
        [Description("Current Business Date")]
        public DateTime BusinessDate
        {
            get;
            set;
        }

        /// <summary>
        /// To be Skimmed off of the Machine
        /// </summary>
        [DataMember]
        [Category("Transmission")]
        [DisplayName("Source")]
        [Description("Source, Must be ATM for ATM's")]
        public string Source
        {
            get;
            set;
        }

        /// <summary>
        /// To be Skimmed off of the Machine
        /// </summary>
        [DataMember]
        [Category("Transmission")]
        [DisplayName("Location")]
        [Description("20 Characters describing the location of the depositing source")]
        public string Location
        {
            get;
            set;
        }

        /// <summary>
        /// To be Skimmed off of the Machine
        /// </summary>
        [DataMember]
        [Category("Transmission")]
        [DisplayName("Branch ID")]
        [Description("20 Characters describing the location of the depositing Branch")]
        public string BranchID
        {
            get;
            set;
        }

        /// <summary>
        /// To be Skimmed off of the Machine
        /// </summary>
        [DataMember]
        [Category("Transmission")]
        [DisplayName("Teller ID")]
        [Description("20 Characters describing the location of the depositing Teller")]
        public string TellerID
        {
            get;
            set;
        }

        protected override void SetBankSpecificDefaults()
        {
            DestinationPath = @"c:\temp";
            //This is pretty much always ATM
            Source = "ATM";

        }
        #endregion

    }
}
