using System;
using System.Xml;

namespace DraviTia
{
    public class GetCounts : CAMessage
    {
        private OperationMode opmode;
        
        public override CAMessageType Type { get { return CAMessageType.GetCounts; } }
        public OperationMode Operation { get { return opmode; } }

        public GetCounts(OperationMode op)
        {
            opmode = op;

            InitializeMessage();
            XmlElement MessageElem = Doc.CreateElement(this.Type.ToString());
            XmlElement temp = Doc.CreateElement("Operation");
            XmlText text = Doc.CreateTextNode(System.Enum.GetName(typeof(OperationMode), opmode));

            MessageElem.SetAttribute("responseType", "AckNak");
            temp.AppendChild(text);
            MessageElem.AppendChild(temp);
            Doc.FirstChild.AppendChild(MessageElem);
        }

        public GetCounts(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode temp1 = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)OperationMode.Parse(typeof(OperationMode), temp1.FirstChild.Value.ToString());
        }
        
    }
}
