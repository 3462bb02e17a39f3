/*
 * Manages employment entry/exit records (sal_mitarbeitereinaustritt) and their link to an
 * employee's positions (sal_xxmitarbeiterstelle). Insert creates a record with its entry date
 * moved to the first of the month and a key from GetUniqueKey. GetWorkingPeriods reads one
 * employee's periods through the positions joined to these records. BerechneMitarbeiterEinAustritt
 * first gives each position that shares a record with others a record of its own. It then
 * recomputes every record's dates from a query over all the employee's positions and writes the
 * latest entry and its exit onto the employee.
 */
namespace MIVORIO.BIZ
{
    using System;
    using System.Collections.Generic;
    using System.Data.OleDb;
    using System.Linq;

    using Commons;

    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;
    using DevExpress.Xpo.DB;

    using Payroll.DataAccess.Extensions;

    using MIVORIO.BIZ.Connection;

    using StructureMap;

    [AlwaysUnique]
    public class MitarbeiterEinAustritt : Model.Basis
    {
        /// <summary>
        /// Message for both the exception and its inner exception when Insert gets no entry date.
        /// </summary>
        private readonly string STR_KeinEintrittErfasst = Properties.Resources.KeinEintrittErfasst;

        /// <summary>
        /// Falls back to XpoDefault.Session when no session is passed; callers cast the returned
        /// object to sal_mitarbeitereinaustritt.
        /// </summary>
        public static object Data(int? key, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            return session.GetObjectByKey<sal_mitarbeitereinaustritt>(key);
        }

        public object Insert(int key, DateTime? ein, DateTime? aus, Session session)
        {
            var eak = new sal_mitarbeitereinaustritt(session);
            // The key is fetched before the entry date is checked, so GetUniqueKey runs even when
            // the insert then throws.
            eak.key_eintritt = GetUniqueKey();
            if (ein == null)
            {
                throw new CustomException(SeverityLevel.Warning, LogLevel.Changed, new Exception(STR_KeinEintrittErfasst), STR_KeinEintrittErfasst);
            }

            // Only year and month are kept: an entry on the 17th of March is stored as the 1st of
            // March; the exit date is stored unchanged.
            eak.eintritt = new DateTime(ein.Value.Year, ein.Value.Month, 1);
            eak.austritt = aus;
            session.Save(eak);
            return eak;
        }

        public Model.WorkingPeriods GetWorkingPeriods(int employeeId)
        {
            var sql = @"SELECT    sal_mitarbeiter.key_mitarbeiter as EmployeeId,    sal_xxmitarbeiterstelle.Key_MaStelle as EmploymentId,    sal_mitarbeitereinaustritt.eintritt as FromDate,    sal_mitarbeitereinaustritt.austritt as ToDate  FROM      sal_mitarbeitereinaustritt    INNER JOIN sal_xxmitarbeiterstelle ON sal_mitarbeitereinaustritt.key_eintritt =sal_xxmitarbeiterstelle.fk_einaustritt    INNER JOIN sal_mitarbeiter         ON sal_xxmitarbeiterstelle.fk_mitarbeiter =sal_mitarbeiter.key_mitarbeiter  WHERE  " + $" sal_mitarbeiter.key_mitarbeiter = {employeeId} " + " order by sal_mitarbeiter.key_mitarbeiter,sal_mitarbeitereinaustritt.eintritt";
            using (var session = new Session())
            {
                // Two result sets come back: the first is read for column names, the second for
                // the data rows.
                var data = session.ExecuteQueryWithMetadata(sql);
                // Maps each column alias to its position, so the row reads below do not depend on
                // column order.
                var columnNames = data.ResultSet[0].ColumnNames();
                var result = new Model.WorkingPeriods
                {
                    EmployeeId = employeeId,
                    EmploymentPeriods = new List<Model.EmploymentPeriod>()
                };
                // All is true for an empty sequence, so no rows at all also returns the result
                // with an empty period list.
                if (data.ResultSet[1].Rows.All(x => x.Values.IsNullOrEmpty()))
                {
                    return result;
                }

                // FromDate is cast to a non-nullable DateTime, so a row with a null entry date
                // would fail here; ToDate may be null for an open period.
                var tmp = data.ResultSet[1].Rows.Select(row => new Model.EmploymentPeriod
                {
                    EmployeeId = (int)row.Values[columnNames["EmployeeId"]],
                    EmploymentId = (int)row.Values[columnNames["EmploymentId"]],
                    From = (DateTime)row.Values[columnNames["FromDate"]],
                    To = (DateTime?)row.Values[columnNames["ToDate"]]
                }).ToList();
                result.EmploymentPeriods = tmp;

                return result;
            }
        }

        public List<sal_xxmitarbeiterstelle> GetMitarbeiterStellenDatenEA(int eakey)
        {
            var result = new List<sal_xxmitarbeiterstelle>();
            XPCollection stellenData = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_xxmitarbeiterstelle)));
            // Positions are matched on the foreign key to the entry/exit record.
            stellenData.Criteria = CriteriaOperator.Parse($"FK_EinAustritt == {eakey}");
            // Descending order puts the highest position key first, which decides which position
            // keeps the shared record in BerechneMitarbeiterEinAustritt.
            stellenData.Sorting.Add(new SortProperty("Key_MaStelle", SortingDirection.Descending));
            // Reload forces the collection to load with the criteria and sorting just set.
            stellenData.Reload();
            foreach (sal_xxmitarbeiterstelle data in stellenData)
            {
                result.Add(data);
            }

            return result;
        }

        public void BerechneMitarbeiterEinAustritt(int makey, List<int> stellenlist)
        {
            foreach (var stelleKey in stellenlist)
            {
                var data = MitarbeiterStelle.DataStruct(stelleKey);

                // All positions that point at the same entry/exit record as this one.
                var stellenData = GetMitarbeiterStellenDatenEA(data.FK_EinAustritt);
                var count = stellenData.Count();
                // A record used by only one position is left as it is.
                if (count <= 1)
                {
                    continue;
                }

                // Every position except the last, which has the lowest key, gets a new record
                // built from its own dates. Example: keys 7, 5 and 3 share a record, so 7 and 5
                // get new records and 3 keeps the old one. Insert throws if a position has no
                // entry date.
                for (var i = 0; i < count - 1; i++)
                {
                    var stelle = stellenData[i];
                    stelle.FK_EinAustritt = (sal_mitarbeitereinaustritt)Insert(stelle.Key_MaStelle, stelle.Stelle_Eintritt, stelle.Stelle_Austritt, XpoDefault.Session);
                    stelle.Save();
                }
            }

            // search over all MAStellen of Employee (notice: can be multiply EinAustritt over more Stellen
            var sqlMAAustritt = "SELECT TabMAStelle1.fk_mitarbeiter, TabMAStelle1.Key_MaStelle, TabMAStelle1.Stelle_Eintritt, TabMAStelle1.Stelle_Austritt, ";
            // For each position, MAEintritt is the latest start at or before its start that no
            // earlier, still-running position overlaps. That is where the continuous employment
            // containing the position begins.
            sqlMAAustritt += "(SELECT MAX(Stelle_Eintritt) FROM sal_xxmitarbeiterstelle TabMAStelle2 WHERE TabMAStelle1.fk_mitarbeiter = TabMAStelle2.fk_mitarbeiter ";
            sqlMAAustritt += "AND TabMAStelle1.Stelle_Eintritt >= TabMAStelle2.Stelle_Eintritt AND NOT EXISTS (SELECT * FROM sal_xxmitarbeiterstelle TabMAStelle3 ";
            sqlMAAustritt += "WHERE TabMAStelle3.fk_mitarbeiter = TabMAStelle2.fk_mitarbeiter AND (TabMAStelle3.Stelle_Eintritt < TabMAStelle2.Stelle_Eintritt AND ";
            sqlMAAustritt += "(TabMAStelle3.Stelle_Austritt IS NULL OR (TabMAStelle3.Stelle_Austritt) >= TabMAStelle2.Stelle_Eintritt)))) AS MAEintritt, ";
            // MAAustritt is the earliest exit at or after this position's exit that no position
            // starting by then outlasts or leaves open. That is where the continuous employment
            // ends.
            sqlMAAustritt += "(SELECT MIN(Stelle_Austritt) FROM sal_xxmitarbeiterstelle TabMAStelle4 WHERE TabMAStelle1.fk_mitarbeiter = TabMAStelle4.fk_mitarbeiter AND ";
            sqlMAAustritt += "TabMAStelle4.Stelle_Austritt >= TabMAStelle1.Stelle_Austritt AND NOT EXISTS (SELECT * FROM sal_xxmitarbeiterstelle TabMAStelle5 ";
            sqlMAAustritt += "WHERE TabMAStelle5.fk_mitarbeiter = TabMAStelle4.fk_mitarbeiter AND TabMAStelle5.Stelle_Eintritt <= (TabMAStelle4.Stelle_Austritt) AND ";
            sqlMAAustritt += "(TabMAStelle5.Stelle_Austritt IS NULL OR ";
            sqlMAAustritt += "TabMAStelle5.Stelle_Austritt > TabMAStelle4.Stelle_Austritt))) AS MAAustritt , sal_mitarbeitereinaustritt.Key_Eintritt,";
            sqlMAAustritt += "TabMAStelle1.Beschaeftigungsmonate ";
            sqlMAAustritt += "FROM sal_xxmitarbeiterstelle TabMAStelle1 LEFT OUTER JOIN sal_mitarbeitereinaustritt ON ";
            sqlMAAustritt += "TabMAStelle1.FK_EinAustritt = sal_mitarbeitereinaustritt.Key_Eintritt LEFT OUTER JOIN sal_mitarbeiter ON ";
            sqlMAAustritt += "TabMAStelle1.fk_mitarbeiter = sal_mitarbeiter.key_mitarbeiter WHERE (TabMAStelle1.fk_mitarbeiter = ";
            sqlMAAustritt += makey;
            // Only positions of this employee that have an entry date are included.
            sqlMAAustritt += " AND (NOT TabMAStelle1.Stelle_Eintritt IS NULL)) ORDER BY TabMAStelle1.fk_mitarbeiter";

            var dateDatenMAAustritt = XpoDefault.Session.ExecuteQuery(sqlMAAustritt);

            DateTime? mineintritt = null;
            DateTime? maxaustritt = null;
            // Starts at a fixed early floor so that any real entry date is later; despite its name
            // it ends up holding the latest entry date.
            mineintritt = new DateTime(1900, 1, 1);
            if (dateDatenMAAustritt?.ResultSet != null && dateDatenMAAustritt.ResultSet[0].Rows.Count() > 0)
            {
                for (var record = 0; record < dateDatenMAAustritt.ResultSet[0].Rows.Count(); record++)
                {
                    /// <summary>
                    /// Column indexes follow the SELECT: 1 position key, 4 MAEintritt, 5
                    /// MAAustritt, 6 record key, 7 employment months.
                    /// </summary>
                    var beschaeftigungsmonate = (int?)dateDatenMAAustritt.ResultSet[0].Rows[record].Values[7];
                    var beschStelleKey = (int?)dateDatenMAAustritt.ResultSet[0].Rows[record].Values[1];
                    var meintritt = (DateTime?)dateDatenMAAustritt.ResultSet[0].Rows[record].Values[4];
                    var maustritt = (DateTime?)dateDatenMAAustritt.ResultSet[0].Rows[record].Values[5];
                    /// <summary>
                    /// The record key is null for positions without a linked record because of the
                    /// left join; Data then yields null and the row is skipped.
                    /// </summary>
                    var eakey = Data((int?)dateDatenMAAustritt.ResultSet[0].Rows[record].Values[6]);
                    if (eakey != null)
                    {
                        var sliBewM = (sal_mitarbeitereinaustritt)eakey;

                        if (meintritt != null)
                        {
                            sliBewM.eintritt = meintritt;
                            // Strictly greater, so when two rows share the latest entry, the exit
                            // of the first one read is kept.
                            if (meintritt > mineintritt)
                            {
                                // the latest eintrittsdatum over all MAStellen of Employee
                                mineintritt = meintritt;
                                maxaustritt = maustritt;
                            }
                        }
                        else
                        {
                            sliBewM.eintritt = null;
                        }

                        if (beschaeftigungsmonate != null)
                        {
                            sliBewM.Beschaeftigungsmonate = beschaeftigungsmonate;
                        }

                        // The exit is always overwritten, so a period still open in the data
                        // clears a previously stored exit.
                        sliBewM.austritt = maustritt ?? null;
                        XpoDefault.Session.Save(sliBewM);
                    }

                    /// <summary>
                    /// The employee is saved after every row; the values from the last row
                    /// processed are the ones left. With no rows, the employee is not touched.
                    /// </summary>
                    var ma = Mitarbeiter.DataClass(makey);
                    ma.bescheintritt = mineintritt;
                    ma.beschaustritt = maxaustritt;
                    XpoDefault.Session.Save(ma);
                }
            }     
        }

        public override int GetUniqueKey(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            // get key der GetUNIQUEKey() Funktion in 'sal_OLEUNIQUEKEY'
            var key = -1;
            // A result of -1 means the key source table could not supply a key.
            key = DBHelper.GetUNIQUEKey(nameof(sal_mitarbeitereinaustritt));

            // falls sal_OLEUNIQUEKEY nicht vorhanden ist, dann key in sal_mitarbeitereinaustritt abfragen
            if (key == -1)
            {
                // Falls back to the largest existing key plus one: a maximum of 41 gives 42.
                var maxKey = new XPQuery<sal_mitarbeitereinaustritt>(session).Max(t => t.key_eintritt);
                // A null maximum raises an exception instead of producing a first key.
                if (maxKey == null)
                {
                    throw new Exception("ERROR by GetUniqueKey() sal_mitarbeitereinaustritt");
                }

                key = maxKey + 1;
            }

            return key;
        }
    }
}
