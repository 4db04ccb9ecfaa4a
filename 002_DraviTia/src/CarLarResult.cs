using System;
using System.Text;
using System.Xml;

namespace DraviTia
{
    //  CarLarResult: this class defines the message the server will reply the client with the result of the car/lar
    //
    //  Uses the following external libraries or packages:
    //
    //  * System.Xml
    //
    public class CarLarResult : CAMessage
    {
        private OperationMode opmode;
        private string currency;
        private string denomination;
        private string docType;
        private string serial;
        private uint sequenceNumber;
        private int pocketNumber;
        private byte[] frontImage;
        private byte[] backImage;
        private string car;
        private float carConfidence;
        private string lar;
        private float larConfidence;
        private string[] iquaErrors;

        /// <summary>
        /// Type: this property defines the type of the document being sent
        /// </summary>
        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.CarLarResult;
            }
        }
        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }
        public string Serial
        {
            get
            {
                return serial;
            }
        }
        public uint SequenceNumber
        {
            get
            {
                return sequenceNumber;
            }
        }
        public string DocType
        {
            get
            {
                return docType;
            }
        }
        public string Denomination
        {
            get
            {
                return denomination;
            }
        }
        public string Currency
        {
            get
            {
                return currency;
            }
        }
        public byte[] BackImage
        {
            get
            {
                return backImage;
            }
        }
        public byte[] FrontImage
        {
            get
            {
                return frontImage;
            }
        }
        public int PocketNumber
        {
            get
            {
                return pocketNumber;
            }
        }

        public string Car
        {
            get
            {
                return car;
            }
        }
        public float CarConfidence
        {
            get
            {
                return carConfidence;
            }
        }
        public string Lar
        {
            get
            {
                return lar;
            }
        }
        public float LarConfidence
        {
            get
            {
                return larConfidence;
            }
        }
        public string[] IquaErros
        {
            get
            {
                return iquaErrors;
            }
        }

        //  CarLarResult: this class defines the message the server will reply with the result of the car/lar.
        //  It constructs an XML document
        /// <summary>
        /// Class constructor.  This constructor generates a new CAMessage of type CarLarResult
        /// </summary>
        /// <param name="op">The operation mode</param>
        /// <param name="currency">The ISO currency string</param>
        /// <param name="denomination">The Denomination</param>
        /// <param name="docType">The Type of document</param>
        /// <param name="sequenceNumber">The sequence number of the document</param>
        /// <param name="serial">The serial number</param>
        /// <param name="frontImage">Front image buffer</param>
        /// <param name="backImage">Back image buffer</param>
        /// <param name="pocketNumber">The number of pocket</param>
        /// <param name="car">The Car string</param>
        /// <param name="carConfidence">The Car confidence</param>
        /// <param name="lar">The Lar string</param>
        /// <param name="larConfidence">The Lar confidence</param>
        /// <param name="iquaErrors">The result of running iqua (Doubt, Dirty, Fold, Upside-Down)</param>
        public CarLarResult(OperationMode op, string currency, string denomination, string docType,
            uint sequenceNumber, string serial, byte[] frontImage, byte[] backImage, int pocketNumber,
            string car, float carConfidence, string lar, float larConfidence, string[] iquaErrors)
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
            this.car = car;
            this.carConfidence = carConfidence;
            this.lar = lar;
            this.larConfidence = larConfidence;
            this.iquaErrors = iquaErrors;
            InitializeMessage();
            XmlElement messageBranch = Doc.CreateElement(this.Type.ToString());
            messageBranch.SetAttribute("responseType", "AckNak");
            XmlElement onlyDocElement = Doc.CreateElement("Operation");
            onlyDocElement.InnerText = opmode.ToString();
            messageBranch.AppendChild(onlyDocElement);
            onlyDocElement = Doc.CreateElement("Currency");
            onlyDocElement.InnerText = currency;
            messageBranch.AppendChild(onlyDocElement);
            onlyDocElement = Doc.CreateElement("Denomination");
            onlyDocElement.InnerText = denomination;
            messageBranch.AppendChild(onlyDocElement);
            onlyDocElement = Doc.CreateElement("DocType");
            onlyDocElement.InnerText = docType;
            messageBranch.AppendChild(onlyDocElement);
            onlyDocElement = Doc.CreateElement("SequenceNumber");
            onlyDocElement.InnerText = sequenceNumber.ToString();
            messageBranch.AppendChild(onlyDocElement);
            onlyDocElement = Doc.CreateElement("Serial");
            onlyDocElement.InnerText = serial;
            messageBranch.AppendChild(onlyDocElement);
            onlyDocElement = Doc.CreateElement("PocketNumber");
            onlyDocElement.InnerText = pocketNumber.ToString();
            messageBranch.AppendChild(onlyDocElement);
            if (frontImage != null)
            {
                onlyDocElement = Doc.CreateElement("FrontImage");
                onlyDocElement.InnerText = Convert.ToBase64String(frontImage, 0, frontImage.Length);
                messageBranch.AppendChild(onlyDocElement);
            }
            if (backImage != null)
            {
                onlyDocElement = Doc.CreateElement("BackImage");
                onlyDocElement.InnerText = Convert.ToBase64String(backImage, 0, backImage.Length);
                messageBranch.AppendChild(onlyDocElement);
            }
            onlyDocElement = Doc.CreateElement("Car");
            onlyDocElement.InnerText = car;
            messageBranch.AppendChild(onlyDocElement);
            onlyDocElement = Doc.CreateElement("CarConfidence");
            onlyDocElement.InnerText = carConfidence.ToString();
            messageBranch.AppendChild(onlyDocElement);
            onlyDocElement = Doc.CreateElement("Lar");
            onlyDocElement.InnerText = lar;
            messageBranch.AppendChild(onlyDocElement);
            onlyDocElement = Doc.CreateElement("LarConfidence");
            onlyDocElement.InnerText = larConfidence.ToString();
            messageBranch.AppendChild(onlyDocElement);
            onlyDocElement = Doc.CreateElement("IQUAErrors");
            StringBuilder output = new StringBuilder();
            foreach (string error in iquaErrors)
            {
                output.Append(error);
                output.Append(",");
            }
            onlyDocElement.InnerText = output.ToString().TrimEnd(new char [] { ',' });
            messageBranch.AppendChild(onlyDocElement);
            Doc.FirstChild.AppendChild(messageBranch);
        }

        //  CarLarResult: this constructor build the message from the XML representation of it
        /// <summary>
        /// Class constructor.  This constructor builds the message from an XML representation
        /// </summary>
        /// <param name="DocIn">An XML representation of the message</param>
        public CarLarResult(XmlDocument DocIn)
        {
            Doc = DocIn;
            XmlNode node = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)OperationMode.Parse(typeof(OperationMode), node.FirstChild.Value.ToString());
            XmlNodeList nl = Doc.GetElementsByTagName("Currency");
            if (nl.Count > 0) this.currency = nl.Item(0).InnerText;
            nl = Doc.GetElementsByTagName("Denomination");
            if (nl.Count > 0) this.denomination = nl.Item(0).InnerText;
            nl = Doc.GetElementsByTagName("DocType");
            if (nl.Count > 0) this.docType = nl.Item(0).InnerText;
            nl = Doc.GetElementsByTagName("SequenceNumber");
            if (nl.Count > 0) this.sequenceNumber = Convert.ToUInt32(nl.Item(0).InnerText);
            nl = Doc.GetElementsByTagName("Serial");
            if (nl.Count > 0) this.serial = nl.Item(0).InnerText;
            nl = Doc.GetElementsByTagName("FrontImage");
            if (nl.Count > 0) this.frontImage = Convert.FromBase64String(nl.Item(0).InnerText);
            nl = Doc.GetElementsByTagName("BackImage");
            if (nl.Count > 0) this.backImage = Convert.FromBase64String(nl.Item(0).InnerText);
            nl = Doc.GetElementsByTagName("PocketNumber");
            if (nl.Count > 0) this.pocketNumber = int.Parse(nl.Item(0).InnerText);
            nl = Doc.GetElementsByTagName("Car");
            if (nl.Count > 0) this.car = nl.Item(0).InnerText;
            nl = Doc.GetElementsByTagName("CarConfidence");
            if (nl.Count > 0) this.carConfidence = float.Parse(nl.Item(0).InnerText);
            nl = Doc.GetElementsByTagName("Lar");
            if (nl.Count > 0) this.lar = nl.Item(0).InnerText;
            nl = Doc.GetElementsByTagName("LarConfidence");
            if (nl.Count > 0) this.larConfidence = float.Parse(nl.Item(0).InnerText);
            nl = Doc.GetElementsByTagName("IQUAErrors");
            if (nl.Count > 0) this.iquaErrors = nl.Item(0).InnerText.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
