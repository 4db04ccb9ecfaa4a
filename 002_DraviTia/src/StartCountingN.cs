using System;
using System.Xml;

namespace DraviTia
{
    //  StartCountingN: this class defines the number of documents to feed to the CA in order to end the batch
    //  when no end-of-batch has been select where the TTCA.Control should stop the device after docCount has
    //  been reached.
    //
    //  Uses the following external libraries or packages:
    //
    //  * System.Xml
    //
    public class StartCountingN : CAMessage
    {
        //
        //  Operation: this field defines the operation the client is requesting the server to execute
        //  AP -> CA.Control
        //
        private OperationMode opmode;

        //
        //  DocCount: defines the number of documents to be fed to the machine
        //
        private int docCount;

        //
        //  Type: this is a read-only property that defines the type of document this message will contain.  In this
        //  case it is of type StartCountingN
        //
        /// <summary>
        /// The type of the message being sent
        /// </summary>
        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.StartCountingN;
            }
        }

        //
        //  Operation: this field defines the operation the client is requesting the server to execute
        //  AP -> CA.Control
        //
        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }
        public int DocCount
        {
            get
            {
                return docCount;
            }
        }

        //
        //  StartCountingN: this constructor generates a new message of type StartCountingN
        //
        /// <summary>
        /// Class constructor.  This constructor generates a new CAMessage of type StartCountingN
        /// </summary>
        /// <param name="op">The operation mode</param>
        /// <param name="docCount">The number of documents to expect</param>
        public StartCountingN(OperationMode op, int docCount)
        {
            opmode = op;
            this.docCount = docCount;
            InitializeMessage();
            XmlElement messageBranch = Doc.CreateElement(this.Type.ToString());
            messageBranch.SetAttribute("responseType", "AckNak");
            XmlElement onlyDocElement = Doc.CreateElement("Operation");
            onlyDocElement.InnerText = opmode.ToString();
            messageBranch.AppendChild(onlyDocElement);
            onlyDocElement = Doc.CreateElement("DocCount");
            onlyDocElement.InnerText = docCount.ToString();
            messageBranch.AppendChild(onlyDocElement);
            Doc.FirstChild.AppendChild(messageBranch);
        }

        //
        //  StartCountingN: this constructor builds the message from XML representation of it
        //
        /// <summary>
        /// Class constructor.  This constructor builds the message from an XML representation
        /// </summary>
        /// <param name="DocIn">The XML representation of the message</param>
        public StartCountingN(XmlDocument DocIn)
        {
            Doc = DocIn;
            XmlNode node = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)Enum.Parse(typeof(OperationMode), node.FirstChild.Value.ToString());
            XmlNodeList nl = Doc.GetElementsByTagName("DocCount");
            if (nl.Count > 0) this.docCount = int.Parse(nl.Item(0).InnerText);
        }
    }
}
