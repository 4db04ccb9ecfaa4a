using System;
using System.ServiceModel;
using System.Xml;

namespace DraviTia
{
    public class CAReceiverStatusMessage : CAMessage
    {
        private OperationMode opmode;
        private int devicecount;
        private int batch;
        private int subbatch;
        private int connections;
        private bool demMode;
        private int demo;
        private string serviceStatus;

        public OperationMode Operation
        {
            get { return opmode; }
        }

        public int DeviceCount
        {
            get { return devicecount; }
        }

        public int DevicesInBatch
        {
            get { return batch; }
        }

        public int DevicesInSubbatch
        {
            get { return subbatch; }
        }

        public int ConnectionLimit
        {
            get { return connections; }
        }

        public bool DemoMode
        {
            get { return demMode; }
        }

        public int DemoDuration
        {
            get { return demo; }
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

        public CAReceiverStatusMessage(OperationMode op, string status, int numberOfDevices, int numberInBatch, int numberInSubbatch)
        {
            opmode = op;
            serviceStatus = status;
            devicecount = numberOfDevices;
            batch = numberInBatch;
            subbatch = numberInSubbatch;

            InitializeMessage();

            XmlElement CAStatusmessage = Doc.CreateElement("CAReceiverStatusMessage");


            XmlElement oper = Doc.CreateElement("Operation");
            XmlText t = Doc.CreateTextNode(System.Enum.GetName(typeof(OperationMode), opmode));
            oper.AppendChild(t);
            CAStatusmessage.AppendChild(oper);

            oper = Doc.CreateElement("ServiceStatus");

            if (serviceStatus != null)
            {
                t = Doc.CreateTextNode(serviceStatus);
                oper.AppendChild(t);
            }

            CAStatusmessage.AppendChild(oper);

            oper = Doc.CreateElement("DeviceCount");
            t = Doc.CreateTextNode(devicecount.ToString());
            oper.AppendChild(t);
            CAStatusmessage.AppendChild(oper);

            oper = Doc.CreateElement("DevicesInBatch");
            t = Doc.CreateTextNode(batch.ToString());
            oper.AppendChild(t);
            CAStatusmessage.AppendChild(oper);

            oper = Doc.CreateElement("DevicesInSubbatch");
            t = Doc.CreateTextNode(subbatch.ToString());
            oper.AppendChild(t);
            CAStatusmessage.AppendChild(oper);

            Doc.FirstChild.AppendChild(CAStatusmessage);

        }

        public CAReceiverStatusMessage(OperationMode op, string status, 
            int numberOfDevices, int numberInBatch, int numberInSubbatch,
            int licensedConnections, bool demoMode, int demoDuration)
        {
            opmode = op;
            serviceStatus = status;
            devicecount = numberOfDevices;
            batch = numberInBatch;
            subbatch = numberInSubbatch;

            connections = licensedConnections;
            demMode = demoMode;
            demo = demoDuration;

            InitializeMessage();

            XmlElement CAStatusmessage = Doc.CreateElement("CAReceiverStatusMessage");


            XmlElement oper = Doc.CreateElement("Operation");
            XmlText t = Doc.CreateTextNode(System.Enum.GetName(typeof(OperationMode), opmode));
            oper.AppendChild(t);
            CAStatusmessage.AppendChild(oper);

            oper = Doc.CreateElement("ServiceStatus");

            if (serviceStatus != null)
            {
                t = Doc.CreateTextNode(serviceStatus);
                oper.AppendChild(t);
            }

            CAStatusmessage.AppendChild(oper);

            oper = Doc.CreateElement("DeviceCount");
            t = Doc.CreateTextNode(devicecount.ToString());
            oper.AppendChild(t);
            CAStatusmessage.AppendChild(oper);

            oper = Doc.CreateElement("DevicesInBatch");
            t = Doc.CreateTextNode(batch.ToString());
            oper.AppendChild(t);
            CAStatusmessage.AppendChild(oper);

            oper = Doc.CreateElement("DevicesInSubbatch");
            t = Doc.CreateTextNode(subbatch.ToString());
            oper.AppendChild(t);
            CAStatusmessage.AppendChild(oper);

            oper = Doc.CreateElement("ConnectionLimit");
            t = Doc.CreateTextNode(connections.ToString());
            oper.AppendChild(t);
            CAStatusmessage.AppendChild(oper);

            oper = Doc.CreateElement("DemoMode");
            t = Doc.CreateTextNode(demMode.ToString());
            oper.AppendChild(t);
            CAStatusmessage.AppendChild(oper);

            oper = Doc.CreateElement("DemoDuration");
            t = Doc.CreateTextNode(demo.ToString());
            oper.AppendChild(t);
            CAStatusmessage.AppendChild(oper);

            Doc.FirstChild.AppendChild(CAStatusmessage);

        }

        public CAReceiverStatusMessage(OperationMode op, string status)
        {
            opmode = op;
            serviceStatus = status;

            InitializeMessage();

            XmlElement CAStatusmessage = Doc.CreateElement("CAReceiverStatusMessage");


            XmlElement oper = Doc.CreateElement("Operation");
            XmlText t = Doc.CreateTextNode(System.Enum.GetName(typeof(OperationMode), opmode));
            oper.AppendChild(t);
            CAStatusmessage.AppendChild(oper);

            oper = Doc.CreateElement("ServiceStatus");

            if (serviceStatus != null)
            {
                t = Doc.CreateTextNode(serviceStatus);
                oper.AppendChild(t);
            }

            CAStatusmessage.AppendChild(oper);
            Doc.FirstChild.AppendChild(CAStatusmessage);

        }

        public CAReceiverStatusMessage(OperationMode op)
        {
            opmode = op;

            InitializeMessage();

            XmlElement CAStatusmessage = Doc.CreateElement("CAReceiverStatusMessage");


            XmlElement oper = Doc.CreateElement("Operation");
            XmlText t = Doc.CreateTextNode(System.Enum.GetName(typeof(OperationMode), opmode));
            oper.AppendChild(t);
            CAStatusmessage.AppendChild(oper);

            Doc.FirstChild.AppendChild(CAStatusmessage);
        }

        public CAReceiverStatusMessage(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode A = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)Enum.Parse(typeof(OperationMode), A.FirstChild.Value.ToString());

            XmlNodeList B = Doc.GetElementsByTagName("ServiceStatus");

            if (B.Count > 0)
            {
                A = B.Item(0);
                if (A.HasChildNodes)
                    serviceStatus = A.FirstChild.Value.ToString();
            }

            B = Doc.GetElementsByTagName("DeviceCount");

            if (B.Count > 0)
            {
                A = B.Item(0);
                if (A.HasChildNodes)
                    devicecount = Convert.ToInt32(A.FirstChild.Value.ToString());
            }

            B = Doc.GetElementsByTagName("DevicesInBatch");

            if (B.Count > 0)
            {
                A = B.Item(0);
                if (A.HasChildNodes)
                    batch = Convert.ToInt32(A.FirstChild.Value.ToString());
            }

            B = Doc.GetElementsByTagName("DevicesInSubbatch");

            if (B.Count > 0)
            {
                A = B.Item(0);
                if (A.HasChildNodes)
                    subbatch = Convert.ToInt32(A.FirstChild.Value.ToString());
            }

            B = Doc.GetElementsByTagName("ConnectionLimit");

            if (B.Count > 0)
            {
                A = B.Item(0);
                if (A.HasChildNodes)
                    connections = Convert.ToInt32(A.FirstChild.Value.ToString());
            }

            B = Doc.GetElementsByTagName("DemoMode");

            if (B.Count > 0)
            {
                A = B.Item(0);
                if (A.HasChildNodes)
                    demMode = Convert.ToBoolean(A.FirstChild.Value.ToString());
            }

            B = Doc.GetElementsByTagName("DemoDuration");

            if (B.Count > 0)
            {
                A = B.Item(0);
                if (A.HasChildNodes)
                    demo = Convert.ToInt32(A.FirstChild.Value.ToString());
            }
        }

        public override CAMessageType Type
        { get { return CAMessageType.CAReceiverStatusMessage; } }
    }
}
