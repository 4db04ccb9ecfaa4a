using System;
using System.Xml;

namespace DraviTia
{
    public class Status : CAMessage
    {
        string status;
        public string StatusText
        {
            get { return status; }
        }
        public Status(string M)
        {
           
            status = M;
            
            //Initialize doc and message type
            InitializeMessage();
            //Create 1st level node
            XmlElement messageNode = Doc.CreateElement("Status");


            //Add message text node
            XmlElement msgNode = Doc.CreateElement("Message");
            if (null != status)
            {
                XmlText msgValue = Doc.CreateTextNode(status);
                msgNode.AppendChild(msgValue);
            }
            messageNode.AppendChild(msgNode);

            Doc.FirstChild.AppendChild(messageNode);

        }

        public Status(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode docEle;

            //Check for message text node
            XmlNodeList nodeList = Doc.GetElementsByTagName("Message");
            if (nodeList.Count > 0)
            {
                docEle = nodeList.Item(0);
                if (docEle.HasChildNodes)
                    status = docEle.FirstChild.Value.ToString();
            }
        }

        public override CAMessageType Type
        {
            get { return CAMessageType.Status; }
        }
    }

}
