using System;
using System.ServiceModel;
using System.Xml;
using static DraviTia.FlexLog;

namespace DraviTia
{
    public class CALoggingMessage : CAMessage
    {
        public CALoggingMessage(string M, LogLevel L)
        {
            this.mes = M;
            this.logV = L;
            this.InitializeMessage();
            XmlElement CALoggingmessage = Doc.CreateElement("CALoggingMessage");


            XmlElement oper = Doc.CreateElement("LoggingVerbosity");
            XmlText t = Doc.CreateTextNode(System.Enum.GetName(typeof(FlexLog.LogLevel), logV));
            oper.AppendChild(t);
            CALoggingmessage.AppendChild(oper);

            oper = Doc.CreateElement("Message");
            
            if (mes != null)
            {
                t = Doc.CreateTextNode(mes);
                oper.AppendChild(t);
            }

            CALoggingmessage.AppendChild(oper);

            Doc.FirstChild.AppendChild(CALoggingmessage);
        }

        public CALoggingMessage(XmlDocument DocIn)
        {
            Doc = DocIn;
            XmlNode A;

            XmlNodeList B = Doc.GetElementsByTagName("Message");

            if (B.Count > 0)
            {
                A = B.Item(0);
                if (A.HasChildNodes)
                    mes = A.FirstChild.Value.ToString();
            }

          
            A = Doc.GetElementsByTagName("LoggingVerbosity").Item(0);
            logV = (LogLevel)Enum.Parse(typeof(LogLevel), A.FirstChild.Value.ToString());
        }

        private string mes;
        private LogLevel logV;

        public string Message
        { get { return this.mes; } }

        public LogLevel Verbosity
        { get { return this.logV; } }


        public override CAMessageType Type
        { get { return CAMessageType.CALoggingMessage; } }
    }
}
