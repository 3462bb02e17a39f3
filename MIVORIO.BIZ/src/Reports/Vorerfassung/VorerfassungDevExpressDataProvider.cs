/*
 * Reads rows of sal_vrPAR01000 for one firm and returns them as objects of a class generated at
 * run time from ReportDaten.RecordvrPAR01000. The rows can be narrowed to one payroll run, to
 * given employees and to an inclusive BeforeCollectionPayCodeKey range. Outer joins attach each
 * job's main cost-centre distribution and its cost centre, both matched to the row's own payroll
 * run, so rows without one are still returned. AddParameters stores the filters and returns the
 * instance for chaining into GetData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

namespace MIVORIO.BIZ.Reports.Vorerfassung
{
    internal class VorerfassungDevExpressDataProvider
    {
        private int?  _lohnLauf;
        private int?  _vonLoa;
        private int?  _bisLoa;
        private List<int> _mitarbeiterList;
        private int _firma;

        public VorerfassungDevExpressDataProvider AddParameters(int? lohnLauf, int? vonLoa, int? bisLoa, List<int> mitarbeiterList, int firma)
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
            // Placing stammkst = 1 and the run keys inside the ON conditions limits which
            // cost-centre rows attach without removing report rows. DISTINCT drops rows the joins
            // repeat when all selected columns match. This query applies no template condition.
            string statement = "SELECT DISTINCT " + BizHelper.PropertyHelper.GetPropNames<ReportDaten.RecordvrPAR01000>(ReportDataType.rptVorerfassungDaten)
                               + " FROM sal_vrPAR01000 LEFT JOIN sal_mitarbeiter ON sal_vrPAR01000.EmplKey = sal_mitarbeiter.key_mitarbeiter LEFT JOIN sal_xxmitarbeiterstelle ON sal_vrPAR01000.EmplKey = sal_xxmitarbeiterstelle.fk_mitarbeiter "
                               + "LEFT OUTER JOIN sal_kstverteilung ON (sal_vrPAR01000.JobKey = sal_kstverteilung.fk_stelle AND sal_kstverteilung.stammkst = 1 AND sal_kstverteilung.fk_lohnlauf = sal_vrPAR01000.ParRunKey) LEFT OUTER JOIN sal_kostenstellen ON  (sal_kstverteilung.fk_kst = sal_kostenstellen.key_kst AND sal_kostenstellen.fk_lohnlauf = sal_vrPAR01000.ParRunKey) "
                               +  $"INNER JOIN sal_vrcCLI00100 ON sal_vrPAR01000.FK_Firma = key_firma WHERE (sal_vrPAR01000.FK_Firma = {_firma})";
           
            // Without a payroll run, rows of every run of the firm are read.
            if (_lohnLauf.HasValue)
            {
                statement += $" AND (sal_vrPAR01000.ParRunKey = {_lohnLauf.Value})";
            }
       
            if (_mitarbeiterList.IsNotNullOrEmpty())
            {
                var mitarbeiter = String.Join(",", _mitarbeiterList);
                statement = statement + " AND EmplKey IN (" + mitarbeiter + ")";
            }
      
            // Both pay code bounds are needed; with only one set, no pay code filter is added.
            if (_vonLoa.HasValue && _bisLoa.HasValue)
            {
                statement += $" AND (BeforeCollectionPayCodeKey >= {_vonLoa.Value} AND BeforeCollectionPayCodeKey <= {_bisLoa.Value})";
            }

            SelectedData data = XpoDefault.Session.ExecuteQuery(statement);
            if (data?.ResultSet != null && data.ResultSet[0].Rows.Any())
            {
                // The class is built once per call, and only if rows were found.
                BizHelper.CompileClass cs = new BizHelper.CompileClass();
                cs.CreateDynClass<ReportDaten.RecordvrPAR01000>(new ReportDaten.RecordvrPAR01000(), ReportDataType.rptVorerfassungDaten);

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
