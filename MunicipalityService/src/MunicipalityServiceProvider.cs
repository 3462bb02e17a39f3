/*
 * Creates loaders. The remote one is a lock-guarded shared instance, and later calls return it
 * whatever URL they pass. Local and byte-array loaders are new on each call.
 */
namespace MunicipalityService
{
    using API;

    public class MunicipalityServiceProvider
    {
        private static readonly object SyncLock = new object();
        private static IMunicipalityService _instance;

        public static IMunicipalityService MunicipalityServiceRemote(string url)
        {
            lock (SyncLock)
            {
                return _instance ?? (_instance = new MunicipalityService().Url(url));
            }
        }

        public static IMunicipalityService MunicipalityServiceLocal(string path)
        {
            // Each call gets its own separate, empty cache.
            return new MunicipalityService().File(path);
        }

        public static IMunicipalityService MunicipalityServiceFile(byte[] file)
        {
            return new MunicipalityService().File(file);
        }
    }
}
