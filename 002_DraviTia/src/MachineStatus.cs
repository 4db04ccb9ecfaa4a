using System;
using System.Xml;

namespace DraviTia
{
    /// <summary>
    /// This message is sent by the device as a response to the device responding to device requests. 
    /// The message will be used by the master to display a dialog or indicator.
    /// </summary>
    /// <example>
    /// The below example would parse a MachineStatus message.
    /// <code>
    /// else if (type == CAMessageType.MachineStatus)
    /// {
    ///     log(this.Address +": Received Machine Status.");
    ///     MachineStatus statusMessage = (MachineStatus)msg;
    ///     log(this.Address +" Machine state: " + statusMessage.MachineState);
    ///     log(this.Address +" Current Error: " + statusMessage.CurrentError);
    ///     log(this.Address +" Sensors Status: " + statusMessage.SensorStatus);
    /// }
    /// </code>
    /// </example>
    public class MachineStatus : CAMessage
    {
        //Common member variables created so data won't need to be parsed multiple times
        //This is the operation mode read from the command 'Operation'
        private OperationMode opmode;
        //This identifies what the machine status is set as (like "2180 AW DIP JAM!" or "Ready.")
        private string machineState;
        //Identifies what errors the machine currently has
        private string currentError;
        //Identifies what sensors are hit
        private string sensorStatus;

        /// <summary>
        /// This returns the message type.
        /// This value is already set when reading in from xml.
        /// This value needs to be set when creating a new message manually.
        /// Ex:  "MachineStatus"
        /// </summary>
        public override CAMessageType Type
        {
            get { return CAMessageType.MachineStatus; }
        }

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
        /// This returns the sensors that have been engaged.
        /// </summary>
        public string SensorStatus
        {
            get
            {
                return sensorStatus;
            }
        }

        /// <summary>
        /// This returns the error messages.
        /// </summary>
        public string CurrentError
        {
            get
            {
                return currentError;
            }
        }

        /// <summary>
        /// This returns the machine state.
        /// </summary>
        public string MachineState
        {
            get
            {
                return machineState;
            }
        }

        /// <summary>
        /// Creates a full MachineStatus message (including operation,
        /// machine state, current error, and sensor status).  
        /// This Constructor is to be used when passing back to the master a message
        /// with the additional responseType attribute.
        /// </summary>
        /// <param name="op"></param>
        /// <param name="state"></param>
        /// <param name="error"></param>
        /// <param name="sensor"></param>
        public MachineStatus(OperationMode op, String state, string error, string sensor)
        {
            opmode = op;
            machineState = state;
            currentError = error;
            sensorStatus = sensor;

            //initializes and makes Doc
            InitializeMessage();

            //First element (name reflects message type)
            XmlElement msg = Doc.CreateElement(Type.ToString());
            msg.SetAttribute("responseType", "AckNak");

            //Operation to be passed back to the master (DeviceTester)
            XmlElement e = Doc.CreateElement("Operation");
            e.InnerText = opmode.ToString();
            msg.AppendChild(e);

            //What the device says it is at
            e = Doc.CreateElement("MachineState");
            e.InnerText = machineState;
            msg.AppendChild(e);

            //What the current errors are
            e = Doc.CreateElement("CurrentError");
            e.InnerText = currentError;
            msg.AppendChild(e);

            //Identifies what sensors are being activated
            e = Doc.CreateElement("SensorStatus");
            e.InnerText = sensorStatus;
            msg.AppendChild(e);

            //append msg into the dataset
            Doc.FirstChild.AppendChild(msg);
        }

        /// <summary>
        /// Reads in a MachineStatus message from an Xml file and stores the members
        /// </summary>
        /// <param name="DocIn"></param>
        public MachineStatus(XmlDocument DocIn)
        {
            this.Doc = DocIn;

            // get the operation mode
            XmlNode operation = Doc.GetElementsByTagName("Operation").Item(0);
            this.opmode = (OperationMode)Enum.Parse(typeof(OperationMode), operation.FirstChild.Value.ToString());

            XmlNodeList nodes = Doc.GetElementsByTagName("MachineState");
            if (nodes.Count > 0)
                machineState = nodes.Item(0).InnerText;

            nodes = Doc.GetElementsByTagName("CurrentError");
            if (nodes.Count > 0)
                currentError = nodes.Item(0).InnerText;

            nodes = Doc.GetElementsByTagName("SensorStatus");
            if (nodes.Count > 0)
                sensorStatus = nodes.Item(0).InnerText;
        }
    }
}
