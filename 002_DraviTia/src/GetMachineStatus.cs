using System;
using System.Xml;

namespace DraviTia
{
    /// <summary>
    /// This message is an action to request the device's status. 
    /// The MachineStatus Response message will hold this information.
    /// </summary>
    public class GetMachineStatus : CAMessage
    {
        //Common member variables created so data won't need to be parsed multiple times
        //This is the operation mode read from the command 'Operation'
        private OperationMode opmode;

        /// <summary>
        /// The message type this message recognizes.  
        /// This value is already set when reading in from xml.
        /// This value needs to be set when creating a new message manually.
        /// Ex:  "GetMachineStatus"
        /// </summary>
        public override CAMessageType Type
        {
            get { return CAMessageType.GetMachineStatus; }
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
        /// Constructor for a full message.  To be used before a back to master
        /// AckNak response message is written.
        /// </summary>
        /// <param name="op">OperationMode for the message</param>
        public GetMachineStatus(OperationMode op)
        {
            opmode = op;

            //initializes and makes Doc
            InitializeMessage();

            //First element (name reflects message type)
            XmlElement msg = Doc.CreateElement(Type.ToString());
            msg.SetAttribute("responseType", "AckNak");

            //This identifies as an Operation to the app that sent the command 
            //And checks which decision to use
            XmlElement e = Doc.CreateElement("Operation");
            e.InnerText = opmode.ToString();
            msg.AppendChild(e);

            //append msg into the dataset
            Doc.FirstChild.AppendChild(msg);
        }

        /// <summary>
        /// Constructor for an incoming message.
        /// </summary>
        /// <param name="DocIn">Doc to be parsed into CAMessage members</param>
        public GetMachineStatus(XmlDocument DocIn)
        {
            this.Doc = DocIn;

            // get the operation mode
            XmlNode operation = Doc.GetElementsByTagName("Operation").Item(0);
            this.opmode = (OperationMode)Enum.Parse(typeof(OperationMode), operation.FirstChild.Value.ToString());
        }
    }
}
