using System;

namespace DraviTia
{
    public class GetDevCfg : CAMessage
    {
        public override CAMessageType Type
        {
            get { return CAMessageType.GetDevCfg; }
        }

        private OperationMode opmode;

        public OperationMode Operation
        {
            get { return opmode; }
        }

        public GetDevCfg(OperationMode op)
        {
            opmode = op;
            InitializeMessage();

            System.Xml.XmlElement root = Doc.CreateElement(Type.ToString());
            root.SetAttribute("responseType", "Response");

            //comm operation
            System.Xml.XmlElement Comm = Doc.CreateElement("Operation");
            Comm.InnerText = opmode.ToString();
            root.AppendChild(Comm);

            Doc.FirstChild.AppendChild(root);
        }
        public GetDevCfg(System.Xml.XmlDocument DocIn)
        {
            Doc = DocIn;

            System.Xml.XmlNode Operation = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)Enum.Parse(typeof(OperationMode), Operation.FirstChild.Value.ToString());
        }
    }
}
