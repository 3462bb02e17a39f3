using Commons.API.DAL;
using Commons.API.Service;
using DevExpress.Xpo;

namespace PayrollAdminBIZ.BIZ.Service
{
    /// <summary>
    /// The services of this part read and write the master database unless they name another.
    /// </summary>
    internal static class ConnectionProviderExtensions
    {
        public static Session GetSession(this IConnectionProvider provider) => provider.GetSession(Database.ADM);

        public static ISession GetCurrentSession(this IConnectionProvider provider) => provider.GetCurrentSession(Database.ADM);
    }
}
