/*
 * Static helpers for sal_mitarbQstELM rows of one employee, all defaulting to XpoDefault.Session.
 * They return an employee's rows as a collection that deletes items removed from it, delete by row
 * key or by employee, and mark every row of a salary cycle as sent. Keys come from GetNextKey as
 * the current maximum plus one.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;
using Payroll.DataAccess.Extensions;
#region

using System;
using System.Linq;
using Commons;
using StructureMap;
using MIVORIO.BIZ.Mdo;

#endregion

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public class MitarbQstDao : BaseDao<sal_mitarbQstELM, int>
    {
        public override int GetNextKey(object arg = null)
        {
            // For example, if the highest Key_mitarbQst is 41, the next key is 42.
            return (new XPQuery<sal_mitarbQstELM>(XpoDefault.Session).Max(kt => kt.Key_mitarbQst)) + 1;
        }

        public static XPCollection<sal_mitarbQstELM> Data(int persKey, Session session = null)
        {
            if (session == null)
                session = XpoDefault.Session;
            var kris = new XPCollection<sal_mitarbQstELM>(session);
            // Filters by employee key. The overload below filters by the employee object instead.
            kris.Criteria = new BinaryOperator("FK_Mitarbeiter", persKey);
            kris.DeleteObjectOnRemove = true;
            return kris;
        }

        public static XPCollection<sal_mitarbQstELM> Data(sal_mitarbeiter pers, Session session = null)
        {
            var kris = new XPCollection<sal_mitarbQstELM>(session ?? XpoDefault.Session);
            kris.Criteria = new BinaryOperator("FK_Mitarbeiter", pers);
            kris.DeleteObjectOnRemove = true;
            return kris;
        }

        public static void Delete(int key)
        {
            // A key with no row gives null, and then nothing is deleted.
            var qst = (sal_mitarbQstELM)XpoDefault.Session.GetObjectByKey(typeof(sal_mitarbQstELM), key);
            qst?.Delete();
        }

        public static void DeleteByPersKey(int persKey, Session session = null)
        {
            if (session == null)
                session = XpoDefault.Session;
            // Deletes all of the employee's rows through the same session that loaded them.
            session.Delete(Data(persKey, session));
        }

        /// <summary>
        /// Sets Gesendet on every row of the given cycle, then saves them all in the default
        /// session.
        /// </summary>
        public static void SetzeAlleaufUebermittelt(int LLKey)
        {
            var data = new XPCollection<sal_mitarbQstELM>(XpoDefault.Session);
            data.Criteria = CriteriaOperator.Parse(String.Format("fk_lohnlauf.key_Lohnlauf == {0}", LLKey));
            foreach (var kt in data)
            {
                kt.Gesendet = true;
            }
            XpoDefault.Session.Save(data);
        }
    }
}
