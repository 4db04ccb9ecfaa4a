/*
 * Builds or reads the message that opens a sub-batch, carrying the operation mode, a batch number
 * and a sub-batch number. The outgoing constructor writes these three values under the Doc
 * prepared by InitializeMessage, using the same element names that EndSub uses. The XmlDocument
 * constructor reads them back, and a missing batch element leaves its field null.
 */
using System;
using System.Xml;

namespace DraviTia
{
    public class StartSub : CAMessage
    {
        private OperationMode opmode;
        private string batchNumber;
        private string subBatchNumber;

        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.StartSub;
            }
        }

        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }

        public String SubBatchNumber
        {
            get
            {
                return subBatchNumber;
            }
        }

        public String BatchNumber
        {
            get
            {
                return batchNumber;
            }
        }


        public StartSub(OperationMode mode, string batchNum, string subBatchNum)
        {
            opmode = mode;

            batchNumber = batchNum;
            subBatchNumber = subBatchNum;

            // Runs before any element is created, since the layout below is built from Doc and
            // appended to Doc.FirstChild.
            InitializeMessage();

            // Create the CAMessage layout
            XmlElement messageLayout = Doc.CreateElement(Type.ToString());
            messageLayout.SetAttribute("responseType", "AckNak");

            XmlElement node = Doc.CreateElement("Operation");
            node.InnerText = opmode.ToString();
            messageLayout.AppendChild(node);

            // The batch numbers are stored as strings and written unchanged, with no parsing or
            // format check.
            node = Doc.CreateElement("BatchNumber");
            node.InnerText = batchNumber;
            messageLayout.AppendChild(node);

            node = Doc.CreateElement("SubBatchNumber");
            node.InnerText = subBatchNumber;
            messageLayout.AppendChild(node);

            Doc.FirstChild.AppendChild(messageLayout);
        }

        /// <summary>
        /// Parses a received StartSub. Operation must be present, while the two batch numbers are
        /// optional.
        /// </summary>
        public StartSub(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode opModeNode = Doc.GetElementsByTagName("Operation").Item(0);
            // Throws when Operation is missing or empty, or when its text is not an OperationMode
            // name.
            opmode = (OperationMode)System.Enum.Parse(typeof(OperationMode), opModeNode.FirstChild.Value.ToString());

            // Takes the first BatchNumber anywhere in the document. If none exists, batchNumber
            // stays null.
            XmlNodeList listToInspect = Doc.GetElementsByTagName("BatchNumber");

            if (listToInspect.Count > 0)
            {
                batchNumber = listToInspect.Item(0).InnerText;
            }

            listToInspect = Doc.GetElementsByTagName("SubBatchNumber");

            if (listToInspect.Count > 0)
            {
                subBatchNumber = listToInspect.Item(0).InnerText;
            }
        }
    }
}
