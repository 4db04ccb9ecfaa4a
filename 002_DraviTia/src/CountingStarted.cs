/*
 * Builds or reads the message that reports counting has started, an XML element holding a single
 * Operation value. The first constructor writes opmode into the Doc set up by InitializeMessage.
 * The second wraps a received document and parses the mode back out of it.
 */
using System;
using System.Xml;

namespace DraviTia
{
    public class CountingStarted : CAMessage
    {
        private OperationMode opmode;

        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.CountingStarted;
            }
        }

        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }

        public CountingStarted(OperationMode op )
        {
            opmode = op;

            // Runs first because every element below is created from Doc and appended under
            // Doc.FirstChild.
            InitializeMessage();

            // Create the CAMessage layout
            XmlElement messageLayout = Doc.CreateElement(Type.ToString());
            messageLayout.SetAttribute("responseType", "AckNak");

            XmlElement operation = Doc.CreateElement("Operation");
            operation.InnerText = opmode.ToString();
            messageLayout.AppendChild(operation);

            Doc.FirstChild.AppendChild(messageLayout);
        }

        public CountingStarted(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode opModeNode = Doc.GetElementsByTagName("Operation").Item(0);
            // Uses the first Operation element anywhere in the document. If that element is
            // missing or has no text child, the FirstChild lookup throws.
            opmode = (OperationMode) System.Enum.Parse(typeof(OperationMode), opModeNode.FirstChild.Value.ToString());
        }
    }
}
