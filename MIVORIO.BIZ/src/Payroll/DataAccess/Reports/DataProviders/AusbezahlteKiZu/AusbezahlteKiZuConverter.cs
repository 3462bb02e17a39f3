/*
 * Turns paid child allowance rows into one line per employee. Rows are grouped by EmplKey, and the
 * group's first row gives the employee and client details. Amounts are summed into twelve month
 * columns by the month of each run date, and into a grand total. The lines are then sorted by name
 * and first name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIVORIO.BIZ;

namespace Payroll.DataAccess.Reports.DataProviders.AusbezahlteKiZu
{
    /// <summary>The child allowances paid to one employee, per month of the run date and in all.</summary>
    public class AusbezahlteKiZuModel
    {
        public int EmplKey { get; set; }
        public string EmplNo { get; set; }
        public string EmplName { get; set; }
        public string EmplFirstName { get; set; }
        public string SozVersNr { get; set; }
        public DateTime EmplEntranceDate { get; set; }
        public DateTime EmplLeaveDate { get; set; }
        /// <summary>
        /// Sum of Amount over the employee's rows whose ParRunDate has this month number; the
        /// eleven properties after it work the same way.
        /// </summary>
        public double January { get; set; }
        public double February { get; set; }
        public double March { get; set; }
        public double April { get; set; }
        public double May { get; set; }
        public double June { get; set; }
        public double July { get; set; }
        public double August { get; set; }
        public double September { get; set; }
        public double October { get; set; }
        public double November { get; set; }
        public double December { get; set; }
        /// <summary>
        /// Sum of all the employee's rows, so it always equals the twelve month values added
        /// together.
        /// </summary>
        public double Total { get; set; }
        public string ClientCaption { get; set; }
        public string ClientStreet { get; set; }
        public string ClientZip { get; set; }
        public string ClientCity { get; set; }
    }

    /// <summary>Sums the paid child allowances per employee and month, by name.</summary>
    public class AusbezahlteKiZuConverter
    {
        /// <summary>
        /// Expects a non-null list; an empty list gives an empty result.
        /// </summary>
        public List<AusbezahlteKiZuModel> Get(List<ReportDaten.RecordvrPER01200> rows)
        {
            // OrderBy is stable, so employees with the same name and first name keep the order in
            // which their keys first appear in the rows.
            return rows.GroupBy(r => r.EmplKey).Select(g =>
            {
                // Descriptive fields come from this row only; if an employee's rows differ in
                // them, the first row wins.
                var r = g.First();
                // Only the month of ParRunDate is compared, not the year, so rows from two years'
                // Marches both count into March. Example: 200 in January and two rows of 150 in
                // March give January 200, March 300 and Total 500.
                double Month(int month) => g.Where(x => x.ParRunDate.Month == month).Sum(x => x.Amount);
                // SozVersNr falls back to AHVNr when the row's own SozVersNr is null or empty.
                return new AusbezahlteKiZuModel
                {
                    EmplKey = r.EmplKey, EmplNo = r.EmplNo, EmplName = r.EmplName, EmplFirstName = r.EmplFirstName,
                    SozVersNr = string.IsNullOrEmpty(r.SozVersNr) ? r.AHVNr : r.SozVersNr,
                    EmplEntranceDate = r.EmplEntranceDate, EmplLeaveDate = r.EmplLeaveDate,
                    January = Month(1), February = Month(2), March = Month(3), April = Month(4), May = Month(5), June = Month(6), July = Month(7),
                    August = Month(8), September = Month(9), October = Month(10), November = Month(11), December = Month(12),
                    Total = g.Sum(x => x.Amount),
                    ClientCaption = r.ClientCaption, ClientStreet = r.ClientStreet, ClientZip = r.ClientZip, ClientCity = r.ClientCity
                };
            }).OrderBy(m => m.EmplName).ThenBy(m => m.EmplFirstName).ToList();
        }
    }
}
