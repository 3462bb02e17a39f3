/*
 * Keeps per-salary-cycle snapshots of employees' children in sal_mitarbeiterkinder_h and can write
 * them back to the live sal_mitarbeiterkinder rows. UpdateHistory snapshots one employee's
 * children into a cycle, AddHistory snapshots every child that still lacks a row for a cycle,
 * ReplaceByHistory copies a cycle's snapshots back onto the live rows, and DeleteHistory drops all
 * snapshots of given cycles. CopyAttributes and CopyBackAttributes hold the two field mappings.
 * All reads and writes go through the Session the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.API.DAL;
using Commons.Exceptions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using NLog;
using Payroll.DataAccess.Extensions;
using MIVORIO.BIZ.Mdo;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public class KinderHistoryDao : BaseDao<sal_mitarbeiterkinder_h, int>, IDaoHistory
    {
        public void DeleteHistory(Session session, List<int> salaryCycleIds)
        {
            // Loads every snapshot row whose FkLohnlauf is one of the given cycle ids, so that
            // they can all be deleted with a single Delete call.
            var collectionOld = new XPCollection<sal_mitarbeiterkinder_h>(session)
            {
                Criteria = new InOperator("FkLohnlauf", salaryCycleIds)
            };
            var historyOld = collectionOld.ToList();
            session.Delete(historyOld);
        }


        public override int GetNextKey(object arg = null)
        {
            // Keys are never generated here; any call throws, so new snapshot rows rely on the
            // database to assign their keys.
            throw new ShouldNotHappenException("DB seed is used");
        }

        public void UpdateHistory(Session session, int employeeId, int employmentId, int lohnlauf)
        {
            var history = new List<sal_mitarbeiterkinder_h>();
            foreach (var kinder in ChildrenByEmployeeId(session, employeeId))
            {
                // Reuses the existing snapshot for the same employee, child number and cycle when
                // there is one, so calling this again for a cycle overwrites that row instead of
                // adding a duplicate.
                var historyOld = ByKey(new MitarbeiterkinderKey(kinder.Id.fk_mitarbeiter, kinder.Id.kindnr), lohnlauf, session) ?? new sal_mitarbeiterkinder_h(session);
                CopyAttributes(session, kinder, historyOld, lohnlauf);
                history.Add(historyOld);
            }

            session.Save(history);
        }

        /// <summary>
        /// Finds missing kinder for specific Salary cycle and returns as List
        /// </summary>
        private List<sal_mitarbeiterkinder> GetMissingHistory(Session session, int salaryCyleId)
        {
            // Selects the key pair of every child that has no snapshot row for this cycle;
            // salaryCyleId is an int, so only a number is placed into the SQL text.
            var query = $@" select fk_mitarbeiter,kindnr FROM sal_mitarbeiterkinder T1   WHERE NOT exists (       SELECT 1 FROM sal_mitarbeiterkinder_h T2        WHERE T1.fk_mitarbeiter = T2.fk_mitarbeiter           AND   T1.kindnr       = T2.kindnr" +
                          $@"           AND fk_lohnlauf = {salaryCyleId})";
            var selectedData = session.ExecuteQueryWithMetadata(query);
            // ResultSet[0] carries the column metadata and ResultSet[1] the data rows; columnNames
            // maps a column name to its index within a row's Values.
            var columnNames = selectedData.ResultSet[0].ColumnNames();
            // All is true on an empty sequence too, so a query that returns no rows also ends here
            // with an empty list.
            if (selectedData.ResultSet[1].Rows.All(x => x.Values.IsNullOrEmpty()))
                return new List<sal_mitarbeiterkinder>();
            // Each remaining row becomes a composite key whose employee part is the
            // sal_mitarbeiter object loaded by its id.
            var children = selectedData.ResultSet[1].Rows.Where(row => row.Values.IsNotNullOrEmpty()).Select(row => new MitarbeiterkinderKey
            {
                fk_mitarbeiter = session.GetObjectByKey<sal_mitarbeiter>(((int) row.Values[columnNames["fk_mitarbeiter"]])),
                kindnr = ((int) row.Values[columnNames["kindnr"]])
            }).ToList();
            // The final true makes XPO read the objects from the database rather than return
            // cached copies.
            return session.GetObjectsByKey(session.GetClassInfo<sal_mitarbeiterkinder>(), children, true)
                .Cast<sal_mitarbeiterkinder>().ToList();
        }

        /// <summary>
        /// Adds the missing history entries for the salary cycle.
        /// </summary>
        public void AddHistory(Session session, int salaryCyleId)
        {
            var missingHistory = GetMissingHistory(session, salaryCyleId);
            // Capacity is preset because exactly one snapshot is created per missing child.
            var historyList = new List<sal_mitarbeiterkinder_h>(missingHistory.Count);
            foreach (var child in missingHistory)
            {
                var history = new sal_mitarbeiterkinder_h(session);
                CopyAttributes(session, child, history, salaryCyleId);
                historyList.Add(history);
            }

            session.Save(historyList);
        }

        public void ReplaceByHistory(Session session, int salaryCyleId)
        {
            // Every snapshot row of the cycle is a candidate for being written back.
            var historyList = new XPCollection<sal_mitarbeiterkinder_h>(session)
            {
                Criteria = CriteriaOperator.Parse(string.Format("FkLohnlauf == {0}", salaryCyleId))
            }.ToList();
            var kinderList = new List<sal_mitarbeiterkinder>();
            foreach (var basicChildren in historyList)
            {
                var children = session.GetObjectByKey<sal_mitarbeiterkinder>(new MitarbeiterkinderKey()
                {
                    fk_mitarbeiter = session.GetObjectByKey<sal_mitarbeiter>(basicChildren.FkMitarbeiter),
                    kindnr = basicChildren.Kindnr
                });
                // A snapshot whose live child no longer exists is skipped, so no live row is
                // recreated from history.
                if (children != null)
                {
                    CopyBackAttributes(session, basicChildren, children);
                    kinderList.Add(children);
                }
            }

            session.Save(kinderList);
        }

        private List<sal_mitarbeiterkinder> ChildrenByEmployeeId(Session session, int employeeId)
        {
            // The criterion follows the composite key to the employee and compares that employee's
            // key with employeeId.
            var collection = new XPCollection<sal_mitarbeiterkinder>(session)
            {
                Criteria = CriteriaOperator.Parse(string.Format("key.fk_mitarbeiter.key_mitarbeiter == {0}", employeeId))
            };
            return collection.ToList();
        }

        public sal_mitarbeiterkinder_h ByKey(MitarbeiterkinderKey key, int llKey, Session session = null)
        {
            // With no session given, the lookup runs on XpoDefault.Session.
            session = session ?? XpoDefault.Session;
            var collection = new XPCollection<sal_mitarbeiterkinder_h>(session)
            {
                Criteria = CriteriaOperator.Parse(string.Format("FkMitarbeiter == {0} ", key.fk_mitarbeiter.key_mitarbeiter)
                                                  + string.Format("&& Kindnr == {0} && ", key.kindnr)
                                                  + string.Format("FkLohnlauf == {0}", llKey))
            };
            // Returns null when no snapshot matches; the collection has no sort order, so if
            // several rows match, which one comes back is not defined.
            return collection.FirstOrDefault();
        }

        /// <summary>
        /// If target is not NULL. Copies attributes
        /// </summary>
        private void CopyAttributes(Session session, sal_mitarbeiterkinder source, sal_mitarbeiterkinder_h target, int salaryCyleId)
        {
            // Does nothing when either object is null, so callers may pass an unresolved lookup
            // without checking it first.
            if (target == null || source == null) return;
            target.Az = source.az;
            target.AzBis = source.az_bis;
            target.AzVon = source.az_von;
            target.Differenzbetragauzu = source.differenzBetragAuZu;
            target.Differenzbetragkizu = source.differenzBetragKiZu;
            target.Erwerbsunfaehig = source.Erwerbsunfaehig;
            // The cycle comes from the parameter, not the source, which tags the snapshot with the
            // cycle being recorded.
            target.FkLohnlauf = salaryCyleId;
            target.FkMitarbeiter = source.key.fk_mitarbeiter.key_mitarbeiter;
            target.Fromdate = source.fromdate;
            target.Gebdatum = source.gebdatum;
            target.Insertdate = source.insertdate;
            target.Insertmachine = source.insertmachine.SecureTrim();
            target.Insertuser = source.insertuser.SecureTrim();
            target.Kindnr = source.key.kindnr;
            target.Kz = source.kz;
            target.KzBis = source.kz_bis;
            target.Maennlich = source.Maennlich;
            target.Name = source.name.SecureTrim();
            target.Qst = source.qst;
            target.QstVon = source.qst_von;
            target.QstBis = source.qst_bis;
            target.Sozversnr = source.SozVersNr;
            target.Vorname = source.vorname.SecureTrim();
            target.Todate = source.todate;
        }

        /// <summary>
        /// Copies only data fields: the employee, child number and cycle are left alone because the
        /// target is already the live row found by those keys.
        /// </summary>
        private void CopyBackAttributes(Session session, sal_mitarbeiterkinder_h source, sal_mitarbeiterkinder target)
        {
            if (target == null || source == null) return;
            target.az = source.Az;
            target.az_bis = source.AzBis;
            target.az_von = source.AzVon;
            target.differenzBetragAuZu = source.Differenzbetragauzu;
            target.differenzBetragKiZu = source.Differenzbetragkizu;
            // Unlike the forward copy, the snapshot value goes through Convert.ToBoolean before it
            // is assigned to the live field.
            target.Erwerbsunfaehig = Convert.ToBoolean(source.Erwerbsunfaehig);
            target.fromdate = source.Fromdate;
            target.gebdatum = source.Gebdatum;
            target.insertdate = source.Insertdate;
            target.insertmachine = source.Insertmachine.SecureTrim();
            target.insertuser = source.Insertuser.SecureTrim();
            target.kz = source.Kz;
            target.kz_bis = source.KzBis;
            target.Maennlich = source.Maennlich;
            target.name = source.Name.SecureTrim();
            target.qst = source.Qst;
            target.qst_von = source.QstVon;
            target.qst_bis = source.QstBis;
            target.SozVersNr = source.Sozversnr;
            target.vorname = source.Vorname.SecureTrim();
            target.todate = source.Todate;
        }
    }
}
