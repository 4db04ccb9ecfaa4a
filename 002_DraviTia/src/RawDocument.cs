using System;
using System.Xml;

namespace DraviTia
{
    public class RawDocument : CAMessage
    {
        private OperationMode opmode;
        private Byte[] documentData;
        private UInt32 sequenceNumber;
        public override CAMessageType Type { get { return CAMessageType.RawDocument; } }


        public OperationMode Operation { get { return opmode; } }
        public UInt32 SequenceNumber { get { return sequenceNumber;  } }
        public Byte[] DocumentData { get { return documentData; } }

        public RawDocument(OperationMode op, Byte[] documentData, UInt32 sequenceNumber)
        {
            opmode = op;

            this.documentData = documentData;
            this.sequenceNumber = sequenceNumber;
            InitializeMessage();

            // Add the Message Type field
            XmlElement MessageElem = Doc.CreateElement(this.Type.ToString());
            MessageElem.SetAttribute("responseType", "AckNak");

            XmlElement temp = Doc.CreateElement("Operation");
            temp.InnerText = opmode.ToString();
            MessageElem.AppendChild(temp);

            temp = Doc.CreateElement("SequenceNumber");
            temp.InnerText = sequenceNumber.ToString();
            MessageElem.AppendChild(temp);

            temp = Doc.CreateElement("DocumentData");
            if (documentData != null)
                temp.InnerText = Convert.ToBase64String(documentData);
            MessageElem.AppendChild(temp);

            Doc.FirstChild.AppendChild(MessageElem);

        }

        public RawDocument(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode temp1 = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)OperationMode.Parse(typeof(OperationMode), temp1.FirstChild.Value.ToString());

            XmlNode temp2 = Doc.GetElementsByTagName("SequenceNumber").Item(0);
            if (temp2 != null)
                sequenceNumber = UInt32.Parse(temp2.InnerText);

            XmlNode temp3 = Doc.GetElementsByTagName("DocumentData").Item(0);
            if (temp3 != null)
                documentData = Convert.FromBase64String(temp3.InnerText);
        }
        
    }
}
