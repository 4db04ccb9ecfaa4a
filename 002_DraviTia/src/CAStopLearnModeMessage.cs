using System;
using System.Xml;

namespace DraviTia
{
    public class CAStopLearnModeMessage : CAMessage
    {
        OperationMode opmode;

        /// <summary>
        /// Returns the OpertionMode of the CAStopLearnModeMessage
        /// </summary>
        public OperationMode Operation
        {
            get { return opmode; }
        }

        /// <summary>
        /// CAStopLearnModeMessage literal constructor
        /// </summary>
        /// <param name="op">Operation Mode</param>
        public CAStopLearnModeMessage(OperationMode op)
        {
            opmode = op;

            InitializeMessage();
            XmlElement messageNode = Doc.CreateElement("CAStopLearnModeMessage");

            XmlElement featureElement = Doc.CreateElement("Operation");
            XmlText featuretxt = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            featureElement.AppendChild(featuretxt);
            messageNode.AppendChild(featureElement);

            Doc.FirstChild.AppendChild(messageNode);

        }

        /// <summary>
        /// CAStopLearnModeMessage constructor intended to parse incoming Xml document
        /// </summary>
        /// <param name="DocIn"></param>
        public CAStopLearnModeMessage(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode docEle = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)Enum.Parse(typeof(OperationMode), docEle.FirstChild.Value.ToString());
        }


        /// <summary>
        /// Overriden type to return CAMessage Type
        /// </summary>
        public override CAMessageType Type
        {
            get { return CAMessageType.CAStopLearnModeMessage; }
        }
    }
}
