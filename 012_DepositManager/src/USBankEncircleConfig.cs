/*
 * Describes a deposit profile made of location and detail identifiers, with no transfer settings.
 * Each public property reads and writes its own private field. [DataMember] sits on the
 * properties, so the serializer stores them under the underscored property names. [StringLength]
 * declares a maximum of 7 characters for Site_ID and 10 for the other strings, while the two
 * numbers carry no length limit.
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
    public class USBankEncircleConfig : Profile
    {
        private string SiteID;
        private string SenderID;
        private string MerchantID;
        private string StoreNumber;
        private string BatchDescriptor;
        private int CashierNumber;
        private int RegisterNumber;

        /// <summary>
        /// There is no DisplayName, so the grid shows the property name itself, under the Location
        /// or Details category.
        /// </summary>
        [DataMember]
        [StringLength(7)]
        [Category("Location")]
        [Description("Site ID ")]
        public string Site_ID { get { return SiteID; } set { SiteID = value; } }

        [DataMember]
        [StringLength(10)]
        [Category("Location")]
        [Description("Sender ID ")]
        public string Sender_ID { get { return SenderID; } set { SenderID = value; } }

        [DataMember]
        [StringLength(10)]
        [Category("Location")]
        [Description("Merchant ID ")]
        public string Merchant_ID { get { return MerchantID; } set { MerchantID = value; } }

        [DataMember]
        [StringLength(10)]
        [Category("Location")]
        [Description("Store Number ")]
        public string Store_Number { get { return StoreNumber; } set { StoreNumber = value; } }

        [DataMember]
        [StringLength(10)]
        [Category("Details")]
        [Description("Batch Descriptor ")]
        public string Batch_Descriptor { get { return BatchDescriptor; } set { BatchDescriptor = value; } }

        /// <summary>
        /// An int, so the serialized and displayed value defaults to 0 rather than empty when
        /// nothing has been entered.
        /// </summary>
        [DataMember]
        [Category("Details")]
        [Description("Cashier Number ")]
        public int Cashier_Number { get { return CashierNumber; } set { CashierNumber = value; } }
        
        [DataMember]
        [Category("Details")]
        [Description("Register Number ")]
        public int Register_Number { get { return RegisterNumber; } set { RegisterNumber = value; } }

        /// <summary>
        /// This override assigns no defaults, so each field keeps whatever it already holds: null
        /// for fresh strings and 0 for fresh numbers.
        /// </summary>
        protected override void SetBankSpecificDefaults()
        {
        }
    }
}
