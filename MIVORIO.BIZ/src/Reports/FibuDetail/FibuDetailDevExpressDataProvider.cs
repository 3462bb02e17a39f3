/*
 * Builds one SQL Server query on sal_vrACC00200 for a single company, runs it, and returns each
 * result row as a ReportDaten.RecordvrACC00200 in an ArrayList. Callers store the filters with
 * AddParameters and then call GetData, which reads those fields. Without AddParameters every
 * filter keeps its default and the company key is 0. Each optional filter is appended as one more
 * AND clause of literal SQL, and only when its inputs are present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Commons;
using Commons.Service;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

namespace MIVORIO.BIZ.Reports.FibuDetail
{
    internal class FibuDetailDevExpressDataProvider
    {
        private IEnumerable<int> _mitarbeiterList;
        private int? _lohnLauf;
        private DateTime? _vonDatum;
        private DateTime? _bisDatum;
        private int? _vonLoa;
        private int? _bisLoa;
        private double? _vonBetrag;
        private double? _bisBetrag;
        private string _vonFibu;
        private string _bisFibu;
        private string _vonKst;
        private string _bisKst;
        private int _firma;

        /// <summary>
        /// Only stores the values and checks nothing. Returning this allows a chained
        /// AddParameters(...).GetData() call.
        /// </summary>
        public FibuDetailDevExpressDataProvider AddParameters(IEnumerable<int> mitarbeiterList, int? lohnLauf, DateTime? vonDatum, DateTime? bisDatum, int? vonLoa, int? bisLoa, double? vonBetrag, double? bisBetrag, string vonFibu, string bisFibu, string vonKst, string bisKst, int firma)
        {
            _mitarbeiterList = mitarbeiterList;
            _lohnLauf = lohnLauf;
            _vonDatum = vonDatum;
            _bisDatum = bisDatum;
            _vonLoa = vonLoa;
            _bisLoa = bisLoa;
            _vonBetrag = vonBetrag;
            _bisBetrag = bisBetrag;
            _vonFibu = vonFibu;
            _bisFibu = bisFibu;
            _vonKst = vonKst;
            _bisKst = bisKst;
            _firma = firma;
            return this;
        }

        public ArrayList GetData()
        {
            ArrayList dataArList = new ArrayList();
            // The same record type supplies this select list and the target object for each row
            // below. SET DATEFORMAT ymd makes the server read date literals as year-month-day.
            // Because template = 0 tests a LEFT JOINed column, rows with no matching
            // sal_mitarbeiter entry compare NULL and are dropped.
            string queryStr = $"SET DATEFORMAT ymd \nSELECT {BizHelper.PropertyHelper.GetPropNames<ReportDaten.RecordvrACC00200>()} " +
                              "FROM sal_vrACC00200" +
                              " LEFT JOIN sal_mitarbeiter ON sal_vrACC00200.EmplKey = sal_mitarbeiter.key_mitarbeiter" +
                              " LEFT JOIN sal_xxmitarbeiterstelle ON sal_vrACC00200.JobKey = sal_xxmitarbeiterstelle.key_mastelle" +
                              " INNER JOIN sal_vrcCLI00100 ON sal_vrACC00200.FK_Firma = key_firma " +
                              $"WHERE (sal_vrACC00200.FK_Firma = {_firma})" +
                              " AND sal_mitarbeiter.template = 0 ";

            if (_mitarbeiterList.IsNotNullOrEmpty())
            {
                // The keys are ints, so for keys 12 and 40 the list becomes 12,40.
                var emplKeys = string.Join(",", _mitarbeiterList);
                queryStr = queryStr + " AND sal_vrACC00200.EmplKey IN (" + emplKeys + ")";
            }

            // A payroll run key takes precedence: when it is given, the date range is ignored even
            // if both dates are set.
            if (_lohnLauf.HasValue) //lohnlauf hat vorrang
            {
                queryStr = queryStr + $" AND (sal_vrACC00200.ParRunKey = {_lohnLauf.Value})";
            }
            else if (_vonDatum.HasValue && _bisDatum.HasValue)
            {
                // Both dates must be present, and both ends are inclusive.
                var vonDat = SQLDateHelper.SQLDate(_vonDatum.Value, true);
                var bisDat = SQLDateHelper.SQLDate(_bisDatum.Value, true);

                queryStr = queryStr + " AND (sal_vrACC00200.ParRunDate >= " + vonDat + " AND sal_vrACC00200.ParRunDate <= " + bisDat + ")";
            }
            // A range with only one end adds no condition.
            if (_vonLoa.HasValue && _bisLoa.HasValue)
            {
                queryStr = queryStr + $" AND (sal_vrACC00200.SalCodeKey >= {_vonLoa.Value} AND sal_vrACC00200.SalCodeKey <= {_bisLoa.Value})";
            }
            if (_vonBetrag.HasValue && _bisBetrag.HasValue)
            {
                // Invariant culture writes 1234.5 with a point, never as 1234,5.
                queryStr = queryStr + $" AND (sal_vrACC00200.Amount >= {_vonBetrag.Value.ToString(CultureInfo.InvariantCulture)} AND sal_vrACC00200.Amount <= {_bisBetrag.Value.ToString(CultureInfo.InvariantCulture)})";
            }
            if (!string.IsNullOrWhiteSpace(_vonFibu))
            {
                // Doubling each single quote keeps the value inside the SQL literal. A row passes
                // if either the Soll or the Haben number meets this bound, and each bound is
                // tested on its own.
                var vonFibu = _vonFibu.Replace("'", "''");
                queryStr = queryStr + $" AND (sal_vrACC00200.FibuSollNo  >= '{vonFibu}' or sal_vrACC00200.FibuHabenNo  >= '{vonFibu}')";
            }
            if (!string.IsNullOrWhiteSpace(_bisFibu))
            {
                var bisFibu = _bisFibu.Replace("'", "''");
                // The zzzzz suffix lets numbers that begin with the bound pass: with 4000, 40001
                // compares 1 against z, so it is <= 4000zzzzz but not <= 4000.
                queryStr = queryStr + $" AND  (sal_vrACC00200.FibuSollNo <= '{bisFibu}zzzzz' or sal_vrACC00200.FibuHabenNo <=  '{bisFibu}zzzzz') ";
            }
            if (!string.IsNullOrWhiteSpace(_vonKst))
            {
                var vonKst = _vonKst.Replace("'", "''");
                queryStr = queryStr + $" AND (sal_vrACC00200.KstSollNo  >= '{vonKst}' or sal_vrACC00200.KstHabenNo  >= '{vonKst}')";
            }
            if (!string.IsNullOrWhiteSpace(_bisKst))
            {
                var bisKst = _bisKst.Replace("'", "''");
                queryStr = queryStr + $" AND  (sal_vrACC00200.KstSollNo <= '{bisKst}zzzzz' or sal_vrACC00200.KstHabenNo <= '{bisKst}zzzzz') ";
            }

            SelectedData data = XpoDefault.Session.ExecuteQuery(queryStr);
            // Only the first result set is read. If it has no rows, the empty list is returned,
            // never null.
            if (data?.ResultSet != null && data.ResultSet[0].Rows.Any())
            {
                for (int i = 0; i < data.ResultSet[0].Rows.Count(); i++)
                {
                    object myObj = BizHelper.PropertyHelper.CopyValues(new ReportDaten.RecordvrACC00200(), data.ResultSet[0].Rows[i].Values);
                    dataArList.Add(myObj);
                }
            }

            return dataArList;
        }
    }
}
