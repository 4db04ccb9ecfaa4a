using System;
using System.Xml;

namespace DraviTia
{
    //  CarLarStream: this class defines the commands that control the stream of CAR/LAR values to the client
    //
    //  Uses the following external libraries or packages:
    //
    //  * System.XML
    //
    public class CarLarStream : CAMessage
    {
        //
        //  Stream definitions: this defines the stream command or the reply to it
        //
        public enum Info
        {
            //
            //  Flush: this clears the service of previous  car/lar stream messages waiting to be sent.  While the
            //  socket is open the flush command will with the "flush" attribute value clear out all the
            //  messages waiting.
            //
            Flush,

            //
            //  IsEmpty: this enquires the service whether the output stream is empty.  While the socket is open the
            //  Is Empty command with the "IsEmpty" attribute value returns either the "isEmpty" or "notEmpty"
            //  message.  The service does not return regular car/lar results when the Is Empty command is processed.
            //
            //  Note that the client can issue a "Flush" command before issuing an "IsEmpty" query.
            //
            IsEmpty,

            //
            //  Empty: this returns a response to the isEmpty command with the empty attribute value.
            //
            Empty,

            //
            //  NoEmpty: this returns a response to the isEmpty command with the notEmpty value.
            //
            NotEmpty
        }

        //
        //  Operation: this field defines the operation the client is requesting the server to execute
        //  AP -> CA.Control
        //
        private OperationMode opmode;
        private Info nfo;

        //  Operation: read only property that returns the operation the client is requesting the server to
        //  execute AP -> CA.Control
        /// <summary>
        /// Operation: read only property that returns the operation the client is requesting the server to
        /// execute AP -> CA.Control
        /// </summary>
        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }

        //  Type: read only property that defines the message type the current message will ve type CarLarStream
        /// <summary>
        /// Type: read only property that defines the message type the current message will ve 
        /// type CarLarStream
        /// </summary>
        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.CarLarStream;
            }
        }

        public Info info
        {
            get
            {
                return nfo;
            }
        }

        //  CarLarStream: this constructor constructs the message of type CarLarStream carrying the
        //  stream command or reply.
        /// <summary>
        /// Class constructor.  This constructor generates a new CAMessage of type CarLarStream
        /// </summary>
        /// <param name="op">The operation mode</param>
        /// <param name="i">The stream command or reply [Flush, IsEmpty, Empty, NotEmpty]</param>
        public CarLarStream(OperationMode op, Info i)
        {
            opmode = op;
            nfo = i;
            InitializeMessage();
            XmlElement messageBranch = Doc.CreateElement(this.Type.ToString());
            messageBranch.SetAttribute("responseType", "AckNak");
            XmlElement onlyDocElement = Doc.CreateElement("Operation");
            onlyDocElement.InnerText = opmode.ToString();
            messageBranch.AppendChild(onlyDocElement);
            onlyDocElement = Doc.CreateElement("Info");
            onlyDocElement.InnerText = nfo.ToString();
            messageBranch.AppendChild(onlyDocElement);
            Doc.FirstChild.AppendChild(messageBranch);
        }

        //  CarLarStream: this constructors builds the message based on a XML representation of it
        /// <summary>
        /// Class constructor.  This constructor builds the message from an XML representation
        /// </summary>
        /// <param name="DocIn">The XML representation of the message</param>
        public CarLarStream(XmlDocument DocIn)
        {
            Doc = DocIn;
            XmlNode node = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)OperationMode.Parse(typeof(OperationMode), node.FirstChild.Value.ToString());
            node = Doc.GetElementsByTagName("Info").Item(0);
            nfo = (Info)Info.Parse(typeof(Info), node.FirstChild.Value.ToString());
        }
    }
}
