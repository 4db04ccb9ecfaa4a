using System;

namespace DraviTia
{
    public class CABackgroundStatusMessage : CAMessage
    {
        private OperationMode opmode;

        public OperationMode Operation
        {
            get { return opmode; }
        }

        private String serviceStatus;

        public String ServiceStatus
        {
            get { if (serviceStatus == null) serviceStatus = ""; return serviceStatus; }
        }

        public CABackgroundStatusMessage(OperationMode op, String status)
        {
            opmode = op;
            serviceStatus = status;

            InitializeMessage();

            System.Xml.XmlElement root = Doc.CreateElement("CABackgroundStatusMessage");

            System.Xml.XmlElement Operation = Doc.CreateElement("Operation");
            System.Xml.XmlText Ch = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            Operation.AppendChild(Ch);
            root.AppendChild(Operation);

            Operation = Doc.CreateElement("ServiceStatus");
            if (serviceStatus != null)
            {
                Ch = Doc.CreateTextNode(serviceStatus);
                Operation.AppendChild(Ch);
            }
            root.AppendChild(Operation);

            Doc.FirstChild.AppendChild(root);

        }
        public CABackgroundStatusMessage(OperationMode op)
        {
            opmode = op;

            InitializeMessage();

            System.Xml.XmlElement root = Doc.CreateElement("CABackgroundStatusMessage");

            System.Xml.XmlElement Operation = Doc.CreateElement("Operation");
            System.Xml.XmlText Ch = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            Operation.AppendChild(Ch);
            root.AppendChild(Operation);

            Doc.FirstChild.AppendChild(root);

        }
        public CABackgroundStatusMessage(System.Xml.XmlDocument DocIn)
        {
            Doc = DocIn;

            System.Xml.XmlNode Operation = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)Enum.Parse(typeof(OperationMode), Operation.FirstChild.Value.ToString());

            System.Xml.XmlNodeList serviceStatusList = Doc.GetElementsByTagName("ServiceStatus");

            if (serviceStatusList.Count > 0)
            {
                Operation = serviceStatusList.Item(0);

                if (Operation.HasChildNodes)
                    serviceStatus = Operation.FirstChild.Value.ToString();
            }
        }

        public override CAMessageType Type
        {
            get { return CAMessageType.CABackgroudStatusMessage; }
        }
    }
}
