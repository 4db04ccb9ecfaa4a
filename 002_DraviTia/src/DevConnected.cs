using System;
using System.Xml;

namespace DraviTia
{
    /// <summary>
    /// This message is sent by the device to announce that it is connected.
    /// </summary>
    /// <example>
    /// The below example would parse a DevConnected message.
    /// <code>
    /// else if (type == CAMessageType.DevConnected)
    /// {
    ///     DevConnected devConnected = (DevConnected)msg;
    ///     log(this.Address + ": Connected to " + devConnected.Device);
    /// }
    /// </code>
    /// </example>
    public class DevConnected : CAMessage
    {
        //Common member variables created so data won't need to be parsed multiple times
        //This is the operation mode read from the command 'Operation'
        private OperationMode opmode;
        //This identifies what is connected (ex.  Operation: Connected)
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
        /// This returns the name of the device that is connected.
        /// </summary>
        public string Device
        {
            get
            {
                return device;
            }
        }

        /// <summary>
        /// Creates a DevConnected message (including the operation and the device id).  
        /// This Constructor is to be used when passing back to the master a message
        /// with the additional responseType attribute.
        /// </summary>
        /// <param name="op"></param>
        /// <param name="device"></param>
        public DevConnected(OperationMode op, string device)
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
            msg.SetAttribute("responseType", "None");
            e.AppendChild(txt);
            msg.AppendChild(e);
            ((XmlElement)Doc.FirstChild).SetAttribute("devId", device);
            //append msg into the dataset
            Doc.FirstChild.AppendChild(msg);
        }

        /// <summary>
        /// Reads in a DevConnected message from an Xml file and
        /// stores the members
        /// </summary>
        /// <param name="DocIn"></param>
        public DevConnected(XmlDocument DocIn)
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
        /// Ex:  "DevConnected"
        /// </summary>
        public override CAMessageType Type
        {
            get { return CAMessageType.DevConnected; }
        }
    }
}
