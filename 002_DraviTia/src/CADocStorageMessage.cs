using System;
using System.Xml;
using System.Net.Sockets;

namespace DraviTia
{
    public class CADocStorageMessage:CAMessage
    {
        public string DocStoragePath
        {
            get
            {
                if (docStorage == null)
                    docStorage = "";
                return docStorage;
            }
        }
        public string DocReferencePath
        {
            get
            {
                if (docReference == null)
                    docReference = "";
                return docReference;
            }
        }
        public OperationMode Operation
        {
            get { return opmode; }
        }
    
        private string docStorage;
        private string docReference;
        private OperationMode opmode;
        public CADocStorageMessage(OperationMode op, string StoragePath, string ReferencePath)
        {
            opmode = op;
            docStorage = StoragePath;
            docReference = ReferencePath;

            this.InitializeMessage();

            XmlElement xTop = Doc.CreateElement("CADocStorageMessage");

            //operation is required, so put it in
            XmlElement xSub = Doc.CreateElement("Operation");
            XmlText opElText = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            xSub.AppendChild(opElText);
            xTop.AppendChild(xSub);

            xSub = Doc.CreateElement("DocStoragePath");
            if (docStorage != null)
            {
                opElText = Doc.CreateTextNode(docStorage);
                xSub.AppendChild(opElText);
            }
            xTop.AppendChild(xSub);



            xSub = Doc.CreateElement("DocReferencePath");
            if (docReference != null)
            {
                opElText = Doc.CreateTextNode(docReference);
                xSub.AppendChild(opElText);
            }
            xTop.AppendChild(xSub);
            Doc.FirstChild.AppendChild(xTop);

        }


        public CADocStorageMessage(OperationMode op)
        {
            opmode = op;

            this.InitializeMessage();

            XmlElement xTop = Doc.CreateElement("CADocStorageMessage");

            //operation is required, so put it in
            XmlElement xSub = Doc.CreateElement("Operation");
            XmlText opElText = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            xSub.AppendChild(opElText);
            xTop.AppendChild(xSub);

            Doc.FirstChild.AppendChild(xTop);
        }
        public CADocStorageMessage(XmlDocument DocIn)
        {
            Doc = DocIn;
            XmlNode op = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)Enum.Parse(typeof(OperationMode), op.FirstChild.Value.ToString());

            XmlNodeList xl = Doc.GetElementsByTagName("DocStoragePath");
            if (xl.Count > 0)
            {
                XmlNode xSub = xl.Item(0);
                if (xSub.HasChildNodes)
                    docStorage = xSub.FirstChild.Value.ToString();
            }

            xl = Doc.GetElementsByTagName("DocReferencePath");
            if (xl.Count > 0)
            {
                XmlNode xSub = xl.Item(0);
                if (xSub.HasChildNodes)
                    docReference = xSub.FirstChild.Value.ToString();
            }
        }
        public override CAMessageType Type
        {
            get { return CAMessageType.CADocStorageMessage; }
        }
    }
}
