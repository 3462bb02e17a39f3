/*
 * Collects BVG invoice rows for a company over an inclusive month range of one year, using a new
 * XPO Session that is disposed when GetData ends. A first query finds the employee keys that have
 * salary codes 50600 or 50610 in that period. These keys are intersected with the caller's
 * employee list, and only the intersection goes into the detail query. The detail query joins
 * employee, position and company data. Each detail row is copied into an object from a class built
 * at runtime for the Invoices data type. AddParameters must run before GetData.
 */
using System.Collections;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using Payroll.DataAccess.Extensions;
using static MIVORIO.BIZ.BizHelper.PropertyHelper;

namespace MIVORIO.BIZ.Reports.BVGAbrechnung;

internal class BVGAbrechnungDevExpressDataProvider
{
    private int _vonMonat;
    private int _bisMonat;
    private int _jahr;
    private int _firma;
    /// <summary>
    /// Unlike the optional lists of the other providers, this list is required. An empty list gives
    /// an empty result, and a null list makes Intersect throw.
    /// </summary>
    private System.Collections.Generic.List<int> _mitarbeiterList;

    public BVGAbrechnungDevExpressDataProvider AddParameters(int vonMonat, int bisMonat, int jahr, int firma,
        System.Collections.Generic.List<int> mitarbeiterList)
    {
        _vonMonat = vonMonat;
        _bisMonat = bisMonat;
        _jahr = jahr;
        _firma = firma;
        _mitarbeiterList = mitarbeiterList;
        return this;
    }

    public ArrayList GetData()
    {
        var records = new ArrayList();

        using (var session = new Session())
        {
            var salCodes = "50600, 50610";

            // The month bounds are inclusive: vonMonat 3 and bisMonat 5 match March, April and May
            // of _jahr.
            var querySalCodes = "SELECT DISTINCT( sal_vrcpar00300.emplkey ) FROM sal_vrcpar00300 " +
                                $"WHERE Year(sal_vrcpar00300.salarystatementinvoicedate) = {_jahr} " +
                                $"AND(Month(sal_vrcpar00300.salarystatementinvoicedate) >=  {_vonMonat} " +
                                $"AND Month(sal_vrcpar00300.salarystatementinvoicedate) <=  {_bisMonat}) " +
                                $" AND sal_vrcpar00300.salcodekey IN ( {salCodes}) ";

            var queryResult = session.ExecuteQueryWithMetadata(querySalCodes);
            // In the metadata result, ResultSet[0] describes the columns and ResultSet[1] holds
            // the rows. ColumnNames is used here to look up the index of emplkey by its name.
            var columnNames = queryResult.ResultSet[0].ColumnNames();
            var employeeIds = queryResult.ResultSet[1].Rows.Select((row) => (int)row.Values[columnNames["emplkey"]])
                .ToList();
            // Example: the caller passes 4, 7 and 9, and the first query finds 7, 9 and 12; only 7
            // and 9 remain. If nothing overlaps, the method returns before the detail query runs,
            // so the IN list below is never empty.
            var idsTointersept = _mitarbeiterList.Intersect(employeeIds).ToList();
            if (idsTointersept.IsNullOrEmpty())
                return new ArrayList();

            var query = "SELECT " + GetPropNames<ReportDaten.RecordvrcPAR00300>(ReportDataType.Invoices) +
                        " FROM sal_vrcPAR00300 LEFT JOIN sal_mitarbeiter " +
                        "ON sal_vrcPAR00300.EmplKey = sal_mitarbeiter.key_mitarbeiter" +
                        " LEFT JOIN sal_xxmitarbeiterstelle " +
                        "ON sal_vrcPAR00300.JobKey = sal_xxmitarbeiterstelle.key_mastelle " +
                        " INNER JOIN sal_vrcCLI00100 ON sal_vrcPAR00300.FK_Firma = key_firma " +
                        $" WHERE (sal_vrcPAR00300.FK_Firma = {_firma})" +
                        $" AND sal_vrcPAR00300.EmplKey IN ({string.Join(",", idsTointersept)})" +
                        $" AND (YEAR(sal_vrcPAR00300.SalaryStatementInvoiceDate) = {_jahr})" +
                        $" AND (MONTH(sal_vrcPAR00300.SalaryStatementInvoiceDate) >= {_vonMonat}" +
                        $" AND MONTH(sal_vrcPAR00300.SalaryStatementInvoiceDate) <= {_bisMonat}) " +
                        " AND sal_mitarbeiter.template = 0 ";
            
            var data = session.ExecuteQuery(query);

            if ((data?.ResultSet?.Any(s => s.Rows.Any()) ?? false))
            {
                // The runtime class is built once, before the loop. CopyValuesDyn then fills the
                // object from GetCompiliedObject with each row's values.
                var compClass = new BizHelper.CompileClass();
                compClass.CreateDynClass<ReportDaten.RecordvrcPAR00300>(new ReportDaten.RecordvrcPAR00300(),
                    Commons.ReportDataType.Invoices);

                for (var i = 0; i < data.ResultSet[0].Rows.Count(); i++)
                {
                    var yourRecord =
                        CopyValuesDyn(compClass.GetCompiliedObject(), data.ResultSet[0].Rows[i].Values);
                    records.Add(yourRecord);
                }
            }

            return records;
        }
    }
}
