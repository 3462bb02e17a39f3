/*
 * Lists the rows of sal_vrcSAL00400 for one company, optionally limited to a salary code range, as
 * ReportDaten.RecordvrcSAL00400 objects in an ArrayList. AddParameters must run before GetData.
 */
using System.Collections;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

namespace MIVORIO.BIZ.Reports.Lohnarten
{
    internal class LohnartenDevExpressDataProvider
    {
        private int? _vonLoa;
        private int? _bisLoa;
        private int _firma;

        public LohnartenDevExpressDataProvider AddParameters(int? vonLoa, int? bisLoa, int firma)
        {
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
                "SELECT " + BizHelper.PropertyHelper.GetPropNames<ReportDaten.RecordvrcSAL00400>() +
                   " FROM sal_vrcSAL00400" +
                   " INNER JOIN sal_vrcCLI00100 ON sal_vrcSAL00400.FK_Firma = key_firma" +
                   " INNER JOIN sal_lohnarten ON sal_vrcSAL00400.SalCodeKey = Key_Lohnart " +
                   $"WHERE (sal_vrcSAL00400.FK_Firma = {_firma}) ";

            // The range is applied only when both ends are set, and it is inclusive.
            if (_vonLoa.HasValue && _bisLoa.HasValue)
            {
                queryStr = queryStr + $" AND (sal_vrcSAL00400.SalCodeKey >= {_vonLoa.Value} AND sal_vrcSAL00400.SalCodeKey <= {_bisLoa.Value})";
            }

            SelectedData data = XpoDefault.Session.ExecuteQuery(queryStr);
            // An empty first result set returns an empty list.
            if (data?.ResultSet != null && data.ResultSet[0].Rows.Any())
            {
                for (int i = 0; i < data.ResultSet[0].Rows.Count(); i++)
                {
                    object myObj = BizHelper.PropertyHelper.CopyValues(new ReportDaten.RecordvrcSAL00400(), data.ResultSet[0].Rows[i].Values);
                    dataArList.Add(myObj);
                }
            }

            return dataArList;
        }
    }
}
