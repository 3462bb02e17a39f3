/*
 * Builds one SQL Server query on sal_vrACC01500 for a single company, runs it, and returns each
 * row as a ReportDaten.RecordvrACC01500 in an ArrayList. AddParameters stores the employee keys,
 * account range, amount range, payroll run and company, and returns the same instance for GetData.
 * Each filter becomes one more AND clause and is left out when its input is missing. A one-sided
 * amount range is left out too. The template = 0 test on the LEFT JOINed employee table drops rows
 * that have no matching employee.
 */
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

namespace MIVORIO.BIZ.Reports.FibuSaldo
{
    internal class FibuSaldoDevExpressDataProvider
    {
        private IEnumerable<int> _mitarbeiterList;
        private int? _lohnLauf;
        private string _vonFibu;
        private string _bisFibu;
        private double? _vonBetrag;
        private double? _bisBetrag;
        private int _firma;

        public FibuSaldoDevExpressDataProvider AddParameters(IEnumerable<int> mitarbeiterList, int? lohnLauf, string vonFibu, string bisFibu, double? vonBetrag, double? bisBetrag, int firma)
        {
            _mitarbeiterList = mitarbeiterList;
            _lohnLauf = lohnLauf;
            _vonFibu = vonFibu;
            _bisFibu = bisFibu;
            _vonBetrag = vonBetrag;
            _bisBetrag = bisBetrag;
            _firma = firma;
            return this;
        }

        public ArrayList GetData()
        {
            ArrayList dataArList = new ArrayList();
            string queryStr =
                "SET DATEFORMAT ymd \n" +
                "SELECT " + BizHelper.PropertyHelper.GetPropNames<ReportDaten.RecordvrACC01500>() +
                   " FROM sal_vrACC01500" +
                   " LEFT JOIN sal_mitarbeiter ON sal_vrACC01500.EmplKey = sal_mitarbeiter.key_mitarbeiter" +
                   " LEFT JOIN sal_xxmitarbeiterstelle ON sal_vrACC01500.JobKey = sal_xxmitarbeiterstelle.key_mastelle" +
                   " INNER JOIN sal_vrcCLI00100 ON sal_vrACC01500.FK_Firma = key_firma" +
                   $" WHERE (sal_vrACC01500.FK_Firma = {_firma})" +
                   " AND sal_mitarbeiter.template = 0 ";

            if (_mitarbeiterList.IsNotNullOrEmpty())
            {
                var emplKeys = string.Join(",", _mitarbeiterList);
                // The int keys are joined as, for example, 12,40.
                queryStr = queryStr + " AND sal_vrACC01500.EmplKey IN (" + emplKeys + ")";
            }

            if (!string.IsNullOrWhiteSpace(_vonFibu))
            {
                // This report has a single FibuNo column, so the account bounds apply to it
                // directly. Doubled single quotes keep the value inside the SQL literal.
                queryStr = queryStr + " AND (sal_vrACC01500.FibuNo  >= '" + _vonFibu.Replace("'", "''") + "')";
            }
            if (!string.IsNullOrWhiteSpace(_bisFibu))
            {
                // With the zzzzz suffix, account 4000 as the upper bound still admits 40001,
                // because 1 sorts below z.
                queryStr = queryStr + " AND  (sal_vrACC01500.FibuNo <= '" + _bisFibu.Replace("'", "''") + "zzzzz')";
            }
            if (_vonBetrag.HasValue && _bisBetrag.HasValue)
            {
                // Invariant culture writes the amounts with a decimal point, such as 1234.5.
                queryStr = queryStr + $" AND (sal_vrACC01500.Amount >= {_vonBetrag.Value.ToString(CultureInfo.InvariantCulture)} AND sal_vrACC01500.Amount <= {_bisBetrag.Value.ToString(CultureInfo.InvariantCulture)})";
            }
            if (_lohnLauf.HasValue)
            {
                queryStr = queryStr + $" AND (sal_vrACC01500.ParRunKey = {_lohnLauf.Value})";
            }

            SelectedData data = XpoDefault.Session.ExecuteQuery(queryStr);
            // Only the first result set is read. No rows gives an empty list, never null.
            if (data?.ResultSet != null && data.ResultSet[0].Rows.Any())
            {
                for (int i = 0; i < data.ResultSet[0].Rows.Count(); i++)
                {
                    object myObj = BizHelper.PropertyHelper.CopyValues(new ReportDaten.RecordvrACC01500(), data.ResultSet[0].Rows[i].Values);
                    dataArList.Add(myObj);
                }
            }

            return dataArList;
        }
    }
}
