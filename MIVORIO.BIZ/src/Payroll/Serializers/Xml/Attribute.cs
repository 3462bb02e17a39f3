/*
 * An XML attribute of an entry: a name, which may carry a prefix ("xmlns:xsi"), and its value.
 */
using Payroll.Serializers.API;

namespace Payroll.Serializers.Xml
{
    public class Attribute : IAttribute
    {
        public Attribute(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public string Value { get; }
        public string NameSpace { get; }
    }
}
