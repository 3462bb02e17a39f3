/*
 * An XML element that holds a text value; the writer escapes it.
 */
namespace Payroll.Serializers.Xml
{
    public class XMLValueEntry : XMLEntryBase
    {
        public XMLValueEntry(string name, string value) : base(name, value)
        {
        }

        public override void Process()
        {
            WriteStartElement();
            WriteValue();
            Writer.WriteEndElement();
        }

        protected virtual void WriteValue()
        {
            Writer.WriteString(Value);
        }
    }
}
