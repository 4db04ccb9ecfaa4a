using System;
using System.Xml;
namespace DraviTia
{
    public class CAiFXCommandMessage:CAMessage
    {
        public OperationMode Operation
        {
            get { return opmode; }
        }
        public string Command
        {
            get { return command; }
        }
        public string DeviceName
        {
            get { return deviceName; }
        }

        private OperationMode opmode;
        private string command;
        private string deviceName;

        public CAiFXCommandMessage(OperationMode op, string command, string deviceName )
        {
            opmode = op;
            this.command = command;
            this.deviceName = deviceName;

            this.InitializeMessage();
         
            XmlElement xTop = Doc.CreateElement(this.Type.ToString());

            //operation is required, so put it in
            XmlElement xSub = Doc.CreateElement("Operation");
            XmlText opElText = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            xSub.AppendChild(opElText);
            xTop.AppendChild(xSub);

            xSub = Doc.CreateElement("Command");
            xSub.InnerText = command;
            xTop.AppendChild(xSub);

            xSub = Doc.CreateElement("DeviceName");
            xSub.InnerText = deviceName;
            xTop.AppendChild(xSub);

            Doc.FirstChild.AppendChild(xTop);

        }
        public CAiFXCommandMessage(OperationMode op)
        {
            opmode = op;
            this.InitializeMessage();

            XmlElement xTop = Doc.CreateElement(this.Type.ToString());
            //operation is required, so put it in
            XmlElement xSub = Doc.CreateElement("Operation");
            XmlText opElText = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            xSub.AppendChild(opElText);
            xTop.AppendChild(xSub);
            Doc.FirstChild.AppendChild(xTop);
        }
        public CAiFXCommandMessage(XmlDocument DocIn)
        {
            Doc = DocIn;
            XmlNode op = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)Enum.Parse(typeof(OperationMode), op.FirstChild.Value.ToString());

            XmlNodeList opNode = Doc.GetElementsByTagName("Command");
            if (opNode.Count > 0)
            {
                command = opNode.Item(0).InnerText;
            }
            opNode = Doc.GetElementsByTagName("DeviceName");
            if (opNode.Count > 0)
            {
                deviceName = opNode.Item(0).InnerText;
            }
        }
        public override CAMessageType Type
        {
            get { return CAMessageType.CAiFXCommandMessage; }
        }
    }
}
