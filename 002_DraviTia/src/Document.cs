using System;
using System.Xml;


namespace DraviTia
{
    public class Document : CAMessage
    {
        private OperationMode opmode;
        private string serial;
        private UInt32 sequenceNumber;
        private string docType;
        private string denomination;
        private string currency;
        private int pocketNumber;

        private Byte[] backImage;
        private Byte[] frontImage;

        public override CAMessageType Type { get { return CAMessageType.Document; } }

        public OperationMode Operation { get { return opmode; } }

        public string Serial { get { return serial; } }
        public UInt32 SequenceNumber { get { return sequenceNumber;  } }
        public string DocType { get { return docType; } }
        public string Denomination { get { return denomination; } }
        public string Currency { get { return currency; } }
        public byte[] BackImage { get { return backImage; } }
        public byte[] FrontImage { get { return frontImage; } }
        public int PocketNumber { get { return pocketNumber; } }

        public Document(OperationMode op, string currency, string denomination, string docType, UInt32 sequenceNumber, 
            string serial, Byte[] frontImage, Byte[] backImage, int pocketNumber)
        {
            opmode = op;

            this.currency = currency;
            this.denomination = denomination;
            this.docType = docType;
            this.sequenceNumber = sequenceNumber;
            this.serial = serial;
            this.pocketNumber = pocketNumber;
            this.frontImage = frontImage;
            this.backImage = backImage;
            InitializeMessage();

            // Add the Message Type field
            XmlElement MessageElem = Doc.CreateElement(this.Type.ToString());
            MessageElem.SetAttribute("responseType", "AckNak");

            XmlElement temp = Doc.CreateElement("Operation");
            temp.InnerText = opmode.ToString();
            MessageElem.AppendChild(temp);

            temp = Doc.CreateElement("Currency");
            temp.InnerText = currency;
            MessageElem.AppendChild(temp);

            temp = Doc.CreateElement("Denomination");
            temp.InnerText = denomination;
            MessageElem.AppendChild(temp);

            temp = Doc.CreateElement("DocType");
            temp.InnerText = docType;
            MessageElem.AppendChild(temp);

            temp = Doc.CreateElement("SequenceNumber");
            temp.InnerText = sequenceNumber.ToString();
            MessageElem.AppendChild(temp);

            temp = Doc.CreateElement("Serial");
            temp.InnerText = serial;
            MessageElem.AppendChild(temp);

            temp = Doc.CreateElement("PocketNumber");
            temp.InnerText = pocketNumber.ToString();
            MessageElem.AppendChild(temp);

            if (frontImage != null)
            {
                temp = Doc.CreateElement("FrontImage");
                temp.InnerText = System.Convert.ToBase64String(frontImage, 0, frontImage.Length);
                MessageElem.AppendChild(temp);  
            }

            if (backImage != null)
            {                
                temp = Doc.CreateElement("BackImage");
                temp.InnerText = System.Convert.ToBase64String(backImage, 0, backImage.Length);
                MessageElem.AppendChild(temp);
            }

            Doc.FirstChild.AppendChild(MessageElem);

        }

        public Document(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode temp1 = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)OperationMode.Parse(typeof(OperationMode), temp1.FirstChild.Value.ToString());

            XmlNodeList temp = Doc.GetElementsByTagName("Currency");
            if (temp.Count > 0)
                currency = temp.Item(0).InnerText;

            temp = Doc.GetElementsByTagName("Denomination");
            if (temp.Count > 0)
                denomination = temp.Item(0).InnerText;

            temp = Doc.GetElementsByTagName("DocType");
            if (temp.Count > 0)
                docType = temp.Item(0).InnerText;

            temp = Doc.GetElementsByTagName("SequenceNumber");
            if (temp.Count > 0)
                sequenceNumber = Convert.ToUInt32(temp.Item(0).InnerText);

            temp = Doc.GetElementsByTagName("Serial");
            if (temp.Count > 0)
                serial = temp.Item(0).InnerText;

            temp = Doc.GetElementsByTagName("FrontImage");
            if (temp.Count > 0)
                frontImage = System.Convert.FromBase64String(temp.Item(0).InnerText);

            temp = Doc.GetElementsByTagName("BackImage");
            if (temp.Count > 0)
                backImage = System.Convert.FromBase64String(temp.Item(0).InnerText);

            temp = Doc.GetElementsByTagName("PocketNumber");
            if(temp.Count > 0)
                pocketNumber = int.Parse(temp.Item(0).InnerText);
        }

    }
}
