using System;
using System.Xml;

namespace DraviTia
{
    public class CAMonitorStatusMessage : CAMessage
    {
        OperationMode opmode;
        string serviceStatus;
        string memory;
        string database;
        string diskSpace;
        string processor;

        /// <summary>
        /// Returns the operation mode of the CAStatusMonitorMessage
        /// </summary>
        public OperationMode Operation
        {
            get { return opmode; }
        }

        /// <summary>
        /// Returns the status message text of the CAStatusMonitorMessage
        /// </summary>
        public string ServiceStatus
        {
            get 
            {
                if (serviceStatus == null)
                    serviceStatus = "";
                return serviceStatus; 
            }
        }

        /// <summary>
        /// Returns the memory status message of the CAStatusMonitorMessage
        /// </summary>
        public string Memory
        {
            get
            {
                if (memory == null)
                    memory = "";
                return memory;
            }
        }

        /// <summary>
        /// Returns the database status message of the CAStatusMonitorMessage
        /// </summary>
        public string Database
        {
            get
            {
                if (database == null)
                    database = "";
                return database;
            }
        }

        /// <summary>
        /// Returns the diskspace status message of the CAStatusMonitorMessage
        /// </summary>
        public string DiskSpace
        {
            get
            {
                if (diskSpace == null)
                    diskSpace = "";
                return diskSpace;
            }
        }

        /// <summary>
        /// Returns the processor status message of the CAStatusMonitorMessage
        /// </summary>
        public string Proccessor
        {
            get
            {
                if (processor == null)
                    processor = "";
                return processor;
            }
        }

        /// <summary>
        /// Constuctor for contructing CAStatusMonitorMessage from literal values
        /// </summary>
        /// <param name="op">Operation Mode</param>
        /// <param name="status">Status Message Text</param>
        /// <param name="memoryStatus">Memory status text</param>
        /// <param name="databaseStatus">Database status text</param>
        /// <param name="diskSpaceStatus">Diskspace status text</param>
        /// <param name="processorStatus">Processor status text</param>
        public CAMonitorStatusMessage(OperationMode op,
                                      string status, 
                                      string memoryStatus,
                                      string databaseStatus, 
                                      string diskSpaceStatus, 
                                      string processorStatus)
        {
            opmode = op;
            serviceStatus = status;
            memory = memoryStatus;
            database = databaseStatus;
            diskSpace = diskSpaceStatus;
            processor = processorStatus;

            InitializeMessage();
            XmlElement messageNode = Doc.CreateElement("CAMonitorStatusMessage");

            XmlElement nameValuePair = Doc.CreateElement("Operation");
            XmlText nameValueElement = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            nameValuePair.AppendChild(nameValueElement);
            messageNode.AppendChild(nameValuePair);

            nameValuePair = Doc.CreateElement("ServiceStatus");
            if (null != serviceStatus)
            {
                nameValueElement = Doc.CreateTextNode(serviceStatus);
                nameValuePair.AppendChild(nameValueElement);
            }
            messageNode.AppendChild(nameValuePair);

            nameValuePair = Doc.CreateElement("Memory");
            if (null != memory)
            {
                nameValueElement = Doc.CreateTextNode(memory);
                nameValuePair.AppendChild(nameValueElement);
            }
            messageNode.AppendChild(nameValuePair);

            nameValuePair = Doc.CreateElement("Database");
            if (null != database)
            {
                nameValueElement = Doc.CreateTextNode(database);
                nameValuePair.AppendChild(nameValueElement);
            }
            messageNode.AppendChild(nameValuePair);

            nameValuePair = Doc.CreateElement("DiskSpace");
            if (null != diskSpace)
            {
                nameValueElement = Doc.CreateTextNode(diskSpace);
                nameValuePair.AppendChild(nameValueElement);
            }
            messageNode.AppendChild(nameValuePair);

            nameValuePair = Doc.CreateElement("Processor");
            if (null != processor)
            {
                nameValueElement = Doc.CreateTextNode(processor);
                nameValuePair.AppendChild(nameValueElement);
            }
            messageNode.AppendChild(nameValuePair);

            Doc.FirstChild.AppendChild(messageNode);
        }

        /// <summary>
        /// Constructor for constructing CAStatusMonitorMessage from literal values
        /// (without diagnostic information)
        /// </summary>
        /// <param name="op">Operation Mode</param>
        /// <param name="status">Status Message</param>
        public CAMonitorStatusMessage(OperationMode op, string status)
        {
            opmode = op;
            serviceStatus = status;

            InitializeMessage();
            XmlElement messageNode = Doc.CreateElement("CAMonitorStatusMessage");

            XmlElement nameValuePair = Doc.CreateElement("Operation");
            XmlText nameValueElement = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            nameValuePair.AppendChild(nameValueElement);
            messageNode.AppendChild(nameValuePair);

            nameValuePair = Doc.CreateElement("ServiceStatus");
            if (null != serviceStatus)
            {
                nameValueElement = Doc.CreateTextNode(serviceStatus);
                nameValuePair.AppendChild(nameValueElement);
            }
            messageNode.AppendChild(nameValuePair);

            Doc.FirstChild.AppendChild(messageNode);
        }

        /// <summary>
        /// Constructor for constructing CAStatusMonitorMessage from literal values
        /// with only operation mode
        /// </summary>
        /// <param name="op">Operation Mode</param>
        public CAMonitorStatusMessage(OperationMode op)
        {
            opmode = op;

            InitializeMessage();
            XmlElement messageNode = Doc.CreateElement("CAMonitorStatusMessage");

            XmlElement nameValuePair = Doc.CreateElement("Operation");
            XmlText nameValueElement = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            nameValuePair.AppendChild(nameValueElement);
            messageNode.AppendChild(nameValuePair);


            Doc.FirstChild.AppendChild(messageNode);
        }

        /// <summary>
        /// Constructor for constructing CAStatusMonitorMessage from an Xml document
        /// </summary>
        /// <param name="DocIn"></param>
        public CAMonitorStatusMessage(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode docEle = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)Enum.Parse(typeof(OperationMode), docEle.FirstChild.Value.ToString());

            XmlNodeList nodeList = Doc.GetElementsByTagName("ServiceStatus");
            if (nodeList.Count > 0)
            {
                docEle = nodeList.Item(0);
                if (docEle.HasChildNodes)
                    serviceStatus = docEle.FirstChild.Value.ToString();
            }

            nodeList = Doc.GetElementsByTagName("Memory");
            if (nodeList.Count > 0)
            {
                docEle = nodeList.Item(0);
                if (docEle.HasChildNodes)
                    memory = docEle.FirstChild.Value.ToString();
            }

            nodeList = Doc.GetElementsByTagName("Database");
            if (nodeList.Count > 0)
            {
                docEle = nodeList.Item(0);
                if (docEle.HasChildNodes)
                    database = docEle.FirstChild.Value.ToString();
            }

            nodeList = Doc.GetElementsByTagName("DiskSpace");
            if (nodeList.Count > 0)
            {
                docEle = nodeList.Item(0);
                if (docEle.HasChildNodes)
                    diskSpace = docEle.FirstChild.Value.ToString();
            }

            nodeList = Doc.GetElementsByTagName("Processor");
            if (nodeList.Count > 0)
            {
                docEle = nodeList.Item(0);
                if (docEle.HasChildNodes)
                    processor = docEle.FirstChild.Value.ToString();
            }
        }

        /// <summary>
        /// Overridden type to return CAMessage Type
        /// </summary>
        public override CAMessageType Type
        {
            get { return CAMessageType.CAMonitorStatusMessage; }
        }
    }
}
