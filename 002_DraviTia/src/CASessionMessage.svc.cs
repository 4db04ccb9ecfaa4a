using System;
using System.ServiceModel;
using System.Xml;
using static DraviTia.FlexLog;

namespace DraviTia
{
    public class CASessionMessage : CAMessage
    {
        #region Constructors
        public CASessionMessage(LogLevel L, StatusNotification S, EWNotification N)
        {
            log = L;
            Stat = S;
            Notif = N;
            this.InitializeMessage();
            XmlElement CAStatusmessage = Doc.CreateElement("CASessionMessage");


            XmlElement oper = Doc.CreateElement("LoggingVerbosity");
            XmlText t = Doc.CreateTextNode(System.Enum.GetName(typeof(FlexLog.LogLevel), log));
            oper.AppendChild(t);
            CAStatusmessage.AppendChild(oper);

            oper = Doc.CreateElement("StatusNotification");
            t = Doc.CreateTextNode(System.Enum.GetName(typeof(StatusNotification), Stat));
            oper.AppendChild(t);
            CAStatusmessage.AppendChild(oper);

            oper = Doc.CreateElement("EWNotification");
            t = Doc.CreateTextNode(System.Enum.GetName(typeof(EWNotification), Notif));
            oper.AppendChild(t);
            CAStatusmessage.AppendChild(oper);

            Doc.FirstChild.AppendChild(CAStatusmessage);
        }

        public CASessionMessage(XmlDocument DocIn)
        {
            this.Doc = DocIn;

            XmlNode A = Doc.GetElementsByTagName("LoggingVerbosity").Item(0);
            log = (LogLevel)Enum.Parse(typeof(LogLevel), A.FirstChild.Value.ToString());

            A = Doc.GetElementsByTagName("StatusNotification").Item(0);
            Stat = (StatusNotification)Enum.Parse(typeof(StatusNotification), A.FirstChild.Value.ToString());

            A = Doc.GetElementsByTagName("EWNotification").Item(0);
            Notif = (EWNotification)Enum.Parse(typeof(EWNotification), A.FirstChild.Value.ToString());
           
        }
        #endregion

        #region Fields
        public LogLevel log;
        public StatusNotification Stat;
        public EWNotification Notif;
        #endregion
        public override CAMessageType Type
        { get { return CAMessageType.CASessionMessage; } }
    }
}
