using Newtonsoft.Json;
using Payroll.Serializers.API;

namespace MIVORIO.BIZ.DeSerializer
{
    internal class JsonDeSerializer<T> : IPayrollStringSerializer<T>
    {
        private readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.All
        };

        public string Serialize(T toBeSerialized)
        {
            if (toBeSerialized != null)
            {
                return JsonConvert.SerializeObject(toBeSerialized, Formatting.Indented, _settings);
            }

            return null;
        }

        public T Deserialize(string toBeDeSerialized)
        {
            if (!string.IsNullOrWhiteSpace(toBeDeSerialized))
            {
                // The type names the text carries are not followed: T and its members' declared types
                // decide what is built, which reads the text Serialize writes all the same.
                return JsonConvert.DeserializeObject<T>(toBeDeSerialized, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None });
            }
            return default(T);
        }
    }
}
