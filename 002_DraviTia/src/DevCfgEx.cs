using System;
using System.Xml;

namespace DraviTia
{
    public class DevCfgEx : CAMessage
    {
        private OperationMode opmode;
        private string speed;
        private string autoStart;
        private string mode;
        private string currency;
        private string version;

        private string currencydpi;
        private string currencyfacing;
        private string currencydepth;
        private string currencyenabled;
        private string currencysize;

        private string checkdpi;
        private string checkfacing;
        private string checkdepth;
        private string checkenabled;
        private string checksize;

        private string ticketdpi;
        private string ticketfacing;
        private string ticketdepth;
        private string ticketenabled;
        private string ticketsize;

        private string genericdpi;
        private string genericfacing;
        private string genericdepth;
        private string genericenabled;
        private string genericsize;

        private string slipenabled;

        public override CAMessageType Type { get { return CAMessageType.DevCfgEx;  } }

        public OperationMode Operation { get { return opmode; } }
        public string Version { get { return version; } }
        public string Currency { get { return currency; } }

        public string Mode { get { return mode; } }
        public string AutoStart { get { return autoStart; } }
        public string Speed { get { return speed; } }

        public string CurrencyDepth { get { return currencydepth; } }
        public string CurrencyFacing { get { return currencyfacing; } }
        public string CurrencySize { get { return currencysize; } }
        public string CurrencyDpi { get { return currencydpi; } }
        public Boolean CurrencyEnabled { get { return ("ON".Equals(currencyenabled)); } }

        public string CheckDepth { get { return checkdepth; } }
        public string CheckFacing { get { return checkfacing; } }
        public string CheckSize { get { return checksize; } }
        public string CheckDpi { get { return checkdpi; } }
        public Boolean CheckEnabled { get { return (checkenabled.Equals("ON")); } }

        public string TicketDepth { get { return ticketdepth; } }
        public string TicketFacing { get { return ticketfacing; } } 
        public string TicketSize { get { return ticketsize; } }
        public string TicketDpi { get { return ticketdpi; } }
        public Boolean TicketEnabled { get { return (ticketenabled.Equals("ON")); } }

        public string GenericDepth { get { return genericdepth; } }
        public string GenericFacing { get { return genericfacing; } }
        public string GenericSize { get { return genericsize; } }
        public string GenericDpi { get { return genericdpi; } }
        public Boolean GenericEnabled { get { return (genericenabled.Equals("ON")); } }

        public Boolean SlipEnabled { get { return (slipenabled.Equals("ON")); } }
        

        public DevCfgEx(OperationMode op, string version, string speed, string autoStart, string mode, string currency,
            string  currencyEnable, string currencydpi, string currencysize, string currencyfacing, string currencydepth,
            string checkEnable, string checkdpi, string checksize, string checkfacing, string checkdepth,
            string ticketEnable, string ticketdpi, string ticketsize, string ticketfacing, string ticketdepth,
            string genericEnable, string genericdpi, string genericsize, string genericfacing, string genericdepth,
            string slipEnable)
        {
            opmode = op;
            this.speed = speed;
            this.autoStart = autoStart;
            this.mode = mode;
            this.currency = currency;

            this.currencydpi = currencydpi;
            this.currencyfacing = currencyfacing;
            this.currencydepth = currencydepth;
            this.currencyenabled = currencyEnable;
            this.currencysize = currencysize;

            this.checkdpi = checkdpi;
            this.checkfacing = checkfacing;
            this.checkdepth = checkdepth;
            this.checkenabled = checkEnable;
            this.checksize = checksize;

            this.ticketdpi = ticketdpi;
            this.ticketfacing = ticketfacing;
            this.ticketdepth = ticketdepth;
            this.ticketenabled = ticketEnable;
            this.ticketsize = ticketsize;

            this.genericdpi = genericdpi;
            this.genericfacing = genericfacing;
            this.genericdepth = genericdepth;
            this.genericenabled = genericEnable;
            this.genericsize = genericsize;

            this.slipenabled = slipEnable;
            this.version = version;

            InitializeMessage();

            
            XmlElement MessageElem = Doc.CreateElement(this.Type.ToString());
            MessageElem.SetAttribute("responseType", "AckNak");

            XmlElement temp = Doc.CreateElement("Operation");
            temp.InnerText = opmode.ToString();
            MessageElem.AppendChild(temp);
            temp = Doc.CreateElement("Version");
            temp.InnerText = version;
            MessageElem.AppendChild(temp);
            temp = Doc.CreateElement("Speed");
            temp.InnerText = speed;
            MessageElem.AppendChild(temp);
            temp = Doc.CreateElement("AutoStart");
            temp.InnerText = autoStart;
            MessageElem.AppendChild(temp);
            temp = Doc.CreateElement("Mode");
            temp.InnerText = mode;
            MessageElem.AppendChild(temp);
            temp = Doc.CreateElement("Currency");
            temp.InnerText = currency;
            MessageElem.AppendChild(temp);

            XmlElement Settings = Doc.CreateElement("CurrencySettings");
            MessageElem.AppendChild(Settings);
            temp = Doc.CreateElement("Enabled");
            temp.InnerText = currencyenabled;
            Settings.AppendChild(temp);
            temp = Doc.CreateElement("DPI");
            temp.InnerText = currencydpi;
            Settings.AppendChild(temp);
            temp = Doc.CreateElement("Facing");
            temp.InnerText = currencyfacing;
            Settings.AppendChild(temp);
            temp = Doc.CreateElement("Depth");
            temp.InnerText = currencydepth;
            Settings.AppendChild(temp);
            temp = Doc.CreateElement("Size");
            temp.InnerText = currencysize;
            Settings.AppendChild(temp);

            Settings = Doc.CreateElement("CheckSettings");
            MessageElem.AppendChild(Settings);
            temp = Doc.CreateElement("Enabled");
            temp.InnerText = checkenabled;
            Settings.AppendChild(temp);
            temp = Doc.CreateElement("DPI");
            temp.InnerText = checkdpi;
            Settings.AppendChild(temp);
            temp = Doc.CreateElement("Facing");
            temp.InnerText = checkfacing;
            Settings.AppendChild(temp);
            temp = Doc.CreateElement("Depth");
            temp.InnerText = checkdepth;
            Settings.AppendChild(temp);
            temp = Doc.CreateElement("Size");
            temp.InnerText = checksize;
            Settings.AppendChild(temp);

            Settings = Doc.CreateElement("TicketSettings");
            MessageElem.AppendChild(Settings);
            temp = Doc.CreateElement("Enabled");
            temp.InnerText = ticketenabled;
            Settings.AppendChild(temp);
            temp = Doc.CreateElement("DPI");
            temp.InnerText = ticketdpi;
            Settings.AppendChild(temp);
            temp = Doc.CreateElement("Facing");
            temp.InnerText = ticketfacing;
            Settings.AppendChild(temp);
            temp = Doc.CreateElement("Depth");
            temp.InnerText = ticketdepth;
            Settings.AppendChild(temp);
            temp = Doc.CreateElement("Size");
            temp.InnerText = ticketsize;
            Settings.AppendChild(temp);

            Settings = Doc.CreateElement("GenericSettings");
            MessageElem.AppendChild(Settings);
            temp = Doc.CreateElement("Enabled");
            temp.InnerText = genericenabled;
            Settings.AppendChild(temp);
            temp = Doc.CreateElement("DPI");
            temp.InnerText = genericdpi;
            Settings.AppendChild(temp);
            temp = Doc.CreateElement("Facing");
            temp.InnerText = genericfacing;
            Settings.AppendChild(temp);
            temp = Doc.CreateElement("Depth");
            temp.InnerText = genericdepth;
            Settings.AppendChild(temp);
            temp = Doc.CreateElement("Size");
            temp.InnerText = genericsize;
            Settings.AppendChild(temp);

            Settings = Doc.CreateElement("SlipSettings");
            MessageElem.AppendChild(Settings);
            temp = Doc.CreateElement("Enabled");
            temp.InnerText = slipenabled;
            Settings.AppendChild(temp);
            
            Doc.FirstChild.AppendChild(MessageElem);
        }

        public DevCfgEx(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode temp1 = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)OperationMode.Parse(typeof(OperationMode), temp1.FirstChild.Value.ToString());

            XmlNodeList temp = Doc.GetElementsByTagName("Speed");
            if (temp.Count > 0)
                speed = temp.Item(0).InnerText;

            temp = Doc.GetElementsByTagName("Version");
            if (temp.Count > 0)
                version = temp.Item(0).InnerText;

            temp = Doc.GetElementsByTagName("AutoStart");
            if (temp.Count > 0)
                autoStart = temp.Item(0).InnerText;

            temp = Doc.GetElementsByTagName("Mode");
            if (temp.Count > 0)
                mode = temp.Item(0).InnerText;

            temp = Doc.GetElementsByTagName("Currency");
            if (temp.Count > 0)
                currency = temp.Item(0).InnerText;

            temp = Doc.SelectNodes("/CAMessage/DevCfgEx/CurrencySettings/DPI");
            if (temp.Count > 0)
                currencydpi = temp.Item(0).InnerText;

            temp = Doc.SelectNodes("/CAMessage/DevCfgEx/CurrencySettings/Facing");
            if (temp.Count > 0)
                currencyfacing = temp.Item(0).InnerText;

            temp = Doc.SelectNodes("/CAMessage/DevCfgEx/CurrencySettings/Depth");
            if (temp.Count > 0)
                currencydepth = temp.Item(0).InnerText;

            temp = Doc.SelectNodes("/CAMessage/DevCfgEx/CurrencySettings/Enabled");
            if (temp.Count > 0)
                currencyenabled = temp.Item(0).InnerText;

            temp = Doc.SelectNodes("/CAMessage/DevCfgEx/CurrencySettings/Size");
            if (temp.Count > 0)
                currencysize = temp.Item(0).InnerText;


            temp = Doc.SelectNodes("/CAMessage/DevCfgEx/CheckSettings/DPI");
            if (temp.Count > 0)
                checkdpi = temp.Item(0).InnerText;

            temp = Doc.SelectNodes("/CAMessage/DevCfgEx/CheckSettings/Facing");
            if (temp.Count > 0)
                checkfacing = temp.Item(0).InnerText;

            temp = Doc.SelectNodes("/CAMessage/DevCfgEx/CheckSettings/Depth");
            if (temp.Count > 0)
                checkdepth = temp.Item(0).InnerText;

            temp = Doc.SelectNodes("/CAMessage/DevCfgEx/CheckSettings/Enabled");
            if (temp.Count > 0)
                checkenabled = temp.Item(0).InnerText;

            temp = Doc.SelectNodes("/CAMessage/DevCfgEx/CheckSettings/Size");
            if (temp.Count > 0)
                checksize = temp.Item(0).InnerText;


            temp = Doc.SelectNodes("/CAMessage/DevCfgEx/TicketSettings/DPI");
            if (temp.Count > 0)
                ticketdpi = temp.Item(0).InnerText;

            temp = Doc.SelectNodes("/CAMessage/DevCfgEx/TicketSettings/Facing");
            if (temp.Count > 0)
                ticketfacing = temp.Item(0).InnerText;

            temp = Doc.SelectNodes("/CAMessage/DevCfgEx/TicketSettings/Depth");
            if (temp.Count > 0)
                ticketdepth = temp.Item(0).InnerText;

            temp = Doc.SelectNodes("/CAMessage/DevCfgEx/TicketSettings/Enabled");
            if (temp.Count > 0)
                ticketenabled = temp.Item(0).InnerText;

            temp = Doc.SelectNodes("/CAMessage/DevCfgEx/TicketSettings/Size");
            if (temp.Count > 0)
                ticketsize = temp.Item(0).InnerText;

            temp = Doc.SelectNodes("/CAMessage/DevCfgEx/GenericSettings/DPI");
            if (temp.Count > 0)
                genericdpi = temp.Item(0).InnerText;

            temp = Doc.SelectNodes("/CAMessage/DevCfgEx/GenericSettings/Facing");
            if (temp.Count > 0)
                genericfacing = temp.Item(0).InnerText;

            temp = Doc.SelectNodes("/CAMessage/DevCfgEx/GenericSettings/Depth");
            if (temp.Count > 0)
                genericdepth = temp.Item(0).InnerText;

            temp = Doc.SelectNodes("/CAMessage/DevCfgEx/GenericSettings/Enabled");
            if (temp.Count > 0)
                genericenabled = temp.Item(0).InnerText;

            temp = Doc.SelectNodes("/CAMessage/DevCfgEx/GenericSettings/Size");
            if (temp.Count > 0)
                genericsize = temp.Item(0).InnerText;

            temp = Doc.SelectNodes("/CAMessage/DevCfgEx/SlipSettings/Enabled");
            if (temp.Count > 0)
                slipenabled = temp.Item(0).InnerText;   

        }
        
    }
}
