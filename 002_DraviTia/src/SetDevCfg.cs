using System;
using System.Collections.Generic;

namespace DraviTia
{
    public class SetDevCfg : CAMessage
    {
        public override CAMessageType Type
        {
            get { return CAMessageType.SetDevCfg; }
        }

        private OperationMode opmode;

        public OperationMode Operation
        {
            get { return opmode; }
        }

        private string speed;

        private string autoStart;

        private string mode;

        private string depProcMode;

        private string currency;

        private string dpi;

        private string facing;

        private string depth;

        public string Depth
        {
            get { return depth; }
        }
        public string Facing
        {
            get { return facing; }
        }
        public string Dpi
        {
            get { return dpi; }
        }
        public string Currency
        {
            get { return currency; }
        }
        public string DepProcMode
        {
            get { return depProcMode; }
        }
        public string Mode
        {
            get { return mode; }
        }
        public string AutoStart
        {
            get { return autoStart; }
        }
        public string Speed
        {
            get { return speed; }
        }

        public SetDevCfg(OperationMode op, string speed, string autoStart, string mode, string depProcMode, string currency, string dpi, string facing, string depth)
        {
            opmode = op;
            this.speed = speed;
            this.autoStart = autoStart;
            this.mode = mode;
            this.depProcMode = depProcMode;
            this.currency = currency;
            this.dpi = dpi;
            this.facing = facing;
            this.depth = depth;
            InitializeMessage();

            System.Xml.XmlElement root = Doc.CreateElement(Type.ToString());
            root.SetAttribute("responseType", "AckNak");

            //comm operation
            System.Xml.XmlElement Comm = Doc.CreateElement("Operation");
            Comm.InnerText = opmode.ToString();
            root.AppendChild(Comm);

            //speed
            Comm = Doc.CreateElement("Speed");
            Comm.InnerText = speed;
            root.AppendChild(Comm);

            //auto start
            Comm = Doc.CreateElement("AutoStart");
            Comm.InnerText = autoStart;
            root.AppendChild(Comm);

            //mode
            Comm = Doc.CreateElement("Mode");
            Comm.InnerText = mode;
            root.AppendChild(Comm);

            //DEPROCMODE
            Comm = Doc.CreateElement("DepProcMode");
            Comm.InnerText = depProcMode;
            root.AppendChild(Comm);

            //Currency
            Comm = Doc.CreateElement("Currency");
            Comm.InnerText = currency;
            root.AppendChild(Comm);

            //Dpi
            Comm = Doc.CreateElement("DPI");
            Comm.InnerText = dpi;
            root.AppendChild(Comm);

            //Facing
            Comm = Doc.CreateElement("Facing");
            Comm.InnerText = facing;
            root.AppendChild(Comm);

            //Depth
            Comm = Doc.CreateElement("Depth");
            Comm.InnerText = depth;
            root.AppendChild(Comm);

            Doc.FirstChild.AppendChild(root);

        }
        public SetDevCfg(System.Xml.XmlDocument DocIn)
        {
            Doc = DocIn;
            System.Xml.XmlNode Operation = Doc.GetElementsByTagName("Operation").Item(0);

            opmode = (OperationMode)Enum.Parse(typeof(OperationMode), Operation.FirstChild.Value.ToString());

            System.Xml.XmlNodeList List = Doc.GetElementsByTagName("Speed");
            if (List.Count > 0) speed = List.Item(0).InnerText;

            List = Doc.GetElementsByTagName("AutoStart");

            if (List.Count > 0) autoStart = List.Item(0).InnerText;

            List = Doc.GetElementsByTagName("Mode");

            if (List.Count > 0) mode = List.Item(0).InnerText;

            List = Doc.GetElementsByTagName("DepProcMode");

            if (List.Count > 0) depProcMode = List.Item(0).InnerText;

            List = Doc.GetElementsByTagName("Currency");

            if (List.Count > 0) currency = List.Item(0).InnerText;

            List = Doc.GetElementsByTagName("DPI");

            if (List.Count > 0) dpi = List.Item(0).InnerText;

            List = Doc.GetElementsByTagName("Facing");

            if (List.Count > 0) facing = List.Item(0).InnerText;

            List = Doc.GetElementsByTagName("Depth");

            if (List.Count > 0) depth = List.Item(0).InnerText;
        }

      
    }
}
