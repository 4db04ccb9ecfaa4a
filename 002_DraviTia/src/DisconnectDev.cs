using System;
using System.Text;
using System.Xml;

namespace DraviTia
{
    /// <summary>
    /// This message is sent by the master to disconnect a device that it is connected to. 
    /// It is also sent by the device to notify the master that the device has been unplugged/disconnected.
    /// </summary>
    /// <example>
    /// The below example would disconnect the device the master is currently connected to.
    /// <code>
    /// else if (type == CAMessageType.DisconnectDev)
    /// {
    ///     DisconnectDev devWasDisconnected = (DisconnectDev)msg;
    ///     log(this.Address + ": Disconnected from " + ((DisconnectDev)msg).Device + "");
    /// 
    ///     // Create message sent back to the master
    ///     resetSynchronousVariables();
    ///     outMsg = new DisconnectDev(((DisconnectDev)msg).Operation);
    ///     this.sendMessage(ASCIIEncoding.ASCII.GetBytes(outMsg.toString()));
    /// }
    /// </code>
    /// </example>
    public class DisconnectDev : CAMessage
    {
        //Common member variables created so data won't need to be parsed multiple times
        //This is the operation mode read from the command 'Operation'
        private OperationMode opmode;
        //This identifies what was disconnected (ex. Operation: Disconnect)
        private string device;

        /// <summary>
        /// This returns the operation mode of the command.
        /// </summary>
        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }

        /// <summary>
        /// This returns the name of the device that was disconnected.
        /// </summary>
        public string Device
        {
            get
            {
                return device;
            }
        }

        /// <summary>
        /// Creates a full DisconnectDev message (including operation and the device name).  
        /// This Constructor is to be used when initially 
        /// creating or sending a message to be passed to XmlMessages.
        /// </summary>
        /// <param name="op"></param>
        /// <param name="device"></param>
        public DisconnectDev(OperationMode op, string device)
        {
            opmode = op;
            this.device = device;

            //initializes and makes Doc
            InitializeMessage();

            //First element (name reflects message type)
            XmlElement msg = Doc.CreateElement(Type.ToString());
            //Selects which message this will be
            XmlElement e = Doc.CreateElement("Operation");
            XmlText txt = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            msg.SetAttribute("responseType", "AckNak");
            e.AppendChild(txt);
            msg.AppendChild(e);
            ((XmlElement)Doc.FirstChild).SetAttribute("devId", device);

            //append msg into the dataset
            Doc.FirstChild.AppendChild(msg);
        }

        /// <summary>
        /// Creates a DisconnectDev message (including only the operation).  
        /// This Constructor is to be used when passing back to the master a message
        /// with the additional responseType attribute.
        /// </summary>
        /// <param name="op"></param>
        public DisconnectDev(OperationMode op)
        {
            opmode = op;

            //initializes and makes Doc
            InitializeMessage();

            //First element (name reflects message type)
            XmlElement msg = Doc.CreateElement(Type.ToString());
            msg.SetAttribute("responseType", "AckNak");
            XmlElement e = Doc.CreateElement("Operation");
            XmlText txt = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            e.AppendChild(txt);
            msg.AppendChild(e);
            ((XmlElement)Doc.FirstChild).SetAttribute("devId", device);
            //append msg into the dataset
            Doc.FirstChild.AppendChild(msg);
        }

        /// <summary>
        /// Reads in a DisconnectDev message from an Xml file and 
        /// stores the members
        /// </summary>
        /// <param name="DocIn"></param>
        public DisconnectDev(XmlDocument DocIn)
        {
            this.Doc = DocIn;

            // get the operation mode
            XmlNode node = Doc.GetElementsByTagName("Operation").Item(0);
            this.opmode = (OperationMode)Enum.Parse(typeof(OperationMode), node.FirstChild.Value.ToString());
            this.device = ((XmlElement)Doc.FirstChild).GetAttribute("devId");
        }

        /// <summary>
        /// The message type this message recognizes.  
        /// This value is already set when reading in from xml.
        /// This value needs to be set when creating a new message manually.
        /// Ex:  "DisconnectDev"
        /// </summary>
        public override CAMessageType Type
        {
            get { return CAMessageType.DisconnectDev; }
        }
    }
}
