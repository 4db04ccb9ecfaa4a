using System;
using System.Text;
using System.Xml;

namespace DraviTia
{
    /// <summary>
    /// This message is sent from the master to the device abstraction to instruct the device to start scanning. 
    /// This will only put the device in the right state to start processing a batch, and will not set up any configuration. 
    /// StartBatch must still be called.
    /// </summary>
    /// <example>
    /// The below example will take the StartCounting and set the internal counter state to waiting for deposit IDs message.
    /// <code>
    /// else if (type == CAMessageType.StartCounting)
    /// {
    ///     log("Received StartCounting.");
    ///     state = ProcessState.WaitingForDepositIDs;
    ///     outMsg = new StartCounting(((StartCounting)msg).Operation);
    ///     this.sendMessage(ASCIIEncoding.ASCII.GetBytes(outMsg.toString()));
    /// }
    /// </code>
    /// </example>
    public class StartCounting : CAMessage
    {
        //Common member variables created so data won't need to be parsed multiple times
        //This is the operation mode read from the command 'Operation'
        private OperationMode opmode;

        /// <summary>
        /// This returns the message type.
        /// This value is already set when reading in from xml.
        /// This value needs to be set when creating a new message manually.
        /// Ex:  "StartCounting"
        /// </summary>
        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.StartCounting;
            }
        }

        /// <summary>
        /// This returns the operation mode.  
        /// The operation mode will only be what is intialized in the constructor.
        /// </summary>
        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }

        /// <summary>
        /// Creates a full StartCounting message (including operation).  
        /// This Constructor is to be used when initially 
        /// creating or sending a message to be passed to XmlMessages.
        /// </summary>
        /// <param name="op"></param>
        public StartCounting(OperationMode op)
        {
            opmode = op;

            //initializes and makes Doc
            InitializeMessage();

            //First element (name reflects message type)
            XmlElement msg = Doc.CreateElement(Type.ToString());
            msg.SetAttribute("responseType", "AckNak");

            //Selects which message this will be
            XmlElement e = Doc.CreateElement("Operation");
            XmlText txt = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            e.AppendChild(txt);
            msg.AppendChild(e);

            //append msg into the dataset
            Doc.FirstChild.AppendChild(msg);
        }

        /// <summary>
        /// Reads in an StartCounting message from an Xml file and stores the members
        /// </summary>
        /// <param name="DocIn"></param>
        public StartCounting(XmlDocument DocIn)
        {
            this.Doc = DocIn;

            // get the operation mode
            XmlNode operation = Doc.GetElementsByTagName("Operation").Item(0);
            this.opmode = (OperationMode)Enum.Parse(typeof(OperationMode), operation.FirstChild.Value.ToString());
        }
    }
}
