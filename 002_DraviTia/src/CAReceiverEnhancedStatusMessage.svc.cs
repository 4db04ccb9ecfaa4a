using System;
using System.ServiceModel;
using System.Xml;

namespace DraviTia
{
    public class CAReceiverEnhancedStatusMessage : CAMessage
    {
        private OperationMode  opmode;
        private string enhancedStatus ;

        public OperationMode Operation
        {
            get { return opmode; }
        }

        public string EnhancedStatus
        {
            get
            {
                if (enhancedStatus == null)
                    enhancedStatus = "";

                return enhancedStatus;
            }
        }

        public CAReceiverEnhancedStatusMessage(OperationMode op, string status)
        {
            opmode = op;
            enhancedStatus = status;

            InitializeMessage();

            XmlElement CAStatusmessage = Doc.CreateElement("CAReceiverEnhancedStatusMessage");


            XmlElement oper = Doc.CreateElement("Operation");
            XmlText t = Doc.CreateTextNode(System.Enum.GetName(typeof(OperationMode), opmode));
            oper.AppendChild(t);
            CAStatusmessage.AppendChild(oper);

            oper = Doc.CreateElement("EnhancedStatus");

            if (enhancedStatus != null)
            {
                t = Doc.CreateTextNode(enhancedStatus);
                oper.AppendChild(t);
            }

            CAStatusmessage.AppendChild(oper);

            Doc.FirstChild.AppendChild(CAStatusmessage);

        }

        public CAReceiverEnhancedStatusMessage(OperationMode op)
        {
            opmode = op;

            InitializeMessage();

            XmlElement CAStatusmessage = Doc.CreateElement("CAReceiverEnhancedStatusMessage");


            XmlElement oper = Doc.CreateElement("Operation");
            XmlText t = Doc.CreateTextNode(System.Enum.GetName(typeof(OperationMode), opmode));
            oper.AppendChild(t);
            CAStatusmessage.AppendChild(oper);

            Doc.FirstChild.AppendChild(CAStatusmessage);
        }

        public CAReceiverEnhancedStatusMessage(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode A = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)Enum.Parse(typeof(OperationMode), A.FirstChild.Value.ToString());

            XmlNodeList B = Doc.GetElementsByTagName("EnhancedStatus");

            if (B.Count > 0)
            {
                A = B.Item(0);
                if (A.HasChildNodes)
                    enhancedStatus = A.FirstChild.Value.ToString();
            }
        }

        public override CAMessageType Type
        { get { return CAMessageType.CAReceiverEnhancedStatusMessage; } }
    }
}
