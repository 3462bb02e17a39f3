/*
 * The string formats PayrollStringSerializerFactory can create a serializer for.
 */
namespace Payroll.Serializers.Enums
{
    public enum SerializerType
    {
        Json,
        Xml,
        Binary
    }
}
