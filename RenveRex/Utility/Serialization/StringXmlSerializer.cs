using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace RenveRex.Utility.Serialization
{
    /// <summary>
    /// XML serialization to and from strings, as FileXmlSerializer does for files. Without a
    /// serializer, one for T is made. With ignoreNamespaces, the document's namespaces are not
    /// read, so a type declared without one reads a document that has one.
    /// </summary>
    public static class StringXmlSerializer
    {
        public static T DeserializeFromString<T>(string xml, XmlSerializer serializer = null, bool ignoreNamespaces = false)
        {
            XmlSerializer typeSerializer = serializer ?? new XmlSerializer(typeof(T));
            using (XmlTextReader reader = new XmlTextReader(new StringReader(xml)))
            {
                reader.Namespaces = !ignoreNamespaces;
                return (T)typeSerializer.Deserialize(reader);
            }
        }

        public static string SerializeToString<T>(T xmlStructure, XmlSerializer serializer = null)
        {
            XmlSerializer typeSerializer = serializer ?? new XmlSerializer(typeof(T));
            using (StringWriter writer = new StringWriter())
            {
                typeSerializer.Serialize(writer, xmlStructure);
                return writer.ToString();
            }
        }

        /// <summary>
        /// As SerializeToString, but the XML declaration names UTF-8, for text that is written to a
        /// file as UTF-8.
        /// </summary>
        public static string SerializeToStringUft8<T>(T xmlStructure, XmlSerializer serializer = null)
        {
            XmlSerializer typeSerializer = serializer ?? new XmlSerializer(typeof(T));
            using (StringWriter writer = new Utf8StringWriter())
            {
                typeSerializer.Serialize(writer, xmlStructure);
                return writer.ToString();
            }
        }

        private class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding => Encoding.UTF8;
        }
    }
}
