/*
 * Configuration data access; reads and writes a value by key through a service ISession rather
 * than an XPO Session.
 */
using ADM.DAL.Mdo;
using Commons.API.DAL;
using Commons.API.Service;

namespace PayrollAdminBIZ.DAL.API
{
    public interface IConfigDao : IDao<AdmConfig>
    {
        string GetValue(ISession session, string key);
        void SaveValue(ISession session, string key, string value);
    }
}
