/*
 * Reads, checks and deletes the payroll result rows of sal_jahr, where each row holds Einheit,
 * Ansatz and Betrag for one employee, position, wage type and payroll run. Lookups go three ways:
 * LINQ through XPQuery, XPCollection objects filtered by parsed criteria, and raw SQL through
 * ExecuteQueryWithMetadata, whose ResultSet[0] gives the column names and ResultSet[1] the rows.
 * Methods share XpoDefault.Session, take a caller's session, or open their own Session and dispose
 * it at the end. The current run comes from Lohnlauf.AktuellerKey and Lohnlauf.Abrechnungsdatum.
 * Delete gets its rows from JahresDaten and then calls both injected DAOs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using Commons;
using Commons.Exceptions;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using NLog;
using Payroll.DataAccess;
using Payroll.DataAccess.Extensions;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Exceptions;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Queries on sal_jahr keyed by int, built on BaseDao. Most methods only read. Delete is the
    /// only one that removes rows, and GetNextKey hands out new keys.
    /// </summary>
    public class Jahr : BaseDao<sal_jahr, int>
    {
        /// <summary>
        /// Used only by Delete, to remove the coordination rows that point at each sal_jahr row. It
        /// stays null when the parameterless constructor is used.
        /// </summary>
        private readonly JahrBerKoordDao _jahrBerKoordDao;

        /// <summary>
        /// Used only by Delete, to refuse the delete when any row has already been posted. Like the
        /// field above, it is set only by the two-argument constructor.
        /// </summary>
        private readonly JahrFibu _jahrFibuDao;

        /// <summary>
        /// A plain delegate, not an expression, so XPO cannot turn it into SQL. The rows are loaded
        /// first and then filtered in memory. It matches on wage type key and run key.
        /// </summary>
        private readonly Func<sal_jahr, int, int, bool> LohnartAndLL =
            (jahr, lohnart, ll) => jahr.FK_Lohnart == lohnart && jahr.FK_LohnLauf.key_Lohnlauf == ll;

        /// <summary>
        /// Same as LohnartAndLL, but it also drops rows whose Betrag is exactly 0. GetCurrentData
        /// picks it when addWhenZero is false.
        /// </summary>
        private readonly Func<sal_jahr, int, int, bool> LohnartAndLLAndNotZero =
            (jahr, lohnart, ll) =>
                jahr.FK_Lohnart == lohnart && jahr.FK_LohnLauf.key_Lohnlauf == ll && jahr.Betrag != 0;

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Leaves both DAO fields null, so Delete cannot be called on an instance built this way.
        /// </summary>
        public Jahr()
        {
        }

        /// <summary>
        /// Delete needs the instances passed here.
        /// </summary>
        public Jahr(JahrBerKoordDao jahrBerKoordDao, JahrFibu jahrFibuDao)
        {
            _jahrBerKoordDao = jahrBerKoordDao;
            _jahrFibuDao = jahrFibuDao;
        }

        #region celledit

        /// <summary>
        /// This method returns the Summe of a single employee for the year jahr
        /// </summary>
        /// <param name="persKey">The employee key</param>
        /// <param name="loa">The lohnart</param>
        /// <param name="jahr">FiscalYear</param>
        /// <param name="vonmonat">From month</param>
        /// <param name="bismonat">To month</param>
        /// <returns></returns>
        public static double DataPers(int persKey, int loa, int jahr, int vonmonat, int bismonat, int iWelcher = 1)
        {
            // Stays 0 when the employee lookup yields null, so an unknown key returns 0 and runs
            // no query.
            double lSumme = 0;
            sal_mitarbeiter objPers = Mitarbeiter.DataClass(persKey);
            if (objPers != null)
            {
                // The month range is inclusive at both ends. With vonmonat 3 and bismonat 5 it
                // sums March, April and May of jahr. iWelcher picks the column: 0 sums Einheit, 1
                // sums Ansatz, and any other value sums Betrag. Here the default is 1, so Ansatz
                // is summed.
                lSumme = new XPQuery<sal_jahr>(XpoDefault.Session).Where(t => t.datum.Year == jahr
                                                                              && vonmonat <= t.datum.Month
                                                                              && bismonat >= t.datum.Month
                                                                              && t.FK_Lohnart == loa
                                                                              && t.FK_Pers.key_mitarbeiter ==
                                                                              objPers.key_mitarbeiter)
                    .Sum(t => iWelcher == 0 ? t.Einheit : iWelcher == 1 ? t.Ansatz : t.Betrag);
            }

            return lSumme;
        }

        /// <summary>
        /// Same month and iWelcher rules as DataPers, but the default iWelcher here is 2, so Betrag
        /// is summed. proPerson widens the filter from the one position to its employee.
        /// </summary>
        public static double Data(int stellKey, int loa, int jahr, int vonmonat, int bismonat, int iWelcher = 2,
            bool proPerson = false)
        {
            double lSumme = 0;
            sal_xxmitarbeiterstelle stelle = MitarbeiterStelle.DataClass(stellKey);
            if (stelle == null)
            {
                // An unknown position key returns 0 without running a query.
                return lSumme;
            }

            if (!proPerson)
            {
                // Matches only rows booked on this exact position.
                lSumme = new XPQuery<sal_jahr>(XpoDefault.Session).Where(t => t.datum.Year == jahr
                                                                              && vonmonat <= t.datum.Month
                                                                              && bismonat >= t.datum.Month
                                                                              && t.FK_Lohnart == loa
                                                                              && t.FK_PersStelle.Key_MaStelle ==
                                                                              stelle.Key_MaStelle)
                    .Sum(t => iWelcher == 0 ? t.Einheit : iWelcher == 1 ? t.Ansatz : t.Betrag);
            }
            else
            {
                // Matches the position's employee instead. Rows from the employee's other
                // positions are included, so the sum can be larger than in the branch above.
                lSumme = new XPQuery<sal_jahr>(XpoDefault.Session).Where(t => t.datum.Year == jahr
                                                                              && vonmonat <= t.datum.Month
                                                                              && bismonat >= t.datum.Month
                                                                              && t.FK_Lohnart == loa
                                                                              && t.FK_Pers.key_mitarbeiter ==
                                                                              stelle.fk_mitarbeiter.key_mitarbeiter)
                    .Sum(t => iWelcher == 0 ? t.Einheit : iWelcher == 1 ? t.Ansatz : t.Betrag);
            }

            return lSumme;
        }

        #endregion

        /// <summary>
        /// Get all remaining calculations after last fixed calculation
        /// </summary>
        /// <param name="session"></param>
        /// <returns>State whether all calculations after last fixed calculation can get deleted or not</returns>
        public Dictionary<int, int> GetNachfolgendeBerechnungen(Session session)
        {
            // Get all calculations that have to be deleted

            string sqlString =
                "select fk_Pers as EmplId, COUNT(*) as count1 from sal_jahr " +
                "inner join sal_firmaLohnlaeufe " +
                "   on sal_firmaLohnlaeufe.key_Lohnlauf = FK_LohnLauf " +
                $"where sal_firmaLohnlaeufe.lohnlauftyp = {(int) Lohnlauf.LohnlaufTyp.DEFAULT} " +
                "AND (" +
                $" datum > '{Lohnlauf.GetAbrechnungsDatum().ToString("s", CultureInfo.InvariantCulture)}'" +
                "   OR (" +
                $"      FK_LohnLauf = {Lohnlauf.AktuellerKey} AND Fixiert = 1" +
                "  )" +
                ")" +
                "group by FK_Pers having count(*) > 0 ";

            // The result maps employee key to row count for runs of the DEFAULT type. A row counts
            // when its date is after the current settlement date, or when it belongs to the
            // current run and is fixed. The date goes into the SQL in the invariant "s" format,
            // for example 2021-03-31T00:00:00.
            var returnValue = new Dictionary<int, int>();
            var selectedData = session.ExecuteQueryWithMetadata(sqlString);
            // ColumnNames maps each alias to its index within a row, so "EmplId" and "count1" must
            // match the aliases in the SQL.
            var columnNames = selectedData.ResultSet[0].ColumnNames();

            // All is also true when there are no rows, so an empty result and a result of rows
            // without values both end here.
            if (selectedData.ResultSet[1].Rows.All(x => x.Values.IsNullOrEmpty()))
            {
                return new Dictionary<int, int>();
            }
            foreach (SelectStatementResultRow row in selectedData.ResultSet[1].Rows)
            {
                // The casts expect both columns to arrive as int. Rows with a key or count of 0 or
                // less are skipped.
                var emplId = (int) row.Values[columnNames["EmplId"]];
                var count = (int) row.Values[columnNames["count1"]];
                if (emplId > 0 && count > 0)
                {
                    returnValue[emplId] = count;
                }
            }

            return returnValue;
        }

        public Dictionary<int, int> GetBerechnungen(Session session, int ll)
        {
            // Get all calculations that can be migrated

            string sqlString =
                "select fk_Pers as EmplId, COUNT(*) as count1 from sal_jahr " +
                "inner join sal_firmaLohnlaeufe " +
                "   on sal_firmaLohnlaeufe.key_Lohnlauf = FK_LohnLauf " +
                $"where FK_LohnLauf = {ll} " +
                $"and sal_firmaLohnlaeufe.lohnlauftyp = {(int) Lohnlauf.LohnlaufTyp.DEFAULT} " +
                "AND Fixiert = 0 group by FK_Pers having count(*) > 0";

            // Same reading as GetNachfolgendeBerechnungen. Here only unfixed rows of run ll of the
            // DEFAULT type are counted per employee.
            var returnValue = new Dictionary<int, int>();
            var selectedData = session.ExecuteQueryWithMetadata(sqlString);
            var columnNames = selectedData.ResultSet[0].ColumnNames();

            // Also true when the result has no rows at all.
            if (selectedData.ResultSet[1].Rows.All(x => x.Values.IsNullOrEmpty()))
            {
                return new Dictionary<int, int>();
            }

            foreach (SelectStatementResultRow row in selectedData.ResultSet[1].Rows)
            {
                // An employee appears once because the SQL groups by FK_Pers. The indexer
                // assignment would keep the last value if a key ever repeated.
                var emplId = (int) row.Values[columnNames["EmplId"]];
                var count = (int) row.Values[columnNames["count1"]];
                if (emplId > 0 && count > 0)
                {
                    returnValue[emplId] = count;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Wraps the single wage type in a list and hands over to the list overload, which gives
        /// the same result as a one-element list.
        /// </summary>
        public Dictionary<DateTime, double> GetValuesByMonth(int employeeId, int lohnarten, List<string> codes, LohncodePerson? lcp,
            DateTime calculationDate, bool isNachzahlungInFolgendeJahr, Lohnlauf.LohnlaufTyp llTyp)
        {
            return GetValuesByMonth(employeeId, lohnarten.AsList(), codes, lcp, calculationDate,
                isNachzahlungInFolgendeJahr, llTyp);
        }

        /// <summary>
        /// Sums Betrag per settlement date of the run, across the given wage types. Only runs of
        /// llTyp count, and only rows dated in the calculation year, or in that year and the
        /// previous one when isNachzahlungInFolgendeJahr is set.
        /// </summary>
        public Dictionary<DateTime, double> GetValuesByMonth(int employeeId, List<int> lohnarten, List<string> codes, LohncodePerson? lcp,
            DateTime calculationDate, bool isNachzahlungInFolgendeJahr, Lohnlauf.LohnlaufTyp llTyp)
        {
            var currentYear = calculationDate.Year;
            // For a calculation year Y this gives "IN ( Y )". With the back-payment flag it gives
            // "IN ( Y,Y-1 )".
            var years = new List<int> {currentYear};
            if (isNachzahlungInFolgendeJahr)
            {
                var prevYear = calculationDate.Year - 1;
                years.Add(prevYear);
            }

            var sqlString = $"SELECT sal_firmaLohnlaeufe.abrechnungsdatum as datum, " +
                            $" sum(Betrag) as Betrag" +
                            $" FROM sal_jahr " +
                            $"   left join sal_firmaLohnlaeufe on sal_firmaLohnlaeufe.key_Lohnlauf = sal_jahr.FK_LohnLauf " +
                            $"   left join sal_jahrberkoord on sal_jahrberkoord.fk_jahr = sal_jahr.Key_Jahr " +
                            $"   left join sal_lohncodeHist on sal_lohncodeHist.key_lohncodeHist = sal_jahrberkoord.fk_lchist" +
                            $" WHERE " +
                            $" FK_Pers = {employeeId} " +
                            $"   and sal_firmaLohnlaeufe.lohnlauftyp = {Convert.ToInt32(llTyp)} " +
                            $"   and year(datum) IN ( {string.Join(",", years)} ) " +
                            $"   and FK_Lohnart IN ( {string.Join(",", lohnarten)} ) ";

            // Filters on the coordination row's VersCtrl, using the enum's integer value. This
            // applies only when a value is given.
            if (lcp != null)
            {
                sqlString += $"   and sal_jahrberkoord.VersCtrl = {Convert.ToInt32(lcp)} ";
            }

            if (codes.IsNotNullOrEmpty())
            {
                // Each code is wrapped in apostrophes, and any apostrophe inside a code is
                // doubled. So O'K becomes 'O''K'.
                sqlString +=
                    $"   and sal_jahrberkoord.Lohncode IN ( {string.Join(",", codes.Select(c => "'" + c?.Replace("'", "''") + "'"))} ) ";
            }
            
            // Gives one row per settlement date, so the ToDictionary below sees each date once.
            sqlString += $" group by sal_firmaLohnlaeufe.abrechnungsdatum";


            using (var session = new Session())
            {
                var selectedData = session.ExecuteQueryWithMetadata(sqlString);
                var columnNames = selectedData.ResultSet[0].ColumnNames();

                // Also returns an empty dictionary when the query yields no rows.
                if (selectedData.ResultSet[1].Rows.All(x => x.Values.IsNullOrEmpty()))
                {
                    return new Dictionary<DateTime, double>();
                }

                return selectedData.ResultSet[1].Rows
                    .Select(row => new
                    {
                        row,
                        date = (DateTime) row.Values[columnNames["datum"]]
                    })
                    .Select(a => new
                    {
                        a,
                        sum = Convert.ToDouble(a.row.Values[columnNames["Betrag"]])
                    })
                    .Select(a => new CumulatedValue {Date = a.a.date, Value = a.sum})
                    .ToList()
                    .ToDictionary(x => x.Date, y => y.Value);
            }
        }

        /// <summary>
        /// Check if for current lohnlauf calculation data are existing in jahr table
        /// /// </summary>
        public bool HasCurrentCalculations()
        {
            // Check if calculations exist for current lohnlauf
            using (var session = new Session())
            {
                // Counts the rows of the run flagged aktiv with lohnlauftyp 0. A count of 0 gives
                // false.
                var cnt = Convert.ToInt32(
                    session.ExecuteScalar(
                        @"select COUNT(*) from sal_jahr where FK_LohnLauf = (select key_lohnlauf from sal_firmaLohnlaeufe where aktiv =1 and lohnlauftyp = 0)"));

                return cnt > 0;
            }
        }

        /// <summary>
        /// This methods returns true if there exists entries in the sal_jahr table.
        /// In this case should get migrated or deleted (user dependend)
        /// </summary>
        /// <param name="employeeId"></param>
        /// <param name="date">Date of data from which the calculations should be returned</param>
        /// <returns></returns>
        public bool HasCalculations(int employeeId, DateTime date)
        {
            // Check if calculations exist for current lohnlauf
            using (var session = new Session())
            {
                // Counts rows dated on or after date, including date itself, for this employee in
                // a fresh session.
                var cnt = new XPQuery<sal_jahr>(session)
                    .Count(x => x.FK_Pers.key_mitarbeiter == employeeId && x.datum >= date);

                return cnt > 0;
            }
        }

        /// <summary>
        /// Returns all jahr objects in case of the employee claimed and the given year.
        /// </summary>
        /// <param name="persKey"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public List<sal_jahr> Data(int persKey, int year)
        {
            // Reload forces a fresh fetch from the database into the shared default session. Only
            // rows whose own date falls in year are returned.
            var collection =
                new XPCollection<sal_jahr>(XpoDefault.Session);
            collection.Criteria =
                CriteriaOperator.Parse($"FK_Pers == {persKey} and GetYear(datum) == {year}");
            collection.Reload();


            return collection.ToList();
        }

        public bool HasNoPaymentsInPensionMonth(int employeeId, DateTime pensionDate)
        {
            using (var session = new Session())
            {
                // Only the year and month of pensionDate are compared, so the day is ignored. The
                // result is true when the employee has no row in that month.
                var jahrCollection = new XPCollection<sal_jahr>(session)
                {
                    Criteria = CriteriaOperator.Parse(
                        $"FK_Pers == {employeeId} " +
                        $"and  GetYear(datum) == {pensionDate.Year}  " +
                        $"and  GetMonth(datum) == {pensionDate.Month}")
                };

                return jahrCollection.IsNullOrEmpty();
            }
        }

        public bool IsFirstPaymentThisYear(int employeeId)
        {
            using (var session = ConnectionFactory.GetSession())
            {

                // Uses the year of the current settlement date. True means the employee has no
                // rows yet in that year, so the current run would be the first one.
                var jahrCollection = new XPCollection<sal_jahr>(session)
                {
                    Criteria =
                        CriteriaOperator.Parse(
                            $"FK_Pers == {employeeId} " +
                            $"and GetYear(datum) == {Lohnlauf.Abrechnungsdatum.Year} ")
                };

                return jahrCollection.IsNullOrEmpty();
            }
        }

        public Dictionary<int, decimal> GetBerechnungenWithNegativeAhvLohn(Session session, int jahr, List<int> lohnartAhvLohnKeys)
        {
            // Sums Betrag per employee over the given wage types in runs whose settlement year is
            // jahr, and keeps only negative totals. For example, rows of 500 and -800 give -300
            // and are listed, while 500 and -200 give 300 and are left out.
            var sqlString =
                "select SUM(Betrag) as summe,FK_Pers " +
                "from sal_jahr " +
                 "inner join sal_firmaLohnlaeufe " +
                "   on sal_firmaLohnlaeufe.key_Lohnlauf = sal_jahr.FK_LohnLauf " +
                "Where " +
                $"YEAR(abrechnungsdatum) = {jahr} " +
                $"AND FK_Lohnart IN ({string.Join(",", lohnartAhvLohnKeys)}) " +
                "Group by FK_Pers " +
                "Having SUM(Betrag) < 0";

            var selectedData = session.ExecuteQueryWithMetadata(sqlString);
            var columnNames = selectedData.ResultSet[0].ColumnNames();
            if (selectedData.ResultSet[1].Rows.All(x => x.Values.IsNullOrEmpty()))
            {
                return new Dictionary<int, decimal>();
            }

            // Rows without values or with a null sum are skipped. The sum is read as decimal
            // rather than double.
            return selectedData.ResultSet[1].Rows
                .Where(row => row.Values.IsNotNullOrEmpty() && row.Values[columnNames["summe"]] != null)
                .ToDictionary(row => (int)row.Values[columnNames["FK_Pers"]], 
	                row => Convert.ToDecimal(row.Values[columnNames["summe"]]));
        }

        public bool HasLohnartBeenAlreadyCalculated(Session session, int mitarbeiterKey, DateTime date, int lohnart)
        {
            // Matches on the run's settlement year and month, not on the row's own date. And
            // around a single operand adds no further condition.
            var jahrCollection = new XPCollection<sal_jahr>(session)
            {
                Criteria = CriteriaOperator.And(
                    CriteriaOperator.Parse(
                        $"FK_Pers == {mitarbeiterKey} " +
                        $"and GetYear(FK_LohnLauf.abrechnungsdatum) == {date.Year} " +
                        $"and GetMonth(FK_LohnLauf.abrechnungsdatum) == {date.Month} " +
                        $"and FK_Lohnart == {lohnart} "))
            };

            return jahrCollection.Count > 0;
        }

        public double GetValue(int mitarbeiterKey, DateTime date, List<int> lohnartenKeys)
        {
            using (var session = ConnectionFactory.GetSession())
            {
                // As in HasLohnartBeenAlreadyCalculated, the month comes from the run's settlement
                // date, and the wage types are matched with IN.
                var jahrCollection = new XPCollection<sal_jahr>(session)
                {
                    Criteria = CriteriaOperator.And(
                        CriteriaOperator.Parse(
                            $"FK_Pers == {mitarbeiterKey} AND " +
                            $"GetYear(FK_LohnLauf.abrechnungsdatum) == {date.Year} AND " +
                            $"GetMonth(FK_LohnLauf.abrechnungsdatum) == {date.Month}"),
                        new InOperator("FK_Lohnart", lohnartenKeys))
                };

                // The sum runs in memory over the loaded objects. It is 0 when nothing matches.
                return jahrCollection.Sum(x => x.Betrag);
            }
        }

        public List<sal_jahr> GetBerechnungen(Session session, int mitarbeiterKey, int jahr, List<int> lohnartenKeys)
        {
            // Returns every row of the given wage types for the employee in runs settled in year
            // jahr, loaded in the caller's session.
            var jahrCollection = new XPCollection<sal_jahr>(session)
            {
                Criteria = CriteriaOperator.And(
                    CriteriaOperator.Parse(
                        $"FK_Pers == {mitarbeiterKey} and GetYear(FK_LohnLauf.abrechnungsdatum) == {jahr}"),
                    new InOperator("FK_Lohnart", lohnartenKeys))
            };

            return jahrCollection.ToList();
        }

        /// <summary>
        /// This method returns the number of months in which ahv contribution has been paied.
        /// </summary>
        /// <param name="mitarbeiterKey"></param>
        /// <param name="ahvBasisKeys"></param>
        /// <param name="llKeys">All LLs in that the given ahv areas were affected</param>
        /// <returns></returns>
        public int GetNumberOfAHVContibutionMonths(int mitarbeiterKey, List<int> ahvBasisKeys, List<int> llKeys)
        {
            // Uses the shared default session. Only rows of the employee in the given wage types
            // and runs are loaded.
            var jahrCollection = new XPCollection<sal_jahr>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.And(
                    CriteriaOperator.Parse($"FK_Pers == {mitarbeiterKey}"),
                    new InOperator("FK_Lohnart", ahvBasisKeys),
                    new InOperator("FK_LohnLauf.key_Lohnlauf", llKeys))
            };


            // Grouping by settlement date yields one group per distinct date, and Distinct leaves
            // that number unchanged. Three runs, two of which share a settlement date, count as 2.
            // Two runs in the same month with different dates count as 2 as well.
            return jahrCollection.GroupBy(x => x.FK_LohnLauf.abrechnungsdatum).Distinct().Count();
        }

        public bool HatBerechnungen(int mitarbeiterKey)
        {
            // Without a default session the method answers false and does not query.
            if (XpoDefault.Session == null)
            {
                return false;
            }

            var collection = new XPCollection<sal_jahr>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse($"FK_Pers == {mitarbeiterKey}")
            };
            return collection.Any();
        }

        /// <summary>
        /// Returns one row per employee for the given wage type and run. Rows are loaded from
        /// session, or from the default session when none is given, and filtered in memory.
        /// </summary>
        public virtual Dictionary<sal_mitarbeiter, sal_jahr> GetCurrentData(int lohnart, int lohnLauf,
            Session session = null, bool addWhenZero = true)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            Func<sal_jahr, int, int, bool> predicate = addWhenZero ? LohnartAndLL : LohnartAndLLAndNotZero;
            var q = new XPCollection<sal_jahr>(session)
                .Where(m => predicate(m, lohnart, lohnLauf))
                .ToList();

            // Finds employees with more than one matching row. For example, two rows for employee
            // 7 in the same run put 7 in keys.
            var keys = q.GroupBy(i => i.FK_Pers).Where(g => g.Count() > 1).Select(g => g.Key.key_mitarbeiter).ToList();

            if (keys.Any())
            {
                // The message names the duplicate employees and the run's settlement date, and
                // tells the user to delete and recalculate that run. It is thrown before
                // ToDictionary, which could not hold duplicate keys.
                throw new DuplicateKeyException(
                    "Es wurde(n) eine oder mehrere Berechnungsresultat(e) gefunden für Mitarbeiter Id:"
                    + string.Join(",", keys) +
                    $", Lohnlauf {q.First().FK_LohnLauf.abrechnungsdatum:yyyy-MM-dd} und Lohnart {lohnart}."
                    + "Um das Problem zu lösen bitte zuerst alle Berechnungen für der angegebene Lohnlauf löschen und neu berechnen.");
            }

            return q.ToDictionary(item => item.FK_Pers);
        }

        /// <summary>
        /// The amount of one wage type for one employee in one payroll run; 0 when the run has no
        /// such position.
        /// </summary>
        public virtual double GetSalaryPositionAmount(Session session, int lohnart, int mitarbeiterKey, int lohnLauf)
        {
            // Filters in memory through LohnartAndLL. When several rows match, their amounts add
            // up. A null employee reference on a row does not match.
            return new XPCollection<sal_jahr>(session ?? XpoDefault.Session)
                .Where(m => LohnartAndLL(m, lohnart, lohnLauf) && m.FK_Pers?.key_mitarbeiter == mitarbeiterKey)
                .Sum(m => m.Betrag);
        }

        /// <summary>
        /// Prüft ob PersonJahresdaten vorhanden(Sal_Jahr) sind.
        /// </summary>
        /// <param name="perskey"></param>
        /// <param name="session"></param>
        /// <returns></returns>
        public static bool HatPersonJahresDaten(int perskey, Session session = null)
        {
            // Falls back to the shared default session.
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            // Compares the row's employee reference with the object that Mitarbeiter.DataClass
            // returns for the key in the same session. Convert.ToBoolean turns any non-zero count
            // into true.
            return Convert.ToBoolean(
                new XPQuery<sal_jahr>(session)
                    .Count(m => m.FK_Pers == Mitarbeiter.DataClass(perskey, session))
            );
        }

        /// <summary>
        /// Prüft ob die Lohnart in Jahresdaten verwendet wird
        /// </summary>
        /// <param name="loa"></param>
        /// <param name="session"></param>
        /// <returns></returns>
        public static bool IstLoaInVerwendung(int loa, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            // True as soon as at least one row uses the wage type key loa.
            return Convert.ToBoolean(
                new XPQuery<sal_jahr>(session)
                    .Count(m => m.FK_Lohnart == loa)
            );
        }

        /// <summary>
        /// Prüft ob in der gegebene Jahr zu gegebenem Stelle vorhanden ist
        /// </summary>
        /// <returns></returns>
        public static bool HatStelleJahresDaten(int stelleKey, int jahr, int LohnLauf = -1)
        {
            // -1 means no run was given. With a run, jahr is ignored and only the run decides.
            // Without one, the year of the row's own date is used.
            if (LohnLauf != -1)
            {
                return Convert.ToBoolean(
                    new XPQuery<sal_jahr>(XpoDefault.Session)
                        .Count(m => m.FK_PersStelle == MitarbeiterStelle.DataClass(stelleKey, XpoDefault.Session) &&
                                    m.FK_LohnLauf.key_Lohnlauf == LohnLauf)
                );
            }

            return Convert.ToBoolean(
                new XPQuery<sal_jahr>(XpoDefault.Session)
                    .Count(m => m.FK_PersStelle == MitarbeiterStelle.DataClass(stelleKey, XpoDefault.Session) &&
                                m.datum.Year == jahr)
            );
        }

        /// <summary>
        ///     Prüft ob in einem Mitarbeiter Stelle vorhanden sind.
        /// </summary>
        /// <param name="stelleKey"></param>
        /// <returns></returns>
        public static bool HatStelleJahresDaten(int stelleKey)
        {
            // Compares the position key directly, with no lookup of the position object, and does
            // not look at year or run.
            return
                new XPQuery<sal_jahr>(XpoDefault.Session)
                    .Count(m => m.FK_PersStelle.Key_MaStelle == stelleKey) > 0;
        }

        public List<sal_jahr> DataAfter(int stellenKey, int persKey, DateTime? date)
        {
            var collection =
                new XPCollection<sal_jahr>(XpoDefault.Session)
                {
                    Criteria =
                        CriteriaOperator.Parse($"FK_PersStelle == {stellenKey} && FK_Pers == {persKey}")
                };

            // Reloads the rows of this position and employee. With no date all are returned,
            // otherwise only rows strictly after it, filtered in memory.
            collection.Reload();
            if (!date.HasValue)
            {
                return collection.ToList();
            }

            return collection.Where(x => x.datum > date.Value).ToList();
        }

        public List<sal_jahr> Data(int stellenKey, int persKey, int jahr)
        {
            // Matches position, employee and the year of the row's own date.
            var collection =
                new XPCollection<sal_jahr>(XpoDefault.Session)
                {
                    Criteria =
                        CriteriaOperator.Parse(
                            $"FK_PersStelle == {stellenKey} && FK_Pers == {persKey} && GetYear(datum) == {jahr}")
                };
            collection.Reload();


            return collection.ToList();
        }

        public List<sal_jahr> Data(int stellenKey, int persKey, List<sal_firmaLohnlaeufe> lls)
        {
            // Limits the rows to the keys of the given runs by using IN on FK_LohnLauf.
            var collection =
                new XPCollection<sal_jahr>(XpoDefault.Session)
                {
                    Criteria =
                        CriteriaOperator.And(
                            CriteriaOperator.Parse($"FK_PersStelle == {stellenKey} && FK_Pers == {persKey}"),
                            new InOperator("FK_LohnLauf", lls.Select(x => x.key_Lohnlauf).ToList()))
                };
            collection.Reload();
            return collection.ToList();
        }

        public List<sal_jahr> Data(int stellenKey, int persKey, List<sal_firmaLohnlaeufe> lls, int lohnart)
        {
            // Same as the overload above, restricted further to a single wage type.
            var collection =
                new XPCollection<sal_jahr>(XpoDefault.Session)
                {
                    Criteria =
                        CriteriaOperator.And(
                            CriteriaOperator.Parse(
                                $"FK_PersStelle == {stellenKey} && FK_Pers == {persKey} && FK_Lohnart == {lohnart}"),
                            new InOperator("FK_LohnLauf", lls.Select(x => x.key_Lohnlauf).ToList()))
                };
            collection.Reload();
            return collection.ToList();
        }

        /// <summary>
        /// This methods returns all jahr objects of a given person and position.
        /// </summary>
        /// <param name="StellenKey"></param>
        /// <param name="PersKey"></param>
        /// <param name="session"></param>
        /// <returns></returns>
        public List<sal_jahr> JahresDaten(int StellenKey = -1, int PersKey = -1, Session session = null,
            bool fixiert = false)
        {
            // A -1 key means that filter is not applied. In every case the rows are limited to the
            // current run and to the fixiert flag, given as 1 or 0.
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            // The Reload runs before the Criteria are set. If both keys are given, the employee
            // filter is combined with the position filter. With neither key, all rows of the
            // current run that match the fixiert flag are returned.
            var collection = new XPCollection<sal_jahr>(session);
            collection.Reload();
            collection.Criteria = CriteriaOperator.Parse($"FK_LohnLauf == {Lohnlauf.AktuellerKey}  && Fixiert == {(fixiert ? 1 : 0)}");

            if (StellenKey != -1)
            {
                collection.Criteria =
                    CriteriaOperator.Parse(
                        $"FK_PersStelle == {StellenKey} && FK_LohnLauf == {Lohnlauf.AktuellerKey}  && Fixiert == {(fixiert ? 1 : 0)}");
            }

            if (PersKey != -1)
            {
                // Combined with any position criteria set above.
                collection.Criteria = CriteriaOperator.And(collection.Criteria,
                    CriteriaOperator.Parse(
                        $"FK_Pers == {PersKey} && FK_LohnLauf == {Lohnlauf.AktuellerKey}  && Fixiert == {(fixiert ? 1 : 0)}"));
            }

            return collection.ToList();
        }

        public List<sal_jahr> GetByLLKey(Session session, int llKey, int mitKey)
        {
            // Uses the caller's session and no Reload. Rows of the run and employee are loaded
            // when the collection is enumerated.
            var collection = new XPCollection<sal_jahr>(session)
            {
                Criteria = CriteriaOperator.Parse(
                    $"FK_LohnLauf == {llKey} && FK_Pers == {mitKey} ")
            };
            return collection.ToList();
        }

        /// <summary>
        /// Methode, welche überprüft ob berechnungsdaten zum gegebenen Lohnlauf vorhanden sind.
        /// </summary>
        /// <param name="lLohnLaufKey"></param>
        /// <returns></returns>
        public static bool HatBerechnungsdaten(int lLohnLaufKey)
        {
            // An unknown run key returns false without counting.
            var ll = Lohnlauf.DataClass(lLohnLaufKey);
            if (ll == null)
            {
                return false;
            }

            return new XPQuery<sal_jahr>(XpoDefault.Session)
                       .Count(t => t.FK_LohnLauf.key_Lohnlauf == ll.key_Lohnlauf) > 0;
        }

        /// <summary>
        /// Method which checks whether calculation data for given lohnlauf and employee exist.
        /// </summary>
        /// <param name="date"></param>
        /// <param name="emplId"></param>
        /// <returns></returns>
        public bool HatBerechnungsdatenInMonth(DateTime date, int? emplId)
        {
            // A missing employee id returns false.
            if (!emplId.HasValue)
            {
                return false;
            }
            using (var session = new Session())
            {
                // Matches the year and month of the row's own date, not of the run's settlement
                // date.
                var jahrCollection = new XPCollection<sal_jahr>(session)
                {
                    Criteria = CriteriaOperator.Parse(
                        $"GetYear(datum) == {date.Year} && GetMonth(datum) == {date.Month} && FK_Pers == {emplId.Value} ")
                };

                return jahrCollection.Any();
            }
        }

        /// <summary>
        /// Methode, welche überprüft ob berechnungsdaten ab von vorhanden sind.
        /// </summary>
        /// <param name="von"></param>
        /// <returns></returns>
        public bool HatBerechnungsdaten(DateTime von)
        {
            // Counts rows of any employee and any run dated on or after von.
            return new XPQuery<sal_jahr>(XpoDefault.Session)
                       .Count(t => t.datum >= von) > 0;
        }

        /// <summary>
        /// Methode welche prüft ob zum gegebenen LohnlaufKey fixierte Berechnungsdaten vorhanden sind.
        /// </summary>
        /// <param name="llKey"></param>
        /// <returns></returns>
        public bool IstFixiert(int llKey)
        {
            // True when the run has at least one fixed row.
            var collection = new XPCollection<sal_jahr>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse(
                    $"FK_LohnLauf == {llKey} && Fixiert == '1'")
            };
            collection.Reload();

            return collection.Any();
        }

        /// <summary>
        /// Löscht Berechnungsdaten.
        /// </summary>
        /// <param name="StellenKey"></param>
        /// <param name="PersKey"></param>
        public void Delete(int StellenKey = -1, int PersKey = -1, bool fixiert = false)
        {
            // Loads the current run's rows for the same filters first, so that the posting check
            // and every delete step work on the same list.
            List<sal_jahr> jahrList = JahresDaten(StellenKey, PersKey, null, fixiert);
            // The check runs before anything is changed. When it throws, no correction flag and no
            // row has been touched.
            if (_jahrFibuDao.HasKontierung(jahrList))
            {
                throw new ManagedException(Resources.BerechungenDürfenNichtGelöschtWerdenDaDieKontierungBereitsDurchgeführtWordenIst);
            }

            // The withholding tax correction is reset once per employee, through the position of
            // the employee's first row; the reset covers all of the employee's positions.
            foreach (var jahr in jahrList.GroupBy(j => j.FK_Pers?.key_mitarbeiter).Select(g => g.First()))
            {
                // Die Korrektur Daten für die Qst.      
                MitarbQSTKorrektur.SetzeAbgerechnet(jahr.FK_PersStelle.Key_MaStelle, Lohnlauf.AktuellerKey, false);
            }

            // Coordination rows refer to the sal_jahr key through fk_jahr, so they are removed
            // before the rows themselves.
            foreach (var jahr in jahrList)
            {
                _jahrBerKoordDao.DeleteFromJahr(jahr.Key_Jahr);
            }

            // Deletes through the shared default session, the same one JahresDaten used when given
            // no session.
            XpoDefault.Session.Delete(jahrList);
        }

        #region crud

        public override int GetNextKey(object arg = null)
        {
            // The highest existing key plus one. With a highest key of 41, the next key is 42.
            return new XPQuery<sal_jahr>(XpoDefault.Session)
                       .Max(t => t.Key_Jahr) + 1;
        }

        #endregion

        /// <summary>
        /// This methods returns all jahr objects of a given lohnlaufKey
        /// </summary>
        /// <param name="lohnlaufKey"></param>
        /// <returns></returns>
        public List<sal_jahr> GetLLBerechnungen(int lohnlaufKey)
        {
            // Fresh load of every row of one run, in any state, from the shared default session.
            var collection =
                new XPCollection<sal_jahr>(XpoDefault.Session)
                {
                    Criteria =
                        CriteriaOperator.Parse(
                            $"FK_LohnLauf == {lohnlaufKey}")
                };
            collection.Reload();


            return collection.ToList();
        }

        /// <summary>
        /// This methods returns all jahr objects of a given lohnlaufKey
        /// </summary>
        /// <param name="lohnlaufKeys"></param>
        /// <returns></returns>
        public List<sal_jahr> GetLLBerechnungen(List<int> lohnlaufKeys)
        {
            // Same as the overload above, for several runs at once through IN.
            var collection =
                new XPCollection<sal_jahr>(XpoDefault.Session)
                {
                    Criteria =
                        new InOperator("FK_LohnLauf", lohnlaufKeys)
                };
            collection.Reload();


            return collection.ToList();
        }

        /// <summary>
        /// Methode welche alle Lohnläufe zurückgibt wessen Berechungen noch vorhanden sind.
        /// In absteigenden order.
        /// </summary>
        /// <returns></returns>
        public List<sal_firmaLohnlaeufe> GetBerechneteLLDesc()
        {
            // Loads every sal_jahr row. Distinct keeps each run object once and the sort puts the
            // latest settlement date first.
            var collection =
                new XPCollection<sal_jahr>(XpoDefault.Session);
            collection.Reload();


            return collection.ToList().Select(x => x.FK_LohnLauf).Distinct()
                .OrderByDescending(x => x.abrechnungsdatum)
                .ToList();
        }

        public bool HatNachfolgendeBerechnungen(sal_firmaLohnlaeufe ll)
        {
            // True when any DEFAULT-type run with a later settlement date than ll has rows. The
            // date is written as a #...# literal in the invariant "G" format. A run with the same
            // date does not count.
            var collection =
                new XPCollection<sal_jahr>(XpoDefault.Session)
                {
                    Criteria = CriteriaOperator.And(
                        CriteriaOperator.Parse($"FK_LohnLauf.lohnlauftyp == {Convert.ToInt32(Lohnlauf.LohnlaufTyp.DEFAULT)}"),
                        CriteriaOperator.Parse("FK_LohnLauf.abrechnungsdatum > #" +
                                               ll.abrechnungsdatum.ToString("G",
                                                   CultureInfo.InvariantCulture.DateTimeFormat) + "#"))
                };
            collection.Reload();

            return collection.Any();
        }

        public List<BvgBerechnung> GetBvgBerechnungen(DateTime date, int mitarbeiterId)
        {
            // One row per sal_jahr entry in the given settlement month for BVG-liable wage types
            // of a non-template employee. Because the joins are inner joins, rows missing a wage
            // type, employee, position or run are dropped.
            var sqlCommand =
                  "select " +
                  "	sal_jahr.Key_Jahr as KeyJahr, " +
                  "	sal_jahr.Einheit, " +
                  "	sal_jahr.Ansatz, " +
                  "	sal_jahr.Betrag, " +
                  "	sal_lohnarten.Key_Lohnart as KeyLohnart, " +
                  "	sal_lohnarten.bezeichnung0 as Bezeichnung0, " +
                  "	sal_lohnarten.bezeichnung1 as Bezeichnung1, " +
                  "	sal_lohnarten.bezeichnung2 as Bezeichnung2, " +
                  "	sal_lohnarten.bezeichnung3 as Bezeichnung3, " +
                  "	sal_lohnarten.b_pflichtbvg as IsBvgPflichtig, " +
                  "	sal_lohnarten.b_BVGRueck as IsBvgRückwirkend, " +
                  "	sal_lohnarten.FaktorBVG as BvgFaktor, " +
                  "	sal_mitarbeiter.key_mitarbeiter as KeyMitarbeiter, " +
                  "	sal_mitarbeiter.Name, " +
                  "	sal_mitarbeiter.Vorname, " +
                  "	sal_mitarbeiter.PersNr, " +
                  "	sal_xxmitarbeiterstelle.Key_MaStelle as KeyMitarbeiterStelle, " +
                  "	sal_xxmitarbeiterstelle.Stelle_Eintritt as Eintritt, " +
                  "	sal_xxmitarbeiterstelle.Stelle_Austritt as Austritt, " +
                  "	sal_xxmitarbeiterstelle.FK_Lohnstatus as Lohnstatus, " +
                  "	sal_firmaLohnlaeufe.key_Lohnlauf as KeyLohnlauf, " +
                  "	sal_firmaLohnlaeufe.abrechnungsdatum as Abrechnungsdatum " +
                  "from sal_jahr " +
                  "inner join sal_lohnarten " +
                  "	on sal_lohnarten.Key_Lohnart = sal_jahr.FK_Lohnart " +
                  "inner join sal_mitarbeiter " +
                  "	on sal_mitarbeiter.key_mitarbeiter = sal_jahr.FK_Pers  " +
                  "inner join sal_xxmitarbeiterstelle " +
                  "	on sal_xxmitarbeiterstelle.Key_MaStelle = sal_jahr.FK_PersStelle " +
                  "inner join sal_firmaLohnlaeufe " +
                  "	on sal_firmaLohnlaeufe.key_Lohnlauf = sal_jahr.FK_LohnLauf " +
                  $"where " +
                  $"	YEAR(sal_firmaLohnlaeufe.abrechnungsdatum) = {date.Year} " +
                  $"	AND MONTH(sal_firmaLohnlaeufe.abrechnungsdatum) = {date.Month} " +
                  $"	AND b_pflichtbvg = 1 " +
                  $"	AND sal_mitarbeiter.template = 0 " +
                  $"	AND sal_mitarbeiter.key_mitarbeiter = {mitarbeiterId} ";

            var returnValue = new List<BvgBerechnung>();
            using (var session = new Session())
            {
                // Each row is turned into a BvgBerechnung through the column name map. An empty
                // result gives an empty list.
                var selectedData = session.ExecuteQueryWithMetadata(sqlCommand);
                var columnnNames = selectedData.ResultSet[0].ColumnNames();

                returnValue.AddRange(selectedData.ResultSet[1].Rows
                    .Select(row => new BvgBerechnung(row, columnnNames)));
            }

            return returnValue;
        }

        /// <summary>
        /// Returns all BvgBerechnungen of all employees.
        /// </summary>
        /// <param name="year"></param>
        /// <param name="onlyJanuary">If true, all BvgBerechnungen of current lohnlauf (only January) are returned</param>
        /// <param name="mitarbeiterId">Only the given employee is returned</param>
        /// <returns></returns>
        public Dictionary<int, List<BvgBerechnung>> GetBvgBerechnungen(int year, bool onlyJanuary, int mitarbeiterId = 0)
        {
            // Same columns and joins as the month overload, but over the whole settlement year of
            // year.
            var sqlCommand =
                  "select " +
                  "	sal_jahr.Key_Jahr as KeyJahr, " +
                  "	sal_jahr.Einheit, " +
                  "	sal_jahr.Ansatz, " +
                  "	sal_jahr.Betrag, " +
                  "	sal_lohnarten.Key_Lohnart as KeyLohnart, " +
                  "	sal_lohnarten.bezeichnung0 as Bezeichnung0, " +
                  "	sal_lohnarten.bezeichnung1 as Bezeichnung1, " +
                  "	sal_lohnarten.bezeichnung2 as Bezeichnung2, " +
                  "	sal_lohnarten.bezeichnung3 as Bezeichnung3, " +
                  "	sal_lohnarten.b_pflichtbvg as IsBvgPflichtig, " +
                  "	sal_lohnarten.b_BVGRueck as IsBvgRückwirkend, " +
                  "	sal_lohnarten.FaktorBVG as BvgFaktor, " +
                  "	sal_mitarbeiter.key_mitarbeiter as KeyMitarbeiter, " +
                  "	sal_mitarbeiter.Name, " +
                  "	sal_mitarbeiter.Vorname, " +
                  "	sal_mitarbeiter.PersNr, " +
                  "	sal_xxmitarbeiterstelle.Key_MaStelle as KeyMitarbeiterStelle, " +
                  "	sal_xxmitarbeiterstelle.Stelle_Eintritt as Eintritt, " +
                  "	sal_xxmitarbeiterstelle.Stelle_Austritt as Austritt, " +
                  "	sal_xxmitarbeiterstelle.FK_Lohnstatus as Lohnstatus, " +
                  "	sal_firmaLohnlaeufe.key_Lohnlauf as KeyLohnlauf, " +
                  "	sal_firmaLohnlaeufe.abrechnungsdatum as Abrechnungsdatum " +
                  "from sal_jahr " +
                  "inner join sal_lohnarten " +
                  "	on sal_lohnarten.Key_Lohnart = sal_jahr.FK_Lohnart " +
                  "inner join sal_mitarbeiter " +
                  "	on sal_mitarbeiter.key_mitarbeiter = sal_jahr.FK_Pers  " +
                  "inner join sal_xxmitarbeiterstelle " +
                  "	on sal_xxmitarbeiterstelle.Key_MaStelle = sal_jahr.FK_PersStelle " +
                  "inner join sal_firmaLohnlaeufe " +
                  "	on sal_firmaLohnlaeufe.key_Lohnlauf = sal_jahr.FK_LohnLauf " +
                  $"where " +
                  $"	YEAR(sal_firmaLohnlaeufe.abrechnungsdatum) = {year} " +
                  $"	AND b_pflichtbvg = 1 " +
                  $"	AND sal_mitarbeiter.template = 0 ";

            // onlyJanuary limits the rows to runs settled in month 1.
            if (onlyJanuary)
            {
                sqlCommand += $"	AND MONTH(sal_firmaLohnlaeufe.abrechnungsdatum) = 1 ";
            }
            // A key greater than 0 picks one employee. Otherwise the employees come from
            // GetBvgRelevanteMitarbeiter, and an empty list returns an empty dictionary without
            // running the main query.
            if (mitarbeiterId > 0)
            {
                sqlCommand += $"	AND sal_mitarbeiter.key_mitarbeiter = {mitarbeiterId} ";
            }
            else
            {
                List<int> mitarbeiterIds = GetBvgRelevanteMitarbeiter(year);
                if (mitarbeiterIds.IsNullOrEmpty())
                {
                    return new Dictionary<int, List<BvgBerechnung>>();
                }
                sqlCommand += "	AND sal_mitarbeiter.key_mitarbeiter IN (" + string.Join(",", mitarbeiterIds) + ") ";
            }
            var returnValue = new List<BvgBerechnung>();
            using (var session = new Session())
            {
                var selectedData = session.ExecuteQueryWithMetadata(sqlCommand);
                var columnnNames = selectedData.ResultSet[0].ColumnNames();

                returnValue.AddRange(selectedData.ResultSet[1].Rows
                    .Select(row => new BvgBerechnung(row, columnnNames)));
            }

            // Groups the rows by employee key. Employees without rows get no entry.
            return returnValue
                .GroupBy(x => x.KeyMitarbeiter).ToDictionary(x => x.Key, y => y.ToList());
        }

        public List<int> GetBvgRelevanteMitarbeiter(int year)
        {
            // These key lists are written into the SQL as two VersTyp groups. Each group has its
            // own condition on fk_lohncodeslohncodenr.
            var zeitversKeys = new List<int> { 5003, 5015 };
            var onlyControllKeys = new List<int> { 5004 };
            // Selects employees whose code mapping is valid on 31 January of year: it started on
            // or before that day and has no end or ends on or after it.
            var sqlCommand =
                  "select distinct(fk_mitarbeiter) as MitarbeiterKey " +
                  "from sal_LohncodeMAHistMapping " +
                  "inner join sal_lohncodeHist on sal_lohncodeHist.key_lohncodeHist = sal_LohncodeMAHistMapping.fk_lchist " +
                  $"where " +
                  $"   Von <= CONVERT(date, '{year}-01-31') " +
                  $" and (Bis is null or Bis >= CONVERT(date, '{year}-01-31')) " +
                  $" AND ( " +
                  $"   (VersTyp IN ({string.Join(",", zeitversKeys)}) AND sal_LohncodeMAHistMapping.fk_lohncodeslohncodenr <> 1) " +
                  $"   OR " +
                  $"   (VersTyp IN ({string.Join(",", onlyControllKeys)}) AND sal_LohncodeMAHistMapping.fk_lohncodeslohncodenr <> 0)) ";

            using (var session = new Session())
            {
                var selectedData = session.ExecuteQueryWithMetadata(sqlCommand);
                var columnNames = selectedData.ResultSet[0].ColumnNames();
                if (selectedData.ResultSet[1].Rows.All(x => x.Values.IsNullOrEmpty()))
                {
                    return new List<int>();
                }

	            // Rows with a null key are skipped. Distinct removes repeats in addition to the
	            // DISTINCT already in the SQL.
	            var version = selectedData.ResultSet[1].Rows.Where(row => row.Values.IsNotNullOrEmpty() && row.Values[columnNames["MitarbeiterKey"]] != null)
		            .Select(row => (int)row.Values[columnNames["MitarbeiterKey"]])
		            .Distinct().ToList();
	            return version;
            }
        }

        /// <summary>
        /// A short-lived pair of settlement date and summed amount. GetValuesByMonth builds it just
        /// before turning the rows into the dictionary.
        /// </summary>
        private class CumulatedValue
        {
            public DateTime Date { get; set; }

            public double Value { get; set; }
        }
    }
}
