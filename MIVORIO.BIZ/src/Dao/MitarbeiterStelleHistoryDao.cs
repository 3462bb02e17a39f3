/*
 * Records and reads per-payroll-run snapshots of employee positions: each snapshot row copies a
 * position's fields and points to one payroll run. UpdateHistory and AddHistory write snapshots
 * from the live positions through CopyAttributes. ReplaceByHistory and GetByHistory copy snapshot
 * values back onto positions through CopyBackAttributes, and DeleteHistory removes the snapshots
 * of given runs. The read methods find snapshots by employee, year, month or position, several of
 * them picking the newest by payroll date. GetEmploymentChanges compares each employee's two
 * newest snapshots within a set of runs to report workload and active-flag changes.
 */
using Commons;
using Commons.API.DAL;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using NLog;
using Payroll.DataAccess.Extensions;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;
using StructureMap;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public class MitarbeiterStelleHistoryDao : BaseDao<sal_xxmitarbeiterstelle_h, int>, IDaoHistory
    {
        /// <summary>
        /// Used only by GetEmploymentChanges for debug traces of the comparison.
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Newest snapshot of the employee across all runs of any type, ordered by the run's
        /// payroll date; null when the employee has none. Without a session a new Session is
        /// created here.
        /// </summary>
        public sal_xxmitarbeiterstelle_h GetLatest(int employeeId, Session session = null)
        {
            if (session == null)
            {
                session = new Session();
            }

            var collection = new XPCollection<sal_xxmitarbeiterstelle_h>(session);
            collection.Criteria = CriteriaOperator.Parse(" fk_mitarbeiter.key_mitarbeiter == " + employeeId);
            collection.Sorting.Add(new SortProperty("fk_lohnlauf.abrechnungsdatum", SortingDirection.Descending));
            collection.Reload();

            return collection.FirstOrDefault();
        }

        /// <summary>
        /// All snapshots of the employee whose run has its payroll date in the given year, oldest
        /// first, so the last element is the newest.
        /// </summary>
        public List<sal_xxmitarbeiterstelle_h> GetByEmployee(int employeeId, int year, Session session = null)
        {
            if (session == null)
            {
                session = new Session();
            }

            var collection = new XPCollection<sal_xxmitarbeiterstelle_h>(session);
            collection.Criteria = CriteriaOperator.Parse("GetYear(fk_lohnlauf.abrechnungsdatum) == " + year + " && fk_mitarbeiter.key_mitarbeiter == " + employeeId);
            collection.Sorting.Add(new SortProperty("fk_lohnlauf.abrechnungsdatum", SortingDirection.Ascending));
            collection.Reload();

            return collection.ToList();
        }

        /// <summary>
        /// Picks the monthly run with the latest payroll date in the year, then the employee's
        /// snapshots in that run. It expects at least one monthly run in that year, as First throws
        /// on an empty sequence.
        /// </summary>
        public sal_xxmitarbeiterstelle_h GetLatestByEmployeeInYear(int employeeId, int year, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            var c1 = new XPCollection<sal_firmaLohnlaeufe>(session);
            c1.Criteria = CriteriaOperator.And(
                new BinaryOperator("lohnlauftyp", (int)SalaryCycleCategory.Monthly, BinaryOperatorType.Equal),
                CriteriaOperator.Parse(string.Format("GetYear(abrechnungsdatum) == {0}", year)));
            c1.Reload();

            // Sorting happens in memory after Reload, over all monthly runs of the year.
            var lastMonthSalCycle = c1.OrderByDescending(x => x.abrechnungsdatum).First();

            var c2 = new XPCollection<sal_xxmitarbeiterstelle_h>(session);
            // One employee can have several snapshots in the same run, one per position, hence the
            // ordering below.
            c2.Criteria = CriteriaOperator.And(
                CriteriaOperator.Parse(string.Format("fk_mitarbeiter.key_mitarbeiter == {0}", employeeId)),
                CriteriaOperator.Parse(string.Format("fk_lohnlauf.key_Lohnlauf == {0}", lastMonthSalCycle.key_Lohnlauf)));
            c2.Reload();

            return c2.OrderByDescending(x => x.Stelle_Eintritt).FirstOrDefault(); // later date of employment
        }

        /// <summary>
        /// Snapshot valid for the employee in the month of the given date. It first looks for
        /// snapshots in the monthly runs of that exact month; if there are none it falls back to
        /// the newest monthly snapshot up to the end of that month.
        /// </summary>
        public sal_xxmitarbeiterstelle_h GetByEmployeeAndDate(int employeeId, DateTime date, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            // Only year and month of the date count, so any day of a month selects the same runs.
            var c1 = new XPCollection<sal_firmaLohnlaeufe>(session);
            c1.Criteria = CriteriaOperator.And(
                new BinaryOperator("lohnlauftyp", (int)SalaryCycleCategory.Monthly, BinaryOperatorType.Equal),
                CriteriaOperator.Parse(string.Format("GetYear(abrechnungsdatum) == {0} && GetMonth(abrechnungsdatum) == {1}", date.Year, date.Month)));
            c1.Reload();

            // The InOperator takes the run objects themselves, matching snapshots that belong to
            // any of the monthly runs found above.
            var c0 = new XPCollection<sal_xxmitarbeiterstelle_h>(session);
            c0.Criteria = CriteriaOperator.And(
                CriteriaOperator.Parse(string.Format("fk_mitarbeiter.key_mitarbeiter == {0}", employeeId)),
                new InOperator("fk_lohnlauf.key_Lohnlauf", c1));
            c0.Reload();

            // When the month has several matching snapshots, the one with the latest entry date
            // wins, as in GetLatestByEmployeeInYear.
            if (!c0.IsNullOrEmpty())
            {
                return c0.OrderByDescending(x => x.Stelle_Eintritt).FirstOrDefault();
            }

            // Fallback: for a date in a month without a monthly run, the snapshot of the most
            // recent earlier monthly run is returned, or null if the employee has no monthly
            // snapshot up to the date returned by LastDayOfMonth.
            var c2 = new XPCollection<sal_xxmitarbeiterstelle_h>(session);
            c2.Criteria = CriteriaOperator.And(
                CriteriaOperator.Parse(string.Format("fk_mitarbeiter.key_mitarbeiter == {0}", employeeId)),
                new BinaryOperator("fk_lohnlauf.lohnlauftyp", (int)SalaryCycleCategory.Monthly, BinaryOperatorType.Equal),
                new BinaryOperator("fk_lohnlauf.abrechnungsdatum", date.LastDayOfMonth(), BinaryOperatorType.LessOrEqual));
            return c2.OrderByDescending(x => x.fk_lohnlauf.abrechnungsdatum).FirstOrDefault();
        }

        /// <summary>
        /// Removes every snapshot that belongs to one of the given runs, for all employees, through
        /// the caller's session.
        /// </summary>
        public void DeleteHistory(Session session, List<int> salaryCycleIds)
        {
            var collection = new XPCollection<sal_xxmitarbeiterstelle_h>(session);
            collection.Criteria = new InOperator("fk_lohnlauf.key_Lohnlauf", salaryCycleIds);
            var list = collection.ToList();
            session.Delete(list);
        }

        /// <summary>
        /// Writes the current state of one position into its snapshot for the given run. An
        /// existing snapshot for that position and run is overwritten in place, so calling this
        /// twice for the same run yields one row, not two.
        /// </summary>
        public void UpdateHistory(Session session, int employeeId, int employmentId, int lohnlauf)
        {
            var employment = session.GetObjectByKey<sal_xxmitarbeiterstelle>(employmentId);

            // The private ByStelle overload matches position and run together; only when it
            // returns null is a new snapshot created in the session.
            sal_xxmitarbeiterstelle_h newEmploymentHistory = ByStelle(employmentId, lohnlauf, session) ?? new sal_xxmitarbeiterstelle_h(session);

            // CopyAttributes also sets the run and the position key, so a new snapshot is linked
            // before saving.
            CopyAttributes(session, employment, newEmploymentHistory, lohnlauf);

            session.Save(newEmploymentHistory);
        }

        /// <summary>
        /// Returns the positions of employees who have no snapshot at all in the given run. The
        /// check is per employee, not per position: if an employee already has a snapshot for one
        /// position in that run, none of their other positions is returned.
        /// </summary>
        private List<sal_xxmitarbeiterstelle> GetMissingHistory(Session session, int salaryCyleId)
        {
            // The run id is an int placed straight into the SQL text; the inner query lists
            // employees already covered by the run.
            var cmd =
                "select distinct Key_MaStelle from sal_xxmitarbeiterstelle where FK_Mitarbeiter not in (" +
                $"   select distinct FK_Mitarbeiter from sal_xxmitarbeiterstelle_h where fk_lohnlauf = {salaryCyleId})";

            // ExecuteQueryWithMetadata returns the column metadata in the first result set and the
            // data rows in the second, which is why two indexes are used below.
            var selection = session.ExecuteQueryWithMetadata(cmd);
            // Maps a column name to its position within each row's Values, used to read
            // Key_MaStelle.
            var columnNames = selection.ResultSet[0].ColumnNames();
            // All on an empty row list is true, so a query without results also ends here with an
            // empty list.
            if (selection.ResultSet[1].Rows.All(x => x.Values.IsNullOrEmpty()))
            {
                return new List<sal_xxmitarbeiterstelle>();
            }

            // Rows without values are skipped; every remaining row contributes one position key.
            var ids = selection.ResultSet[1].Rows
                .Where(row => row.Values.IsNotNullOrEmpty())
                .Select(row => (int)row.Values[columnNames["Key_MaStelle"]])
                .ToList();
            // Loads all positions in one call; the final argument asks XPO to load them even when
            // they are already in the session.
            return session.GetObjectsByKey(session.GetClassInfo<sal_xxmitarbeiterstelle>(), ids, true).Cast<sal_xxmitarbeiterstelle>().ToList();
        }

        /// <summary>
        /// Creates snapshots for the given run for every employee still missing from it, leaving
        /// employees who already have snapshots in that run untouched, so repeated calls add
        /// nothing new.
        /// </summary>
        public void AddHistory(Session session, int salaryCyleId)
        {
            var missing = GetMissingHistory(session, salaryCyleId);

            var historyToBeCreated = new List<sal_xxmitarbeiterstelle_h>();
            foreach (var item in missing)
            {
                var newItem = new sal_xxmitarbeiterstelle_h(session);
                CopyAttributes(session, item, newItem, salaryCyleId);
                historyToBeCreated.Add(newItem);
            }
            // All new snapshots are saved together in one Save call.
            session.Save(historyToBeCreated);
        }

        /// <summary>
        /// Reverse of AddHistory: resets every live position to the values stored in its snapshot
        /// for the given run, for example to undo changes made after that run.
        /// </summary>
        public void ReplaceByHistory(Session session, int salaryCyleId)
        {
            var collection = new XPCollection<sal_xxmitarbeiterstelle_h>(session);
            collection.Criteria = CriteriaOperator.Parse("fk_lohnlauf.key_Lohnlauf == " + salaryCyleId);
            var list = collection.ToList();

            var updated = new List<sal_xxmitarbeiterstelle>();
            foreach (var history in list)
            {
                // Snapshots whose position no longer exists are skipped rather than recreated.
                var employment = session.GetObjectByKey<sal_xxmitarbeiterstelle>(history.FK_MaStelle);
                if (employment != null)
                {
                    CopyBackAttributes(session, history, employment);
                    updated.Add(employment);
                }
            }

            session.Save(updated);
        }

        /// <summary>
        /// Returns at most one change per employee key, comparing the two newest snapshots among
        /// the runs in llIds, restricted to positions of the given active employees.
        /// </summary>
        public Dictionary<int, BvgChangeItem> GetEmploymentChanges(DateTime date, List<int> llIds, List<PersonProxy> activeEmployees)
        {
            var history = new Dictionary<int, BvgChangeItem>();
            foreach (var employmentHistory in GetLast2EmploymentHistoryByMitarbeiter(date, llIds, activeEmployees))
            {
                Logger.Debug($"Checking stelle history for employee {employmentHistory.Key}");
                // Employees with one snapshot, or with three or more, in the selected runs are not
                // compared at all.
                if (employmentHistory.Value.Count == 2)
                {
                    // Index 0 is the newer snapshot because the groups are sorted by payroll date
                    // descending.
                    var newStelleHistory = employmentHistory.Value[0];
                    var oldStelleHistory = employmentHistory.Value[1];

                    // A workload change counts only when both snapshots have a value; for example
                    // 80 to 100 adds a ChangeOfPensum item with Value 100, while null to 100 adds
                    // nothing.
                    if (newStelleHistory.Stelle_Pensum.HasValue)
                    {
                        if (oldStelleHistory.Stelle_Pensum.HasValue)
                        {
                            if (newStelleHistory.Stelle_Pensum.Value != oldStelleHistory.Stelle_Pensum.Value)
                            {
                                Logger.Debug($"Pensum hat sich geändert {oldStelleHistory.Stelle_Pensum.Value}->{newStelleHistory.Stelle_Pensum.Value}");
                                // Add cannot collide here, since each employee key is visited once
                                // and this is the first write for it.
                                history.Add(employmentHistory.Key, new BvgChangeItem
                                {
                                    FkEmploymentId = newStelleHistory.FK_MaStelle,
                                    Type = Commons.BVGChangeType.ChangeOfPensum,
                                    SubType = Convert.ToInt32(BVGMutationType.ChangeOfDegreeOfEmployment),
                                    Value=newStelleHistory.Stelle_Pensum.Value,
                                    ChangeText = string.Format(Resources.MitarbeiterStelleHistoryDao_GetEmploymentChanges_Pensum___0______1_, oldStelleHistory.Stelle_Pensum.Value, newStelleHistory.Stelle_Pensum.Value)
                                });
                            }
                        }
                    }

                    // This check runs even when a workload change was already added for the same
                    // employee. The indexer then replaces that item, so an employee whose workload
                    // and active flag both changed is reported with the active-flag change.
                    if (Convert.ToBoolean(newStelleHistory.Stelle_Aktiv) != Convert.ToBoolean(oldStelleHistory.Stelle_Aktiv))
                    {
                        Logger.Debug($"Stelle Aktiv hat sich geändert {Convert.ToBoolean(oldStelleHistory.Stelle_Aktiv)}->{Convert.ToBoolean(newStelleHistory.Stelle_Aktiv)}");
                        // Active true in the newer snapshot is reported as a normal entry, false
                        // as end of the employment relationship, and Value carries the new flag.
                        history[employmentHistory.Key] = new BvgChangeItem
                        {
                            FkEmploymentId = newStelleHistory.FK_MaStelle,
                            Type = Convert.ToBoolean(newStelleHistory.Stelle_Aktiv)
                                ? BVGChangeType.Entry
                                : BVGChangeType.Withdrawal,
                            SubType = Convert.ToBoolean(newStelleHistory.Stelle_Aktiv)
                                ? Convert.ToInt32(BVGEntryType.NormalEntry)
                                : Convert.ToInt32(BVGWithdrawalType.EndOfEmploymentRelationship),
                            Value = Convert.ToBoolean(newStelleHistory.Stelle_Aktiv),
                            ChangeText = string.Format(Resources.MitarbeiterStelleHistoryDao_GetEmploymentChanges_Stelle_aktiv___0______1_, oldStelleHistory.Stelle_Aktiv, newStelleHistory.Stelle_Aktiv)
                        };
                    }
                }
            }
            return history;
        }
 
        /// <summary>
        /// Groups snapshots by employee and sorts each group by payroll date, newest first.
        /// GetEmploymentChanges treats index 0 as the newer one.
        /// </summary>
        private Dictionary<int, List<StelleStructHistory>> GetLast2EmploymentHistoryByMitarbeiter(DateTime date, List<int> llIds, List<PersonProxy> activeEmployees)
        {
            // Positions are filtered by the employees' current position keys, so employees without
            // a position key contribute nothing.
            var activeStellen = activeEmployees.Where(x => x.StelleKey.HasValue).Select(x => x.StelleKey.Value).Distinct();

            using (var session = new Session())
            {
                // ToList runs the database query first; grouping by employee and sorting then
                // happen in memory. Because the key is the employee, snapshots of different
                // positions of one employee land in the same list.
                return new XPQuery<sal_xxmitarbeiterstelle_h>(session)
                    .Where(p => llIds.Contains(p.fk_lohnlauf.key_Lohnlauf) && activeStellen.Contains(p.FK_MaStelle))
                    .ToList()
                    .GroupBy(p => p.fk_mitarbeiter.key_mitarbeiter)
                    .ToDictionary(y => y.Key, y => y.OrderByDescending(z => z.fk_lohnlauf.abrechnungsdatum).ToList().ConvertAll(z => new StelleStructHistory(z)));
            }
        }

        /// <summary>
        /// Takes the largest existing key plus one, for example 41 -&gt; 42. On an empty table the
        /// first key is 1.
        /// </summary>
        public override int GetNextKey(object arg = null)
        {
            Session session = XpoDefault.Session;

            var values = from t in new XPQuery<sal_xxmitarbeiterstelle_h>(session)
                         select t.key_xxmitarbeiterstelle_h;
            
            // Casting to int? lets Max return null on an empty table instead of throwing, which
            // the ?? turns into 0.
            return (values.Max(v => (int?)v) ?? 0) + 1;
        }

        /// <summary>
        /// All snapshots of one position across every run, in no particular order.
        /// </summary>
        public List<sal_xxmitarbeiterstelle_h> ByStelle(int stelleKey, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            var c2 = new XPCollection<sal_xxmitarbeiterstelle_h>(session);
            c2.Criteria = CriteriaOperator.Parse(string.Format("FK_MaStelle == {0}", stelleKey));

            return c2.ToList();
        }

        /// <summary>
        /// The snapshot of one position in one run, or null. UpdateHistory relies on the null case
        /// to decide whether to create a new snapshot.
        /// </summary>
        private sal_xxmitarbeiterstelle_h ByStelle(int stelleKey, int llKey, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            var c0 = new XPCollection<sal_xxmitarbeiterstelle_h>(session);
            c0.Criteria = CriteriaOperator.Parse(string.Format("FK_MaStelle == {0} && fk_lohnlauf.key_Lohnlauf == {1}", stelleKey, llKey));

            return c0.FirstOrDefault();
        }

        /// <summary>
        /// The position as the snapshot shows it: a new position object in the snapshot's session, not saved, with
        /// the position's key and the snapshot's values.
        /// </summary>
        public static sal_xxmitarbeiterstelle GetByHistory(sal_xxmitarbeiterstelle_h history)
        {
            // Setting the key here matters because CopyBackAttributes never copies the position
            // key or the run.
            var stelle = new sal_xxmitarbeiterstelle(history.Session) { Key_MaStelle = history.FK_MaStelle };
            // CopyBackAttributes is an instance method, so a throwaway instance is created to
            // reach it from this static method.
            new MitarbeiterStelleHistoryDao().CopyBackAttributes(history.Session, history, stelle);
            return stelle;
        }

        /// <summary>
        /// Copies every stored field of a snapshot onto a position, skipping the run link and the
        /// keys. Either argument being null makes this a no-op. The field list mirrors
        /// CopyAttributes; a field added to one must be added to the other, or snapshots stop
        /// restoring it.
        /// </summary>
        private void CopyBackAttributes(Session session, sal_xxmitarbeiterstelle_h source, sal_xxmitarbeiterstelle target)
        {
            if (target == null || source == null)
            {
                return;
            }

            // Plain field assignment: reference fields such as the employee link share the same
            // related objects rather than copies of them.
            target.FK_EinAustritt = source.FK_EinAustritt;
            target.FK_Stelle = source.FK_Stelle;
            target.Vorgabe_Stelle = source.Vorgabe_Stelle;
            target.Stelle_Aktiv = source.Stelle_Aktiv;
            target.WorkingType = source.WorkingType;
            target.FK_Funktion = source.FK_Funktion;
            target.FK_FFunktion = source.FK_FFunktion;
            target.FK_Abteilung = source.FK_Abteilung;
            target.Stelle_Eintritt = source.Stelle_Eintritt;
            target.Stelle_Austritt = source.Stelle_Austritt;
            target.FK_Austrittsgrund = source.FK_Austrittsgrund;
            target.Stelle_Pensum = source.Stelle_Pensum;
            target.Info1 = source.Info1;
            target.Info2 = source.Info2;
            target.Info3 = source.Info3;
            target.Info4 = source.Info4;
            target.Info5 = source.Info5;
            target.Info6 = source.Info6;
            target.Info7 = source.Info7;
            target.Info8 = source.Info8;
            target.Info9 = source.Info9;
            target.Info10 = source.Info10;
            target.FK_Lohnstatus = source.FK_Lohnstatus;
            target.FK_Anstellungsstatus = source.FK_Anstellungsstatus;
            target.FK_AnzLohnzahlungen = source.FK_AnzLohnzahlungen;
            target.ErfasstAm = source.ErfasstAm;
            target.ErfasstVon = source.ErfasstVon;
            target.ModifiziertAm = source.ModifiziertAm;
            target.ModifiziertVon = source.ModifiziertVon;
            target.nettoberechnung = source.nettoberechnung;
            target.nettoschluessel = source.nettoschluessel;
            target.nettobetrag = source.nettobetrag;
            target.fk_einstufung = source.fk_einstufung;
            target.fk_mitarbeiter = source.fk_mitarbeiter;
            target.austrittaufheben = source.austrittaufheben;
            target.bemerkungen = source.bemerkungen;
            target.StelleSortierung = source.StelleSortierung;
            target.Jahreslohn = source.Jahreslohn;
            target.ArbeitsortZusatz = source.ArbeitsortZusatz;
            target.gesperrtgrund = source.gesperrtgrund;
            target.fromdate = source.fromdate;
            target.todate = source.todate;
            target.insertdate = source.insertdate;
            target.insertuser = source.insertuser;
            target.insertmachine = source.insertmachine;
            target.gesperrt = source.gesperrt;
            target.fk_gesperrtgrund = source.fk_gesperrtgrund;
            target.Beschaeftigungsmonate = source.Beschaeftigungsmonate;
            target.fk_lohnlaufvorgetragen = source.fk_lohnlaufvorgetragen;
            target.VonNLAAusschliessen = source.VonNLAAusschliessen;
            target.VonStatistikAusschliessen = source.VonStatistikAusschliessen;
            target.Wochenstunden = source.Wochenstunden;
            target.AnzahlLektionen = source.AnzahlLektionen;
            target.FibuFreeText = source.FibuFreeText;
            target.AhvFreeAmountRenounced = source.AhvFreeAmountRenounced;
        }

        /// <summary>
        /// Copies a position into a snapshot and links the snapshot to the run with the given key,
        /// loaded through the passed session so both objects live in the same session. Either
        /// argument being null makes this a no-op, leaving the run unset.
        /// </summary>
        private void CopyAttributes(Session session, sal_xxmitarbeiterstelle source, sal_xxmitarbeiterstelle_h target, int lohnlauf)
        {
            if (target == null || source == null)
            {
                return;
            }

            target.fk_lohnlauf = session.GetObjectByKey<sal_firmaLohnlaeufe>(lohnlauf);
            // Stores the position key, which ByStelle, ReplaceByHistory and GetEmploymentChanges
            // use to find the position again.
            target.FK_MaStelle = source.Key_MaStelle;
            target.FK_EinAustritt = source.FK_EinAustritt;
            target.FK_Stelle = source.FK_Stelle;
            target.Vorgabe_Stelle = source.Vorgabe_Stelle;
            target.Stelle_Aktiv = source.Stelle_Aktiv;
            target.WorkingType = source.WorkingType;
            target.FK_Funktion = source.FK_Funktion;
            target.FK_FFunktion = source.FK_FFunktion;
            target.FK_Abteilung = source.FK_Abteilung;
            target.Stelle_Eintritt = source.Stelle_Eintritt;
            target.Stelle_Austritt = source.Stelle_Austritt;
            target.FK_Austrittsgrund = source.FK_Austrittsgrund;
            target.Stelle_Pensum = source.Stelle_Pensum;
            target.Info1 = source.Info1;
            target.Info2 = source.Info2;
            target.Info3 = source.Info3;
            target.Info4 = source.Info4;
            target.Info5 = source.Info5;
            target.Info6 = source.Info6;
            target.Info7 = source.Info7;
            target.Info8 = source.Info8;
            target.Info9 = source.Info9;
            target.Info10 = source.Info10;
            target.FK_Lohnstatus = source.FK_Lohnstatus;
            target.FK_Anstellungsstatus = source.FK_Anstellungsstatus;
            target.FK_AnzLohnzahlungen = source.FK_AnzLohnzahlungen;
            target.ErfasstAm = source.ErfasstAm;
            target.ErfasstVon = source.ErfasstVon;
            target.ModifiziertAm = source.ModifiziertAm;
            target.ModifiziertVon = source.ModifiziertVon;
            target.nettoberechnung = source.nettoberechnung;
            target.nettoschluessel = source.nettoschluessel;
            target.nettobetrag = source.nettobetrag;
            target.fk_einstufung = source.fk_einstufung;
            target.fk_mitarbeiter = source.fk_mitarbeiter;
            target.austrittaufheben = source.austrittaufheben;
            target.bemerkungen = source.bemerkungen;
            target.StelleSortierung = source.StelleSortierung;
            target.Jahreslohn = source.Jahreslohn;
            target.ArbeitsortZusatz = source.ArbeitsortZusatz;
            target.gesperrtgrund = source.gesperrtgrund;
            target.fromdate = source.fromdate;
            target.todate = source.todate;
            target.insertdate = source.insertdate;
            target.insertuser = source.insertuser;
            target.insertmachine = source.insertmachine;
            target.gesperrt = source.gesperrt;
            target.fk_gesperrtgrund = source.fk_gesperrtgrund;
            target.Beschaeftigungsmonate = source.Beschaeftigungsmonate;
            target.fk_lohnlaufvorgetragen = source.fk_lohnlaufvorgetragen;
            target.VonNLAAusschliessen = source.VonNLAAusschliessen;
            target.VonStatistikAusschliessen = source.VonStatistikAusschliessen;
            target.Wochenstunden = source.Wochenstunden;
            target.AnzahlLektionen = source.AnzahlLektionen;
            target.FibuFreeText = source.FibuFreeText;
            target.AhvFreeAmountRenounced = source.AhvFreeAmountRenounced;
        }
    }
}
