using System;
using System.Text;
using System.Xml;

namespace DraviTia
{
    /// <summary>
    /// This message is sent from the master to the device abstraction to instruct the counter system to stop processing.
    /// </summary>
    /// <example>
    /// The below example would give the message to the counter device.
    /// <code>
    /// protected override void handleMeassage(CAMessage msg)
    /// {
    ///     CAMessageType type = msg.Type;
    ///
    ///        if (type == CAMessageType.StopCounting)
    ///        {
    ///            log("Received StopCounting.");
    ///            if (state == ProcessState.Off) ; //do nothing and ack
    ///            else if (state == ProcessState.EmptyingDocTray) ; //do nothing and ack;
    ///            else //we're either processing and need to stop
    ///            {
    ///                log("Backup: requesting a pauze from the device.");
    ///                crInterface.Pause(); //ideally we wait for cr_OnStop to OnGetSummary, but this is our only option.
    ///                state = ProcessState.Off; //might need to change this.
    ///            }
    ///            outMsg = new StopCounting(((StopCounting)msg).Operation);
    ///            this.sendMessage(ASCIIEncoding.ASCII.GetBytes(outMsg.toString()));
    ///        }
    ///    else unhandledMessage(msg);
    /// }
    /// </code>
    /// </example>
    public class StopCounting : CAMessage
    {
        //Common member variables created so data won't need to be parsed multiple times
        //This is the operation mode read from the command 'Operation'
        private OperationMode opmode;

        /// <summary>
        /// The message type this message recognizes.  
        /// This value is already set when reading in from xml.
        /// This value needs to be set when creating a new message manually.
        /// Ex:  "StopCounting"
        /// </summary>
        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.StopCounting;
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
        /// Creates a full StopCounting message (including operation).  
        /// This Constructor is to be used when initially 
        /// creating or sending a message to be passed to XmlMessages.
        /// </summary>
        /// <param name="op"></param>
        public StopCounting(OperationMode op)
        {
            opmode = op;

            //initializes and makes Doc
            InitializeMessage();

            //First element (name reflects message type)
            XmlElement msg = Doc.CreateElement(Type.ToString());
            msg.SetAttribute("responseType", "AckNak");

            XmlElement e = Doc.CreateElement("Operation");
            e.InnerText = opmode.ToString();
            msg.AppendChild(e);

            //append msg into the dataset
            Doc.FirstChild.AppendChild(msg);
        }

        /// <summary>
        /// Reads in an StopCounting message from an Xml file and stores the members.
        /// </summary>
        /// <param name="DocIn"></param>
        public StopCounting(XmlDocument DocIn)
        {
            this.Doc = DocIn;

            XmlNode operation = Doc.GetElementsByTagName("Operation").Item(0);
            this.opmode = (OperationMode)Enum.Parse(typeof(OperationMode), operation.FirstChild.Value.ToString());
        }
    }
}
