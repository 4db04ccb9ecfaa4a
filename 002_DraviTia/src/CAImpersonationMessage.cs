using System;
using System.Xml;
namespace DraviTia
{
    public class CAImpersonationMessage : CAMessage
    {
        private OperationMode opmode;
        private string required;
        private string userName;
        private string password;
        private string domain;
        private string type; // This is the impersonation "Type" which is a security level - see CR_Component\CR_SourceSDK\crview.h

        /// <summary>
        /// Gets the impersonation required flag.
        /// </summary>
        public string ImpersonationRequired
        {
            get
            {
                if (required == null)
                    required = "False";
                return required;
            }
        }
        /// <summary>
        /// Gets the user name.
        /// </summary>
        public string ImpersonationName
        {
            get 
            {
                if (userName == null)
                    userName = "";
                return userName;
            }
        }
        /// <summary>
        /// Gets the impersonation password.
        /// </summary>
        public string ImpersonationPassword
        {
            get 
            {
                if (password == null)
                    password = "";
                return password;
            }
        }
        /// <summary>
        /// Gets the impersonation domain.
        /// </summary>
        public string ImpersonationDomain
        {
            get 
            {
                if (domain == null)
                    domain = "";
                return domain;
            }
        }
        /// <summary>
        /// Gets the impersonation type.
        /// </summary>
        public string ImpersonationType
        {
            get
            {
                if (type == null)
                    type = "9"; // Default value = 9: "Value Meaning" CocurrentUser securty level to allow the user to logon when no other user is logged on.
                               // See CR_Component\CR_SourceSDK\crview.h
                return type;
            }
        }
        /// <summary>
        /// Gets the Operation Mode.
        /// </summary>
        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }

        public CAImpersonationMessage(OperationMode op, string ImpersonationReq, string ImperosnationUserName,
                                      string ImpersonationPwrd, string ImpersonationDom)
        {
            opmode = op;
            required = ImpersonationReq;
            userName = ImperosnationUserName;
            password = ImpersonationPwrd;
            domain = ImpersonationDom;

            InitializeMessage();
            //derived classes really only need to specify type,
            //but I want to view it with xmlwriter
            XmlElement xTop = Doc.CreateElement("CAImpersonationMessage");

            //operation is required, so put it in
            XmlElement xSub = Doc.CreateElement("Operation");
            XmlText opElText = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            xSub.AppendChild(opElText);
            xTop.AppendChild(xSub);

            //Implication required flag
            xSub = Doc.CreateElement("ImpersonationRequired");
            if (required != null)
            {
                opElText = Doc.CreateTextNode(required);
                xSub.AppendChild(opElText);
            }
            xTop.AppendChild(xSub);

            //username
            xSub = Doc.CreateElement("ImpersonationUserName");
            if (userName != null)
            {
                opElText = Doc.CreateTextNode(userName);
                xSub.AppendChild(opElText);
            }
            xTop.AppendChild(xSub);

            //password
            xSub = Doc.CreateElement("ImpersonationPassword");
            if (password != null)
            {
                opElText = Doc.CreateTextNode(password);
                xSub.AppendChild(opElText);
            }
            xTop.AppendChild(xSub);

            //domain
            xSub = Doc.CreateElement("ImpersonationDomain");
            if (domain != null)
            {
                opElText = Doc.CreateTextNode(domain);
                xSub.AppendChild(opElText);
            }
            xTop.AppendChild(xSub);
            Doc.FirstChild.AppendChild(xTop);
        }

        public CAImpersonationMessage(OperationMode op, string ImpersonationReq, string ImperosnationUserName,
                                      string ImpersonationPwrd, string ImpersonationDom, string ImpersionationSecurityType)
        {
            opmode = op;
            required = ImpersonationReq;
            userName = ImperosnationUserName;
            password = ImpersonationPwrd;
            domain = ImpersonationDom;
            type = ImpersionationSecurityType;

            InitializeMessage();
            //derived classes really only need to specify type,
            //but I want to view it with xmlwriter
            XmlElement xTop = Doc.CreateElement("CAImpersonationMessage");

            //operation is required, so put it in
            XmlElement xSub = Doc.CreateElement("Operation");
            XmlText opElText = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            xSub.AppendChild(opElText);
            xTop.AppendChild(xSub);

            //Implication required flag
            xSub = Doc.CreateElement("ImpersonationRequired");
            if (required != null)
            {
                opElText = Doc.CreateTextNode(required);
                xSub.AppendChild(opElText);
            }
            xTop.AppendChild(xSub);

            //username
            xSub = Doc.CreateElement("ImpersonationUserName");
            if (userName != null)
            {
                opElText = Doc.CreateTextNode(userName);
                xSub.AppendChild(opElText);
            }
            xTop.AppendChild(xSub);

            //password
            xSub = Doc.CreateElement("ImpersonationPassword");
            if (password != null)
            {
                opElText = Doc.CreateTextNode(password);
                xSub.AppendChild(opElText);
            }
            xTop.AppendChild(xSub);

            //domain
            xSub = Doc.CreateElement("ImpersonationDomain");
            if (domain != null)
            {
                opElText = Doc.CreateTextNode(domain);
                xSub.AppendChild(opElText);
            }
            xTop.AppendChild(xSub);

            //impersonation security type
            xSub = Doc.CreateElement("ImpersonationType");
            if (type != null)
            {
                opElText = Doc.CreateTextNode(type);
                xSub.AppendChild(opElText);
            }
            xTop.AppendChild(xSub);
            Doc.FirstChild.AppendChild(xTop);
        }
        /// <summary>
        /// Used for sending impersontion state request message for a response.
        /// </summary>
        /// <param name="op"></param>
        /// <param name="ImpersonationReq"></param>
        public CAImpersonationMessage(OperationMode op, string ImpersonationReq)
        {
            opmode = op;
            required = ImpersonationReq;

            InitializeMessage();
            //derived classes really only need to specify type,
            //but I want to view it with xmlwriter
            XmlElement xTop = Doc.CreateElement("CAImpersonationMessage");

            //operation is required, so put it in
            XmlElement xSub = Doc.CreateElement("Operation");
            XmlText opElText = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            xSub.AppendChild(opElText);
            xTop.AppendChild(xSub);

            //Implication required flag
            xSub = Doc.CreateElement("ImpersonationRequired");
            if (required != null)
            {
                opElText = Doc.CreateTextNode(required);
                xSub.AppendChild(opElText);
            }
            xTop.AppendChild(xSub);

            Doc.FirstChild.AppendChild(xTop);
        }

        public CAImpersonationMessage(OperationMode op)
        {
            opmode = op;
            this.InitializeMessage();

            XmlElement xTop = Doc.CreateElement("CAImpersonationMessage");

            //operation is required, so put it in
            XmlElement xSub = Doc.CreateElement("Operation");
            XmlText opElText = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            xSub.AppendChild(opElText);
            xTop.AppendChild(xSub);

            Doc.FirstChild.AppendChild(xTop);
        }
        public CAImpersonationMessage(XmlDocument DocIn)
        {
            Doc = DocIn;
            XmlNode op = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)Enum.Parse(typeof(OperationMode), op.FirstChild.Value.ToString());
            XmlNodeList xl = Doc.GetElementsByTagName("ImpersonationRequired");
            if (xl.Count > 0)
            {
                XmlNode xSub = xl.Item(0);
                if (xSub.HasChildNodes)
                    required = xSub.FirstChild.Value.ToString();
            }
            xl = Doc.GetElementsByTagName("ImpersonationUserName");
            if (xl.Count > 0)
            {
                XmlNode xSub = xl.Item(0);
                if (xSub.HasChildNodes)
                    userName = xSub.FirstChild.Value.ToString();
            }
            xl = Doc.GetElementsByTagName("ImpersonationPassword");
            if (xl.Count > 0)
            {
                XmlNode xSub = xl.Item(0);
                if (xSub.HasChildNodes)
                    password = xSub.FirstChild.Value.ToString();
            }
            xl = Doc.GetElementsByTagName("ImpersonationDomain");
            if (xl.Count > 0)
            {
                XmlNode xSub = xl.Item(0);
                if (xSub.HasChildNodes)
                    domain = xSub.FirstChild.Value.ToString();
            }
            xl = Doc.GetElementsByTagName("ImpersonationType");
            if (xl.Count > 0)
            {
                XmlNode xSub = xl.Item(0);
                if (xSub.HasChildNodes)
                    type = xSub.FirstChild.Value.ToString();
            }
        }
        public override CAMessageType Type
        {
            get { return CAMessageType.CAImpersonationMessage; }
        }
    }
}
