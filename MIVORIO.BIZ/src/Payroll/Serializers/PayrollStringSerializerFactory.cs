/*
 * Creates the string serializer of T for a SerializerType: JSON and XML are the serializers of
 * MIVORIO.BIZ.DeSerializer, Binary their binary sibling.
 */
using MIVORIO.BIZ.DeSerializer;
using Payroll.Serializers.API;
using Payroll.Serializers.Enums;

namespace Payroll.Serializers
{
    public static class PayrollStringSerializerFactory
    {
        public static IPayrollStringSerializer<T> Create<T>(SerializerType type)
        {
            switch (type)
            {
                case SerializerType.Json:
                    return new JsonDeSerializer<T>();
                case SerializerType.Xml:
                    return new XmlDeSerializer<T>();
                case SerializerType.Binary:
                    return new BinaryDeSerializer<T>();
            }

            return null;
        }
    }
}
