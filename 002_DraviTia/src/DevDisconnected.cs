using System;
using System.Xml;

namespace DraviTia
{
    public class DevDisconnected : CAMessage
    {
        private OperationMode opmode;
        private string device;
        public override CAMessageType Type { get { return CAMessageType.DevDisconnected; } }

        public OperationMode Operation { get { return opmode; } }
        public string Device { get { return device;  } }

        public DevDisconnected(OperationMode op, string device)
        {
            opmode = op;
            this.device = device;
            InitializeMessage();
            XmlElement MessageElem = Doc.CreateElement(this.Type.ToString());
            XmlElement temp = Doc.CreateElement("Operation");
            XmlText text = Doc.CreateTextNode(System.Enum.GetName(typeof(OperationMode), opmode));

            MessageElem.SetAttribute("responseType", "AckNak");
            temp.AppendChild(text);
            MessageElem.AppendChild(temp);
            ((XmlElement)Doc.FirstChild).SetAttribute("devId", device);

            Doc.FirstChild.AppendChild(MessageElem);
        }

        public DevDisconnected(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode temp1 = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)OperationMode.Parse(typeof(OperationMode), temp1.FirstChild.Value.ToString());
            device = ((XmlElement)Doc.FirstChild).GetAttribute("devId");
        }
        
    }
}
