using System;
using System.Xml;

namespace DraviTia
{
    //  ReadyToFeed: this class defines a notification message to be sent by the client whenever it is ready to be
    //  fed by the operator
    //
    //  Uses the following external libraries or packages:
    //
    //  * System.Xml
    //
    public class ReadyToFeed : CAMessage
    {
        //
        //  Operation: this field defines the operation the client is requesting the server to execute
        //  AP -> CA.Control
        //
        private OperationMode opmode;

        //
        //  Type: this is a read only property that defines the type of document this message will contain.  In this
        //  case it is of type ReadyToFeed
        //
        /// <summary>
        /// The type of the message being sent
        /// </summary>
        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.ReadyToFeed;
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

        //  ReadyToFeed: this constructor will generate a message of type ReadyToFeed
        /// <summary>
        /// Class constructor.  This constructor generates a new CAMessage of type ReadyToFeed
        /// </summary>
        /// <param name="op">The Operation mode</param>
        public ReadyToFeed(OperationMode op)
        {
            opmode = op;
            InitializeMessage();
            XmlElement messageBranch = Doc.CreateElement(this.Type.ToString());
            messageBranch.SetAttribute("responseType", "AckNak");
            XmlElement onlyDocElement = Doc.CreateElement("Operation");
            onlyDocElement.InnerText = opmode.ToString();
            messageBranch.AppendChild(onlyDocElement);
            Doc.FirstChild.AppendChild(messageBranch);
        }

        
        //  ReadyToFeed: this constructor builds the message from the XML Document
        /// <summary>
        /// Class constructor.  This constructor builds the message from an XML representation
        /// </summary>
        /// <param name="DocIn">The XML representation of the message</param>
        public ReadyToFeed(XmlDocument DocIn)
        {
            Doc = DocIn;
            XmlNode node = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)System.Enum.Parse(typeof(OperationMode), node.FirstChild.Value.ToString());
        }
    }
}
