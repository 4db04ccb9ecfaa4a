using System.Xml;

namespace DraviTia
{
    //  CarLarReady: this class defines the message the client uses to ask the state of the server is
    //  ready to send stream
    //
    //  Uses the following external libraries or packages:
    //
    //  * System.Xml
    //
    public class CarLarReady : CAMessage
    {
        //
        //  Operation: this field defines the operation the client is requesting the server to execute
        //  AP -> CA.Control
        //
        private OperationMode opmode;
        private bool isReady;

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
        /// Type: this property defines the type of the document being sent
        /// </summary>
        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.CarLarReady;
            }
        }

        /// <summary>
        /// Checks if the sorter is ready (e.g no JAM detected)
        /// </summary>
        public bool IsReady
        {
            get
            {
                return isReady;
            }
        }

        /// <summary>
        /// Class constructor.  This constructor generates a new CAMessage of type CarLarReady
        /// </summary>
        /// <param name="op">The current operation mode</param>
        /// <param name="isReady">Defines if the server is ready</param>
        public CarLarReady(OperationMode op, bool isReady)
        {
            opmode = op;
            this.isReady = isReady;
            InitializeMessage();
            XmlElement messageBranch = Doc.CreateElement(this.Type.ToString());
            messageBranch.SetAttribute("responseType", "AckNak");
            XmlElement onlyDocElement = Doc.CreateElement("Operation");
            onlyDocElement.InnerText = opmode.ToString();
            messageBranch.AppendChild(onlyDocElement);
            onlyDocElement = Doc.CreateElement("Ready");
            onlyDocElement.InnerText = isReady.ToString();
            messageBranch.AppendChild(onlyDocElement);
            Doc.FirstChild.AppendChild(messageBranch);
        }

        /// <summary>
        /// Class constructor.  This constructor builds the message from an XML representation
        /// </summary>
        /// <param name="DocIn">The XML representation of the message</param>
        public CarLarReady(XmlDocument DocIn)
        {
            Doc = DocIn;
            XmlNode node = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)OperationMode.Parse(typeof(OperationMode), node.FirstChild.Value.ToString());
            node = Doc.GetElementsByTagName("Ready").Item(0);
            this.isReady = bool.Parse(node.FirstChild.Value.ToString());
        }
    }
}
