using System;
using System.Xml;

namespace DraviTia
{
    public class GetDevCfgEx : CAMessage
    {
        private OperationMode opmode;

        public override CAMessageType Type { get { return CAMessageType.GetDevCfgEx; } }
        public OperationMode Operation { get { return opmode; } }

        public GetDevCfgEx(OperationMode op)
        {
            opmode = op;

            InitializeMessage();

            XmlElement MessageElem = Doc.CreateElement(this.Type.ToString());
            MessageElem.SetAttribute("responseType", "Response");
            XmlElement temp = Doc.CreateElement("Operation");
            temp.InnerText = opmode.ToString();
            MessageElem.AppendChild(temp);
            Doc.FirstChild.AppendChild(MessageElem);
        }

        public GetDevCfgEx(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode temp1 = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)OperationMode.Parse(typeof(OperationMode), temp1.FirstChild.Value.ToString());
        }

    }
}
