/*
 * Describes one XML attribute by name, value and namespace.
 */
namespace Payroll.Serializers.API
{
    public interface IAttribute
    {
        string Name { get; }
        string Value { get; }
        string NameSpace { get; }
    }
}
