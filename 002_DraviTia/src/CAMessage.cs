using System;
using System.Collections.Specialized;
using System.Xml;

namespace DraviTia
{
    //
    //  CAMessage: this is the class that defines the basic structure of a message exchanged between the AP
    //  application and the CA DDK.  The ouput of this class is a message of XML type; this XML type
    //  can also be obtained by reading a TCP-IP stream that has an XML message
    //
    //  Uses the following external libraries or packages:
    //
    //  * System.Xml
    //  * System.Collections.Specialized
    //
    public abstract class CAMessage
    {
        protected XmlDocument Doc;                  // the XML document that will be sent
        protected XmlAttribute machineId;
        protected string b = null;
        private NameValueCollection nvc = new NameValueCollection();

        //  Type: this class only defines the type of the current message type that is being generated.  This
        //  is a read-only property that can be changed via the class constructor.
        /// <summary>
        /// The type of the current message type
        /// </summary>
        public abstract CAMessageType Type { get; }

        //  setDeviceName: this method will change the adquisition device name
        /// <summary>
        /// Changes the current device name
        /// </summary>
        /// <param name="deviceName">The new device name</param>
        public void setDeviceName(string deviceName)
        {
            ((XmlElement)Doc.FirstChild).SetAttribute("devId", deviceName);
        }

        //  Message: this returns the actual XML Doc that has been created
        /// <summary>
        /// The XML representation of the message
        /// </summary>
        public string Message
        {
            get
            {
                return Doc == null ? null : Doc.InnerXml.ToString();
            }
        }

        //  AddProperty: this method will add the name/value pair to the document
        /// <summary>
        /// Adds a property to the message
        /// </summary>
        /// <param name="name">The name of the property</param>
        /// <param name="value">The value of the property</param>
        public virtual void AddProperty(string name, string value)
        {
            nvc.Add(name, value);
        }

        //  GetProperty: this method will return the property element name from the message
        /// <summary>
        /// Returns a property of the document
        /// </summary>
        /// <param name="name">The property to get its value</param>
        /// <returns>The value of the property</returns>
        public virtual string GetProperty(string name)
        {
            return nvc[name];
        }

        //  InitializeMessage: this method will initialize the XML document with a blank value
        /// <summary>
        /// Initializes the XML document used to transmit the information.
        /// </summary>
        public virtual void InitializeMessage()
        {
            Doc = new XmlDocument();
            XmlElement root = Doc.CreateElement("CAMessage");
            root.SetAttribute("devId", "UNKNOWN");
            Doc.AppendChild(root);
        }
    }
}
