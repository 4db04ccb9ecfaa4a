using System;
using System.Xml;

namespace DraviTia
{
    public class PauseProcessing : CAMessage
    {
        private OperationMode opmode;
        public override CAMessageType Type { get { return CAMessageType.PauseProcessing;  } }

        public OperationMode Operation { get { return opmode; } }

        public PauseProcessing(OperationMode op)
        {
            opmode = op;

            InitializeMessage();
            
            XmlElement MessageElem = Doc.CreateElement(this.Type.ToString());
            MessageElem.SetAttribute("responseType", "AckNak");

            XmlElement temp = Doc.CreateElement("Operation");
            temp.InnerText = opmode.ToString();
            MessageElem.AppendChild(temp);
            
            Doc.FirstChild.AppendChild(MessageElem);
        }

        public PauseProcessing(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode temp1 = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)OperationMode.Parse(typeof(OperationMode), temp1.FirstChild.Value.ToString());
        }
        
    }
}
