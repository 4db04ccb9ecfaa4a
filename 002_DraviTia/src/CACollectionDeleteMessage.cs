/*
 * Builds and parses an XML message holding an operation mode, a machine name and an integer
 * response. Both building constructors funnel into BuildMessage, which sets Operation and calls
 * InitializeMessage. It then appends Operation, Machine and Response elements under a
 * CACollectionDeleteMessage element; the two-argument constructor sends a response of 0. The
 * XmlDocument constructor reads the values back, requiring Operation and leaving Machine null and
 * Response 0 when their elements are missing or empty.
 */
using System;
using System.Xml;

namespace DraviTia
{
    public class CACollectionDeleteMessage : CAMessage
    {
        /// <summary>
        /// Message used to have the CA4K delete work in a collection
        /// </summary>

        private OperationMode opMode;
        private string machine;
        private int Resp;

        /// <summary>
        /// The operation this message invoked
        /// </summary>
        public OperationMode Operation
        {
            get { return opMode; }
            private set { opMode = value; }
        }
        /// <summary>
        /// The caller machines name
        /// </summary>
        public string Machine
        {
            get { return machine; }
            private set { machine = value; }
        }
        public int Response
        {
            get { return Resp; }
            private set { Resp = value; }
        }

        /// <summary>
        /// Operation must be set before its name is written, and InitializeMessage must run before
        /// Doc is touched.
        /// </summary>
        private void BuildMessage(OperationMode op, string machine, int resp)
        {
            Operation = op;

            InitializeMessage();

            // Add the command to the dom document
            XmlElement obj = Doc.CreateElement("CACollectionDeleteMessage");

            // create operation element
            XmlElement opEle = Doc.CreateElement("Operation");
            XmlText opText = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), Operation));
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create machine
            opEle = Doc.CreateElement("Machine");
            // The machine parameter shadows the field, so Machine stays null on a message built
            // here.
            opText = Doc.CreateTextNode(machine);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create response
            opEle = Doc.CreateElement("Response");
            // Written with ToString, so for example -3 becomes "-3", which Convert.ToInt32 reads
            // back when parsing.
            opText = Doc.CreateTextNode(resp.ToString());
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // Append to document
            Doc.FirstChild.AppendChild(obj);
        }

        public CACollectionDeleteMessage(OperationMode op, string machine, int resp)
            : base()
        {
            BuildMessage(op, machine, resp);
        }

        public CACollectionDeleteMessage(OperationMode op, string machine)
            : base()
        {
            BuildMessage(op, machine, 0);
        }

        public CACollectionDeleteMessage(XmlDocument DocIn)
            : base()
        {
            Doc = DocIn;

            XmlNode temp;
            XmlNodeList list;
            temp = Doc.GetElementsByTagName("Operation").Item(0);
            Operation = (OperationMode)Enum.Parse(typeof(OperationMode), temp.FirstChild.Value.ToString());

            list = Doc.GetElementsByTagName("Machine");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Machine = temp.FirstChild.Value.ToString();
            }

            list = Doc.GetElementsByTagName("Response");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                // Non-numeric text throws FormatException; values outside the int range throw
                // OverflowException.
                if (temp.HasChildNodes) Response = Convert.ToInt32(temp.FirstChild.Value.ToString() );
            }
        }
        public override CAMessageType Type { get { return CAMessageType.CACollectionDeleteMessage; } }

    }
}
