/*
 * Key/value configuration store: reads return the Value of the first row with the key, or null;
 * saves update that row or insert one, then commit.
 */
using System.Linq;
using ADM.DAL.Mdo;
using Commons.API.Service;
using Commons.DAL;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PayrollAdminBIZ.DAL.API;

namespace PayrollAdminBIZ.DAL.Dao
{
    /// <summary>
    /// Configuration values by key; saving a value commits it.
    /// </summary>
    internal class ConfigDao : BaseDao<AdmConfig>, IConfigDao
    {
        /// <summary>
        /// Parameterized criteria; if several rows share a key, only the first one found is read or
        /// updated.
        /// </summary>
        private static AdmConfig Find(Session session, string key) =>
            new XPCollection<AdmConfig>(session) { Criteria = CriteriaOperator.Parse("Key = ?", key) }.FirstOrDefault();

        public string GetValue(ISession session, string key) => Find(session.Session, key)?.Value;

        public void SaveValue(ISession session, string key, string value)
        {
            var config = Find(session.Session, key) ?? new AdmConfig(session.Session) { Key = key };
            config.Value = value;
            Save(session.Session, config);
            // Commits the session's whole transaction, including any other pending changes it
            // holds.
            session.Session.CommitTransaction();
        }
    }
}
