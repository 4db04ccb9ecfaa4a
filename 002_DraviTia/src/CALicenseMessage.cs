/*
 * Carries licence data as XML in three shapes, one per building constructor: an operation with a
 * base64 key, an operation with a connection limit and demo settings, or an operation alone. Each
 * constructor writes its children under a CALicenseMessage element appended to Doc.FirstChild. The
 * XmlDocument constructor looks for every field regardless of shape and fills only those whose
 * element exists and has text. A parsed message of the key shape therefore reports ConnectionLimit
 * 0, DemoMode false and DemoDuration 0.
 */
using System;
using System.Xml;

namespace DraviTia
{
    public class CALicenseMessage : CAMessage
    {
        private OperationMode opmode;
        private byte[] key;
        private int connectionLimit;
        private bool demoMode;
        private int demoDuration;

        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }

        /// <summary>
        /// Returns the stored array itself, so a caller that changes its bytes also changes the key
        /// this message holds.
        /// </summary>
        public byte[] LicenseKey
        {
            get
            {
                return key;
            }
        }

        public int ConnectionLimit
        {
            get
            {
                return connectionLimit;
            }
        }

        public bool DemoMode
        {
            get
            {
                return demoMode;
            }
        }

        public int DemoDuration
        {
            get
            {
                return demoDuration;
            }
        }

        public CALicenseMessage(OperationMode op, byte[] Licensekey)
        {
            opmode = op;
            key = Licensekey;

            InitializeMessage();

            //Root element
            XmlElement message = Doc.CreateElement("CALicenseMessage");

            XmlElement temp = Doc.CreateElement("Operation");
            XmlText txtTemp = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);

            temp = Doc.CreateElement("LicenseKey");
            // A null key still writes an empty LicenseKey element. On parsing that element has no
            // child nodes, so key stays null and the null survives the round trip.
            if (key != null)
            {
                txtTemp = Doc.CreateTextNode(Convert.ToBase64String(key));
                temp.AppendChild(txtTemp);
            }

            message.AppendChild(temp);
            Doc.FirstChild.AppendChild(message);
        }

        public CALicenseMessage(OperationMode op, int Connections, bool Demo, int Duration)
        {
            opmode = op;
            connectionLimit = Connections;
            demoMode = Demo;
            demoDuration = Duration;

            InitializeMessage();

            XmlElement message = Doc.CreateElement("CALicenseMessage");

            XmlElement temp = Doc.CreateElement("Operation");
            XmlText txtTemp = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);

            temp = Doc.CreateElement("ConnectionLimit");
            txtTemp = Doc.CreateTextNode(connectionLimit.ToString());
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);

            temp = Doc.CreateElement("DemoMode");
            // bool.ToString writes True or False, which Convert.ToBoolean reads back without
            // regard to case.
            txtTemp = Doc.CreateTextNode(demoMode.ToString());
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);

            temp = Doc.CreateElement("DemoDuration");
            txtTemp = Doc.CreateTextNode(demoDuration.ToString());
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);

            Doc.FirstChild.AppendChild(message);
        }

        /// <summary>
        /// The operation-only shape writes no other element, so every other property reads back at
        /// its default after parsing.
        /// </summary>
        public CALicenseMessage(OperationMode op)
        {
            opmode = op;

            InitializeMessage();

            //Root element
            XmlElement message = Doc.CreateElement("CALicenseMessage");

            XmlElement temp = Doc.CreateElement("Operation");
            XmlText txtTemp = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);

            Doc.FirstChild.AppendChild(message);
        }
		
        public CALicenseMessage(XmlDocument DocIn)
        {
            Doc = DocIn;
            XmlNode temp = Doc.GetElementsByTagName("Operation").Item(0);
            // Operation is the only required element: a missing one leaves temp null and throws,
            // and a name that is not an OperationMode member makes Enum.Parse throw.
            opmode = (OperationMode)Enum.Parse(typeof(OperationMode), temp.FirstChild.Value.ToString());

            XmlNodeList list = Doc.GetElementsByTagName("LicenseKey");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                // Text that is not valid base64 makes Convert.FromBase64String throw
                // FormatException.
                if (temp.HasChildNodes)
                    key = Convert.FromBase64String(temp.FirstChild.Value.ToString());
            }

            list = Doc.GetElementsByTagName("ConnectionLimit");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                // ConnectionLimit and DemoDuration go through Convert.ToInt32, so text such as 10
                // gives 10, and non-numeric text throws FormatException.
                if (temp.HasChildNodes)
                    connectionLimit = Convert.ToInt32(temp.FirstChild.Value.ToString());
            }

            list = Doc.GetElementsByTagName("DemoMode");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                // Convert.ToBoolean accepts only true or false, in any case; text such as 1 or yes
                // throws FormatException.
                if (temp.HasChildNodes)
                    demoMode = Convert.ToBoolean(temp.FirstChild.Value.ToString());
            }

            list = Doc.GetElementsByTagName("DemoDuration");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes)
                    demoDuration = Convert.ToInt32(temp.FirstChild.Value.ToString());
            }
        }

        public override CAMessageType Type
        {
            get 
            {
                return CAMessageType.CALicenseMessage;
            }
        }
    }
}
