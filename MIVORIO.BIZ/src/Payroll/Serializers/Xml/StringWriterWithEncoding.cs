/*
 * A StringWriter that reports the given encoding, so that an XML declaration names it. It was private to XmlDeSerializer;
 * the XML writers (XmlConverterBase, Iso20022XmlProcessor) write into a StringBuilder through it as well.
 */
using System.IO;
using System.Text;

namespace Payroll.Serializers.Xml
{
    public sealed class StringWriterWithEncoding : StringWriter
    {
        public StringWriterWithEncoding(Encoding encoding)
        {
            Encoding = encoding;
        }

        public StringWriterWithEncoding(StringBuilder sb, Encoding encoding) : base(sb)
        {
            Encoding = encoding;
        }

        public override Encoding Encoding { get; }
    }
}
