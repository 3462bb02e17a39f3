/*
 * Reads withholding-tax recap rows from sal_vrPER01000 for one company, year and inclusive month
 * range, optionally limited to given employees and a canton. HandleMultipleLL then filters the
 * rows by payroll month. A month with a single payroll run is kept whole. When a month has several
 * runs, each employee keeps only the runs in which they have a nonzero amount on a QSTSchlagbetrag
 * salary code. The Lohnart given to the constructor supplies that list of codes, and AddParameters
 * must run before GetData.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using NLog;
using Payroll.Model;
using static MIVORIO.BIZ.BizHelper.PropertyHelper;

namespace MIVORIO.BIZ.Reports.QSTAbrechnungRekap;

internal class QSTAbrechnungRekapDevExpressDataProvider
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    private readonly Lohnart _lohnartDao;
    private int _vonMonat;
    private int _bisMonat;
    private int _jahr;
    private string _kanton;
    private List<int> _mitarbeiterList;
    private int _firma;

    public QSTAbrechnungRekapDevExpressDataProvider(Lohnart lohnartDao)
    {
        _lohnartDao = lohnartDao;
    }

    public QSTAbrechnungRekapDevExpressDataProvider AddParameters(int vonMonat, int bisMonat, int jahr,
        string kanton, List<int> mitarbeiterList, int firma

      )
    {
        _vonMonat = vonMonat;
        _bisMonat = bisMonat;
        _jahr = jahr;
        _kanton = kanton;
        _mitarbeiterList = mitarbeiterList;
        _firma = firma;

        return this;
    }

    public ArrayList GetData()
    {
        var records =new List<ReportDaten.RecordvrPER01000>();

        var query = "SELECT DISTINCT " + GetPropNames<ReportDaten.RecordvrPER01000>(ReportDataType.LDAllMA) +
                    " FROM sal_vrPER01000" +
                    " LEFT JOIN sal_mitarbeiter ON sal_vrPER01000.EmplKey = sal_mitarbeiter.key_mitarbeiter" +
                    " INNER JOIN sal_vrcCLI00100 ON sal_vrPER01000.FK_Firma = sal_vrcCLI00100.key_firma" +
                    " INNER JOIN sal_firma ON sal_vrcCLI00100.key_firma = sal_firma.key_firma " +
                    $"WHERE (sal_vrPER01000.FK_Firma = {_firma}) ";


        // A null or empty list adds no employee filter.
        if (_mitarbeiterList.IsNotNullOrEmpty())
        {
            var mitarbeiter = string.Join(",", _mitarbeiterList);
            query += " AND sal_vrPER01000.EmplKey IN (" + mitarbeiter + ")";
        }

       
        query +=
            $" AND (YEAR(sal_vrPER01000.ParRunDate) = {_jahr})";

        query +=
            $" AND (MONTH(sal_vrPER01000.ParRunDate) >= {_vonMonat} AND MONTH(sal_vrPER01000.ParRunDate) <= {_bisMonat})";

        var parameterNames = new List<string>();
        var parameterValues = new List<object>();

        // rtrim removes trailing spaces from the stored canton, so a value such as "ZH " still
        // matches the parameter "ZH". A null or empty canton adds no filter.
        if (!string.IsNullOrEmpty(_kanton))
        {
            query += " AND (rtrim(sal_vrPER01000.QstState) = @kanton)";
            parameterNames.Add("@kanton");
            parameterValues.Add(_kanton);
        }

        var data = XpoDefault.Session.ExecuteQuery(query, parameterNames.ToArray(), parameterValues.ToArray());

        if (data?.ResultSet?.Any(s => s.Rows.Any()) is true)
        {
            for (var i = 0; i < data.ResultSet[0].Rows.Count(); i++)
            {
                var yourRecord=CopyValues(new ReportDaten.RecordvrPER01000(),
                    data.ResultSet[0].Rows[i].Values,
                    ReportDataType.LDAllMA);

                    records.Add(yourRecord); 
            }
        }


        // The month filter runs on the whole list after mapping, so the result can hold fewer rows
        // than the query returned.
        records = HandleMultipleLL(records);

        return new ArrayList(records);
    }

        /// <summary>
        /// Example: in March, runs 10 and 11 both appear. Employee 5 has a nonzero QSTSchlagbetrag
        /// amount only in run 11, so all of employee 5's March rows from run 11 are kept, including
        /// other salary codes. An employee with no such amount in March loses all of their March
        /// rows.
        /// </summary>
        private List<ReportDaten.RecordvrPER01000> HandleMultipleLL(List<ReportDaten.RecordvrPER01000> records)
        {
            Logger.Debug("Filtering LL by Abrechungsmonat");
            // Grouping by month alone is enough because the query limits the rows to one year.
            Dictionary<int, List<ReportDaten.RecordvrPER01000>>? dataByAbrechnungsMonat = records?.GroupBy(s => s.ParRunDate.Month
            ).ToDictionary(x => x.Key, y => y.ToList());

            // With no records, the input list is returned unchanged.
            if (dataByAbrechnungsMonat.IsNullOrEmpty())
            {
                return records;
            }
            var recordsToBeAdded = new List<ReportDaten.RecordvrPER01000>();
            foreach (var kvp in dataByAbrechnungsMonat)
            {
                // Every row of a single-run month is kept, whatever its salary codes or amounts.
                if(kvp.Value.Select(s=>s.ParRunKey).ToList().Distinct().Count() == 1)
                {

                    Logger.Debug($"Grouped by {kvp.Value.First()?.ParRunDate:MM.yyyy} has only 1 key: {kvp.Value.First().ParRunKey}");
                    recordsToBeAdded.AddRange(kvp.Value);
                    continue;
                }

                // The salary-code lookup runs once for each month that has more than one run.
                var qstSBLohnarten = _lohnartDao.GetLohnartenByTypJahresAuswertung(TypJahresAuswertung.QSTSchlagbetrag).ToList();

                var groupedByMa = kvp.Value.GroupBy(s => s.EmplKey).ToDictionary(x => x.Key, y => y.ToList());

                foreach (var maKvp in groupedByMa)
                {
                    Logger.Debug($"Adding salaries for employee {maKvp.Key}");
                    // Rows with an amount of 0 do not count, so a run in which an employee's
                    // QSTSchlagbetrag codes are all zero is dropped for that employee.
                    var LLIds = maKvp.Value.Where(x => qstSBLohnarten.Contains(x.SalCodeKey)&& x.Amount!=0).Select(s =>s.ParRunKey).Distinct().ToList();
                    if (LLIds.IsNotNullOrEmpty())
                    {
                        Logger.Debug($"Relevante LL Ids for employee {maKvp.Key}: {string.Join(",", LLIds)}");
                        recordsToBeAdded.AddRange(maKvp.Value.Where(x => LLIds.Contains(x.ParRunKey)));
                    }
                }
            }
            return recordsToBeAdded;
        }
}
