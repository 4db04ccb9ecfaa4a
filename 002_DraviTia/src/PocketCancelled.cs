using System;
using System.Xml;

namespace DraviTia
{
    public class PocketCancelled : CAMessage
    {
        private OperationMode opmode;
        private string pocketNumber;
        public override CAMessageType Type { get { return CAMessageType.PocketCancelled; } }

        public OperationMode Operation { get { return opmode; } }
        public string PocketNumber { get { return pocketNumber; } }

        public PocketCancelled(OperationMode op, string pocketNumber)
        {
            opmode = op;
            this.pocketNumber = pocketNumber;
            InitializeMessage();

            
            XmlElement MessageElem = Doc.CreateElement(this.Type.ToString());
            MessageElem.SetAttribute("responseType", "AckNak");
            XmlElement temp = Doc.CreateElement("Operation");
            temp.InnerText = opmode.ToString();
            MessageElem.AppendChild(temp);
            temp = Doc.CreateElement("PocketNumber");
            temp.InnerText = pocketNumber;
            MessageElem.AppendChild(temp);
            
            Doc.FirstChild.AppendChild(MessageElem);
        }

        public PocketCancelled(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode temp1 = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)OperationMode.Parse(typeof(OperationMode), temp1.FirstChild.Value.ToString());

            XmlNodeList temp = Doc.GetElementsByTagName("PocketNumber");
            if (temp.Count > 0)
                pocketNumber = temp.Item(0).InnerText;

        }

    }
}
