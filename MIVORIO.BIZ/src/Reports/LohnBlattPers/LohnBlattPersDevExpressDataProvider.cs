/*
 * Builds and runs the query behind a per-employee salary sheet report: rows of sal_vrPAR00800 for
 * one payroll run, joined with employee, position, company and BUR data, then narrowed by the
 * filters stored through AddParameters. The constructor receives the employee data object, which
 * is used only to find employees with a payout in the run. AddParameters stores every filter and
 * returns this, so it is chained before GetData, which relies on _lohnLauf and _mitarbeiterList
 * being set. Each result row is copied into a RecordvrPAR00800 and collected in an ArrayList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using static MIVORIO.BIZ.BizHelper;
using Commons;
using DevExpress.Xpo;
using NLog;
using Extensions = DevExpress.Xpo.Extensions;

namespace MIVORIO.BIZ.Reports.LohnBlattPers
{
    class LohnBlattPersDevExpressDataProvider
    {
	    private readonly Mitarbeiter _mitarbeiterDao;          
	    private bool _nurMitAuszahlung;
	    private int? _lohnLauf;
	    private List<int> _mitarbeiterList;
	    private int? _vonLoa;
	    private int? _bisLoa;
	    private double? _vonBetrag;
	    private double? _bisBetrag;
	    private int? _abteilungKey;
	    private int? _plzOrtKey;
	    private int? _lohnstatusNr;
	    private bool _vormonatBeachten;
	    /// <summary>
	    /// Wage type keys, matched against sal_jahr.fk_lohnart in the previous-run filter:
	    /// _nettolohn as the net type, _bruttolohn as the gross type.
	    /// </summary>
	    private int _nettolohn;
	    private int _bruttolohn;
	    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
	    public LohnBlattPersDevExpressDataProvider(Mitarbeiter mitarbeiterDao)
	    {
		    _mitarbeiterDao = mitarbeiterDao;
	    }

	    /// <summary>
	    /// Values are stored unchecked; GetData reads lohnLauf.Value and joins mitarbeiterList, so
	    /// both must be non-null before it is called.
	    /// </summary>
	    public LohnBlattPersDevExpressDataProvider AddParameters(bool nurMitAuszahlung, int? lohnLauf, List<int> mitarbeiterList, int? vonLoa, int? bisLoa, double? vonBetrag, double? bisBetrag, int? abteilungKey, int? plzOrtKey, int? lohnstatusNr, bool vormonatBeachten, int nettolohn, int bruttolohn)
	    {
		    _nurMitAuszahlung = nurMitAuszahlung;
		    _lohnLauf = lohnLauf;
		    _mitarbeiterList = mitarbeiterList;
		    _vonLoa = vonLoa;
		    _bisLoa = bisLoa;
		    _vonBetrag = vonBetrag;
		    _bisBetrag = bisBetrag;
		    _abteilungKey = abteilungKey;
		    _plzOrtKey = plzOrtKey;
		    _lohnstatusNr = lohnstatusNr;
		    _vormonatBeachten = vormonatBeachten;
		    _nettolohn = nettolohn;
		    _bruttolohn = bruttolohn;
		    return this;
	    }
        public ArrayList GetData()
        {
	        string mitarbeiterlisteString;
	        // The payout-only option cuts the selection down to employees who also got a payout in
	        // the run; for example, selected [1,2,3] and payout [2,3,5] give "2,3", and no overlap
	        // gives an empty string.
	        if (_nurMitAuszahlung)
	        {
		        Logger.Debug("Nur mit Auszahlung ausgewählt");
		        var mitarbeitererMitAuszahlung = _mitarbeiterDao.GetMitarbeiterMitAuszahlungByLL(XpoDefault.Session, _lohnLauf.Value).Select(x => x.key_mitarbeiter).ToList();
		        Logger.Debug("Mitarbeiter mit auszahlung:" + string.Join(",",mitarbeitererMitAuszahlung));
		        var mitarbeiterIntersection = _mitarbeiterList.Intersect(mitarbeitererMitAuszahlung);
		        Logger.Debug("Intersection mit auswahl:" + string.Join(",", mitarbeiterIntersection));
		        mitarbeiterlisteString = string.Join(",", mitarbeiterIntersection);
	        }
	        else
	        {
		        mitarbeiterlisteString = string.Join(",", _mitarbeiterList); 
	        }
	        


            var strSql = "SELECT DISTINCT "+PropertyHelper.GetPropNames<ReportDaten.RecordvrPAR00800>(ReportDataType.LOHNBLATT) + " FROM sal_vrPAR00800 " +
                         " LEFT JOIN sal_mitarbeiter ON sal_vrPAR00800.EmplKey = sal_mitarbeiter.key_mitarbeiter " +
			             " LEFT JOIN sal_xxmitarbeiterstelle ON sal_vrPAR00800.JobKey = sal_xxmitarbeiterstelle.Key_MaStelle " +
			             " INNER JOIN sal_vrcCLI00100 ON sal_vrPAR00800.FK_Firma = key_firma " +
                         " LEFT JOIN sal_burstelle ON sal_burstelle.fk_Stelle_Key = sal_xxmitarbeiterstelle.key_mastelle " +
			             " LEFT JOIN sal_bur ON sal_bur.BUR_ID = sal_burstelle.fk_bur " +
			             $" WHERE ParRunKey = {_lohnLauf.Value} " +
						 $" AND sal_mitarbeiter.template = 0 ";
            // IN () would not be valid SQL, so an empty id string becomes IN (0), which keeps the
            // employee restriction in place instead of dropping it.
            if (mitarbeiterlisteString.IsNullOrEmpty())
            {
                strSql += " AND sal_vrPAR00800.EmplKey IN (0)";
            }
            else
            {
	            strSql += $" AND sal_vrPAR00800.EmplKey IN ({mitarbeiterlisteString})";
            }

            //Existing Burstelle or latest Burstelle
            strSql += $" AND (sal_burstelle.BURStell_ID is null OR "+
                      " sal_burstelle.BURStell_ID = "+ 
                      " 	(select top 1 BURStell_ID from sal_burstelle "+
			          " 		WHERE fk_Stelle_Key = sal_xxmitarbeiterstelle.Key_MaStelle "+
			          " 		ORDER BY sal_burstelle.Von DESC))";

            // The upper wage code bound is applied only together with a positive lower bound; an
            // upper bound alone is ignored, and 0 or negative values count as unset.
            if (_vonLoa.HasValue && _vonLoa.Value > 0)
            {
	            strSql += $" AND (SalCodeKey >= {_vonLoa.Value})";
				if (_bisLoa.HasValue && _bisLoa.Value > 0)
	            {
		            strSql += $" AND (SalCodeKey <= {_bisLoa.Value})";
	            }
			}
            // The amount range is applied only when both bounds are given; the invariant culture
            // keeps a dot as the decimal separator, so 1234.5 is not written as 1234,5 under a
            // German culture.
            if (_vonBetrag.HasValue && _bisBetrag.HasValue)
            {
	            strSql += $" AND (SalaryStatementAmount >= {_vonBetrag.Value.ToString(CultureInfo.InvariantCulture)} AND SalaryStatementAmount <= {_bisBetrag.Value.ToString(CultureInfo.InvariantCulture)})";
            }
            // The department, postal place and wage status filters are applied whenever a value is
            // present, including 0.
            if (_abteilungKey.HasValue)
            {
	            strSql += $" AND sal_xxmitarbeiterstelle.FK_Abteilung = {_abteilungKey}";
            }
            if (_plzOrtKey.HasValue)
            {
	            strSql += $" AND PLZOrt_ID = {_plzOrtKey}";
            }
            if (_lohnstatusNr.HasValue)
            {
	            strSql += $" AND sal_xxmitarbeiterstelle.FK_Lohnstatus = {_lohnstatusNr}";
            }
            // Excludes employees whose summed net and gross amounts in this run both equal those
            // of the latest earlier run of type 0, ordered by settlement date; {0} is the run key,
            // {1} the net and {2} the gross wage type. If either sum is missing in either run, the
            // left join yields NULL, the equality fails and the employee stays in the result.
            if (_vormonatBeachten)
            {
	            strSql += string.Format(
		            	" AND (sal_vrPAR00800.EmplKey NOT IN (select sal_mitarbeiter.key_mitarbeiter " +
			            " from sal_mitarbeiter" +
			            " left join sal_firmalohnlaeufe" +
			            " on sal_firmalohnlaeufe.aktiv = 1" +
			            " left join " +
			            "(select fk_pers,sum(betrag) as Betrag from sal_jahr" +
			            "		where fk_lohnlauf = (select TOP 1 key_lohnlauf from sal_firmaLohnlaeufe WHERE lohnlauftyp = 0 AND abrechnungsdatum < (select sal_firmaLohnlaeufeaktiv.abrechnungsdatum from sal_firmaLohnlaeufe sal_firmaLohnlaeufeaktiv where sal_firmaLohnlaeufeaktiv.key_lohnlauf = {0}) ORDER BY sal_firmaLohnlaeufe.abrechnungsdatum DESC)" +
			            "				and fk_lohnart = {1} " +
			            "		group by fk_pers) AS sal_vornetto" +
			            " ON sal_mitarbeiter.key_mitarbeiter = sal_vornetto.fk_pers" +
			            " left join " +
			            "(select fk_pers,sum(betrag) as Betrag from sal_jahr" +
			            "		where fk_lohnlauf = (select TOP 1 key_lohnlauf from sal_firmaLohnlaeufe WHERE lohnlauftyp = 0 AND abrechnungsdatum < (select sal_firmaLohnlaeufeaktiv.abrechnungsdatum from sal_firmaLohnlaeufe sal_firmaLohnlaeufeaktiv where sal_firmaLohnlaeufeaktiv.key_lohnlauf = {0}) ORDER BY sal_firmaLohnlaeufe.abrechnungsdatum DESC)" +
			            "				and fk_lohnart = {2} " +
			            "		group by fk_pers) AS sal_vorbrutto" +
			            " ON sal_mitarbeiter.key_mitarbeiter = sal_vorbrutto.fk_pers" +
			            " left join " +
			            "(select fk_pers,sum(betrag) as Betrag from sal_jahr" +
			            "		where fk_lohnlauf = (select key_lohnlauf from sal_firmalohnlaeufe where sal_firmalohnlaeufe.key_lohnlauf = {0})" +
			            "				and fk_lohnart = {1} " +
			            "		group by fk_pers) AS sal_aktivnetto" +
			            " ON sal_mitarbeiter.key_mitarbeiter = sal_aktivnetto.fk_pers" +
			            " left join " +
			            "(select fk_pers,sum(betrag) as Betrag from sal_jahr" +
			            "		where fk_lohnlauf = (select key_lohnlauf from sal_firmalohnlaeufe where sal_firmalohnlaeufe.key_lohnlauf = {0})" +
			            "				and fk_lohnart = {2} " +
			            "		group by fk_pers) AS sal_aktivbrutto" +
			            " ON sal_mitarbeiter.key_mitarbeiter = sal_aktivbrutto.fk_pers" +
			            " WHERE  " +
			            "sal_aktivnetto.betrag = sal_vornetto.betrag and sal_aktivbrutto.betrag = sal_vorbrutto.betrag)) ",
			            _lohnLauf.Value, _nettolohn, _bruttolohn);
	            // With the previous-run filter on, an employee must also have a gross wage type
	            // entry in sal_jahr for this run, otherwise the employee is dropped.
	            strSql +=
		            	$" AND exists (Select fk_lohnart from sal_jahr where fk_lohnart={_bruttolohn} AND fk_lohnlauf = {_lohnLauf.Value} and sal_jahr.fk_pers = EmplKey)";
			}
			var list = new ArrayList();
            var data = XpoDefault.Session.ExecuteQuery(strSql);
	        // Only the first result set is read; if there are no rows the list stays empty.
	        if (data?.ResultSet != null && data.ResultSet[0].Rows.Any())
	        {
		        for (int i = 0; i < data.ResultSet[0].Rows.Count(); i++)
		        {
			        // Each row gets a fresh record instance, which PropertyHelper.CopyValues fills
			        // from that row's values for the LOHNBLATT layout.
			        var item = PropertyHelper.CopyValues(new ReportDaten.RecordvrPAR00800(), data.ResultSet[0].Rows[i].Values, ReportDataType.LOHNBLATT);
			        list.Add(item);
				}
			}
	        return list;
        }

	}
}
