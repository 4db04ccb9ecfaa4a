using System;
using System.ServiceModel;
using System.Xml;
using System.Collections.Specialized;

namespace DraviTia
{
    public class CAMonitoringMessage : CAMessage
    {
        private OperationMode opmode;
        private NameValueCollection memory = null;
        private NameValueCollection diskSpace = null;
        private NameValueCollection database = null;
        private NameValueCollection processor = null;

        public OperationMode Operation
        {
            get { return opmode; }
        }

        public NameValueCollection Memory
        {
            get
            {
                if (memory == null)
                    return new NameValueCollection();
                else
                    return memory;
            }
        }

        public NameValueCollection DiskSpace
        {
            get
            {
                if (diskSpace == null)
                    return new NameValueCollection();
                else
                    return diskSpace;
            }
        }

        public NameValueCollection Database
        {
            get
            {
                if (database == null)
                    return new NameValueCollection();
                else
                    return database;
            }
        }

        public NameValueCollection Processor
        {
            get
            {
                if (processor == null)
                    return new NameValueCollection();
                else
                    return processor;
            }
        }

        public CAMonitoringMessage(OperationMode op, NameValueCollection MemoryMonitoring, 
            NameValueCollection DiskSpaceMonitoring, NameValueCollection DatabaseMonitoring,
            NameValueCollection ProcessorMonitoring)
        {
            opmode = op;
            memory = MemoryMonitoring;
            diskSpace = DiskSpaceMonitoring;
            database = DatabaseMonitoring;
            processor = ProcessorMonitoring;

            InitializeMessage();

            XmlElement CAMonmessage = Doc.CreateElement("CAMonitoringMessage");


            XmlElement oper = Doc.CreateElement("Operation");
            XmlText t = Doc.CreateTextNode(System.Enum.GetName(typeof(OperationMode), opmode));
            oper.AppendChild(t);
            CAMonmessage.AppendChild(oper);

            XmlElement Mem = Doc.CreateElement("Memory");
            CAMonmessage.AppendChild(Mem);

            if (memory != null)
            {
                foreach (string key in memory.AllKeys)
                {
                    oper = Doc.CreateElement(key);
                    t = Doc.CreateTextNode(memory.Get(key));
                    oper.AppendChild(t);
                    Mem.AppendChild(oper);
                }
            }

            Mem = Doc.CreateElement("DiskSpace");
            CAMonmessage.AppendChild(Mem);

            if (diskSpace != null)
            {
                foreach (string key in diskSpace.AllKeys)
                {
                    oper = Doc.CreateElement(key);
                    t = Doc.CreateTextNode(diskSpace.Get(key));
                    oper.AppendChild(t);
                    Mem.AppendChild(oper);
                }
            }

            Mem = Doc.CreateElement("Database");
            CAMonmessage.AppendChild(Mem);

            if (database != null)
            {
                foreach (string key in database.AllKeys)
                {
                    oper = Doc.CreateElement(key);
                    t = Doc.CreateTextNode(database.Get(key));
                    oper.AppendChild(t);
                    Mem.AppendChild(oper);
                }
            }

            Mem = Doc.CreateElement("Processor");
            CAMonmessage.AppendChild(Mem);

            if (processor != null)
            {
                foreach (string key in processor.AllKeys)
                {
                    oper = Doc.CreateElement(key);
                    t = Doc.CreateTextNode(processor.Get(key));
                    oper.AppendChild(t);
                    Mem.AppendChild(oper);
                }
            }

            Doc.FirstChild.AppendChild(CAMonmessage);

        }

        public CAMonitoringMessage(OperationMode op)
        {
            opmode = op;

            InitializeMessage();

            XmlElement CAMonmessage = Doc.CreateElement("CAMonitoringMessage");


            XmlElement oper = Doc.CreateElement("Operation");
            XmlText t = Doc.CreateTextNode(System.Enum.GetName(typeof(OperationMode), opmode));
            oper.AppendChild(t);
            CAMonmessage.AppendChild(oper);

            Doc.FirstChild.AppendChild(CAMonmessage);
        }

        public CAMonitoringMessage(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode A = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)Enum.Parse(typeof(OperationMode), A.FirstChild.Value.ToString());

            XmlNodeList B = Doc.GetElementsByTagName("Memory");

            if (B.Count > 0)
            {
                A = B.Item(0);
                B = A.ChildNodes;
                if (null == memory)
                    memory = new NameValueCollection();
            }

            for (int i = 0; i < B.Count; i++)
            {
                XmlNode C = B.Item(i);

                memory.Add(C.Name, C.InnerText);
            }

            B = Doc.GetElementsByTagName("DiskSpace");

            if (B.Count > 0)
            {
                A = B.Item(0);
                B = A.ChildNodes;
                if (null == diskSpace)
                    diskSpace = new NameValueCollection();
            }

            for (int i = 0; i < B.Count; i++)
            {
                XmlNode C = B.Item(i);

                diskSpace.Add(C.Name, C.InnerText);
            }

            B = Doc.GetElementsByTagName("Database");

            if (B.Count > 0)
            {
                A = B.Item(0);
                B = A.ChildNodes;
                if (null == database)
                    database = new NameValueCollection();
            }

            for (int i = 0; i < B.Count; i++)
            {
                XmlNode C = B.Item(i);

                database.Add(C.Name, C.InnerText);
            }

            B = Doc.GetElementsByTagName("Processor");

            if (B.Count > 0)
            {
                A = B.Item(0);
                B = A.ChildNodes;
                if (null == processor)
                    processor = new NameValueCollection();
            }

            for (int i = 0; i < B.Count; i++)
            {
                XmlNode C = B.Item(i);

                processor.Add(C.Name, C.InnerText);
            }
        }

        public override CAMessageType Type
        { get { return CAMessageType.CAMonitoringMessage; } }
    }
}
