/*
 * Signals the end of a collection for a machine. BuildMessage, shared by both building
 * constructors, writes Operation, Machine and a numeric Response under a
 * CACollectionFinishedMessage element below Doc.FirstChild. The XmlDocument constructor reads
 * those values back. When parsing, Operation must be present, while Machine and Response are
 * optional.
 */
using System;
using System.Xml;

namespace DraviTia
{
    public class CACollectionFinishedMessage : CAMessage
    {
        private OperationMode op;

        public OperationMode Operation
        {
            get { return op; }
            private set { op = value; }
        }


        private string machine;
        public string Machine
        {
            get { return machine; }
            private set { machine = value; }
        }


        private int response;
        public int Response
        {
            get { return response; }
            private set { response = value; }
        }


        /// <summary>
        /// Response is written with int.ToString, so -5 becomes the text -5 and Convert.ToInt32
        /// reads it back as -5 on the receiving side.
        /// </summary>
        private void BuildMessage(OperationMode op, string machine, int resp)
        {
            Operation = op;
            InitializeMessage();

            XmlElement message = Doc.CreateElement("CACollectionFinishedMessage");

            XmlElement temp = Doc.CreateElement("Operation");
            XmlText txtTemp = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), Operation));
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);            

            temp = Doc.CreateElement("Machine");
            txtTemp = Doc.CreateTextNode(machine);
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);

            temp = Doc.CreateElement("Response");
            txtTemp = Doc.CreateTextNode(resp.ToString());
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);

            Doc.FirstChild.AppendChild(message);
        }

        public CACollectionFinishedMessage(OperationMode op, string machine, int resp)
        {
            BuildMessage(op, machine, resp);
        }


        /// <summary>
        /// Without a response code the message carries Response 0, which is also what a parsed
        /// message gets when the Response element is absent or empty.
        /// </summary>
        public CACollectionFinishedMessage(OperationMode op, string machine)
        {
            BuildMessage(op, machine, 0);
        }


        public CACollectionFinishedMessage(XmlDocument DocIn)
        {
            Doc = DocIn;

            // The first Operation element in the document is required; without it temp is null and
            // the read throws, and an unknown name makes Enum.Parse throw.
            XmlNode temp = Doc.GetElementsByTagName("Operation").Item(0);
            Operation = (OperationMode)Enum.Parse(typeof(OperationMode), temp.FirstChild.Value.ToString());

            XmlNodeList list = Doc.GetElementsByTagName("Machine");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes)
                    Machine = temp.FirstChild.Value.ToString();
            }


            list = Doc.GetElementsByTagName("Response");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                // Non-numeric text throws FormatException, and values outside the int range throw
                // OverflowException.
                if (temp.HasChildNodes)
                    Response = Convert.ToInt32(temp.FirstChild.Value.ToString());
            }
        }

        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.CACollectionFinishedMessage;
            }
        }
    }
}
