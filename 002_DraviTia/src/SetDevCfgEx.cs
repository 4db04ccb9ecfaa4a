/*
 * Builds or reads the extended device configuration message: speed, auto-start, mode and currency,
 * plus a settings block for each of four document kinds (currency, check, ticket, generic) and a
 * slip block that holds only Enabled. Every value is kept and sent as an uninterpreted string. The
 * outgoing constructor copies its 26 arguments into fields and writes them under the Doc set up by
 * InitializeMessage. The XmlDocument constructor reads them back. It uses tag-name lookups for the
 * unique top-level elements and absolute paths for the per-kind settings, whose child names repeat
 * across the blocks.
 */
using System;
using System.Xml;

namespace DraviTia
{
    public class SetDevCfgEx : CAMessage
    {
        /// <summary>
        /// The only typed field. All the others are raw strings that are passed through without
        /// validation.
        /// </summary>
        private OperationMode opmode;
        private string speed;
        private string autoStart;
        private string mode;
        private string currency;

        /// <summary>
        /// One group of five fields per document kind (Enabled, DPI, Facing, Depth and Size), each
        /// mapped to the child element of the same name inside that kind's settings block.
        /// </summary>
        private string currencydpi;
        private string currencyfacing;
        private string currencydepth;
        private string currencyenabled;
        private string currencysize;

        /// <summary>
        /// The check group, serialised under CheckSettings.
        /// </summary>
        private string checkdpi;
        private string checkfacing;
        private string checkdepth;
        private string checkenabled;
        private string checksize;

        /// <summary>
        /// The ticket group, serialised under TicketSettings.
        /// </summary>
        private string ticketdpi;
        private string ticketfacing;
        private string ticketdepth;
        private string ticketenabled;
        private string ticketsize;

        /// <summary>
        /// The generic group, serialised under GenericSettings.
        /// </summary>
        private string genericdpi;
        private string genericfacing;
        private string genericdepth;
        private string genericenabled;
        private string genericsize;

        /// <summary>
        /// The slip block holds only this one value, under SlipSettings/Enabled.
        /// </summary>
        private string slipenabled;

        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.SetDevCfgEx;
            }
        }

        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }

        /// <summary>
        /// Comes from the top-level Currency element, which is separate from the CurrencySettings
        /// block whose values sit behind the Currency* properties below.
        /// </summary>
        public string Currency
        {
            get
            {
                return currency;
            }
        }

        public string Mode
        {
            get
            {
                return mode;
            }
        }

        public string AutoStart
        {
            get
            {
                return autoStart;
            }
        }

        public string Speed
        {
            get
            {
                return speed;
            }
        }

        public string CurrencyDepth
        {
            get
            {
                return currencydepth;
            }
        }

        public string CurrencyFacing
        {
            get
            {
                return currencyfacing;
            }
        }

        public string CurrencySize
        {
            get
            {
                return currencysize;
            }
        }

        public string CurrencyDpi
        {
            get
            {
                return currencydpi;
            }
        }

        public string CurrencyEnabled
        {
            get
            {
                return currencyenabled;
            }
        }


        public string CheckDepth
        {
            get
            {
                return checkdepth;
            }
        }

        public string CheckFacing
        {
            get
            {
                return checkfacing;
            }
        }

        public string CheckSize
        {
            get
            {
                return checksize;
            }
        }

        public string CheckDpi
        {
            get
            {
                return checkdpi;
            }
        }

        public string CheckEnabled
        {
            get
            {
                return checkenabled;
            }
        }


        public string TicketDepth
        {
            get
            {
                return ticketdepth;
            }
        }

        public string TicketFacing
        {
            get
            {
                return ticketfacing;
            }
        }

        public string TicketSize
        {
            get
            {
                return ticketsize;
            }
        }

        public string TicketDpi
        {
            get
            {
                return ticketdpi;
            }
        }

        public string TicketEnabled
        {
            get
            {
                return ticketenabled;
            }
        }

        public string GenericDepth
        {
            get
            {
                return genericdepth;
            }
        }

        public string GenericFacing
        {
            get
            {
                return genericfacing;
            }
        }

        public string GenericSize
        {
            get
            {
                return genericsize;
            }
        }

        public string GenericDpi
        {
            get
            {
                return genericdpi;
            }
        }

        public string GenericEnabled
        {
            get
            {
                return genericenabled;
            }
        }

        public string SlipEnabled
        {
            get
            {
                return slipenabled;
            }
        }

        /// <summary>
        /// Within each kind the parameters run enable, dpi, size, facing, depth, but the XML
        /// children are written as Enabled, DPI, Facing, Depth, Size. Callers must pass values in
        /// parameter order. The element order changes nothing for the reader, which looks each
        /// value up by path.
        /// </summary>
        public SetDevCfgEx(OperationMode op, string speed, string autoStart, string mode, string currency, string currencyEnable, string currencydpi, string currencysize,
            string currencyfacing, string currencydepth, string checkEnable, string checkdpi, string checksize, string checkfacing, string checkdepth, string ticketEnable, string ticketdpi,
            string ticketsize, string ticketfacing, string ticketdepth, string genericEnable, string genericdpi, string genericsize, string genericfacing, string genericdepth,
            string slipEnable)
        {
            // Fields are filled before the XML is built, so the properties return the same values
            // that are serialised.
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

            // Must run before the layout is built, since every element comes from Doc and the
            // finished message is appended to Doc.FirstChild.
            InitializeMessage();

            // Create the CAMessage layout
            XmlElement messageLayout = Doc.CreateElement(Type.ToString());
            messageLayout.SetAttribute("responseType", "AckNak");

            // The four top-level values follow as direct children of the message element, each
            // holding its string unchanged.
            XmlElement node = Doc.CreateElement("Operation");
            node.InnerText = opmode.ToString();
            messageLayout.AppendChild(node);

            node = Doc.CreateElement("Speed");
            node.InnerText = speed;
            messageLayout.AppendChild(node);

            node = Doc.CreateElement("AutoStart");
            node.InnerText = autoStart;
            messageLayout.AppendChild(node);

            node = Doc.CreateElement("Mode");
            node.InnerText = mode;
            messageLayout.AppendChild(node);

            node = Doc.CreateElement("Currency");
            node.InnerText = currency;
            messageLayout.AppendChild(node);

            // The block is attached to the message before its children are added. This order does
            // not matter to the final tree, since all nodes belong to the same Doc.
            node = Doc.CreateElement("CurrencySettings");
            messageLayout.AppendChild(node);
            // These five child names are reused in each of the following blocks, which is why the
            // reader cannot find them by tag name alone.
            XmlElement child = Doc.CreateElement("Enabled");
            child.InnerText = currencyenabled;
            node.AppendChild(child);
            child = Doc.CreateElement("DPI");
            child.InnerText = currencydpi;
            node.AppendChild(child);
            child = Doc.CreateElement("Facing");
            child.InnerText = currencyfacing;
            node.AppendChild(child);
            child = Doc.CreateElement("Depth");
            child.InnerText = currencydepth;
            node.AppendChild(child);
            child = Doc.CreateElement("Size");
            child.InnerText = currencysize;
            node.AppendChild(child);

            // The check block uses the same five-child layout as the currency block.
            node = Doc.CreateElement("CheckSettings");
            messageLayout.AppendChild(node);
            child = Doc.CreateElement("Enabled");
            child.InnerText = checkenabled;
            node.AppendChild(child);
            child = Doc.CreateElement("DPI");
            child.InnerText = checkdpi;
            node.AppendChild(child);
            child = Doc.CreateElement("Facing");
            child.InnerText = checkfacing;
            node.AppendChild(child);
            child = Doc.CreateElement("Depth");
            child.InnerText = checkdepth;
            node.AppendChild(child);
            child = Doc.CreateElement("Size");
            child.InnerText = checksize;
            node.AppendChild(child);

            // The ticket block uses the same five-child layout.
            node = Doc.CreateElement("TicketSettings");
            messageLayout.AppendChild(node);
            child = Doc.CreateElement("Enabled");
            child.InnerText = ticketenabled;
            node.AppendChild(child);
            child = Doc.CreateElement("DPI");
            child.InnerText = ticketdpi;
            node.AppendChild(child);
            child = Doc.CreateElement("Facing");
            child.InnerText = ticketfacing;
            node.AppendChild(child);
            child = Doc.CreateElement("Depth");
            child.InnerText = ticketdepth;
            node.AppendChild(child);
            child = Doc.CreateElement("Size");
            child.InnerText = ticketsize;
            node.AppendChild(child);

            // The generic block uses the same five-child layout.
            node = Doc.CreateElement("GenericSettings");
            messageLayout.AppendChild(node);
            child = Doc.CreateElement("Enabled");
            child.InnerText = genericenabled;
            node.AppendChild(child);
            child = Doc.CreateElement("DPI");
            child.InnerText = genericdpi;
            node.AppendChild(child);
            child = Doc.CreateElement("Facing");
            child.InnerText = genericfacing;
            node.AppendChild(child);
            child = Doc.CreateElement("Depth");
            child.InnerText = genericdepth;
            node.AppendChild(child);
            child = Doc.CreateElement("Size");
            child.InnerText = genericsize;
            node.AppendChild(child);

            // The slip block gets only an Enabled child, with no DPI, Facing, Depth or Size.
            node = Doc.CreateElement("SlipSettings");
            messageLayout.AppendChild(node);
            child = Doc.CreateElement("Enabled");
            child.InnerText = slipenabled;
            node.AppendChild(child);
            // The message element is attached last, so the document holds the message only once
            // the whole subtree is built.
            Doc.FirstChild.AppendChild(messageLayout);
        }

        /// <summary>
        /// Parses a received message. Any value whose element is not found stays null. Only
        /// Operation is required.
        /// </summary>
        public SetDevCfgEx(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode opModeNode = Doc.GetElementsByTagName("Operation").Item(0);
            // Throws if Operation is missing or empty, or if its text is not an OperationMode
            // name.
            opmode = (OperationMode)System.Enum.Parse(typeof(OperationMode), opModeNode.FirstChild.Value.ToString());

            // Speed, AutoStart, Mode and Currency are each unique names anywhere in the document,
            // so the first tag-name match is the top-level value.
            XmlNodeList listToInspect = Doc.GetElementsByTagName("Speed");
            if (listToInspect.Count > 0)
            {
                speed = listToInspect.Item(0).InnerText;
            }

            listToInspect = Doc.GetElementsByTagName("AutoStart");
            if (listToInspect.Count > 0)
            {
                autoStart = listToInspect.Item(0).InnerText;
            }

            listToInspect = Doc.GetElementsByTagName("Mode");
            if (listToInspect.Count > 0)
            {
                mode = listToInspect.Item(0).InnerText;
            }

            // Matches only elements named exactly Currency, not CurrencySettings, so the settings
            // block does not interfere.
            listToInspect = Doc.GetElementsByTagName("Currency");
            if (listToInspect.Count > 0)
            {
                currency = listToInspect.Item(0).InnerText;
            }

            // Absolute paths pin each value to its own block, since DPI, Facing, Depth, Enabled
            // and Size appear under every settings element. The paths require the root element to
            // be named CAMessage with SetDevCfgEx directly under it. Otherwise no node matches,
            // and all the settings fields stay null.
            listToInspect = Doc.SelectNodes("/CAMessage/SetDevCfgEx/CurrencySettings/DPI");
            if (listToInspect.Count > 0)
            {
                currencydpi = listToInspect.Item(0).InnerText;
            }

            listToInspect = Doc.SelectNodes("/CAMessage/SetDevCfgEx/CurrencySettings/Facing");
            if (listToInspect.Count > 0)
            {
                currencyfacing = listToInspect.Item(0).InnerText;
            }

            listToInspect = Doc.SelectNodes("/CAMessage/SetDevCfgEx/CurrencySettings/Depth");
            if (listToInspect.Count > 0)
            {
                currencydepth = listToInspect.Item(0).InnerText;
            }

            listToInspect = Doc.SelectNodes("/CAMessage/SetDevCfgEx/CurrencySettings/Enabled");
            if (listToInspect.Count > 0)
            {
                currencyenabled = listToInspect.Item(0).InnerText;
            }

            listToInspect = Doc.SelectNodes("/CAMessage/SetDevCfgEx/CurrencySettings/Size");
            if (listToInspect.Count > 0)
            {
                currencysize = listToInspect.Item(0).InnerText;
            }

            // The check values are read through the CheckSettings path, separate from the
            // identically named currency children above.
            listToInspect = Doc.SelectNodes("/CAMessage/SetDevCfgEx/CheckSettings/DPI");
            if (listToInspect.Count > 0)
            {
                checkdpi = listToInspect.Item(0).InnerText;
            }

            listToInspect = Doc.SelectNodes("/CAMessage/SetDevCfgEx/CheckSettings/Facing");
            if (listToInspect.Count > 0)
            {
                checkfacing = listToInspect.Item(0).InnerText;
            }

            listToInspect = Doc.SelectNodes("/CAMessage/SetDevCfgEx/CheckSettings/Depth");
            if (listToInspect.Count > 0)
            {
                checkdepth = listToInspect.Item(0).InnerText;
            }

            listToInspect = Doc.SelectNodes("/CAMessage/SetDevCfgEx/CheckSettings/Enabled");
            if (listToInspect.Count > 0)
            {
                checkenabled = listToInspect.Item(0).InnerText;
            }

            listToInspect = Doc.SelectNodes("/CAMessage/SetDevCfgEx/CheckSettings/Size");
            if (listToInspect.Count > 0)
            {
                checksize = listToInspect.Item(0).InnerText;
            }

            // The ticket values are read through the TicketSettings path.
            listToInspect = Doc.SelectNodes("/CAMessage/SetDevCfgEx/TicketSettings/DPI");
            if (listToInspect.Count > 0)
            {
                ticketdpi = listToInspect.Item(0).InnerText;
            }

            listToInspect = Doc.SelectNodes("/CAMessage/SetDevCfgEx/TicketSettings/Facing");
            if (listToInspect.Count > 0)
            {
                ticketfacing = listToInspect.Item(0).InnerText;
            }

            listToInspect = Doc.SelectNodes("/CAMessage/SetDevCfgEx/TicketSettings/Depth");
            if (listToInspect.Count > 0)
            {
                ticketdepth = listToInspect.Item(0).InnerText;
            }

            listToInspect = Doc.SelectNodes("/CAMessage/SetDevCfgEx/TicketSettings/Enabled");
            if (listToInspect.Count > 0)
            {
                ticketenabled = listToInspect.Item(0).InnerText;
            }

            listToInspect = Doc.SelectNodes("/CAMessage/SetDevCfgEx/TicketSettings/Size");
            if (listToInspect.Count > 0)
            {
                ticketsize = listToInspect.Item(0).InnerText;
            }

            // The generic values are read through the GenericSettings path.
            listToInspect = Doc.SelectNodes("/CAMessage/SetDevCfgEx/GenericSettings/DPI");
            if (listToInspect.Count > 0)
            {
                genericdpi = listToInspect.Item(0).InnerText;
            }

            listToInspect = Doc.SelectNodes("/CAMessage/SetDevCfgEx/GenericSettings/Facing");
            if (listToInspect.Count > 0)
            {
                genericfacing = listToInspect.Item(0).InnerText;
            }

            listToInspect = Doc.SelectNodes("/CAMessage/SetDevCfgEx/GenericSettings/Depth");
            if (listToInspect.Count > 0)
            {
                genericdepth = listToInspect.Item(0).InnerText;
            }

            listToInspect = Doc.SelectNodes("/CAMessage/SetDevCfgEx/GenericSettings/Enabled");
            if (listToInspect.Count > 0)
            {
                genericenabled = listToInspect.Item(0).InnerText;
            }

            listToInspect = Doc.SelectNodes("/CAMessage/SetDevCfgEx/GenericSettings/Size");
            if (listToInspect.Count > 0)
            {
                genericsize = listToInspect.Item(0).InnerText;
            }

            // The slip block has only Enabled, so this is the last value read.
            listToInspect = Doc.SelectNodes("/CAMessage/SetDevCfgEx/SlipSettings/Enabled");
            if (listToInspect.Count > 0)
            {
                slipenabled = listToInspect.Item(0).InnerText;
            }
        }
    }
}
