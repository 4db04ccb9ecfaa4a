/*
 * Carries logging settings as XML in four shapes: console and file switches with a level and path,
 * the same without a level, a remote logging host and port, or an operation alone. Each building
 * constructor writes its subset under a CALogConfigMessage element appended to Doc.FirstChild. The
 * XmlDocument constructor reads all seven values and leaves any whose element is missing or empty
 * at its default. FileLoggingPath and LoggingLevel replace a null field with a fixed value on
 * first read, so those two properties never return null.
 */
using System;
using System.Xml;

namespace DraviTia
{
    /// <summary>
    /// Configures server logging parameters
    /// </summary>
    public class CALogConfigMessage : CAMessage
    {
        private OperationMode opmode;
        private bool console;
        private bool file;
        private string path;
        private string loggingPort;
        private string loggingHost;
        private string level;

        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }

        public bool ConsoleLogging
        {
            get
            {
                return console;
            }
        }

        public bool FileLogging
        {
            get
            {
                return file;
            }
        }

        /// <summary>
        /// When path is null the getter writes an empty string into it, so after the first read the
        /// field itself holds an empty string rather than null.
        /// </summary>
        public string FileLoggingPath
        {
            get
            {
                if (path == null)
                    path = "";

                return path;
            }
        }

        public string LoggingPort
        {
            get
            {
                return loggingPort;
            }
        }

        public string LoggingHost
        {
            get
            {
                return loggingHost;
            }
        }

        /// <summary>
        /// A level that was never set, was passed as null, or came in an empty or missing
        /// LoggingLevel element reads as Level0, and that value is stored back into level.
        /// </summary>
        public string LoggingLevel
        {
            get
            {
                if (level == null)
                    level = "Level0";

                return level;
            }
        }

        /// <summary>
        /// LogLevel and LogPath may be null; each then produces an empty element rather than a text
        /// value.
        /// </summary>
        public CALogConfigMessage(OperationMode op, bool ConsoleEnabled, bool FileLoggingEnabled, string LogLevel, string LogPath)
        {
            opmode = op;
            console = ConsoleEnabled;
            file = FileLoggingEnabled;
            path = LogPath;
            level = LogLevel;

            InitializeMessage();

            //Root element
            XmlElement message = Doc.CreateElement("CALogConfigMessage");

            XmlElement temp = Doc.CreateElement("Operation");
            XmlText txtTemp = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);

            temp = Doc.CreateElement("ConsoleEnabled");
            txtTemp = Doc.CreateTextNode(console.ToString());
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);

            temp = Doc.CreateElement("FileLoggingEnabled");
            txtTemp = Doc.CreateTextNode(file.ToString());
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);

            temp = Doc.CreateElement("FileLoggingPath");
            // A null path still writes an empty FileLoggingPath element. It has no text child, so
            // parsing leaves path null and the getter then returns an empty string.
            if (path != null)
            {
                txtTemp = Doc.CreateTextNode(path);
                temp.AppendChild(txtTemp);
            }
            message.AppendChild(temp);

            temp = Doc.CreateElement("LoggingLevel");
            if (level != null)
            {
                txtTemp = Doc.CreateTextNode(level);
                temp.AppendChild(txtTemp);
            }
            message.AppendChild(temp);

            Doc.FirstChild.AppendChild(message);
        }

        /// <summary>
        /// This shape writes no LoggingLevel element, so the receiving side reads LoggingLevel as
        /// Level0. For example, console true, file true and path logs give FileLoggingPath logs and
        /// LoggingLevel Level0 after parsing.
        /// </summary>
        public CALogConfigMessage(OperationMode op, bool ConsoleEnabled, bool FileLoggingEnabled, string LogPath)
        {
            opmode = op;
            console = ConsoleEnabled;
            file = FileLoggingEnabled;
            path = LogPath;

            InitializeMessage();

            //Root element
            XmlElement message = Doc.CreateElement("CALogConfigMessage");

            XmlElement temp = Doc.CreateElement("Operation");
            XmlText txtTemp = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);

            temp = Doc.CreateElement("ConsoleEnabled");
            txtTemp = Doc.CreateTextNode(console.ToString());
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);

            temp = Doc.CreateElement("FileLoggingEnabled");
            txtTemp = Doc.CreateTextNode(file.ToString());
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);

            temp = Doc.CreateElement("FileLoggingPath");
            if (path != null)
            {
                txtTemp = Doc.CreateTextNode(path);
                temp.AppendChild(txtTemp);
            }
            message.AppendChild(temp);

            Doc.FirstChild.AppendChild(message);
        }

        /// <summary>
        /// Only Operation, LoggingHost and LoggingPort are written, so a parsed message of this
        /// shape reports both logging switches as false. The port is kept and sent as text, with no
        /// numeric check on either side.
        /// </summary>
        public CALogConfigMessage(OperationMode op, string Host, string Port)
        {
            opmode = op;
            loggingHost = Host;
            loggingPort = Port;

            InitializeMessage();

            //Root element
            XmlElement message = Doc.CreateElement("CALogConfigMessage");

            XmlElement temp = Doc.CreateElement("Operation");
            XmlText txtTemp = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);

            temp = Doc.CreateElement("LoggingHost");
            txtTemp = Doc.CreateTextNode(Host);
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);

            temp = Doc.CreateElement("LoggingPort");
            txtTemp = Doc.CreateTextNode(Port);
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);

            Doc.FirstChild.AppendChild(message);
        }

        /// <summary>
        /// The operation-only shape writes no setting, so every property reads back at its default:
        /// false, null, an empty path or Level0.
        /// </summary>
        public CALogConfigMessage(OperationMode op)
        {
            opmode = op;

            InitializeMessage();

            //Root element
            XmlElement message = Doc.CreateElement("CALogConfigMessage");

            XmlElement temp = Doc.CreateElement("Operation");
            XmlText txtTemp = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);

            Doc.FirstChild.AppendChild(message);

        }

        public CALogConfigMessage(XmlDocument DocIn)
        {
            Doc = DocIn;
            // The first Operation element in the document is required. Without it temp is null and
            // the read throws, and an unknown name makes Enum.Parse throw.
            XmlNode temp = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)Enum.Parse(typeof(OperationMode), temp.FirstChild.Value.ToString());

            XmlNodeList list = Doc.GetElementsByTagName("ConsoleEnabled");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                // Convert.ToBoolean reads the True or False written by bool.ToString, ignoring
                // case; any other text throws FormatException.
                if (temp.HasChildNodes)
                    console = Convert.ToBoolean(temp.FirstChild.Value.ToString());
            }

            list = Doc.GetElementsByTagName("FileLoggingEnabled");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes)
                    file = Convert.ToBoolean(temp.FirstChild.Value.ToString());
            }

            list = Doc.GetElementsByTagName("FileLoggingPath");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                // Path, level, port and host are taken as raw text, so any string, including one
                // that is not a known level name, passes through unchanged.
                if (temp.HasChildNodes)
                    path = temp.FirstChild.Value.ToString();
            }

            list = Doc.GetElementsByTagName("LoggingLevel");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes)
                    level = temp.FirstChild.Value.ToString();
            }

            list = Doc.GetElementsByTagName("LoggingPort");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes)
                    loggingPort = temp.FirstChild.Value.ToString();
            }

            list = Doc.GetElementsByTagName("LoggingHost");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes)
                    loggingHost = temp.FirstChild.Value.ToString();
            }
        }

        public override CAMessageType Type
        {
            get 
            {
                return CAMessageType.CALogConfigMessage;
            }
        }
    }
}
