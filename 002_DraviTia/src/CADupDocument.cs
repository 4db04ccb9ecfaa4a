using System;
using System.Xml;

namespace DraviTia
{
    /// <summary>
    /// Specifies actions to assign to a document for duplicate detect.
    /// </summary>
    public enum DocumentAction
    {
        Submit,
        Remove,
        DuplicateDetected,
        Clear
    }
   
    public class DuplicateDetectDocument : CAMessage
    {
        /// <summary>
        /// Document action to take
        /// </summary>
        private DocumentAction action;

        /// <summary>
        /// Original document keys in the case of a duplicate detected action
        /// </summary>
        private String[] orgDocKeys;

        /// <summary>
        /// Original document sequence number.
        /// Needed in case the image is unretrievable and the client needs to
        /// request a resend of the image
        /// </summary>
        private UInt32 orgDocSequenceNumber;

        /// <summary>
        /// Original image.
        /// Guaranteed to always exist for the response libraries
        /// </summary>
        private Byte[] orgDocImage;

        /// <summary>
        /// Original document date processed
        /// </summary>
        private DateTime orgDocProcessed;

        /// <summary>
        /// Original document's inserter instance name
        /// </summary>
        private String orgDocInstanceName;

        /// <summary>
        /// Original document's batch number
        /// </summary>
        private int orgBatchNumber;



        private int batchNumber;

        private String[] keys;

        private UInt32 sequenceNumber;

        private Byte[] image;

        private DateTime processed;

        private String instanceName;

        /// <summary>
        /// XML Document root node
        /// </summary>
        private XmlElement DocRoot;

        public override CAMessageType Type
        {
            get { return CAMessageType.DuplicateDetectDocument; }
        }

        public DocumentAction Action
        {
            get { return action; }
        }

        /// <summary>
        /// Original document keys in the case of a duplicate detected action
        /// </summary>
        public String[] OrgDocKeys
        {
            get { return orgDocKeys; }
        }

        /// <summary>
        /// Original document sequence number
        /// </summary>
        public UInt32 OrgDocSequenceNumber
        {
            get { return orgDocSequenceNumber; }
        }

        /// <summary>
        /// Original document image
        /// </summary>
        public Byte[] OrgDocImage
        {
            get { return orgDocImage; }
        }

        /// <summary>
        /// Original document date processed
        /// </summary>
        public DateTime OrgDocProcessed
        {
            get { return orgDocProcessed; }
        }

        /// <summary>
        /// Original document's inserter instance name
        /// </summary>
        public String OrgDocInstanceName
        {
            get { return orgDocInstanceName; }
        }

        /// <summary>
        /// Original document's batch number
        /// </summary>
        public int OrgBatchNumber
        {
            get { return orgBatchNumber; }
        }

        public int BatchNumber
        {
            get { return batchNumber; }
        }

        public String[] Keys
        {
            get { return keys; }
        }

        public UInt32 SequenceNumber
        {
            get { return sequenceNumber; }
        }

        public Byte[] Image
        {
            get { return image; }
        }

        public DateTime Processed
        {
            get { return processed; }
        }

        public String InstanceName
        {
            get { return instanceName; }
        }
    
    
        /// <summary>
        /// Constructor used to parse client messages
        /// </summary>
        /// <param name="DocIn"></param>
        public DuplicateDetectDocument(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNodeList nodeList = Doc.GetElementsByTagName("DocumentAction");

            if (nodeList.Count > 0)
            {
                action = (DocumentAction)Enum.Parse(typeof(DocumentAction), nodeList.Item(0).InnerText);
            }
            nodeList = Doc.GetElementsByTagName("SubmitedDocument");

            if (nodeList.Count > 0)
            {
                ParseSubmittedDoc(nodeList.Item(0));
            }
            nodeList = Doc.GetElementsByTagName("PreviousDocument");
            if (nodeList.Count > 0)
            {
                ParsePreviousDoc(nodeList.Item(0));
            }
        }

        /// <summary>
        /// Parses a DupicateDetectDocument message from Xml node
        /// </summary>
        /// <param name="node">SubmitedDocument node</param>
        private void ParseSubmittedDoc(XmlNode node)
        {
            foreach (XmlNode elem in node.ChildNodes)
            {
                switch (elem.Name)
                {
                    case "Keys":
                        keys = new string[elem.ChildNodes.Count];
                        int i = 0;
                        foreach (XmlNode key in elem.ChildNodes)
                        {
                            keys[i] = key.InnerText;
                            i++;
                        }
                        
                        break;

                    case "SequenceNumber":
                        sequenceNumber = UInt32.Parse(elem.InnerText);
                        break;

                    case "Image":
                        image = System.Convert.FromBase64String(elem.InnerText);
                        break;

                    case "BatchNumber":
                        batchNumber = int.Parse(elem.InnerText);
                        break;

                    case "InstanceName":
                        instanceName = elem.InnerText;
                        break;

                    case "Processed":
                        processed = DateTime.Parse(elem.InnerText);
                        break;

                    default:
                        break;
                }
            }
        }


        /// <summary>
        /// Parses DuplicateDetectDocument message from Xml node.
        /// </summary>
        /// <param name="node">PreviousDocument node</param>
        private void ParsePreviousDoc(XmlNode node)
        {
            foreach (XmlNode elem in node.ChildNodes)
            {
                switch (elem.Name)
                {
                    case "Keys":
                        orgDocKeys = new string[elem.ChildNodes.Count];
                        int i = 0;
                        foreach (XmlNode key in elem.ChildNodes)
                        {
                            orgDocKeys[i] = key.InnerText;
                            i++;
                        }

                        break;

                    case "SequenceNumber":
                        orgDocSequenceNumber = UInt32.Parse(elem.InnerText);
                        break;

                    case "Image":
                        orgDocImage = System.Convert.FromBase64String(elem.InnerText);
                        break;

                    case "BatchNumber":
                        orgBatchNumber = int.Parse(elem.InnerText);
                        break;

                    case "InstanceName":
                        orgDocInstanceName = elem.InnerText;
                        break;

                    case "Processed":
                        orgDocProcessed = DateTime.Parse(elem.InnerText);
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// DuplicateDetectDocument constructor. Used in Response mode only
        /// </summary>
        /// <param name="action">Document action</param>
        /// <param name="keys">Document keys</param>
        /// <param name="SequenceNumber">Sequence Number</param>
        /// <param name="Image">Document image. Required for Response servers</param>
        /// <param name="processed">Processed date</param>
        /// <param name="BatchNumber">Batch number</param>
        /// <param name="instanceName">Inserter Instance Name</param>
        /// <param name="orgKeys">Original document keys in the case of a duplicate detected action</param>
        /// <param name="orgSequenceNumber">Original document sequence number</param>
        /// <param name="orgImage">Original document image. Required for Response servers</param>
        /// <param name="orgProcessed">Original document date processed</param>
        /// <param name="orgBatchNumber">Original document's batch number</param>
        /// <param name="orgInstanceName">Original document's inserter instance name</param>
        public DuplicateDetectDocument(DocumentAction action,
                                       String[] keys,
                                       UInt32 SequenceNumber,
                                       Byte[] Image,
                                       DateTime processed,
                                       int BatchNumber,
                                       String instanceName,
                                       String[] orgKeys,
                                       UInt32 orgSequenceNumber,
                                       Byte[] orgImage,
                                       DateTime orgProcessed,
                                       int orgBatchNumber,
                                       String orgInstanceName
                                       )
        {
            InitDoc(action, keys, SequenceNumber, Image, processed, BatchNumber, instanceName);

            XmlElement orgElement = Doc.CreateElement("PreviousDocument");
            DocRoot.AppendChild(orgElement);
            fillDocSection(orgElement, orgKeys, orgSequenceNumber, orgImage, orgProcessed, orgBatchNumber, orgInstanceName);
        }


        private void InitDoc(DocumentAction action,
                                       String[] keys,
                                       UInt32 SequenceNumber,
                                       Byte[] Image,
                                       DateTime processed,
                                       int BatchNumber,
                                       String instanceName
                                       )
        {
            this.action = action;
            this.keys = keys;
            this.sequenceNumber = SequenceNumber;
            this.image = Image;
            this.processed = processed;
            this.batchNumber = BatchNumber;
            this.instanceName = instanceName;

            InitializeMessage();
            DocRoot = Doc.CreateElement(Type.ToString());
            DocRoot.SetAttribute("responseType", "Response");

            XmlElement actionElement = Doc.CreateElement("DocumentAction");
            actionElement.InnerText = action.ToString();
            DocRoot.AppendChild(actionElement);

            XmlElement subDocElement = Doc.CreateElement("SubmitedDocument");
            DocRoot.AppendChild(subDocElement);
            fillDocSection(subDocElement, keys, SequenceNumber, Image, processed, BatchNumber, instanceName);
            Doc.FirstChild.AppendChild(DocRoot);
        }

        private void fillDocSection(XmlElement element,
                                String[] keys,
                                UInt32 SequenceNumber,
                                Byte[] Image,
                                DateTime processed,
                                int BatchNumber,
                                String instanceName)
        {
            XmlElement keysParent = Doc.CreateElement("Keys");

            foreach (String key in keys)
            {
                XmlElement keyNode = Doc.CreateElement("Key");
                keyNode.InnerText = key;
                keysParent.AppendChild(keyNode);
            }

            element.AppendChild(keysParent);
            
            
            XmlElement node = Doc.CreateElement("SequenceNumber");
            node.InnerText = SequenceNumber.ToString();
            element.AppendChild(node);

            if (Image != null)
            {
                node = Doc.CreateElement("Image");
                node.InnerText = System.Convert.ToBase64String(Image, 0, Image.Length);
                element.AppendChild(node);
            }

            node = Doc.CreateElement("Processed");
            node.InnerText = processed.ToString();
            element.AppendChild(node);


            node = Doc.CreateElement("BatchNumber");
            node.InnerText = BatchNumber.ToString();
            element.AppendChild(node);

            node = Doc.CreateElement("InstanceName");
            node.InnerText = instanceName;
            element.AppendChild(node);
        }

        /// <summary>
        /// DuplicateDetectDocument constructor
        /// </summary>
        /// <param name="action">Document action</param>
        /// <param name="keys">Document keys</param>
        /// <param name="SequenceNumber">Sequence Number</param>
        /// <param name="Image">Document image. Required for Response servers</param>
        /// <param name="processed">Processed date</param>
        /// <param name="BatchNumber">Batch number</param>
        /// <param name="instanceName">Inserter Instance Name</param>
        public DuplicateDetectDocument(DocumentAction action,
                                       String[] keys,
                                       UInt32 SequenceNumber,
                                       Byte[] Image,
                                       DateTime processed,
                                       int BatchNumber,
                                       String instanceName)
        {
            InitDoc(action, keys, SequenceNumber, Image, processed, BatchNumber, instanceName);
        }
    }
}
