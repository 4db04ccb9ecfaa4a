using System;
using System.Xml;

namespace DraviTia
{
    public class ConnectDev : CAMessage
    {
        private OperationMode opmode; // Operation


        private string device;  // Device to connect to or information about requested device

        // Determines if data can be written to the device overwriting what is on it.  If disabled a new device will be created for each session.
        private bool disableWriteData;

        public OperationMode Operation { get { return opmode; } }
        public string Device { get { return device; } }
        public bool DisableWriteData { get { return disableWriteData; } }

        /// <summary>
        /// Constructor used to create a connect request message object
        /// </summary>
        /// <param name="op">Operation</param>
        /// <param name="device">Name of device to connect to</param>
        /// <param name="disableWriteData">determines if data can be written to the device overwriting what is on it</param>
        public ConnectDev(OperationMode op, string device, bool disableWriteData = false)
            : base()
        {
            opmode = op;
            this.device = device;
            this.disableWriteData = disableWriteData;

            InitializeMessage();

            // Add the command to the dom document
            XmlElement obj = Doc.CreateElement(Type.ToString());

            // create operation element
            XmlElement opEle = Doc.CreateElement("Operation");
            XmlText opText = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            obj.SetAttribute("responseType", "Response");
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // Add device Attribute
            ((XmlElement)Doc.FirstChild).SetAttribute("devId", device);

            ((XmlElement)Doc.FirstChild).SetAttribute("disableWriteData", disableWriteData.ToString());

            // Append to document
            Doc.FirstChild.AppendChild(obj);
        }

        /// <summary>
        /// Constructor to create a message object out of incoming data
        /// </summary>
        /// <param name="DocIn">Incoming message</param>
        public ConnectDev(XmlDocument DocIn) : base()
        {
            Doc = DocIn;
            XmlNode temp;

            temp = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)Enum.Parse(typeof(OperationMode), temp.FirstChild.Value.ToString());

            device = ((XmlElement)Doc.FirstChild).GetAttribute("devId");

            string strTime = ((XmlElement)Doc.FirstChild).GetAttribute("disableWriteData");
            if (strTime != null)
            {
                bool.TryParse(strTime, out disableWriteData);
            }
        }

        public override CAMessageType Type { get { return CAMessageType.ConnectDev; } }
    }
}
