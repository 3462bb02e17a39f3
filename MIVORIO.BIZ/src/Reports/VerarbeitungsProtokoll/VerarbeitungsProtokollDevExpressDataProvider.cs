/*
 * Builds one SQL query for a company's processing-log rows and maps each result row to a typed
 * report record. AddParameters stores the filters and returns the instance so GetData can be
 * chained; GetData reads those fields, so AddParameters must run first. Rows are limited to the
 * newest error per person and pay run, then optionally narrowed by pay run and employees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

namespace MIVORIO.BIZ.Reports.VerarbeitungsProtokoll
{
    /// <summary>
    /// Gathers pay-run processing error rows, keeping only the latest error entry per employee.
    /// </summary>
    internal class VerarbeitungsProtokollDevExpressDataProvider
    {
        private int?  _lohnLauf;
        private List<int> _mitarbeiterList;
        private int _firma;

        public VerarbeitungsProtokollDevExpressDataProvider AddParameters(int? lohnLauf, List<int> mitarbeiterList, int firma)
        {
            _lohnLauf        = lohnLauf;
            _mitarbeiterList = mitarbeiterList;
            _firma           = firma;
            return this;
        }

        public System.Collections.ArrayList GetData()
        {
            var retVal = new System.Collections.ArrayList();
            // The subquery groups sal_lohnlauferrors by pay run and person and keeps the latest
            // Zeit per group. ISNULL maps a missing person or run to -1 so such rows still match
            // their own group. Joining back on that time yields the error keys to keep. For
            // example, person 7 in run 3 with errors at 10:00 and 10:05 keeps only the 10:05 key.
            // Two errors sharing the latest time are both kept.
            string statement = "SELECT " + BizHelper.PropertyHelper.GetPropNames<ReportDaten.RecordvrPAR00100>(ReportDataType.rptVerarbeitungsprotokoll)
                               + " FROM sal_vrPAR00100 LEFT JOIN sal_mitarbeiter ON sal_vrPAR00100.EmplKey = sal_mitarbeiter.key_mitarbeiter "
                               + "LEFT JOIN sal_xxmitarbeiterstelle ON sal_vrPAR00100.JobKey = sal_xxmitarbeiterstelle.key_mastelle "
                               + "INNER JOIN sal_vrcCLI00100 ON sal_vrPAR00100.FK_Firma = key_firma "
                               + $"WHERE (sal_vrPAR00100.FK_Firma = {_firma}) "
                               + $"AND (parrunerrorkey IN " +
                               "(SELECT sal_lohnlauferrors.key_errors " +
                                "FROM (SELECT MAX(Zeit) AS Aktuell, ISNULL(FK_Pers, - 1) AS FK_PersNeu, ISNULL(FK_Lohnlauf, - 1) AS FK_LohnlaufNeu FROM sal_lohnlauferrors GROUP BY FK_Lohnlauf, FK_Pers) AktuelleErrors " +
                                "LEFT JOIN sal_lohnlauferrors ON AktuelleErrors.Aktuell = sal_lohnlauferrors.zeit WHERE AktuelleErrors.fk_persneu = ISNULL(sal_lohnlauferrors.fk_pers,-1) AND AktuelleErrors.fk_lohnlaufneu = ISNULL(sal_lohnlauferrors.fk_lohnlauf,-1))) ";
            // Without a pay run the errors of all runs are listed.
            if (_lohnLauf.HasValue)
            {
                statement += $" AND (sal_vrPAR00100.ParRunKey = {_lohnLauf.Value})";
            }
         
            // An empty or null list means all employees.
            if (_mitarbeiterList.IsNotNullOrEmpty())
            {
                var mitarbeiter = String.Join(",", _mitarbeiterList);
                statement = statement + " AND sal_vrPAR00100.EmplKey IN (" + mitarbeiter + ")";
            }
            
            SelectedData data = XpoDefault.Session.ExecuteQuery(statement);
            // A missing or empty result set yields an empty list, never null.
            if (data?.ResultSet != null && data.ResultSet[0].Rows.Any())
            {
                for (int i = 0; i < data.ResultSet[0].Rows.Count(); i++)
                {
                    // CopyValues uses the same report type as the selected column list, so row
                    // values line up with record properties by position.
                    var record = BizHelper.PropertyHelper.CopyValues(new ReportDaten.RecordvrPAR00100(), data.ResultSet[0].Rows[i].Values, ReportDataType.rptVerarbeitungsprotokoll);
                    retVal.Add(record);
                }
            }
            return retVal;
        }
    }
}
