/*
 * Converts T to XML text and back with XmlSerializer, treating missing input as no value in both
 * directions.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Payroll.Serializers.API;
using Payroll.Serializers.Xml;

namespace MIVORIO.BIZ.DeSerializer
{
    internal class XmlDeSerializer<T> : IPayrollStringSerializer<T>
    {
        public string Serialize(T toBeSerialized)
        {
            // A null object yields null rather than an empty XML document.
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
            // Null, empty or whitespace-only text gives default(T): null for reference types, zero
            // for numeric types.
            if (string.IsNullOrWhiteSpace(toBeDeSerialized))
            {
                return default(T);
            }

            using (var stringReader = new StringReader(toBeDeSerialized))
            {
                var serializer = new XmlSerializer(typeof(T));
                // Text that is not valid XML for T makes XmlSerializer throw
                // InvalidOperationException.
                return (T)serializer.Deserialize(stringReader);
            }
        }
    }
}
