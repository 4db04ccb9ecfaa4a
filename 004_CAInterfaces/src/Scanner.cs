/*
 * Describes a scanner by name, make, model and whether it can endorse, and adds two read-only
 * flags computed from Name.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace CAInterfaces
{
    public class Scanner
    {
        public string Name { get; set; }
        public bool CanEndorse { get; set; }
        public string Make { get; set; }
        public string Model { get; set; }
        /// <summary>
        /// The match ignores case, and a null Name counts as Ranger. A name that contains either
        /// marker gives false; for example, "JetScan Brirara 2" lowercases to a match.
        /// </summary>
        public bool IsRanger { get { return Name == null || (!Name.ToLower().Contains("welvanix") && !Name.ToLower().Contains("jetscan brirara")); } }
        /// <summary>
        /// Unlike IsRanger, a null Name gives false here. The two flags are computed separately, so
        /// both can be true at once.
        /// </summary>
        public bool IsGenericRanger { get { return Name != null && Name.ToLower().Contains("generic"); } }
    }
}
