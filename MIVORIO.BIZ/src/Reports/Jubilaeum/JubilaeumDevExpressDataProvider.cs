/*
 * Lists non-template employees of one firm from sal_vrcPER00400, sorted by EmplEntranceDate. The
 * list can be restricted to given employees and to an inclusive range of EmplAnniversaryMonth.
 * AddParameters stores the filters and returns the instance for chaining into GetData. GetData
 * builds the SQL, runs it on the default XPO session and copies each row onto a new
 * ReportDaten.RecordvrcPER00400.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

namespace MIVORIO.BIZ.Reports.Jubilaeum
{
    internal class JubilaeumDevExpressDataProvider
    {
        private List<int> _mitarbeiterList;
        private int _firma;

        private int?  _vonMonat;
        private int?  _bisMonat;

        public JubilaeumDevExpressDataProvider AddParameters(List<int> mitarbeiterList, int firma, int? vonMonat, int? bisMonat)
        {
            _mitarbeiterList = mitarbeiterList;
            _firma           = firma;
            _vonMonat = vonMonat;
            _bisMonat = bisMonat;
            return this;
        }
        public ArrayList GetData()
        {
            var retVal  = new ArrayList();
            // DISTINCT collapses rows duplicated by the employee-keyed join on
            // sal_xxmitarbeiterstelle when all selected columns are equal.
            string statement = "SELECT DISTINCT " + BizHelper.PropertyHelper.GetPropNames<ReportDaten.RecordvrcPER00400>(ReportDataType.rptxxx)
                               + " FROM sal_vrcPER00400 LEFT JOIN sal_mitarbeiter ON sal_vrcPER00400.EmplKey = sal_mitarbeiter.key_mitarbeiter "
                               + "LEFT JOIN sal_xxmitarbeiterstelle ON sal_vrcPER00400.EmplKey = sal_xxmitarbeiterstelle.fk_mitarbeiter "
                               + "INNER JOIN sal_vrcCLI00100 ON sal_vrcPER00400.FK_Firma = key_firma "
                               +  $" WHERE (sal_vrcPER00400.FK_Firma = {_firma})"
                               + " AND sal_mitarbeiter.template = 0 ";
            
            if (_mitarbeiterList.IsNotNullOrEmpty())
            {
                var mitarbeiter = String.Join(",", _mitarbeiterList);
                statement = statement + " AND sal_vrcPER00400.EmplKey IN (" + mitarbeiter + ")";
            }

            // The month filter needs both bounds; with only one, all anniversary months are
            // returned. A range of 6 to 8 keeps months 6, 7 and 8.
            if (_vonMonat.HasValue && _bisMonat.HasValue)
            {
                statement += $" AND (EmplAnniversaryMonth >= {_vonMonat.Value} AND EmplAnniversaryMonth <= {_bisMonat.Value})";
            }

            statement += @" ORDER BY EmplEntranceDate";

            SelectedData data = XpoDefault.Session.ExecuteQuery(statement);
            // An empty result yields an empty list; otherwise each row becomes a fresh record,
            // kept in entrance-date order.
            if (data?.ResultSet != null && data.ResultSet[0].Rows.Any())
            {
                for (int i = 0; i < data.ResultSet[0].Rows.Count(); i++)
                {
                    var record = BizHelper.PropertyHelper.CopyValues(new ReportDaten.RecordvrcPER00400(), data.ResultSet[0].Rows[i].Values, ReportDataType.rptxxx);
                    retVal.Add(record);
                }
            }
            return retVal;
        }
    }
}
