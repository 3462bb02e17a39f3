/*
 * Returns a new XML or JSON string serializer for T, chosen by the enum value.
 */
namespace MIVORIO.BIZ.DeSerializer
{
    public class StringDeSerializerFactory
    {
        public enum SerializerType
        {
            XML = 1,
            JSON = 2
        }

        public static IStringDeSerializer<T> Create<T>(SerializerType type)
        {
            switch (type)
            {
                case SerializerType.XML:
                    return new XmlDeSerializer<T>();
                case SerializerType.JSON:
                    return new JsonDeSerializer<T>();
            }

            // Any other value, such as default(SerializerType), which is 0, gets null.
            return null;
        }
    }
}
