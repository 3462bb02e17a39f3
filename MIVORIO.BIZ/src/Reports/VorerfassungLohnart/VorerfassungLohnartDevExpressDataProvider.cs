/*
 * Reads rows of sal_vrPAR00700 for one firm and copies each row onto a new
 * ReportDaten.RecordvrPAR00700. The rows can be narrowed to one payroll run, to given employees
 * and to an inclusive BeforeCollectionPayCodeKey range. AddParameters stores the filters and
 * returns the instance so it can be chained into GetData. GetData builds the SQL, runs it on the
 * default XPO session and returns the records in result order, with no DISTINCT, template filter
 * or sort order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

namespace MIVORIO.BIZ.Reports.VorerfassungLohnart
{
    internal class VorerfassungLohnartDevExpressDataProvider
    {
        private int?  _lohnLauf;
        private int?  _vonLoa;
        private int?  _bisLoa;
        private List<int> _mitarbeiterList;
        private int _firma;

        public VorerfassungLohnartDevExpressDataProvider AddParameters(int? lohnLauf, int? vonLoa, int? bisLoa, List<int> mitarbeiterList, int firma)
        {
            _lohnLauf        = lohnLauf;
            _vonLoa          = vonLoa;
            _bisLoa          = bisLoa;
            _mitarbeiterList = mitarbeiterList;
            _firma           = firma;
            return this;
        }

        public System.Collections.ArrayList GetData()
        {
            var retVal = new System.Collections.ArrayList();
            // Jobs are joined through the row's JobKey, not through the employee key as in the
            // providers that join on fk_mitarbeiter.
            string statement = "SELECT " + BizHelper.PropertyHelper.GetPropNames<ReportDaten.RecordvrPAR00700>(ReportDataType.rptVorerfassung)
                               + " FROM sal_vrPAR00700 LEFT JOIN sal_mitarbeiter ON sal_vrPAR00700.EmplKey = sal_mitarbeiter.key_mitarbeiter "
                               + "LEFT JOIN sal_xxmitarbeiterstelle ON sal_vrPAR00700.JobKey = sal_xxmitarbeiterstelle.key_mastelle "
                               +  $"INNER JOIN sal_vrcCLI00100 ON sal_vrPAR00700.FK_Firma = key_firma WHERE (sal_vrPAR00700.FK_Firma = {_firma})";
            
            // Without a run, rows from all payroll runs of the firm are included.
            if (_lohnLauf.HasValue)
            {
                statement += $" AND (sal_vrPAR00700.ParRunKey = {_lohnLauf.Value})";
            }
            
            if (_mitarbeiterList.IsNotNullOrEmpty())
            {
                var mitarbeiter = String.Join(",", _mitarbeiterList);
                statement = statement + " AND sal_vrPAR00700.EmplKey IN (" + mitarbeiter + ")";
            }
            
            // Both bounds are required; vonLoa 100 and bisLoa 199 keep codes 100 through 199.
            if (_vonLoa.HasValue && _bisLoa.HasValue)
            {
                statement += $" AND (BeforeCollectionPayCodeKey >= {_vonLoa.Value} AND BeforeCollectionPayCodeKey <= {_bisLoa.Value})";
            }
            
            SelectedData data = XpoDefault.Session.ExecuteQuery(statement);
            // No rows gives an empty list; otherwise each row fills a fresh record using the
            // rptVorerfassung property mapping.
            if (data?.ResultSet != null && data.ResultSet[0].Rows.Any())
            {
                for (int i = 0; i < data.ResultSet[0].Rows.Count(); i++)
                {
                    var record = BizHelper.PropertyHelper.CopyValues(new ReportDaten.RecordvrPAR00700(), data.ResultSet[0].Rows[i].Values, ReportDataType.rptVorerfassung);
                    retVal.Add(record);
                }
            }

            return retVal;
        }
    }
}
