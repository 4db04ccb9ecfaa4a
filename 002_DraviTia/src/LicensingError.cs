using System;
using System.Xml;

namespace DraviTia
{
    public class LicensingError : CAMessage
	{
        private string message;

        #region Properties
        
        /// <summary>
        /// Gets the Message responsible for creating this XML document.
        /// </summary>
        public string Message
        {
            get { return message; }
        }

        /// <summary>
        /// Gets the Message Type.
        /// </summary>
        public override CAMessageType Type
        {
            get { return CAMessageType.LicensingError; }
        }

        #endregion

        #region Constructors
        
        /// <summary>
        /// Constructor
        /// </summary>
        public LicensingError(string message)
        {
            // store the passed arguments
            this.message = message;

            // initialize the XMLDocument
            InitializeMessage();

            // Build LicensingError Element
            XmlElement LicensingErrorElement = Doc.CreateElement(Type.ToString());
            LicensingErrorElement.SetAttribute("responseType", "AckNak");

            // Build Message Element
            XmlElement MessageElement = Doc.CreateElement("Message");
            MessageElement.InnerText = Message;
            LicensingErrorElement.AppendChild(MessageElement);

            // Add Type/Message to the main element
            Doc.FirstChild.AppendChild(LicensingErrorElement);
        }
        
        /// <summary>
        /// Constructor.
        /// Instantiates an CAMessage into a message wrapper.
        /// </summary>
        public LicensingError(XmlDocument DocIn)
        {
            // Store the XmlDocument
            Doc = DocIn;

            // Get and store all pertinent XmlNodes
            XmlNode MessageNode = Doc.GetElementsByTagName("Message").Item(0);

            // Store pertinant data from the XmlNodes
            message = MessageNode.FirstChild.Value.ToString();
        }

        #endregion
    }
}
