/*
 * Carries one item of collected data as XML. The building constructor writes operation, data type,
 * id, machine name and a base64 payload as child elements of a CACollectionDataMessage element
 * appended under Doc.FirstChild. The XmlDocument constructor reads those values back from a
 * received document. When reading, only Operation is required; every other element may be missing
 * or empty, and its property then keeps its default. Type always reports CACollectionDataMessage.
 */
using System;
using System.Xml;

namespace DraviTia
{
    public class CACollectionDataMessage : CAMessage
    {
        private OperationMode op;

        public OperationMode Operation
        {
            get { return op; }
            private set { op = value; }
        }


        private LearnDataType type;

        public LearnDataType DataType
        {
            get { return type; }
            private set { type = value; }
        }        


        private byte[] data;

        public byte[] Data
        {
            get { return data; }
            private set { data = value; }
        }


        private uint id;

        public uint ID
        {
            get { return id; }
            private set { id = value; }
        }

        private string machine;
        public string Machine
        {
            get { return machine; }
            private set { machine = value; }
        }


        /// <summary>
        /// The id is written exactly as given, but the parsing constructor reads it with
        /// Convert.ToUInt32, so only a decimal string from 0 to 4294967295 reads back. op and type
        /// must be defined enum members, because Enum.GetName returns null for other values and
        /// Enum.Parse cannot read that back.
        /// </summary>
        public CACollectionDataMessage(OperationMode op, LearnDataType type, string id, string machine, byte[] data)
        {
            Operation = op;
            InitializeMessage();

            XmlElement message = Doc.CreateElement("CACollectionDataMessage");

            XmlElement temp = Doc.CreateElement("Operation");
            XmlText txtTemp = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), Operation));
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);

            temp = Doc.CreateElement("Type");
            txtTemp = Doc.CreateTextNode(Enum.GetName(typeof(LearnDataType), type));
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);

            temp = Doc.CreateElement("ID");
            txtTemp = Doc.CreateTextNode(id);
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);

            temp = Doc.CreateElement("Machine");
            txtTemp = Doc.CreateTextNode(machine);
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);            

            temp = Doc.CreateElement("Data");
            // data must not be null, because Convert.ToBase64String throws ArgumentNullException
            // on a null array.
            txtTemp = Doc.CreateTextNode(Convert.ToBase64String(data));
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);            

            Doc.FirstChild.AppendChild(message);
        }


        public CACollectionDataMessage(XmlDocument DocIn)
        {
            Doc = DocIn;

            // GetElementsByTagName searches the whole document in document order and the first
            // match is used. If there is no Operation element, temp is null and the read throws
            // NullReferenceException. A name that is not an OperationMode member makes Enum.Parse
            // throw ArgumentException.
            XmlNode temp = Doc.GetElementsByTagName("Operation").Item(0);
            Operation = (OperationMode)Enum.Parse(typeof(OperationMode), temp.FirstChild.Value.ToString());

            XmlNodeList list = Doc.GetElementsByTagName("Type");

            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes)
                    DataType = (LearnDataType)Enum.Parse(typeof(LearnDataType), temp.FirstChild.Value.ToString());
            }


            list = Doc.GetElementsByTagName("ID");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                // Convert.ToUInt32 throws FormatException for non-digit text and OverflowException
                // for values such as -1; for example, text 42 gives ID 42.
                if (temp.HasChildNodes)
                    ID = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }


            list = Doc.GetElementsByTagName("Data");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes)
                    Data = Convert.FromBase64String(temp.FirstChild.Value.ToString());
            }

            list = Doc.GetElementsByTagName("Machine");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes)
                    Machine = temp.FirstChild.Value;
            }

        }

        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.CACollectionDataMessage;
            }
        }

    }
}
