using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DepositManager
{
    /// <summary>
    /// The routing numbers to use for debit and credit adjustments, keyed by a deposit account's routing number;
    /// read from RTLookupList.xml beside the assembly. The entry "Default" serves routing numbers not listed.
    /// </summary>
    [CollectionDataContract(Name = "RTLookupDictionary", ItemName = "Entry", KeyName = "RT", ValueName = "Relations")]
    public class RTLookupDictionary : Dictionary<string, RTLookupRelations>
    {
        /// <summary>The relations of the routing number rt, or null when it is not listed.</summary>
        public RTLookupRelations Lookup(string rt)
        {
            RTLookupRelations relations;
            return rt != null && TryGetValue(rt, out relations) ? relations : null;
        }
    }

    [DataContract]
    public class RTLookupRelations
    {
        [DataMember]
        public string debitRT;

        [DataMember]
        public string creditRT;
    }
}
