/*
 * Builds one SQL Server query on sal_vrACC00300 for a single company, runs it, and returns each
 * row as a ReportDaten.RecordvrACC00300 in an ArrayList. AddParameters stores the filters and
 * returns the same instance, and GetData must be called after it. Rows without a matching
 * non-template sal_mitarbeiter entry are dropped by the template = 0 test on the LEFT JOINed
 * table.
 */
using System.Collections;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

namespace MIVORIO.BIZ.Reports.FibuLoaFibuKst
{
    internal class FibuLoaFibuKstDevExpressDataProvider
    {
        private int? _lohnLauf;
        private int? _vonLoa;
        private int? _bisLoa;
        private int _firma;

        public FibuLoaFibuKstDevExpressDataProvider AddParameters(int? lohnLauf, int? vonLoa, int? bisLoa, int firma)
        {
            _lohnLauf = lohnLauf;
            _vonLoa = vonLoa;
            _bisLoa = bisLoa;
            _firma = firma;
            return this;
        }

        public ArrayList GetData()
        {
            ArrayList dataArList = new ArrayList();
            string queryStr =
                "SET DATEFORMAT ymd \n" +
                "SELECT " + BizHelper.PropertyHelper.GetPropNames<ReportDaten.RecordvrACC00300>() +
                   " FROM sal_vrACC00300" +
                   " LEFT JOIN sal_mitarbeiter ON sal_vrACC00300.EmplKey = sal_mitarbeiter.key_mitarbeiter" +
                   " LEFT JOIN sal_xxmitarbeiterstelle ON sal_vrACC00300.JobKey = sal_xxmitarbeiterstelle.key_mastelle" +
                   " INNER JOIN sal_vrcCLI00100 ON sal_vrACC00300.FK_Firma = key_firma" +
                   $" WHERE (sal_vrACC00300.FK_Firma = {_firma})" +
                   " AND sal_mitarbeiter.template = 0 ";

            // Added only when both ends are set; for 100 and 199, codes 100 through 199 inclusive
            // are kept.
            if (_vonLoa.HasValue && _bisLoa.HasValue)
            {
                queryStr = queryStr + $" AND (sal_vrACC00300.SalCodeKey >= {_vonLoa.Value} AND sal_vrACC00300.SalCodeKey <= {_bisLoa.Value})";
            }
            // Unlike the detail report, no date range exists here, so the payroll run is the only
            // period filter.
            if (_lohnLauf.HasValue)
            {
                queryStr = queryStr + $" AND (sal_vrACC00300.ParRunKey = {_lohnLauf.Value})";
            }

            SelectedData data = XpoDefault.Session.ExecuteQuery(queryStr);
            // An empty or missing first result set yields an empty list.
            if (data?.ResultSet != null && data.ResultSet[0].Rows.Any())
            {
                for (int i = 0; i < data.ResultSet[0].Rows.Count(); i++)
                {
                    object myObj = BizHelper.PropertyHelper.CopyValues(new ReportDaten.RecordvrACC00300(), data.ResultSet[0].Rows[i].Values);
                    dataArList.Add(myObj);
                }
            }

            return dataArList;
        }
    }
}
