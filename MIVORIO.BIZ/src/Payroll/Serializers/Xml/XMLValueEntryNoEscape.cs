/*
 * An XML element whose text value is written as it stands, without escaping.
 */
namespace Payroll.Serializers.Xml
{
    public class XMLValueEntryNoEscape : XMLValueEntry
    {
        public XMLValueEntryNoEscape(string name, string value) : base(name, value)
        {
        }

        protected override void WriteValue()
        {
            Writer.WriteRaw(Value);
        }
    }
}
