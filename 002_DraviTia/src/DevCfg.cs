using System;
using System.Xml;

namespace DraviTia
{
    /// <summary>
    /// This message contains the current settings of the device (such as batch settings and device options). 
    /// This is sent from the device to the master following a change to any of the device settings, the master is expected to update the device display.
    /// </summary>
    /// <example>
    /// The below example would parse incoming configuration.
    /// <code>
    /// else if (type == CAMessageType.DevCfg)
    /// {
    ///     log(this.Address + ": Received device configuration");
    ///     DevCfg config = (DevCfg)msg;
    ///     log("Speed: " + config.Speed);
    ///     log("AutoStart: " + config.AutoStart);
    ///     log("Mode: " + config.Mode);
    ///     log("Device Sorting Mode: " + config.DepProcMode);
    ///     log("Currency Mode: " + config.Currency);
    ///     log("Dpi: " + config.Dpi);
    ///     log("Facing: " + config.Facing);
    ///     log("Insertion Depth: " + config.Depth);
    /// }
    /// </code>
    /// </example>
    public class DevCfg : CAMessage
    {
        //Common member variables created so data won't need to be parsed multiple times
        //This is the operation mode read from the command 'Operation'
        private OperationMode opmode;
        //Tells what speed was requrested (ex.  Max, Medium, Slow)
        private string speed;
        //Tells if device is set up to Automatically Start a batch
        // (ex.  AutomaticStart/ManualStart)
        private string autoStart;
        //Tells the Mode (ex. Duplex, Gang, Merch, Sort)
        private string mode;
        //Tells if device sorting mode
        //(ex.  Default says currency will be read and orientated
        //Currency says currency will be read and orientated, but but not denominated, will ID for fake
        //Detect says currency will be read and orientated and will ID for fake
        //None says currency will be read and will not be orientated and will not ID for fake)
        private string depProcMode;
        //Tells the general currency type (ex.  CA)
        private string currency;
        //Tells the dpi (Dots Per Inch) of the device (ex.  600, 300)
        private string dpi;
        //Tells if facing up or down (ex.  Up)
        private string facing;
        //Tells how deep the insertion is (ex.  Normal)
        private string depth;
        //Telling what version that DevCfg communicates to
        private string version;

        /// <summary>
        /// The message type this message recognizes.  
        /// This value is already set when reading in from xml.
        /// This value needs to be set when creating a new message manually.
        /// Ex:  "DevCfg"
        /// </summary>
        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.DevCfg;
            }
        }

        /// <summary>
        /// This returns the operation mode of the DevCfg
        /// </summary>
        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }


        /// <summary>
        /// This returns the vendor-specific version number for the device and its communications.
        /// </summary>
        public string Version
        {
            get
            {
                return version;
            }
        }

        /// <summary>
        /// This returns the depth the deposit is inserted (ex.  N)
        /// </summary>
        public string Depth
        {
            get
            {
               return depth;
            }
        }

        /// <summary>
        /// This returns the facing of the deposit (ex.  V(up)/D(down))
        /// </summary>
        public string Facing
        {
            get
            {
                return facing;
            }
        }

        /// <summary>
        /// This returns the dpi of the device (ex. MID, HIGH)
        /// </summary>
        public string Dpi
        {
            get
            {
                return dpi;
            }
        }

        /// <summary>
        /// This returns the currency process mode of the device.
        /// (ex.  CA)
        /// </summary>
        public string Currency
        {
            get
            {
                return currency;
            }
        }

        /// <summary>
        /// This returns the deposit procecess mode of the device. 
        /// (ex.  Sort)
        /// </summary>
        public string DepProcMode
        {
            get
            {
                return depProcMode;
            }
        }

        /// <summary>
        /// This returns the mode of the device. 
        /// (ex.  Duplex)
        /// </summary>
        public string Mode
        {
            get
            {
                return mode;
            }
        }

        /// <summary>
        /// This returns information on if the device is set to automatically start or not.
        /// </summary>
        public string AutoStart
        {
            get
            {
                return autoStart;
            }
        }

        /// <summary>
        /// This returns the speed of the device requested.
        /// (ex.  1)
        /// </summary>
        public string Speed
        {
            get
            {
                return speed;
            }
        }

        /// <summary>
        /// Creates a full DevCfg message.  
        /// This Constructor is to be used when writting back to the master a message 
        /// with the additional responseType attribute.
        /// </summary>
        /// <param name="op"></param>
        /// <param name="version"></param>
        /// <param name="speed"></param>
        /// <param name="autoStart"></param>
        /// <param name="mode"></param>
        /// <param name="depProcMode"></param>
        /// <param name="currency"></param>
        /// <param name="dpi"></param>
        /// <param name="facing"></param>
        /// <param name="depth"></param>
        public DevCfg(OperationMode op, string version, string speed, string autoStart,
            string mode, string depProcMode, string currency, string dpi, string facing, string depth)
        {
            opmode = op;
            this.speed = speed;
            this.autoStart = autoStart;
            this.mode = mode;
            this.depProcMode = depProcMode;
            this.currency = currency;
            this.dpi = dpi;
            this.facing = facing;
            this.depth = depth;
            this.version = version;

            //initializes and makes Doc
            InitializeMessage();

            //First element (name reflects message type)
            XmlElement msg = Doc.CreateElement(Type.ToString());
            msg.SetAttribute("responseType", "AckNak");

            XmlElement e = Doc.CreateElement("Operation");
            e.InnerText = opmode.ToString();
            msg.AppendChild(e);

            e = Doc.CreateElement("Version");
            e.InnerText = version;
            msg.AppendChild(e);

            e = Doc.CreateElement("Speed");
            e.InnerText = speed;
            msg.AppendChild(e);

            e = Doc.CreateElement("AutoStart");
            e.InnerText = autoStart;
            msg.AppendChild(e);

            e = Doc.CreateElement("Mode");
            e.InnerText = mode;
            msg.AppendChild(e);

            e = Doc.CreateElement("DepProcMode");
            e.InnerText = depProcMode;
            msg.AppendChild(e);

            e = Doc.CreateElement("Currency");
            e.InnerText = currency;
            msg.AppendChild(e);

            e = Doc.CreateElement("DPI");
            e.InnerText = dpi;
            msg.AppendChild(e);

            e = Doc.CreateElement("Facing");
            e.InnerText = facing;
            msg.AppendChild(e);

            e = Doc.CreateElement("Depth");
            e.InnerText = depth;
            msg.AppendChild(e);

            Doc.FirstChild.AppendChild(msg);
        }

        /// <summary>
        /// Reads in a DevCfg message from an Xml file and stores the members
        /// </summary>
        /// <param name="DocIn"></param>
        public DevCfg(XmlDocument DocIn)
        {
            this.Doc = DocIn;

            XmlNode operation = Doc.GetElementsByTagName("Operation").Item(0);
            this.opmode = (OperationMode)Enum.Parse(typeof(OperationMode), operation.FirstChild.Value.ToString());

            XmlNodeList nodes = Doc.GetElementsByTagName("Speed");
            if (nodes.Count > 0)
                speed = nodes.Item(0).InnerText;

            nodes = Doc.GetElementsByTagName("Version");
            if (nodes.Count > 0)
                version = nodes.Item(0).InnerText;

            nodes = Doc.GetElementsByTagName("AutoStart");
            if (nodes.Count > 0)
                autoStart = nodes.Item(0).InnerText;

            nodes = Doc.GetElementsByTagName("Mode");
            if (nodes.Count > 0)
                mode = nodes.Item(0).InnerText;

            nodes = Doc.GetElementsByTagName("DepProcMode");
            if (nodes.Count > 0)
                depProcMode = nodes.Item(0).InnerText;

            nodes = Doc.GetElementsByTagName("Currency");
            if (nodes.Count > 0)
                currency = nodes.Item(0).InnerText;

            nodes = Doc.GetElementsByTagName("DPI");
            if (nodes.Count > 0)
                dpi = nodes.Item(0).InnerText;

            nodes = Doc.GetElementsByTagName("Facing");
            if (nodes.Count > 0)
                facing = nodes.Item(0).InnerText;

            nodes = Doc.GetElementsByTagName("Depth");
            if (nodes.Count > 0)
                depth = nodes.Item(0).InnerText;
        }
    }
}
