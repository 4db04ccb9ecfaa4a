using System;
using System.Xml;

namespace DraviTia
{
    //  CarLarStart: this class defines a car/lar start operation, it is send as a request from the client to the
    //  server.  This message will mode CA to car/lar reader.  CA cannot be changed to TT mode by this command.
    //  It will return and Ack or Nak from the server
    //
    //  Uses the following external libraries or packages:
    //
    //  * System.Xml
    //
    public class CarLarStart : CAMessage
    {
        //
        //  Operation: this field defines the operation the client is requesting the server to execute
        //  AP -> CA.Control
        //
        private OperationMode opmode;
        /// <summary>
        /// Operation: this property defines the operation the client is requesting the server to execute
        /// AP -> CA.Control
        /// </summary>
        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }

        /// <summary>
        /// The type of the message
        /// </summary>
        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.CarLarStart;
            }
        }

        //  CarLarStart: this constructor builds a message of type CarLarStart
        /// <summary>
        /// Class constructor.  This constructor generates a new CAMessage of type CarLarStart
        /// </summary>
        /// <param name="op">The operation mode</param>
        public CarLarStart(OperationMode op)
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

        //  CarLarStart: this constructor builds the message from the XML document
        /// <summary>
        /// Class constructor.  This constructor builds the message from an XML representation
        /// </summary>
        /// <param name="DocIn">The XML representation of the message</param>
        public CarLarStart(XmlDocument DocIn)
        {
            Doc = DocIn;
            XmlNode node = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)OperationMode.Parse(typeof(OperationMode), node.FirstChild.Value.ToString());
        }
    }
}
