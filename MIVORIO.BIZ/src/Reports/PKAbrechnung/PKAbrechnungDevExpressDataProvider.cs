/*
 * Returns rows of sal_vrcPAR00300 for one firm, one year and an inclusive month range of
 * SalaryStatementInvoiceDate, limited to listed employees that pass a prerequisite check. GetData
 * first asks which employees have rows of type TypJahresAuswertung.PKMontag in that period. It
 * keeps only the caller's employees found there and stops with an empty list if none remain. Only
 * then does it run the main query and map each row onto a class generated at run time from
 * ReportDaten.RecordvrcPAR00300. Both queries share one Session that GetData opens and disposes,
 * and AddParameters must be called first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Payroll.DataAccess.Extensions;

namespace MIVORIO.BIZ.Reports.PKAbrechnung
{
    internal class PKAbrechnungDevExpressDataProvider
    {
        private int _vonMonat;
        private int _bisMonat;
        private int _jahr;
        private int _firma;
        private List<int> _mitarbeiterList;

        public PKAbrechnungDevExpressDataProvider AddParameters(int vonMonat,    int bisMonat, int jahr, int firma, List<int> mitarbeiterList)
        {
            _vonMonat        = vonMonat;
            _bisMonat        = bisMonat;
            _jahr            = jahr;
            _firma           = firma;
            _mitarbeiterList = mitarbeiterList;
            return this;
        }

        public ArrayList GetData()
        {
            var retVal  = new ArrayList();
            using (Session session = new Session())
            {
                #region Voraussetzungssuche

                // The check matches by year, months and evaluation type only, not by firm; the
                // firm filter comes with the main query.
                string check = "SELECT DISTINCT( sal_vrcpar00300.emplkey ) FROM sal_vrcpar00300 " +

                               $"WHERE Year(sal_vrcpar00300.salarystatementinvoicedate) = {_jahr} " +

                               $"AND(Month(sal_vrcpar00300.salarystatementinvoicedate) >=  {_vonMonat} " +

                               $"AND Month(sal_vrcpar00300.salarystatementinvoicedate) <=  {_bisMonat}) " +

                               $"  AND TypJahresAuswertung = {Convert.ToInt32(TypJahresAuswertung.PKMontag)} ";
                // With metadata, the first result set describes the columns and the second holds
                // the rows, so the emplkey column is located by name in the first and read from
                // the second.
                var data = session.ExecuteQueryWithMetadata(check);
                var colNames = data.ResultSet[0].ColumnNames();
                List<int> list = data.ResultSet[1].Rows.Select(row => (int) row.Values[colNames["emplkey"]]).ToList();
                // Here the employee list is mandatory rather than optional. Caller keys [5, 8, 9]
                // and checked keys [8, 9, 11] leave [8, 9], and an empty overlap ends the method
                // before the main query runs.
                var tia = _mitarbeiterList.Intersect(list).ToList();
                if (tia.IsNullOrEmpty())
                {
                    return new ArrayList();
                }

                #endregion

                // The main query adds no template or DISTINCT condition; it uses the narrowed keys
                // and repeats the year and month bounds of the check.
                string statement = "SELECT " + BizHelper.PropertyHelper.GetPropNames<ReportDaten.RecordvrcPAR00300>(ReportDataType.rptPkAbrechnung)
                                   + " FROM sal_vrcPAR00300 LEFT JOIN sal_mitarbeiter ON sal_vrcPAR00300.EmplKey = sal_mitarbeiter.key_mitarbeiter "
                                   + "LEFT JOIN sal_xxmitarbeiterstelle ON sal_vrcPAR00300.JobKey = sal_xxmitarbeiterstelle.key_mastelle "
                                   +
                                   $" INNER JOIN sal_vrcCLI00100 ON sal_vrcPAR00300.FK_Firma = key_firma WHERE (sal_vrcPAR00300.FK_Firma = {_firma})"
                                   + $" AND sal_vrcPAR00300.EmplKey IN ({String.Join(",", tia)})" +
                                   $" AND (YEAR(sal_vrcPAR00300.SalaryStatementInvoiceDate) = {_jahr})" +
                                   $" AND (MONTH(sal_vrcPAR00300.SalaryStatementInvoiceDate) >= {_vonMonat} AND MONTH(sal_vrcPAR00300.SalaryStatementInvoiceDate) <= {_bisMonat})";
             

                SelectedData dataI = session.ExecuteQuery(statement);
                if (dataI?.ResultSet != null && dataI.ResultSet[0].Rows.Any())
                {
                    // The dynamic class is built once per call, and only when the main query
                    // returned rows.
                    BizHelper.CompileClass cs = new BizHelper.CompileClass();
                    cs.CreateDynClass<ReportDaten.RecordvrcPAR00300>(new ReportDaten.RecordvrcPAR00300(), ReportDataType.rptPkAbrechnung);

                    for (int i = 0; i < dataI.ResultSet[0].Rows.Count(); i++)
                    {
                        object result = BizHelper.PropertyHelper.CopyValuesDyn(cs.GetCompiliedObject(), dataI.ResultSet[0].Rows[i].Values);
                        retVal.Add(result);
                    }
                }

                return retVal;
            }
        }
    }
}
