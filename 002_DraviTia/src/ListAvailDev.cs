using System;

namespace DraviTia
{
    public class ListAvailDev : CAMessage
    {
        private OperationMode opmode;

        public OperationMode Operation
        {
            get { return opmode; }
        }

        public ListAvailDev(OperationMode op)
        {
            opmode = op;

            InitializeMessage();

            System.Xml.XmlElement root = Doc.CreateElement(Type.ToString());
            root.SetAttribute("responseType", "Response");

            System.Xml.XmlElement Operation = Doc.CreateElement("Operation");
            System.Xml.XmlText Ch = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            Operation.AppendChild(Ch);
            root.AppendChild(Operation);

            Doc.FirstChild.AppendChild(root);

        }
        public ListAvailDev(System.Xml.XmlDocument DocIn)
        {
            Doc = DocIn;

            System.Xml.XmlNode Operation = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)Enum.Parse(typeof(OperationMode), Operation.FirstChild.Value.ToString());
        }
        public override CAMessageType Type
        {
            get { return CAMessageType.ListAvailDev; }
        }
    }
}
