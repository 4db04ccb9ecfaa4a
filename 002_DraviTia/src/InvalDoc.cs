using System.Collections.Generic;
using System.Xml;

namespace DraviTia
{
    //  InvalDoc: this class defines a message that should be send from the client when an invalid document is detected.
    //  This message requires a list of valid sequence numbers.
    //
    //  Uses the following external libraries or packages:
    //
    //  * System.Xml
    //  * System.Collections.Generic
    //
    public class InvalDoc : CAMessage
    {
        //
        //  Operation: this field defines the operation the client is requesting the server to execute
        //  AP -> CA.Control
        //
        private OperationMode opmode;
        private List<string> validList;

        /// <summary>
        /// Operation: this field defines the operation the client is requesting the server to execute
        /// AP -> CA.Control; a read only property.
        /// </summary>
        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }

        public List<string> ValidList
        {
            get
            {
                return validList;
            }
        }

        //  InvalDoc: this constructor builds a message of type InvalDoc
        /// <summary>
        /// Class constructor.  This constructor generates a new CAMessage of type InvalDoc
        /// </summary>
        /// <param name="op">The operation mode</param>
        /// <param name="validList">List of valid document sequence numbers</param>
        public InvalDoc(OperationMode op, List<string> validList)
        {
            opmode = op;
            this.validList = validList;
            InitializeMessage();
            XmlElement messageBranch = Doc.CreateElement(this.Type.ToString());
            messageBranch.SetAttribute("responseType", "AckNak");
            XmlElement onlyDocElement = Doc.CreateElement("Operation");
            XmlText text = Doc.CreateTextNode(System.Enum.GetName(typeof(OperationMode), opmode));
            onlyDocElement.AppendChild(text);
            messageBranch.AppendChild(onlyDocElement);
            onlyDocElement = Doc.CreateElement("SeqNumberList");
            onlyDocElement.SetAttribute("count", validList.Count.ToString());
            foreach (string item in validList)
            {
                XmlElement childDocElement = Doc.CreateElement("SeqNum");
                childDocElement.InnerText = item;
                onlyDocElement.AppendChild(childDocElement);
            }
            messageBranch.AppendChild(onlyDocElement);
            Doc.FirstChild.AppendChild(messageBranch);
        }

        //  InvalDoc: this constructor builds the message from an XML representation of it
        /// <summary>
        /// Class constructor.  This constructor builds the message from an XML representation
        /// </summary>
        /// <param name="DocIn">The XML representation of the message</param>
        public InvalDoc(XmlDocument DocIn)
        {
            Doc = DocIn;
            XmlNode node = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)System.Enum.Parse(typeof(OperationMode), node.FirstChild.Value.ToString());
            XmlNodeList nl = Doc.GetElementsByTagName("SeqNumberList");
            if (nl.Count > 0)
            {
                node = nl.Item(0);
                this.validList = new List<string>();
                if (node.HasChildNodes)
                {
                    foreach (XmlNode item in node.ChildNodes)
                    {
                        validList.Add(item.InnerText);
                    }
                }
            }
        }

        /// <summary>
        /// The type of the message being sent
        /// </summary>
        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.ValDoc;
            }
        }
    }
}
