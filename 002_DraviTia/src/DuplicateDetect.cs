using System;
using System.Xml;

namespace DraviTia
{
    public enum BatchAction
    {
        End,
        Clear,
        Complete
    }

    public class DuplicateDetectBatch : CAMessage
    {
        BatchAction action;

        public override CAMessageType Type
        {
            get { return CAMessageType.DuplicateDetectBatch; }
        }

        public BatchAction Action
        {
            get { return action; }
        }

        /// <summary>
        /// Contructor used to parse incoming messages
        /// </summary>
        /// <param name="DocIn"></param>
        public DuplicateDetectBatch(XmlDocument DocIn)
        {
            XmlNodeList nodeList = DocIn.GetElementsByTagName("BatchAction");
            if (nodeList.Count > 0)
            {
                action = (BatchAction) Enum.Parse(typeof(BatchAction),nodeList.Item(0).InnerText);
            }
        }


        public DuplicateDetectBatch(BatchAction action)
        {
            this.action = action;

            InitializeMessage();
            XmlElement messageNode = Doc.CreateElement("DuplicateDetectBatch");

            XmlElement featureElement = Doc.CreateElement("BatchAction");
            featureElement.InnerText = action.ToString();
            messageNode.AppendChild(featureElement);

            Doc.FirstChild.AppendChild(messageNode);
        }
    }
}
