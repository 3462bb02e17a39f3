/*
 * Reads the options record belonging to one user id.
 */
using System.Linq;
using ADM.DAL.Mdo;
using Commons.DAL;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using NLog;
using PayrollAdminBIZ.DAL.API;

namespace PayrollAdminBIZ.DAL.Dao
{
internal class UserOptionsDao: BaseDao<AdmUserOpt>, IUserOptionsDao

    {
        /// <summary>
        /// Null when the user has no options. Throws if several rows share the user id.
        /// </summary>
        public AdmUserOpt GetByUser(Session session, int user)
        {
            var xpoCollection = new XPCollection<AdmUserOpt>(session)
            {
                Criteria = CriteriaOperator.Parse($"FKAdmUser = {user}")
            };
            return xpoCollection.SingleOrDefault();
        }
    }
}
