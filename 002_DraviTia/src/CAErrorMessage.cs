using System;
using System.Xml;

namespace DraviTia
{
    public class CAErrorMessage : CAMessage
    {
        string mes;
        EWNotification ewn;

        /// <summary>
        /// Get Error Message
        /// </summary>
        public string Message
        {
            get { return mes; }
        }

        /// <summary>
        /// Get Error Level Notification
        /// </summary>
        public EWNotification ErrorLevel
        {
            get { return ewn; }
        }

        /// <summary>
        /// Constructor for CAErrorMessage
        /// </summary>
        /// <param name="M">Error message string</param>
        /// <param name="E">Error level notification</param>
        public CAErrorMessage(string M, EWNotification E)
        {
            //Assign variables
            mes = M;
            ewn = E;

            //Initialize doc and message type
            InitializeMessage();
            //Create 1st level node
            XmlElement messageNode = Doc.CreateElement("CAErrorMessage");

            //Add error notification node
            XmlElement errorNotification = Doc.CreateElement("EWNotification");
            XmlText errorValue = Doc.CreateTextNode(Enum.GetName(typeof(EWNotification), ewn));
            errorNotification.AppendChild(errorValue);
            messageNode.AppendChild(errorNotification);

            //Add error message text node
            errorNotification = Doc.CreateElement("Message");
            if (null != mes)
            {
                errorValue = Doc.CreateTextNode(mes);
                errorNotification.AppendChild(errorValue);
            }
            messageNode.AppendChild(errorNotification);

            Doc.FirstChild.AppendChild(messageNode);

        }

        /// <summary>
        /// Constructor for error to parse incoming document
        /// </summary>
        /// <param name="DocIn">Incoming Xml docuemnt</param>
        public CAErrorMessage(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode docEle;

            //Check for error message text node
            XmlNodeList nodeList = Doc.GetElementsByTagName("Message");
            if (nodeList.Count > 0)
            {
                docEle = nodeList.Item(0);
                if (docEle.HasChildNodes)
                    mes = docEle.FirstChild.Value.ToString();
            }

            //Get error notification level
            docEle = Doc.GetElementsByTagName("EWNotification").Item(0);
            ewn = (EWNotification)Enum.Parse(typeof(EWNotification), docEle.FirstChild.Value.ToString());
        }

        /// <summary>
        /// Overridden type to return CAMessage Type
        /// </summary>
        public override CAMessageType Type
        {
            get { return CAMessageType.CAErrorMessage; }
        }
    }
}
