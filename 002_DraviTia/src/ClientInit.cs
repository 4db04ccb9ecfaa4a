using System.Xml;

namespace DraviTia
{
    //  ClientInit: this class defines the message the client will send to its peer when the connection is
    //  started, this will identeify the protocol version used.
    //
    //  Uses the following external libraries or packages:
    //
    //  * System.Xml
    //
    public class ClientInit : CAMessage
    {
        //
        //  Operation: this field defines the operation the client is requesting the server to execute
        //  AP -> CA.Control
        //
        private OperationMode opmode;

        //
        //  ProtocolVersion: this field specifies the Event protocol version with which the machine hosting the
        //  application is configured.  This is the event protocol version in # of bytes.
        //
        private string protocolVersion;


        /// <summary>
        /// The type of the message being sent
        /// </summary>
        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.ClientInit;
            }
        }
        /// <summary>
        /// Operation: this field defines the operation the client is requesting the server to 
        /// execute AP -> CA.Control
        /// </summary>
        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }
        //  ProtocolVersion: this field specifies the Event protocol version with which the machine hosting the
        //  application is configured.  This is the event protocol version in # of bytes.
        /// <summary>
        /// ProtocolVersion: this field specifies the Event protocol version with which the machine 
        /// hosting the application is configured.  This is the event protocol version in # of bytes.
        /// </summary>
        public string ProtocolVersion
        {
            get
            {
                return protocolVersion;
            }
        }

        //  ClientInit: this constructor generates an XML with the message a client will send to its peer when the
        //  streaming connection is made
        /// <summary>
        /// Class constructor.  This constructor generates a new CAMessage of type ClientInit
        /// </summary>
        /// <param name="mode">The operation mode</param>
        /// <param name="version">The current version of the CA protocol</param>
        public ClientInit(OperationMode mode, string version)
        {
            this.opmode = mode;
            this.protocolVersion = version;
            InitializeMessage();
            XmlElement messageBranch = Doc.CreateElement(this.Type.ToString());
            messageBranch.SetAttribute("responseType", "AckNak");
            XmlElement onlyDocElement = Doc.CreateElement("Operation");
            onlyDocElement.InnerText = opmode.ToString();
            messageBranch.AppendChild(onlyDocElement);
            onlyDocElement = Doc.CreateElement("ProtocolVer");
            onlyDocElement.InnerText = protocolVersion;
            messageBranch.AppendChild(onlyDocElement);
            Doc.FirstChild.AppendChild(messageBranch);
        }

        //  ClientInit: this constructor builds the message from an XML representation of it
        /// <summary>
        /// Class constructor.  This constructor builds the message from an XML representation
        /// </summary>
        /// <param name="DocIn">The XML representation of the message</param>
        public ClientInit(XmlDocument DocIn)
        {
            Doc = DocIn;
            XmlNode node = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)OperationMode.Parse(typeof(OperationMode), node.FirstChild.Value.ToString());
            XmlNodeList nl = Doc.GetElementsByTagName("ProtocolVer");
            if (nl.Count > 0) this.protocolVersion = nl.Item(0).InnerText;
        }
    }
}
