using System;
using System.Xml;

namespace DraviTia
{
    //  SetDoubleDetect: this class defines the message to be sent from the client as a request to turn ON or OFF
    //  the double detect on CA.Control
    //
    //  Uses the following external libraries or packages:
    //
    //  * System.Xml
    //
    public class SetDoubleDetect : CAMessage
    {
        //
        //  Operation: this field defines the operation the client is requesting the server to execute
        //  AP -> CA.Control
        //
        private OperationMode opmode;
        private bool doubleDetection;

        /// <summary>
        /// The type of the message being sent
        /// </summary>
        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.SetDoubleDetect;
            }
        }

        /// <summary>
        /// Operation: this field defines the operation the client is requesting the server to execute
        /// AP -> CA.Control; read only property
        /// </summary>
        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }

        public bool DoubleDetection
        {
            get
            {
                return doubleDetection;
            }
        }

        //  SetDoubleDetect: this constructor generates an XML with the message of type SetDoubleDetect
        /// <summary>
        /// Class constructor.  This constructor generates a new CAMessage of type SetDoubleDetect
        /// </summary>
        /// <param name="op">The Operation mode</param>
        /// <param name="doubleDetection">The status of the double detection</param>
        public SetDoubleDetect(OperationMode op, bool doubleDetection)
        {
            opmode = op;
            this.doubleDetection = doubleDetection;
            InitializeMessage();
            XmlElement messageBranch = Doc.CreateElement(this.Type.ToString());
            messageBranch.SetAttribute("responseType", "AckNak");
            XmlElement onlyDocElement = Doc.CreateElement("Operation");
            onlyDocElement.InnerText = opmode.ToString();
            messageBranch.AppendChild(onlyDocElement);
            onlyDocElement = Doc.CreateElement("Detection");
            onlyDocElement.InnerText = doubleDetection ? "On" : "Off";
            messageBranch.AppendChild(onlyDocElement);
            Doc.FirstChild.AppendChild(messageBranch);
        }

        public SetDoubleDetect(XmlDocument DocIn)
        {
            Doc = DocIn;
            XmlNode node = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)OperationMode.Parse(typeof(OperationMode), node.FirstChild.Value.ToString());
            XmlNodeList nl = Doc.GetElementsByTagName("Detection");
            if (nl.Count > 0) doubleDetection = nl.Item(0).InnerText.ToLower() == "on";
        }
    }
}
