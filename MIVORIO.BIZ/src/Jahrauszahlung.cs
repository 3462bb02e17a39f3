/*
 * Manages the yearly payout records of payroll runs: it loads them by key or by run, checks
 * whether a run or an employee in it has any, deletes them, archives them and marks them as fixed
 * and paid. Most methods take an optional XPO session and fall back to the default session when
 * none is given. Delete and UpdateStatus instead open their own Session, so their changes are
 * written at once, outside any unit of work the caller holds. Archiving copies the records into
 * archived objects and saves those before it removes the originals, all in the caller's session.
 * New keys come from DBHelper, falling back to the highest stored key plus one.
 */
using MIVORIO.BIZ.Connection;
using Commons;
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using NLog;
using DevExpress.Xpo.DB;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using MIVORIO.BIZ.Model;
using Payroll.Model;
using System.Runtime.Caching;

namespace MIVORIO.BIZ
{
    public class Jahrauszahlung : MIVORIO.BIZ.Model.Basis
    {
        /// <summary>
        /// Status codes for zahlungs_status; UpdateStatus writes ZAHLUNGFIXIERT together with
        /// ZAHLUNGFIXIERSTATUS_FIXIERT.
        /// </summary>
        public const short ZAHLUNGAUFBEREITET = 1;
        public const short ZAHLUNGFIXIERT = 4;
        public const short ZAHLUNGFIXIERSTATUS_FIXIERT = 1;
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public void Save(List<sal_jahrauszahlung> toBeSaved)
        {
            XpoDefault.Session.Save(toBeSaved);
        }

        public void ArchiviereJahrAuszahlungenAb(Session session, List<sal_firmaLohnlaeufe> zuReset)
        {
            XPCollection<sal_jahrauszahlung> toBeArchived = new XPCollection<sal_jahrauszahlung>(session);
            // Selects every payout whose run key appears among the run keys of the given runs.
            toBeArchived.Criteria = new DevExpress.Data.Filtering.InOperator("fk_lohnlauf", zuReset.Select(x => x.key_Lohnlauf));
            List<sal_jahrauszahlung> list = toBeArchived.ToList();
            // Each archived object is built from one original in the same session, so both lists
            // line up one to one.
            List<sal_jahrauszahlung_archived> listArch = list.ConvertAll(x => new sal_jahrauszahlung_archived(session, x));
            // The archived copies are saved before the originals are deleted, so the data is never
            // only in memory.
            session.Save(listArch);
            session.Delete(list);
        }

        public List<sal_jahrauszahlung> Load(List<int> keys, Session session = null)
        {
            if (session == null) session = DevExpress.Xpo.Session.DefaultSession;
            XPCollection<sal_jahrauszahlung> col = new XPCollection<sal_jahrauszahlung>(session);
            col.Criteria = new DevExpress.Data.Filtering.InOperator("key_zahlung", keys);
            return col.ToList();
        }

        public sal_jahrauszahlung Load(int key)
        {
            return XpoDefault.Session.GetObjectByKey<sal_jahrauszahlung>(key);
        }

        public virtual List<sal_jahrauszahlung> GetAuszahlungen(int lohnlauf, Session session = null)
        {
            if (session == null) session = DevExpress.Xpo.Session.DefaultSession;
            XPCollection<sal_jahrauszahlung> col = new XPCollection<sal_jahrauszahlung>(session);
            col.Criteria = CriteriaOperator.Parse(string.Format("fk_lohnlauf == {0}", lohnlauf));
            // Reload fetches the payouts from the database again, so records cached in the session
            // do not hide changes made elsewhere.
            col.Reload();
            return col.ToList();
        }

        public bool HasAufbereiteteAuszahlungen(int currentLL)
        {
            // The count is computed as an aggregate by the database, without loading any payout
            // objects.
            int count = Convert.ToInt32(new XPQuery<sal_jahrauszahlung>(XpoDefault.Session).Count(x => x.fk_lohnlauf == currentLL));
            return count > 0;
        }

        public bool HasAufbereiteteAuszahlungen(int currentLL, int employeeId)
        {
            int count = Convert.ToInt32(new XPQuery<sal_jahrauszahlung>(XpoDefault.Session).Count(x => x.fk_lohnlauf == currentLL && x.fk_mitarbeiter == employeeId));
            return count > 0;
        }

        public void DeleteAll(int currentLL, Session session = null)
        {
            if (session == null) session = DevExpress.Xpo.Session.DefaultSession;
            // Removes every payout of the run, across all employees.
            session.Delete(new XPCollection<sal_jahrauszahlung>(session, CriteriaOperator.Parse(string.Format("fk_lohnlauf = {0}", currentLL))));
        }

        public void DeleteAll(int currentLL, int employeeId)
        {
            XpoDefault.Session.Delete(new XPCollection<sal_jahrauszahlung>(CriteriaOperator.Parse(string.Format("fk_lohnlauf = {0} && fk_mitarbeiter = {1}", currentLL, employeeId))));
        }

        public void Delete(List<int> ids)
        {
            // A null or empty list returns at once, so no query is built and nothing is deleted.
            if (ids.IsNullOrEmpty<int>()) return;
            // A fresh Session writes the deletions immediately and is disposed afterwards,
            // independent of the default session.
            using (Session u = new Session())
            {
                XPCollection<sal_jahrauszahlung> zahlungen = new XPCollection<sal_jahrauszahlung>(u);
                zahlungen.Criteria = new DevExpress.Data.Filtering.InOperator("key_zahlung", ids);
                u.Delete(zahlungen);
            }
        }

        public override int GetUniqueKey(Session session = null)
        {
            if (session == null) session = XpoDefault.Session;
            int key = -1;
            // DBHelper yields -1 when it has no key for the table.
            key = DBHelper.GetUNIQUEKey("sal_jahrauszahlung", null);
            if (key == -1)
            {
                // Fallback key is the highest stored key plus one, e.g. highest 41 gives 42.
                var maxKey = new XPQuery<sal_jahrauszahlung>(session).Max(t => t.key_zahlung);
                if (maxKey == null) throw new Exception("ERROR by GetUniqueKey() sal_jahrauszahlung");
                return maxKey + 1;
            }
            return key;
        }

        public void UpdateStatus(List<int> toUpdate)
        {
            if (toUpdate.IsNullOrEmpty()) return;
            using (Session u = new Session())
            {
                XPCollection<sal_jahrauszahlung> zahlungen = new XPCollection<sal_jahrauszahlung>(u);
                zahlungen.Criteria = new DevExpress.Data.Filtering.InOperator("key_zahlung", toUpdate);
                // Every matching payout is set to fixed, marked as paid and unmarked, then all are
                // saved in one call.
                foreach (var item in zahlungen)
                {
                    item.fixier_status = ZAHLUNGFIXIERSTATUS_FIXIERT;
                    item.zahlungs_status = ZAHLUNGFIXIERT;
                    item.bezahlt = 1;
                    item.markiert = 0;
                }
                u.Save(zahlungen);
            }
        }
    }
}
