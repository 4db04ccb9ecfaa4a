using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace VELLENOCommon
{
    /// <summary>
    /// DataContract serialization to and from files and strings.
    /// </summary>
    public static class ObjectSerializer
    {
        public static void SerializeDataContract(string path, object obj, Type root = null)
        {
            DataContractSerializer serializer = new DataContractSerializer(root ?? obj.GetType());
            using (XmlWriter writer = XmlWriter.Create(path, new XmlWriterSettings { Indent = true }))
            {
                serializer.WriteObject(writer, obj);
            }
        }

        public static T DeserializeDataContract<T>(string path, Type root = null)
        {
            DataContractSerializer serializer = new DataContractSerializer(root ?? typeof(T));
            using (XmlReader reader = XmlReader.Create(path))
            {
                return (T)serializer.ReadObject(reader);
            }
        }

        public static string SerializeDataContractToString(object obj, Type root)
        {
            DataContractSerializer serializer = new DataContractSerializer(root ?? obj.GetType());
            StringBuilder sb = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(sb))
            {
                serializer.WriteObject(writer, obj);
            }
            return sb.ToString();
        }
    }
}
