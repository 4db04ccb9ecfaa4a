using System;
using System.Xml;

namespace DraviTia
{
    public class ResumeProcessing : CAMessage
    {
        private OperationMode opmode;

        public override CAMessageType Type { get { return CAMessageType.ResumeProcessing; } }
        public OperationMode Operation { get { return opmode; } }

        public ResumeProcessing(OperationMode op)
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

        public ResumeProcessing(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode temp1 = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)OperationMode.Parse(typeof(OperationMode), temp1.FirstChild.Value.ToString());
        }
        
    }
}
