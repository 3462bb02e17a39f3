/*
 * Looks up the database server record linked to a given client id.
 */
using System.Linq;
using ADM.DAL.Mdo;
using Commons.DAL;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PayrollAdminBIZ.DAL.API;

namespace PayrollAdminBIZ.DAL.Dao
{
internal class DbServerDao: BaseDao<AdmDbserver>, IDbServerDao

    {
        /// <summary>
        /// Returns null when no server matches. SingleOrDefault throws if more than one row has
        /// this client id.
        /// </summary>
        public AdmDbserver GetByClient(Session session, int client)
        {
            var xpoCollection = new XPCollection<AdmDbserver>(session)
            {
                Criteria = CriteriaOperator.Parse($"FKClientId = {client}")
            };
            return xpoCollection.SingleOrDefault();
        }

    }

}
