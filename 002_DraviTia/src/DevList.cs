/*
 * Carries a list of device names as XML. The building constructor writes an Operation element and
 * a DeviceList element that holds one Device child per name plus a count attribute. The
 * XmlDocument constructor rebuilds the list from the children of DeviceList. Only Operation is
 * required when reading.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace DraviTia
{
    public class DevList : CAMessage
    {
        private OperationMode opmode;
        private List<string> deviceList;

        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }

        public List<string> DeviceList
        {
            get
            {
                return deviceList;
            }
        }

        public DevList(OperationMode op, List<string> devices)
        {
            opmode = op;
            // The list passed in is stored by reference, so later changes to it show in DeviceList
            // but not in the XML already built. A null list throws when its Count is read.
            deviceList = devices;

            InitializeMessage();

            //Root element
            XmlElement message = Doc.CreateElement(this.Type.ToString());
            message.SetAttribute("responseType", "AckNak");

            XmlElement temp = Doc.CreateElement("Operation");
            XmlText txtTemp = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
            temp.AppendChild(txtTemp);
            message.AppendChild(temp);

            temp = Doc.CreateElement("DeviceList");
            temp.SetAttribute("count", (deviceList.Count).ToString());
            foreach (string device in devices)
            {
                XmlElement child = Doc.CreateElement("Device");
                child.InnerText = device;
                temp.AppendChild(child);
            }
            message.AppendChild(temp);


            Doc.FirstChild.AppendChild(message);
        }

        public DevList(XmlDocument DocIn)
        {
            Doc = DocIn;
            XmlNode temp = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)Enum.Parse(typeof(OperationMode), temp.FirstChild.Value.ToString());

            XmlNodeList list = Doc.GetElementsByTagName("DeviceList");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                deviceList = new List<string>();

                if (temp.HasChildNodes)
                {
                    // The count attribute is not read. Every child node of the first DeviceList
                    // element adds its InnerText, so three Device children give a list of three. A
                    // present but empty DeviceList gives an empty list, while a missing one leaves
                    // DeviceList null.
                    foreach (XmlNode node in temp.ChildNodes)
                    {
                        deviceList.Add(node.InnerText);
                    }
                }
            }
        }

        public override CAMessageType Type
        {
            get 
            {
                return CAMessageType.DevList;
            }
        }
    }
}
