/*
 * Converts any object to XML text and back with XmlSerializer, building a new serializer for
 * typeof(T) on each call; Serialize and Deserialize share no state.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace MIVORIO.BIZ.DeSerializer
{
    public class GenericSerializer
    {
        /// <summary>
        /// A plain StringWriter reports UTF-16, which XmlSerializer writes into the XML
        /// declaration; overriding Encoding makes the output declare utf-8 instead.
        /// </summary>
        private class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }
        }

        public static string Serialize<T>(T obj)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            using (StringWriter sw = new Utf8StringWriter())
            {
                serializer.Serialize(sw, obj);
                return sw.ToString();
            }
        }

        public static T Deserialize<T>(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            using (StringReader sr = new StringReader(xml))
            {
                return (T)serializer.Deserialize(sr);
            }
        }
    }
}
