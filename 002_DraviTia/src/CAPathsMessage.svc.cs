using System;
using System.ServiceModel;
using System.Xml;

namespace DraviTia
{
    public class CAPathsMessage : CAMessage
    {
        private OperationMode opmode;
        private string path;
        private string[] paths;


        public OperationMode Operation
        {
            get { return opmode; }
        }

        public string Path
        {
            get
            {
                if (path == null)
                    path = "";

                return path;
            }
        }

        public string[] Paths
        {
            get
            {
                if (paths == null)
                {
                    paths = new string[1];
                    paths[0] = Path;
                }

                return paths;
            }
        }

        public CAPathsMessage(OperationMode op, string CAPath)
        {
            opmode = op;
            path = CAPath;

            InitializeMessage();

            XmlElement CAPathmessage = Doc.CreateElement("CAPathsMessage");
            
            XmlElement oper = Doc.CreateElement("Operation");
            XmlText t = Doc.CreateTextNode(System.Enum.GetName(typeof(OperationMode), opmode));
            oper.AppendChild(t);
            CAPathmessage.AppendChild(oper);

            oper = Doc.CreateElement("Path");

            if (path != null)
            {
                t = Doc.CreateTextNode(path);
                oper.AppendChild(t);
            }

            CAPathmessage.AppendChild(oper);

            Doc.FirstChild.AppendChild(CAPathmessage);

        }

        public CAPathsMessage(OperationMode op, string[] CAPaths)
        {
            opmode = op;
            paths = CAPaths;

            InitializeMessage();

            XmlElement CAPathmessage = Doc.CreateElement("CAPathsMessage");

            XmlElement oper = Doc.CreateElement("Operation");
            XmlText t = Doc.CreateTextNode(System.Enum.GetName(typeof(OperationMode), opmode));
            oper.AppendChild(t);
            CAPathmessage.AppendChild(oper);

            XmlElement path = Doc.CreateElement("Paths");
            CAPathmessage.AppendChild(path);

            if (paths != null)
            {
                int newInd = 0;

                foreach (string s in paths)
                {

                    if (s != null)
                    {
                        oper = Doc.CreateElement("Paths" + newInd);
                        t = Doc.CreateTextNode(s);
                        oper.AppendChild(t);
                        path.AppendChild(oper);
                        newInd++;
                    }
                }
            }

            Doc.FirstChild.AppendChild(CAPathmessage);
        }

        public CAPathsMessage(OperationMode op)
        {
            opmode = op;

            InitializeMessage();

            XmlElement CAPathmessage = Doc.CreateElement("CAPathsMessage");


            XmlElement oper = Doc.CreateElement("Operation");
            XmlText t = Doc.CreateTextNode(System.Enum.GetName(typeof(OperationMode), opmode));
            oper.AppendChild(t);
            CAPathmessage.AppendChild(oper);

            Doc.FirstChild.AppendChild(CAPathmessage);
        }

        public CAPathsMessage(XmlDocument DocIn)
        {
            Doc = DocIn;
           
            XmlNode A = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)Enum.Parse(typeof(OperationMode), A.FirstChild.Value.ToString());

            XmlNodeList B = Doc.GetElementsByTagName("Path");

            if (B.Count > 0)
            {
                A = B.Item(0);
                if (A.HasChildNodes)
                    path = A.FirstChild.Value.ToString();
            }

            B = Doc.GetElementsByTagName("Paths");

            if (B.Count > 0)
            {
                A = B.Item(0);
                B = A.ChildNodes;

                if (B.Count > 0)
                {
                    paths = new string[B.Count];

                    for (int i = 0; i < paths.Length; i++)
                    {
                        A = B.Item(i);
                        paths[i] = A.HasChildNodes ? A.FirstChild.Value.ToString() : "";
                    }
                }
            }


        }

        public override CAMessageType Type
        { get { return CAMessageType.CAPathsMessage; } }
    }
}
