/*
 * Lists non-template employees of one firm from sal_vrJOB00200, sorted by name and first name. The
 * list can be narrowed to given employees and to an inclusive range of birth months. GetData takes
 * the report type, which decides both the selected columns and the shape of the class generated at
 * run time for the records, so one query serves several layouts. AddParameters stores the filters
 * and returns the instance for chaining.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

namespace MIVORIO.BIZ.Reports.StundenFerienKontrolle
{
    internal class GeburtstagDevExpressDataProvider
    {
        private List<int> _mitarbeiterList;
        private int _firma;
        private int?  _vonMonat;
        private int?  _bisMonat;

        public GeburtstagDevExpressDataProvider AddParameters(List<int> mitarbeiterList, int firma, int? vonMonat, int? bisMonat)
        {
            _mitarbeiterList = mitarbeiterList;
            _firma           = firma;
            _vonMonat        = vonMonat;
            _bisMonat        = bisMonat;
            return this;
        }

        public ArrayList GetData(ReportDataType reportType)
        {
            var retVal  = new ArrayList();
            string statement = "SELECT DISTINCT " + BizHelper.PropertyHelper.GetPropNames<ReportDaten.RecordvrcJOB00200>(reportType)
                               + " FROM sal_vrJOB00200 LEFT JOIN sal_mitarbeiter ON sal_vrJOB00200.EmplKey = sal_mitarbeiter.key_mitarbeiter "
                               + "LEFT JOIN sal_xxmitarbeiterstelle ON sal_vrJOB00200.EmplKey = sal_xxmitarbeiterstelle.fk_mitarbeiter "
                               + "INNER JOIN sal_vrcCLI00100 ON sal_vrJOB00200.FK_Firma = key_firma "
                               +  $" WHERE (sal_vrJOB00200.FK_Firma = {_firma})"
                               + " AND sal_mitarbeiter.template = 0 ";
            
            // The birth month range is added whenever both months are given, with or without an
            // employee list.
            if (_mitarbeiterList.IsNotNullOrEmpty())
            {
                // Keys are joined with commas, so [3, 7] gives IN (3,7).
                var mitarbeiter = String.Join(",", _mitarbeiterList);
                statement = statement + " AND sal_vrJOB00200.EmplKey IN (" + mitarbeiter + ")";
            }

            // Months are inlined, so the range is only added when both have a value.
            if (_vonMonat.HasValue && _bisMonat.HasValue)
            {
                // The nullable months are written out with their values; 1 to 3 keeps birthdays in
                // the first three months of any year.
                statement += $" AND (MONTH(EmplBirthdate) >= {_vonMonat} AND MONTH(EmplBirthdate) <= {_bisMonat})";
            }

            statement += @" ORDER BY sal_vrJOB00200.EmplName, sal_vrJOB00200.EmplFirstName";

            SelectedData data = XpoDefault.Session.ExecuteQuery(statement);
            // The generated class is built once for the given report type before any rows are
            // copied, and only if the query returned rows.
            if (data?.ResultSet != null && data.ResultSet[0].Rows.Any())
            {
                BizHelper.CompileClass cs = new BizHelper.CompileClass();
                cs.CreateDynClass<ReportDaten.RecordvrcJOB00200>(new ReportDaten.RecordvrcJOB00200(), reportType);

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
