/*
 * Queries and deletes user–role–client link rows by user, client or role id, each through an
 * XPCollection filtered on one foreign key column.
 */
using System.Linq;
using ADM.DAL.Mdo;
using Commons.API.DAL;
using Commons.DAL;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using NLog;
using PayrollAdminBIZ.DAL.API;
using System.Collections.Generic;

namespace PayrollAdminBIZ.DAL.Dao
{
    internal class UserRoleClientDao: BaseDao<AdmUsrRoleClient>, IUserRoleClientDao

    {
        /// <summary>
        /// Every getter returns a list, which is empty when nothing matches; the int id is written
        /// into the criteria text as a number.
        /// </summary>
        public List<AdmUsrRoleClient> GetByUser(Session session, int user)
        {
            var collection = new XPCollection<AdmUsrRoleClient>(session)
            {
                Criteria = CriteriaOperator.Parse($"FKUserId = {user}")
            };
            return collection.ToList();
        }
        public List<AdmUsrRoleClient> GetByClient(Session session, int client)
        {
            var collection = new XPCollection<AdmUsrRoleClient>(session) { Criteria = CriteriaOperator.Parse($"FKClientId = {client}") };
            return collection.ToList();
        }
        public List<AdmUsrRoleClient> GetByRole(Session session, int role)
        {
            var collection = new XPCollection<AdmUsrRoleClient>(session)
            {
                Criteria = CriteriaOperator.Parse($"FKRoleId = {role}")
            };
            return collection.ToList();
        }

        /// <summary>
        /// Loads all links of the user, then hands the whole list to session.Delete in one call.
        /// Nothing is passed when no rows match beyond an empty list.
        /// </summary>
        public void DeleteByUser(Session session, int user)
        {
            var xpCollection = new XPCollection<AdmUsrRoleClient>(session)
            {
                Criteria = CriteriaOperator.Parse($"FKUserId = {user}")
            };
            var details = xpCollection.ToList();
            session.Delete(details);
        }

        /// <summary>
        /// Same load-then-delete sequence as DeleteByUser, keyed on the client id.
        /// </summary>
        public void DeleteByClient(Session session, int client)
        {
            var collection = new XPCollection<AdmUsrRoleClient>(session)
            {
                Criteria = CriteriaOperator.Parse($"FKClientId = {client}")
            };
            var details = collection.ToList();
            session.Delete(details);

        }

    }


}
