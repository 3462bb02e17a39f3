/*
 * A serializer of T to and from a string, as PayrollStringSerializerFactory hands it out; the JSON, XML and binary
 * ones of MIVORIO.BIZ.DeSerializer implement it.
 */
using MIVORIO.BIZ.DeSerializer;

namespace Payroll.Serializers.API
{
    public interface IPayrollStringSerializer<T> : IStringDeSerializer<T>
    {
    }
}
