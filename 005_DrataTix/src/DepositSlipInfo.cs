using System.Runtime.Serialization;
using PribeDex;

namespace DrataTix
{
    /// <summary>
    /// The account a profile deposits into, as printed on its virtual deposit slip.
    /// </summary>
    [DataContract]
    public class DepositSlipInfo
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string AddLine1 { get; set; }

        [DataMember]
        public string AddLine2 { get; set; }

        [DataMember]
        public string AccountNumber { get; set; }

        [DataMember]
        public string RoutingNumber { get; set; }

        public DocumentDataBlock GetDataBlock()
        {
            return new DocumentDataBlock
            {
                Name = Name,
                AddLine1 = AddLine1,
                AddLine2 = AddLine2,
                AccountNumber = AccountNumber,
                RoutingNumber = RoutingNumber
            };
        }
    }
}
