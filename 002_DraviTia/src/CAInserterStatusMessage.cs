using System;
using System.Xml;
namespace DraviTia
{
    public class CAInserterStatusMessage:CAMessage
    {
        private OperationMode opmode;
        private string serviceStatus;
        private int devicecount;
        private int foldercount;
        public OperationMode Operation
        {
            get { return opmode; }
        }
        public string ServiceStatus
        {
            get
            {
                if (serviceStatus == null)
                    serviceStatus = "";
                return serviceStatus;
            }
        }
        public int DeviceCount
        {
            get { return devicecount; }
        }
        public int DeviceFolderCount
        {
            get { return foldercount; }
        }

        public CAInserterStatusMessage(OperationMode op, string status, int devices, int folders)
        {
            opmode = op;
            serviceStatus = status;
            devicecount = devices;
            foldercount = folders;

            this.InitializeMessage();

            XmlElement xTop = Doc.CreateElement("CAInserterStatusMessage");
            
            //operation is required, so put it in
            XmlElement xSub = Doc.CreateElement("Operation");
            XmlText opElText = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            xSub.AppendChild(opElText);
            xTop.AppendChild(xSub);

            xSub = Doc.CreateElement("ServiceStatus");
            if (serviceStatus != null)
            {
                opElText = Doc.CreateTextNode(serviceStatus);
                xSub.AppendChild(opElText);
            }
            xTop.AppendChild(xSub);

            xSub = Doc.CreateElement("DeviceCount");
            opElText = Doc.CreateTextNode(devicecount.ToString());
            xSub.AppendChild(opElText);
            xTop.AppendChild(xSub);

            xSub = Doc.CreateElement("DeviceFolderCount");
            opElText = Doc.CreateTextNode(foldercount.ToString());
            xSub.AppendChild(opElText);
            xTop.AppendChild(xSub);
            Doc.FirstChild.AppendChild(xTop);
        }
        public CAInserterStatusMessage(OperationMode op, string status)
        {
            opmode = op;
            serviceStatus = status;

            this.InitializeMessage();

            XmlElement xTop = Doc.CreateElement("CAInserterStatusMessage");

            //operation is required, so put it in
            XmlElement xSub = Doc.CreateElement("Operation");
            XmlText opElText = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            xSub.AppendChild(opElText);
            xTop.AppendChild(xSub);

            xSub = Doc.CreateElement("ServiceStatus");
            if (serviceStatus != null)
            {
                opElText = Doc.CreateTextNode(serviceStatus);
                xSub.AppendChild(opElText);
            }
            xTop.AppendChild(xSub);
            Doc.FirstChild.AppendChild(xTop);
        }

        public CAInserterStatusMessage(OperationMode op)
        {
            opmode = op;
            this.InitializeMessage();

            XmlElement xTop = Doc.CreateElement("CAInserterStatusMessage");

            //operation is required, so put it in
            XmlElement xSub = Doc.CreateElement("Operation");
            XmlText opElText = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            xSub.AppendChild(opElText);
            xTop.AppendChild(xSub);

            Doc.FirstChild.AppendChild(xTop);
        }
        public CAInserterStatusMessage(XmlDocument DocIn)
        {
            Doc = DocIn;
            XmlNode op = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)Enum.Parse(typeof(OperationMode), op.FirstChild.Value.ToString());

            XmlNodeList xl = Doc.GetElementsByTagName("ServiceStatus");
            if (xl.Count > 0)
            {
                XmlNode xSub = xl.Item(0);
                if (xSub.HasChildNodes)
                    serviceStatus = xSub.FirstChild.Value.ToString();
            }
            xl = Doc.GetElementsByTagName("DeviceCount");
            if (xl.Count > 0)
            {
                XmlNode xSub = xl.Item(0);
                if (xSub.HasChildNodes)
                    devicecount = Convert.ToInt32(xSub.FirstChild.Value.ToString());
            }
            xl = Doc.GetElementsByTagName("DeviceFolderCount");
            if (xl.Count > 0)
            {
                XmlNode xSub = xl.Item(0);
                if (xSub.HasChildNodes)
                    foldercount = Convert.ToInt32(xSub.FirstChild.Value.ToString());
            }
        }
        public override CAMessageType Type
        {
            get { return CAMessageType.CAInserterStatusMessage; }
        }
    }
}
