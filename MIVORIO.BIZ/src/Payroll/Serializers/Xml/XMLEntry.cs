/*
 * An XML element that holds other entries.
 */
namespace Payroll.Serializers.Xml
{
    public class XMLEntry : XMLEntryBase
    {
        public XMLEntry(string name) : base(name)
        {
        }

        /// <summary>
        /// Writes the start tag and its attributes, then each child in insertion order, then the
        /// end tag; this node or an ancestor must supply a writer.
        /// </summary>
        public override void Process()
        {
            WriteStartElement();
            foreach (var child in GetChildren())
            {
                child.Process();
            }
            Writer.WriteEndElement();
        }
    }
}
