using System;
using System.Xml;

namespace DraviTia
{
    public class Error : CAMessage
    {
        private OperationMode opmode;
        private string code;
        public override CAMessageType Type { get { return CAMessageType.Error; } }

        public OperationMode Operation { get { return opmode; } }
        public string Code { get { return code; } }

        public Error(OperationMode op, string code)
        {
            opmode = op;
            this.code = code;
            InitializeMessage();

            
            XmlElement MessageElem = Doc.CreateElement(this.Type.ToString());
            MessageElem.SetAttribute("responseType", "AckNak");
            XmlElement temp = Doc.CreateElement("Operation");
            temp.InnerText = opmode.ToString();
            MessageElem.AppendChild(temp);
            temp = Doc.CreateElement("Code");
            temp.InnerText = code;
            MessageElem.AppendChild(temp);
            
            Doc.FirstChild.AppendChild(MessageElem);
        }

        public Error(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode temp1 = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)OperationMode.Parse(typeof(OperationMode), temp1.FirstChild.Value.ToString());

            XmlNodeList temp = Doc.GetElementsByTagName("Code");
            if (temp.Count > 0)
                code = temp.Item(0).InnerText;

        }
        
    }
}
