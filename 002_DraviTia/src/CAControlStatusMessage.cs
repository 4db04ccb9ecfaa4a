using System;
using System.Collections.Specialized;
using System.Xml;

namespace DraviTia
{
    public class CAControlStatusMessage : CAMessage
    {
        private NameValueCollection nvc;
        ControlStatus ewn;
        private ResponseMode rm;

        /// <summary>
        /// Assigns a value to a string using a key value
        /// </summary>
        /// <param name="FeatureName">Key Value</param>
        /// <param name="Value">Value to assign to key</param>
        public override void AddProperty(string FeatureName, string Value)
        {
            if (null == nvc)
            {
                nvc = new NameValueCollection();
            }
            nvc.Add(FeatureName, Value);

            XmlNode node = Doc.GetElementsByTagName("Features").Item(0);
            XmlElement element = Doc.CreateElement(FeatureName);
            XmlText elementValue = Doc.CreateTextNode(Value);
            element.AppendChild(elementValue);
            node.AppendChild(element);
        }

        /// <summary>
        /// Retrieves the value associated with a key
        /// </summary>
        /// <param name="FeatureName">Key value to look up</param>
        /// <returns></returns>
        public override string GetProperty(string FeatureName)
        {
            try
            {
                return nvc.Get(FeatureName);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the option of the CAControlStatusMessage
        /// </summary>
        public ControlStatus Option
        {
            get { return ewn; }
        }

        /// <summary>
        /// Returns the response mode of the CA Control Status Message
        /// </summary>
        public ResponseMode Response
        {
            get { return rm; }
        }

        /// <summary>
        /// CAControlStatusMessage literal constructor
        /// </summary>
        /// <param name="E">Returns/Sets the Status</param>
        /// <param name="R">Tells the client host to return the message or broadcast it</param>
        /// <param name="Features">NameValueCollection of feature names and values</param>
        public CAControlStatusMessage(ControlStatus E,
                                      ResponseMode R,
                                      NameValueCollection Features)
        {
            ewn = E;
            nvc = Features;
            rm = R;

            InitializeMessage();
            XmlElement messageNode = Doc.CreateElement("CAControlStatusMessage");

            XmlElement featureElement = Doc.CreateElement("ControlStatus");
            XmlText featuretxt = Doc.CreateTextNode(Enum.GetName(typeof(ControlStatus), ewn));
            featureElement.AppendChild(featuretxt);
            messageNode.AppendChild(featureElement);

            featureElement = Doc.CreateElement("ResponseMode");
            featuretxt = Doc.CreateTextNode(Enum.GetName(typeof(ResponseMode), rm));
            featureElement.AppendChild(featuretxt);
            messageNode.AppendChild(featureElement);

            XmlElement featuresElement = Doc.CreateElement("Features");
            messageNode.AppendChild(featuresElement);

            if (null != nvc)
            {
                foreach (string s in nvc.AllKeys)
                {
                    featureElement = Doc.CreateElement(s);
                    featuretxt = Doc.CreateTextNode(nvc.Get(s));
                    featureElement.AppendChild(featuretxt);
                    featuresElement.AppendChild(featureElement);
                }
            }

            Doc.FirstChild.AppendChild(messageNode);

        }

        /// <summary>
        /// Construcor intended to parse incoming document
        /// </summary>
        /// <param name="DocIn">Incoming Xml document</param>
        public CAControlStatusMessage(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode docEle = Doc.GetElementsByTagName("ControlStatus").Item(0);
            ewn = (ControlStatus)Enum.Parse(typeof(ControlStatus), docEle.FirstChild.Value.ToString());

            docEle = Doc.GetElementsByTagName("ResponseMode").Item(0);
            rm = (ResponseMode)Enum.Parse(typeof(ResponseMode), docEle.FirstChild.Value.ToString());

            XmlNode childElement = Doc.GetElementsByTagName("Features").Item(0);
            XmlNodeList featureList = childElement.ChildNodes;

            if (null == nvc)
            {
                nvc = new NameValueCollection();
            }

            for (int i = 0; i < featureList.Count; i++)
            {
                XmlNode num = featureList.Item(i);
                nvc.Add(num.Name, null == num.FirstChild ? string.Empty : num.FirstChild.Value.ToString());
            }
        }

        /// <summary>
        /// Overridden type to return CAMessage Type
        /// </summary>
        public override CAMessageType Type
        {
            get { return CAMessageType.CAControlStatusMessage; }
        }
    }
}
