using System;
using System.Text;
using System.Xml;
using System.Collections.Generic;

namespace DraviTia
{
    /// <summary>
    /// This message is sent by the master to request devices currently connected. 
    /// The device will respond with a list of devices currently connected. See attributes and formatting below.
    /// </summary>
    /// <example>
    /// The below example would give the list of devices connected to the broker.
    /// <code>
    ///  else if (type == CAMessageType.AvailDevList)
    ///  {
    ///      log(this.Address +": Received available device list.");
    ///  
    ///      // Create message sent back to the master
    ///      resetSynchronousVariables();
    ///      outMsg = new AvailDevList(((AvailDevList)msg).Operation, ((AvailDevList)msg).DeviceList);
    ///      this.sendMessage(ASCIIEncoding.ASCII.GetBytes(outMsg.toString()));
    ///  }
    /// </code>
    /// </example>
    public class AvailDevList : CAMessage
    {
        //Common member variables created so data won't need to be parsed multiple times
        //This is the operation mode read from the command 'Operation'
        private OperationMode opmode;
        //This is the list of devices read in from the message which will be returned
        //when a AvailDevList message is received from XmlMessages
        private List<string> deviceList;

        /// <summary>
        /// This returns the operation mode from the message.
        /// </summary>
        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }

        /// <summary>
        /// This returns the list of device names.
        /// </summary>
        public List<string> DeviceList
        {
            get
            {
                return deviceList;
            }
        }

        /// <summary>
        /// Creates a full AvailDevList message (including operation 
        /// and a list of device names).  
        /// This Constructor is to be used when initially 
        /// creating or sending a message to be passed to XmlMessages.
        /// </summary>
        /// <param name="op"></param>
        /// <param name="devices"></param>
        public AvailDevList(OperationMode op, List<string> devices)
        {
            opmode = op;
            deviceList = devices;

            //initializes and makes Doc
            InitializeMessage();

            //First element (name reflects message type)
            XmlElement msg = Doc.CreateElement(Type.ToString());
            msg.SetAttribute("responseType", "AckNak");

            XmlElement e = Doc.CreateElement("Operation");
            XmlText txt = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            e.AppendChild(txt);
            msg.AppendChild(e);

            e = Doc.CreateElement("DeviceList");
            e.SetAttribute("count", deviceList.Count.ToString());

            XmlElement dev;
            foreach (string device in deviceList)
            {
                dev = Doc.CreateElement("Device");
                dev.InnerText = device;
                e.AppendChild(dev);
            }

            msg.AppendChild(e);

            //append name into the dataset
            Doc.FirstChild.AppendChild(msg);
        }

        /// <summary>
        /// Reads in a AvailDevList message from an Xml file and stores the members
        /// </summary>
        /// <param name="DocIn"></param>
        public AvailDevList(XmlDocument DocIn)
        {
            this.Doc = DocIn;

            // get the operation mode
            XmlNode operation = Doc.GetElementsByTagName("Operation").Item(0);
            this.opmode = (OperationMode)Enum.Parse(typeof(OperationMode), operation.FirstChild.Value.ToString());

            XmlNodeList nodes = Doc.GetElementsByTagName("DeviceList");
            if (nodes.Count > 0)
            {
                XmlNode node = nodes.Item(0);
                deviceList = new List<string>();
                if (node.HasChildNodes)
                {

                    foreach (XmlNode child in node.ChildNodes)
                    {
                        deviceList.Add(child.InnerText);
                    }
                }

            }
        }

        /// <summary>
        /// The message type this message recognizes.  
        /// This value is already set when reading in from xml.
        /// This value needs to be set when creating a new message manually.
        /// Ex:  "AvailDevList"
        /// </summary>
        public override CAMessageType Type
        {
            get { return CAMessageType.AvailDevList; }
        }
    }
}
