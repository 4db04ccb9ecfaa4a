using System;
using System.Xml;

namespace DraviTia
{
    //  ReadyToFeedStatus: this class defines the status reporting for the server of the current documents
    //  it contains
    //
    //  Uses the following external libraries or packages:
    //
    //  * System.Xml
    //
    public class ReadyToFeedStatus : CAMessage
    {
        //
        //  Operation: this field defines the operation the client is requesting the server to execute
        //  AP -> CA.Control
        //
        private OperationMode opmode;
        private string inError;
        private string documentsPresent;

        //  Type: read only property that defines the type of message the current message will be;
        //  type ReadyToFeedStatus
        /// <summary>
        /// Type: read only property that defines the type of message the current message will be; 
        /// type ReadyToFeedStatus
        /// </summary>
        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.ReadyToFeedStatus;
            }
        }

        //
        //  Operation: this field defines the operation the client is requesting the server to execute
        //  AP -> CA.Control
        //
        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }

        public string InError
        {
            get
            {
                return inError;
            }
        }
        public string DocumentsPresent
        {
            get
            {
                return documentsPresent;
            }
        }

        //  ReadyToFeedStatus: this constructor generates a message of type ReadyToFeedStatus
        /// <summary>
        /// Class constructor.  This constructor generates a new CAMessage of type ReadyToFeedStatus
        /// </summary>
        /// <param name="op">The operation mode</param>
        /// <param name="documentsPresent">The documents that are in the INPUT</param>
        /// <param name="inError">The error state</param>
        public ReadyToFeedStatus(OperationMode op, string documentsPresent, string inError)
        {
            opmode = op;
            this.inError = inError;
            this.documentsPresent = documentsPresent;
            InitializeMessage();
            XmlElement messageBranch = Doc.CreateElement(this.Type.ToString());
            messageBranch.SetAttribute("responseType", "AckNak");
            XmlElement onlyDocElement = Doc.CreateElement("Operation");
            onlyDocElement.InnerText = opmode.ToString();
            messageBranch.AppendChild(onlyDocElement);
            onlyDocElement = Doc.CreateElement("InError");
            onlyDocElement.InnerText = inError;
            messageBranch.AppendChild(onlyDocElement);
            onlyDocElement = Doc.CreateElement("DocumentsPresent");
            onlyDocElement.InnerText = documentsPresent;
            messageBranch.AppendChild(onlyDocElement);
            Doc.FirstChild.AppendChild(messageBranch);
        }

        //  ReadyToFeedStatus: this constructor builds the message based on the XML document
        /// <summary>
        /// Class constructor.  This constructor builds the message from an XML representation
        /// </summary>
        /// <param name="DocIn">The XML representation of the message</param>
        public ReadyToFeedStatus(XmlDocument DocIn)
        {
            Doc = DocIn;
            XmlNode node = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)System.Enum.Parse(typeof(OperationMode), node.FirstChild.Value.ToString());
            XmlNodeList nl = Doc.GetElementsByTagName("InError");
            if (nl.Count > 0) this.inError = nl.Item(0).InnerText;
            nl = Doc.GetElementsByTagName("DocumentsPresent");
            if (nl.Count > 0) this.documentsPresent = nl.Item(0).InnerText;
        }
    }
}
