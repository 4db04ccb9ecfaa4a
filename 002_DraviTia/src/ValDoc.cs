using System;
using System.Xml;
using System.Collections.Generic;

namespace DraviTia
{
    /// <summary>
    /// This message is sent by the master to verify the list of sequence numbers. 
    /// The device will validify the sequence numbers of all deposits in the list and notity the master of the results.
    /// This message is expected after the master receives Endbatch messages for all sub-batches following a rescan.
    /// </summary>
    public class ValDoc : CAMessage
    {
        //Common member variables created so data won't need to be parsed multiple times
        //This is the operation mode read from the command 'Operation'
        private OperationMode opmode;

        //This signifies the sequence numbers for each note scanned on this device, since last device start.
        private List<string> validList;

        /// <summary>
        /// This returns the operation mode.
        /// </summary>
        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }

        /// <summary>
        /// This returns a list of valid sequence numbers.
        /// </summary>
        public List<string> ValidList
        {
            get
            {
                return validList;
            }
        }

        /// <summary>
        /// Creates a full ValDoc message (including operation and 
        /// a list of sequence numbers to validify.  
        /// This Constructor is to be used when initially 
        /// creating or sending a message to be passed to XmlMessages.
        /// </summary>
        /// <param name="op">Operation mode</param>
        /// <param name="validList">The list of sequence numbers to validify</param>
        public ValDoc(OperationMode op, List<string> validList)
        {
            opmode = op;
            this.validList = validList;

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

            e = Doc.CreateElement("SeqNumberList");
            e.SetAttribute("count", validList.Count.ToString());

            XmlElement item;
            foreach (string seqnum in validList)
            {
                item = Doc.CreateElement("SeqNum");
                item.InnerText = seqnum;
                e.AppendChild(item);
            }

            msg.AppendChild(e);

            //append name into the dataset
            Doc.FirstChild.AppendChild(msg);
        }

        /// <summary>
        /// Reads in a ValDoc message from an Xml file and
        /// stores the members.
        /// </summary>
        /// <param name="DocIn"></param>
        public ValDoc(XmlDocument DocIn)
        {
            this.Doc = DocIn;

            // get the operation mode
            XmlNode operation = Doc.GetElementsByTagName("Operation").Item(0);
            this.opmode = (OperationMode)Enum.Parse(typeof(OperationMode), operation.FirstChild.Value.ToString());

            XmlNodeList nodes = Doc.GetElementsByTagName("SeqNumberList");
            if (nodes.Count > 0)
            {
                XmlNode node = nodes.Item(0);
                validList = new List<string>();
                if (node.HasChildNodes)
                {
                    
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        validList.Add(child.InnerText);
                    }
                }
              
            }
        }

        /// <summary>
        /// The message type this message recognizes.  
        /// This value is already set when reading in from xml.
        /// This value needs to be set when creating a new message manually.
        /// Ex:  "ValDoc"   
        /// </summary>
        public override CAMessageType Type
        {
            get { return CAMessageType.ValDoc; }
        }
    }
}
