/*
 * Manages sal_jahrauszahlung payment rows, keyed by payroll run (fk_lohnlauf) and employee
 * (fk_mitarbeiter). It loads, counts, deletes and archives them, hands out keys, and marks chosen
 * rows as fixed and paid. Almost every method works on XpoDefault.Session.
 * ArchiviereJahrAuszahlungenAb is the exception and acts on the caller's session, so whether and
 * when its changes persist depends on that caller. Building the payments is passed on to
 * IsoModelConfig, which receives the valuta date, the run, the current session firm and the chosen
 * employees.
 */
using DevExpress.Xpo;
using NLog;
using MIVORIO.BIZ.ISO20022;

using MIVORIO.BIZ.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ
{
    public class Jahrauszahlung : Basis
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// UpdateStatus writes ZAHLUNGFIXIERT into zahlungs_status and ZAHLUNGFIXIERSTATUS_FIXIERT
        /// into fixier_status.
        /// </summary>
        public const short ZAHLUNGAUFBEREITET = 1;
        public const short ZAHLUNGFIXIERT = 4;
        public const short ZAHLUNGFIXIERSTATUS_FIXIERT = 1;

        public void Save(List<sal_jahrauszahlung> toBeSaved)
        {
            // The whole list is saved in one call on the default session.
            XpoDefault.Session.Save(toBeSaved);

        }
        public void ArchiviereJahrAuszahlungenAb(Session session, List<sal_firmaLohnlaeufe> zuReset)
        {
            DevExpress.Xpo.XPCollection<sal_jahrauszahlung> collection;
            List<sal_jahrauszahlung> toDelete;
            List<sal_jahrauszahlung_archived> toCreate;
            collection = new XPCollection<sal_jahrauszahlung>(session);
            // Rows are selected by the key_Lohnlauf values of the given runs, so every payment of
            // every listed run is archived.
            collection.Criteria = new DevExpress.Data.Filtering.InOperator("fk_lohnlauf", zuReset.Select(x => x.key_Lohnlauf));
            toDelete = collection.ToList();
            // Each archived copy is built from its source row in the same session. The copies are
            // saved before the source rows are deleted.
            toCreate = toDelete.ConvertAll(x => new sal_jahrauszahlung_archived(session, x));
            session.Save(toCreate);
            session.Delete(toDelete);
        }
        public List<sal_jahrauszahlung> Load(List<int> keys)
        {
            List<sal_jahrauszahlung> ret;
            // Results keep the order of keys. A key with no matching row adds a null entry,
            // because GetObjectByKey returns null when nothing matches.
            ret = new List<sal_jahrauszahlung>(keys.Count);
            foreach (int lKey in keys)
            {
                ret.Add(this.Load(lKey));
            }

            return ret;
        }
        public sal_jahrauszahlung Load(int key)
        {
            return XpoDefault.Session.GetObjectByKey<sal_jahrauszahlung>(key);
        }
        public virtual List<sal_jahrauszahlung> GetAuszahlungen(int lohnlauf)
        {
            var zahlungen = new DevExpress.Xpo.XPCollection<sal_jahrauszahlung>(XpoDefault.Session);
            zahlungen.Criteria = DevExpress.Data.Filtering.CriteriaOperator.Parse(
                    $"fk_lohnlauf == {lohnlauf}"
                );

            // Reload loads the collection with the criteria now applied, before it is copied to a
            // list.
            zahlungen.Reload();

            return zahlungen.ToList();
        }
        public bool HasAufbereiteteAuszahlungen(int currentLL)
        {
            return new XPQuery<sal_jahrauszahlung>(XpoDefault.Session).Count(a => a.fk_lohnlauf == currentLL) > 0;
        }
        public bool HasAufbereiteteAuszahlungen(int currentLL, int employeeId)
        {
            // This overload narrows the count to a single employee within the run.
            return new XPQuery<sal_jahrauszahlung>(XpoDefault.Session).Count(a => a.fk_lohnlauf == currentLL && a.fk_mitarbeiter == employeeId) > 0;
        }
        public void DeleteAll(int currentLL)
        {
            Session session = XpoDefault.Session;
            XPCollection<sal_jahrauszahlung> da = new XPCollection<sal_jahrauszahlung>();
            // The filter selects every payment row of the run. The overload below narrows the
            // deletion to one employee.
            da.Criteria = DevExpress.Data.Filtering.CriteriaOperator.Parse($"fk_lohnlauf = {currentLL}");
            session.Delete(da);
        }
        public void DeleteAll(int currentLL, int employeeId)
        {
            Session session = XpoDefault.Session;
            XPCollection<sal_jahrauszahlung> da = new XPCollection<sal_jahrauszahlung>();
            da.Criteria = DevExpress.Data.Filtering.CriteriaOperator.Parse($"fk_lohnlauf = {currentLL} && fk_mitarbeiter = {employeeId}");
            session.Delete(da);
        }
        public List<IExtendedPayment> ZahlungAufbereiten(LohnLaufStruct lohnlauf, DateTime valuta, DateTime unterschrift, List<sal_mitarbeiter> mitarbeiterList)
        {

            Logger.Debug("Starting zahlungen aufbereiten..");
            IsoModelConfig modelConfig = new IsoModelConfig(valuta, lohnlauf);
            // The payments come from IsoModelConfig for the firm of the current session and the
            // given employees only.
            List<IExtendedPayment> zahlungList = modelConfig.GetAllPayments(SessionManager.Current.Firma, mitarbeiterList);
            // The null-conditional keeps the log line from failing if no list comes back.
            Logger.Debug($" {zahlungList?.Count} zahlungen aufbereitet");

            return zahlungList;
        }

        public override int GetUniqueKey(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            int ret = -1;
            // Keys are allocated the same way as in other Basis types. DBHelper is tried first,
            // then max key_zahlung + 1. If there are no rows, an exception is thrown.
            ret = Connection.DBHelper.GetUNIQUEKey("sal_jahrauszahlung");
            if (ret == -1)
            {
                Object maxIdObject = new XPQuery<sal_jahrauszahlung>(session).Max(t => t.key_zahlung);
                if (maxIdObject == null)
                {
                    throw new Exception("ERROR by GetUniqueKey() sal_jahrauszahlung");
                }
                ret = (int)maxIdObject + 1;
            }
            return ret;
        }

        public void UpdateStatus(int lohnlauf)
        {
            var zahlungen = new XPQuery<sal_jahrauszahlung>(XpoDefault.Session)
                .Where(a => a.markiert == 1 && a.fk_lohnlauf == lohnlauf).ToList();

            foreach (sal_jahrauszahlung jz in zahlungen)
            {
                jz.fixier_status = ZAHLUNGFIXIERSTATUS_FIXIERT;
                jz.zahlungs_status = ZAHLUNGFIXIERT;
                jz.bezahlt = 1;
                // Clearing markiert means that a repeated call for the same run finds none of
                // these rows again.
                jz.markiert = 0;
            }

            // All changed rows are saved together after the loop.
            XpoDefault.Session.Save(zahlungen);
        }

    }
}
