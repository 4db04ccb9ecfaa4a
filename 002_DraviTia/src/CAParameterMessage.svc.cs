using System;
using System.ServiceModel;
using System.Xml;
using System.Collections.Specialized;

namespace DraviTia
{
    public class CAParameterMessage : CAMessage
    {
        private OperationMode opmode;
        private ParameterType paramtype;
        private NameValueCollection nvc;
        

        public OperationMode Operation
        {
            get { return opmode; }
        }
        
        public ParameterType ParameterType
        {
            get { return paramtype; }
        }
        
        public NameValueCollection Parameters
        {
            get
            {
                if (nvc == null)
                    return new NameValueCollection();
                else
                    return nvc;
            }
        }

        public CAParameterMessage(OperationMode op, ParameterType param, NameValueCollection attributes)
        {
            opmode = op;
            paramtype = param;
            nvc = attributes;
            
            InitializeMessage();
          
            XmlElement CAParammessage = Doc.CreateElement("CAParameterMessage");


            XmlElement oper = Doc.CreateElement("Operation");
            XmlText t = Doc.CreateTextNode(System.Enum.GetName(typeof(OperationMode), opmode));
            oper.AppendChild(t);
            CAParammessage.AppendChild(oper);

            oper = Doc.CreateElement("Parameter");
            t = Doc.CreateTextNode(System.Enum.GetName(typeof(ParameterType), paramtype));
            oper.AppendChild(t);
            CAParammessage.AppendChild(oper);

            XmlElement Param = Doc.CreateElement("Features");
            CAParammessage.AppendChild(Param);

            if (nvc != null)
            {
                foreach (string key in nvc.AllKeys)
                {
                        oper = Doc.CreateElement(key);
                        t = Doc.CreateTextNode(nvc.Get(key));
                        oper.AppendChild(t);
                        Param.AppendChild(oper);
                }
            }

            Doc.FirstChild.AppendChild(CAParammessage);
        }

        public CAParameterMessage(OperationMode op, ParameterType param)
        {
            opmode = op;
            paramtype = param;

            InitializeMessage();

            XmlElement CAParammessage = Doc.CreateElement("CAParameterMessage");


            XmlElement oper = Doc.CreateElement("Operation");
            XmlText t = Doc.CreateTextNode(System.Enum.GetName(typeof(OperationMode), opmode));
            oper.AppendChild(t);
            CAParammessage.AppendChild(oper);

            oper = Doc.CreateElement("Parameter");
            t = Doc.CreateTextNode(System.Enum.GetName(typeof(ParameterType), paramtype));
            oper.AppendChild(t);
            CAParammessage.AppendChild(oper);

            Doc.FirstChild.AppendChild(CAParammessage);
        }

        public CAParameterMessage(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode A = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)Enum.Parse(typeof(OperationMode),A.FirstChild.Value.ToString());


            A = Doc.GetElementsByTagName("Parameter").Item(0);
            paramtype = (ParameterType)Enum.Parse(typeof(ParameterType), A.FirstChild.Value.ToString());

            
            XmlNodeList B = Doc.GetElementsByTagName("Features");
            
            if (B.Count > 0)
            {
                A = B.Item(0);
                B = A.ChildNodes;
                if (null == nvc)
                    nvc = new NameValueCollection();
            }
            for (int i = 0; i < B.Count; i++)
            {
                XmlNode C = B.Item(i);

                nvc.Add(C.Name, C.InnerText);
            }
        }

        public override void AddProperty(string FeatureName, string Value)
        {
            if (null == nvc)
            {
                nvc = new NameValueCollection();
            }

            nvc.Add(FeatureName, Value);

            XmlNode A = Doc.GetElementsByTagName("Features").Item(0);
            if (A == null)
            {
                A = Doc.CreateElement("Features");
                Doc.GetElementsByTagName("CAParameterMessage").Item(0).AppendChild(A);
            }
            XmlElement Parameter = Doc.CreateElement(FeatureName);
            XmlText t = Doc.CreateTextNode(Value);
            Parameter.AppendChild(t);
            A.AppendChild(Parameter);
        }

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

        public override CAMessageType Type
        { get { return CAMessageType.CAParameterMessage; } }
    }
}
