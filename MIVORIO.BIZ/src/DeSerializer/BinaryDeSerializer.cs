/*
 * The binary string serializer of PayrollStringSerializerFactory: T in the binary XML format of the
 * DataContractSerializer, as a Base64 string.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using Payroll.Serializers.API;

namespace MIVORIO.BIZ.DeSerializer
{
    internal class BinaryDeSerializer<T> : IPayrollStringSerializer<T>
    {
        /// <summary>
        /// One serializer for the closed type T, created with the instance and reused by both
        /// Serialize and Deserialize.
        /// </summary>
        private readonly DataContractSerializer _serializer = new DataContractSerializer(typeof(T));

        public string Serialize(T toBeSerialized)
        {
            using (var stream = new MemoryStream())
            {
                // The binary writer must be disposed before ToArray so its buffered output is
                // flushed into the stream.
                using (var writer = XmlDictionaryWriter.CreateBinaryWriter(stream))
                {
                    _serializer.WriteObject(writer, toBeSerialized);
                }

                return Convert.ToBase64String(stream.ToArray());
            }
        }

        public T Deserialize(string toBeDeserialized)
        {
            // Max quotas lift the reader's default size and depth limits, so large payloads are
            // not rejected.
            using (var reader = XmlDictionaryReader.CreateBinaryReader(Convert.FromBase64String(toBeDeserialized), XmlDictionaryReaderQuotas.Max))
            {
                return (T)_serializer.ReadObject(reader);
            }
        }
    }
}
