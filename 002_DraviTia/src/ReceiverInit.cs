using System;
using System.Xml;

namespace DraviTia
{
    public class ReceiverInit : CAMessage
    {
        private OperationMode opmode;
        private string protocolVersion;
        public override CAMessageType Type { get { return CAMessageType.ReceiverInit; } }

        public OperationMode Operation { get { return opmode; } }
        public string ProtocolVersion { get { return protocolVersion;  } }

        public ReceiverInit(OperationMode mode, string version)
        {
            opmode = mode;
            protocolVersion = version;

            InitializeMessage();
            XmlElement MessageElem = Doc.CreateElement(this.Type.ToString());
            MessageElem.SetAttribute("responseType", "AckNak");
            XmlElement temp = Doc.CreateElement("Operation");
            temp.InnerText = opmode.ToString();
            MessageElem.AppendChild(temp);
            temp = Doc.CreateElement("ProtocolVer");
            temp.InnerText = protocolVersion;
            MessageElem.AppendChild(temp);
            Doc.FirstChild.AppendChild(MessageElem);
        }

        public ReceiverInit(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode temp1 = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)OperationMode.Parse(typeof(OperationMode), temp1.FirstChild.Value.ToString());
            XmlNodeList temp = Doc.GetElementsByTagName("ProtocolVer");
            if (temp.Count > 0)
                protocolVersion = temp.Item(0).InnerText;
        }
        
    }
}
