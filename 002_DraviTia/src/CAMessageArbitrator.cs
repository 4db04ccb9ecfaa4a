using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace DraviTia
{
    /// <summary>
    /// Turns a received frame back into its message class, by the name of the element under CAMessage.
    /// </summary>
    public static class CAMessageArbitrator
    {
        private static readonly Dictionary<string, Type> parsers = typeof(CAMessage).Assembly.GetTypes()
            .Where(t => t.IsSubclassOf(typeof(CAMessage)) && !t.IsAbstract && t.GetConstructor(new[] { typeof(XmlDocument) }) != null)
            .ToDictionary(t => t.Name);

        static CAMessageArbitrator()
        {
            // the one element whose name is neither its enum name nor its class name
            parsers["CACollectionReady"] = typeof(CACollectionReadyMessage);
        }

        public static CAMessage CreateMessage(byte[] data)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Encoding.UTF8.GetString(data));
            string name = doc.DocumentElement.FirstChild.Name;
            Type parser;
            if (!parsers.TryGetValue(name, out parser))
                throw new XmlException("Unknown message type: " + name);
            return (CAMessage)Activator.CreateInstance(parser, doc);
        }
    }
}
