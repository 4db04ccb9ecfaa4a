using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using PribeDex;

namespace DrataTix
{
    /// <summary>
    /// Endorsement printed on check backs: its text lines and their position in inches.
    /// </summary>
    [DataContract]
    public class EndorsementInfo
    {
        private List<string> lines;

        [DataMember]
        public bool Enabled { get; set; }

        [DataMember]
        public float XPos { get; set; }

        [DataMember]
        public float YPos { get; set; }

        [DataMember]
        public List<string> Lines
        {
            get { return lines ?? (lines = new List<string>()); }
            set { lines = value; }
        }

        public Endorsement[] ToArray()
        {
            return Lines.Select(line => new Endorsement { text = line, fontName = "Arial", fontSize = 10 }).ToArray();
        }
    }
}
