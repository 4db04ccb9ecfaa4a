using System;
using System.Xml;

namespace DraviTia
{
    //  CarLarStop: this class defines the message the client send to the server when the operator stops
    //  the CA but it is still in CarLar mode and does not want to go back to TallyTote because he/she could
    //  not use CA in TT mode.  After the server receives this message will send back an Ack for CA was stop
    //  or a Nak if something is wrong.
    //
    //  Uses the following external libraries or packages:
    //
    //  * System.Xml
    //
    public class CarLarStop : CAMessage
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
        /// Type; the messaget type
        /// </summary>
        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.CarLarStop;
            }
        }

        //  CarLarStop: this constructor generates an XML document with the message of CarLarStop
        /// <summary>
        /// Class constructor.  This constructor generates a new CAMessage of type CarLarStop
        /// </summary>
        /// <param name="op">The operation mode</param>
        public CarLarStop(OperationMode op)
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

        //  CarLarStop: this constructor builds the message from an XML message representation
        /// <summary>
        /// Class constructor.  This constructor builds the message from an XML representation
        /// </summary>
        /// <param name="DocIn">The XML representation of the message</param>
        public CarLarStop(XmlDocument DocIn)
        {
            Doc = DocIn;
            XmlNode node = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)OperationMode.Parse(typeof(OperationMode), node.FirstChild.Value.ToString());
        }
    }
}
