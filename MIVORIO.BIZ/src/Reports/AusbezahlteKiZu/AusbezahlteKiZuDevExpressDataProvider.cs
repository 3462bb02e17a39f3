/*
 * Builds and runs one SQL query that returns rows of sal_vrPER01200 for a single firm, a year and
 * an inclusive month range of ParRunDate, and turns each row into a ReportDaten.RecordvrPER01200.
 * The query can also be narrowed to listed employees and to one EmplChildBonusState value, and it
 * always excludes employees flagged as template. Callers set the filters with AddParameters, which
 * returns the same instance, and then call GetData, which reads only the stored fields, so the two
 * must be called in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

namespace MIVORIO.BIZ.Reports.AusbezahlteKiZu
{
    internal class AusbezahlteKiZuDevExpressDataProvider
    {
        private int _vonMonat;
        private int _bisMonat;
        private int _jahr;
        private string _kanton;
        private List<int> _mitarbeiterList;
        private int _firma;

        public AusbezahlteKiZuDevExpressDataProvider AddParameters(int vonMonat, int bisMonat, int jahr, string kanton, List<int> mitarbeiterList, int firma)
        {
            _vonMonat        = vonMonat;
            _bisMonat        = bisMonat;
            _jahr            = jahr;
            _kanton          = kanton;
            _mitarbeiterList = mitarbeiterList;
            _firma           = firma;
            return this;
        }

        public ArrayList GetData()
        {
            var retVal  = new ArrayList();
            var kanton  = _kanton;
            // A blank canton, or any value beginning with "Alle", turns the canton filter off so
            // that every canton is covered.
            if(string.IsNullOrWhiteSpace(kanton) || kanton.StartsWith("Alle"))
                kanton = string.Empty;
            // DISTINCT collapses identical rows, which the join on sal_xxmitarbeiterstelle by
            // employee key can produce when an employee has several entries there and the selected
            // columns match.
            string statement = "SELECT DISTINCT " + BizHelper.PropertyHelper.GetPropNames<ReportDaten.RecordvrPER01200>(ReportDataType.rptxxx)
                               + " FROM sal_vrPER01200 LEFT JOIN sal_mitarbeiter ON sal_vrPER01200.EmplKey  = sal_mitarbeiter.key_mitarbeiter "
                               + "LEFT JOIN sal_xxmitarbeiterstelle ON sal_vrPER01200.EmplKey  = sal_xxmitarbeiterstelle.fk_mitarbeiter "
                               + "INNER JOIN sal_vrcCLI00100 ON sal_vrPER01200.FK_Firma = key_firma "
                               + $"WHERE (sal_vrPER01200.FK_Firma = {_firma})"
                               + " AND sal_mitarbeiter.template = 0 ";
            
            // Without employees, no employee filter is added and all non-template employees of the
            // firm qualify; with [12, 40] the clause reads EmplKey IN (12,40).
            if (_mitarbeiterList.IsNotNullOrEmpty())
            {
                var mitarbeiter = String.Join(",", _mitarbeiterList);
                statement = statement + " AND sal_vrPER01200.EmplKey IN (" + mitarbeiter + ")";
            }
            
            statement += $" AND (YEAR(sal_vrPER01200.ParRunDate) = {_jahr})";
            // Both month bounds are inclusive, so 3 and 5 keep March, April and May; a start above
            // the end, such as 11 and 2, matches no row because both conditions must hold.
            statement += $" AND (MONTH(sal_vrPER01200.ParRunDate) >= {_vonMonat} AND MONTH(sal_vrPER01200.ParRunDate) <= {_bisMonat})";
            if (!string.IsNullOrEmpty(kanton))
            {
                // rtrim strips trailing blanks from the stored value before comparing, and single
                // quotes in the canton are doubled so the text stays one SQL string literal.
                statement += " AND (rtrim(sal_vrPER01200.EmplChildBonusState) = '" + kanton.Replace("'", "''") + "')";
            }

            SelectedData data = XpoDefault.Session.ExecuteQuery(statement);
            // An empty result returns an empty ArrayList; otherwise each row's values are copied
            // onto a new record, in row order.
            if (data?.ResultSet != null && data.ResultSet[0].Rows.Any())
            {
                for (int i = 0; i < data.ResultSet[0].Rows.Count(); i++)
                {
                    var record = BizHelper.PropertyHelper.CopyValues(new ReportDaten.RecordvrPER01200(), data.ResultSet[0].Rows[i].Values, ReportDataType.rptxxx);
                    retVal.Add(record);
                }
            }
            return retVal;
        }
    }
}
