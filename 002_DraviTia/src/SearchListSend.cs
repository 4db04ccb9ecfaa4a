using System.Collections.Generic;
using System.Xml;

namespace DraviTia
{
    //  SearchListSend: this class defines a message to send a search list to CA.Control when there is a change
    //  in the search list
    //
    //  Uses the following external libraries or packages:
    //
    //  * System.Xml
    //  * System.Collections.Generic
    //
    public class SearchListSend : CAMessage
    {
        //
        //  Operation: this field defines the operation the client is requesting the server to execute
        //  AP -> CA.Control
        //
        private OperationMode opmode;
        private List<string> searchList;

        /// <summary>
        /// Operation: this field defines the operation the client is requesting the server to 
        /// execute AP -> CA.Control; this is a read only property
        /// </summary>
        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }

        /// <summary>
        /// The search list
        /// </summary>
        public List<string> SearchList
        {
            get
            {
                return searchList;
            }
        }

        //  SearchListSend: this constructors generates an XML document with the message for search list
        /// <summary>
        /// Class constructor.  This constructor generates a new CAMessage of type SearchListSend
        /// </summary>
        /// <param name="op">The operation mode</param>
        /// <param name="searchList">The search list</param>
        public SearchListSend(OperationMode op, List<string> searchList)
        {
            opmode = op;
            this.searchList = searchList;
            InitializeMessage();
            XmlElement messageBranch = Doc.CreateElement(this.Type.ToString());
            messageBranch.SetAttribute("responseType", "AckNak");
            XmlElement onlyDocElement = Doc.CreateElement("Operation");
            XmlText text = Doc.CreateTextNode(System.Enum.GetName(typeof(OperationMode), opmode));
            onlyDocElement.AppendChild(text);
            messageBranch.AppendChild(onlyDocElement);
            onlyDocElement = Doc.CreateElement("SearchList");
            onlyDocElement.SetAttribute("count", searchList.Count.ToString());
            foreach (string item in searchList)
            {
                XmlElement childDocElement = Doc.CreateElement("SearchEntry");
                childDocElement.InnerText = item;
                onlyDocElement.AppendChild(childDocElement);
            }
            messageBranch.AppendChild(onlyDocElement);
            Doc.FirstChild.AppendChild(messageBranch);
        }

        //  SearchListSend: this constructor builds the message based on the XML document
        /// <summary>
        /// Class constructor.  This constructor builds the message from an XML representation
        /// </summary>
        /// <param name="DocIn">The XML representation of the message</param>
        public SearchListSend(XmlDocument DocIn)
        {
            Doc = DocIn;
            XmlNode node = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)System.Enum.Parse(typeof(OperationMode), node.FirstChild.Value.ToString());
            XmlNodeList nl = Doc.GetElementsByTagName("SearchList");
            if (nl.Count > 0)
            {
                node = nl.Item(0);
                this.searchList = new List<string>();
                if (node.HasChildNodes)
                {
                    foreach (XmlNode item in node.ChildNodes)
                    {
                        searchList.Add(item.InnerText);
                    }
                }
            }
        }

        /// <summary>
        /// The type of the current message
        /// </summary>
        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.SearchListSend;
            }
        }
    }
}
