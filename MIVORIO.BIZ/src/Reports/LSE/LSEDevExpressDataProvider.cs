/*
 * Builds a SQL query over sal_vrJOB00200, joined with employee, employee-position and company
 * tables, for one company, runs it through the default XPO session and turns each result row into
 * a report object. AddParameters sets the company key and the optional employee list and returns
 * the same instance, so it is chained in front of GetData, which reads both fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static MIVORIO.BIZ.BizHelper;
using Commons;
using DevExpress.Xpo;
using Extensions = DevExpress.Xpo.Extensions;

namespace MIVORIO.BIZ.Reports.LSE
{
	class LSEDevExpressDataProvider
    {
	    private List<int> _mitarbeiterList;
	    private int _firma;

	    public LSEDevExpressDataProvider AddParameters(List<int> mitarbeiterList, int firma)
	    {
		    _mitarbeiterList = mitarbeiterList;
		    _firma = firma;
		    return this;
	    }
        public ArrayList GetData()
        {
	        var list = new ArrayList();
				var strSql = "SELECT DISTINCT "+PropertyHelper.GetPropNames<ReportDaten.RecordGenerelleLohndaten>(ReportDataType.GENERELLE_LOHNDATEN) +  
			             "FROM sal_vrJOB00200 " +
						 "LEFT JOIN sal_mitarbeiter ON sal_vrJOB00200.EmplKey = sal_mitarbeiter.key_mitarbeiter " +
			             "LEFT JOIN sal_xxmitarbeiterstelle ON sal_vrJOB00200.EmplKey = sal_xxmitarbeiterstelle.fk_mitarbeiter " +
			             "INNER JOIN sal_vrcCLI00100 ON sal_vrJOB00200.FK_Firma = key_firma " +
			             $"WHERE (sal_vrJOB00200.FK_Firma = {_firma})";

					  // With a list such as [3, 7] the query gets AND sal_vrJOB00200.EmplKey IN
					  // (3,7); without entries no employee filter is added and every employee of
					  // the company is selected.
					  if (_mitarbeiterList.IsNotNullOrEmpty())
		        {
			        var mitarbeiterlisteString = string.Join(",", _mitarbeiterList);
			        strSql += $" AND sal_vrJOB00200.EmplKey IN ({mitarbeiterlisteString})";
			        
				}
		        var data = XpoDefault.Session.ExecuteQuery(strSql);
		        // Only the first result set is read; when it has no rows the empty list is
		        // returned.
		        if (data?.ResultSet != null && data.ResultSet[0].Rows.Any())
		        {
			        // The dynamic row type is set up once before the loop, and GetCompiliedObject
			        // is called for each row to receive that row's values.
			        var container = new CompileClass();
			        container.CreateDynClass(new ReportDaten.RecordGenerelleLohndaten(),ReportDataType.GENERELLE_LOHNDATEN);

			        for (var i = 0; i < data.ResultSet[0].Rows.Count(); i++)
			        {
				        var item = PropertyHelper.CopyValuesDyn(container.GetCompiliedObject(), data.ResultSet[0].Rows[i].Values);
				        list.Add(item);

				        
			        }
		        }
				return list;


	        }

	}
}
