/*
 * Queries sal_vrPAR00200 for one firm and returns the rows whose JobAmount_Diff is not zero, as
 * objects of a class generated at run time from ReportDaten.RecordvrPAR00200. AddParameters stores
 * the filters and returns the instance, so it is chained before GetData. The pay code range from
 * vonLoa to bisLoa always applies. The pair of payroll runs, the employee list and the amount
 * range each apply only when given. Rows come back sorted by employee name and then first name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

namespace MIVORIO.BIZ.Reports.Differenzen
{
    internal class DifferenzenDevExpressDataProvider
    {
        private IEnumerable<int> _mitarbeiterList;
        private int _firma;
        private int _vonLoa;
        private int _bisLoa;
        private int? _lohnLauf;
        private int? _lohnLauf2;
        private double? _vonBetrag;
        private double? _bisBetrag;

        public DifferenzenDevExpressDataProvider AddParameters(IEnumerable<int> mitarbeiterList,  int firma,    
            int vonLoa, 
            int bisLoa, 
            int? lohnLauf, 
            int? lohnLauf2, 
            double? vonBetrag, 
            double? bisBetrag)
        {
            _mitarbeiterList = mitarbeiterList;
            _firma = firma;
            _vonLoa = vonLoa;
            _bisLoa = bisLoa;
            _lohnLauf = lohnLauf;
            _lohnLauf2 = lohnLauf2;
            _vonBetrag = vonBetrag;
            _bisBetrag = bisBetrag;
            return this;
        }

        public ArrayList GetData()
        {
            var retVal  = new ArrayList();
            string statement = "SELECT " + BizHelper.PropertyHelper.GetPropNames<ReportDaten.RecordvrPAR00200>(ReportDataType.rptvrclxPAR00200)
                               + " FROM sal_vrPAR00200 LEFT JOIN sal_mitarbeiter ON sal_vrPAR00200.EmplKey = sal_mitarbeiter.key_mitarbeiter "
                               + "LEFT JOIN sal_xxmitarbeiterstelle ON sal_vrPAR00200.JobKey = sal_xxmitarbeiterstelle.key_mastelle "
                               + "INNER JOIN sal_vrcCLI00100 ON sal_vrPAR00200.FK_Firma = key_firma "
                               + $" WHERE (sal_vrPAR00200.FK_Firma = {_firma})"
                               + $" AND sal_mitarbeiter.template = 0 ";
            
            // Both payroll runs must be set; with only one, no run filter is added and rows from
            // every run pair of the firm are read. When both are set, a row must match run A and
            // run B exactly.
            if (_lohnLauf.HasValue && _lohnLauf2.HasValue)
            {
                statement += $" AND (sal_vrPAR00200.ParRunKey_A = {_lohnLauf.Value} AND sal_vrPAR00200.ParRunKey_B = {_lohnLauf2.Value})";
            }
            
            if (_mitarbeiterList.IsNotNullOrEmpty())
            {
                var mitarbeiter = String.Join(",", _mitarbeiterList);
                statement = statement + " AND sal_vrPAR00200.EmplKey IN (" + mitarbeiter + ")";
            }
            
            // The pay code bounds are inclusive and not nullable, so this filter always applies;
            // vonLoa 1000 and bisLoa 1999 keep keys 1000 through 1999.
            statement += $" AND (SalCodeKey >= {_vonLoa} AND SalCodeKey <= {_bisLoa})";

            // The amount range applies only when both bounds are given; values are formatted by
            // the invariant culture when inlined.
            if (_vonBetrag.HasValue && _bisBetrag.HasValue)
            {
                statement += $" AND (JobAmount_Diff >= {_vonBetrag.Value.ToString(CultureInfo.InvariantCulture)} AND JobAmount_Diff <= {_bisBetrag.Value.ToString(CultureInfo.InvariantCulture)})";
            }

            // Zero differences are always dropped, even when the amount range includes 0, as in
            // -50 to 50.
            statement += " AND (JobAmount_Diff <> 0)";

            statement += @" ORDER BY sal_vrPAR00200.EmplName, sal_vrPAR00200.EmplFirstName";

            SelectedData data = XpoDefault.Session.ExecuteQuery(statement);
            if (data?.ResultSet != null && data.ResultSet[0].Rows.Any())
            {
                // The dynamic record class is built once for the whole result and only when rows
                // exist; each row's values are then copied onto the object returned by
                // GetCompiliedObject.
                BizHelper.CompileClass cs = new BizHelper.CompileClass();
                cs.CreateDynClass<ReportDaten.RecordvrPAR00200>(new ReportDaten.RecordvrPAR00200(), ReportDataType.rptvrclxPAR00200);

                for (int i = 0; i < data.ResultSet[0].Rows.Count(); i++)
                {
                    object result = BizHelper.PropertyHelper.CopyValuesDyn(cs.GetCompiliedObject(), data.ResultSet[0].Rows[i].Values);
                    retVal.Add(result);
                }
            }
            return retVal;
        }
    }
}
