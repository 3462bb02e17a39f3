/*
 * Lists, loads and soft-deletes kinship degree rows in sal_verwandtschaftsgrad and hands out new
 * keys for them. Delete only sets the Deleted flag. GetList hides flagged rows, while ByKey and
 * Data still return them.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ
{
    public class Verwandtschaftsgrad : Basis
    {
        public List<sal_verwandtschaftsgrad> GetList(Session session)
        {
            XPCollection<sal_verwandtschaftsgrad> query = new XPCollection<sal_verwandtschaftsgrad>(session);
            query.Criteria = CriteriaOperator.Parse("Deleted = 0");
            return query.ToList();
        }

        public sal_verwandtschaftsgrad ByKey(Session session, int id)
        {
            return session.GetObjectByKey<sal_verwandtschaftsgrad>(id);
        }

        /// <summary>
        /// Sets Deleted and saves in a fresh session; an unknown key is ignored.
        /// </summary>
        public void Delete(int key)
        {
            using (Session session = new Session())
            {
                sal_verwandtschaftsgrad data = session.GetObjectByKey<sal_verwandtschaftsgrad>(key);
                if (data == null)
                    return;
                data.Deleted = true;
                data.Save();
            }
        }

        public static sal_verwandtschaftsgrad Data(int? key, Session session = null)
        {
            if (session == null) session = XpoDefault.Session;
            return session.GetObjectByKey<sal_verwandtschaftsgrad>(key);
        }

        /// <summary>
        /// Takes the key from DBHelper.GetUNIQUEKey. Only when that returns -1 does it use the
        /// highest existing key plus one, e.g. 12 gives 13.
        /// </summary>
        public override int GetUniqueKey(Session session = null)
        {
            if (session == null)
                session = XpoDefault.Session;

            int id = -1;
            id = DBHelper.GetUNIQUEKey("sal_verwandtschaftsgrad");

            if (id == -1)
            {
                id = new XPQuery<sal_verwandtschaftsgrad>(session).Any()
                    ? new XPQuery<sal_verwandtschaftsgrad>(session).Max(t => t.key_verwandtschaftsgrad) + 1
                    : 1;
            }

            return id;
        }
    }
}
