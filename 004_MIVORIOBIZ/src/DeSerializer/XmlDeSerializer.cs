using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace MIVORIO.BIZ.DeSerializer
{
    internal class XmlDeSerializer<T> : IStringDeSerializer<T>
    {
        public string Serialize(T toBeSerialized)
        {
            if (toBeSerialized == null)
            {
                return null;
            }

            using (var textWriter = new StringWriterWithEncoding(Encoding.UTF8))
            {
                var serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(textWriter, toBeSerialized);

                return textWriter.ToString();
            }
        }

        public T Deserialize(string toBeDeSerialized)
        {
            if (string.IsNullOrWhiteSpace(toBeDeSerialized))
            {
                return default(T);
            }

            using (var stringReader = new StringReader(toBeDeSerialized))
            {
                var serializer = new XmlSerializer(typeof(T));
                var toReturn = (T)serializer.Deserialize(stringReader);

                return toReturn;
            }
        }

        private sealed class StringWriterWithEncoding : StringWriter
        {
            public StringWriterWithEncoding(Encoding encoding)
            {
                Encoding = encoding;
            }

            public override Encoding Encoding { get; }
        }
    }
}
