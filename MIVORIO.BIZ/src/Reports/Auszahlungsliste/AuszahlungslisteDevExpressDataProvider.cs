/*
 * Runs one SQL query for a company's payout report over the sal_vrPAO00100 view, joined to the
 * employee and employee-position tables, and copies each row into a RecordvrPAO00100. Callers
 * first pass the filters to AddParameters, which stores them and returns the same instance so
 * GetData can be chained onto it. GetData adds an AND clause only for filters that are set and
 * always requires PayOffPayRollState 4. It returns the mapped records in an ArrayList.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using static MIVORIO.BIZ.BizHelper.PropertyHelper;

namespace MIVORIO.BIZ.Reports.Auszahlungsliste;

internal class AuszahlungslisteDevExpressDataProvider
{
    private int? _lohnLauf;
    private List<int> _mitarbeiterList;
    private int? _zahlungsArt;
    private string _firmakonto;
    private int _firma;

    public AuszahlungslisteDevExpressDataProvider AddParameters(int? lohnLauf, List<int> mitarbeiterList, int? zahlungsArt,
        string firmakonto, int firma)
    {
        _lohnLauf = lohnLauf;
        _mitarbeiterList = mitarbeiterList;
        _zahlungsArt = zahlungsArt;
        _firmakonto = firmakonto;
        _firma = firma;
        return this;
    }

    public ArrayList GetData()
    {
        // The select list and the CopyValues call below both use ReportDataType.LDAllMA. DISTINCT
        // removes identical rows, which the position join can produce when an employee has several
        // positions.
        var query = "SELECT DISTINCT " + GetPropNames<ReportDaten.RecordvrPAO00100>(ReportDataType.LDAllMA) +
                    " FROM sal_vrPAO00100" +
                    " LEFT JOIN sal_mitarbeiter ON sal_vrPAO00100.PayoffEmplKey = sal_mitarbeiter.key_mitarbeiter" +
                    " LEFT JOIN sal_xxmitarbeiterstelle ON sal_vrPAO00100.PayoffEmplKey = sal_xxmitarbeiterstelle.fk_mitarbeiter " +
                    $"WHERE (sal_vrPAO00100.FK_Firma = {_firma})" +
                    " AND sal_mitarbeiter.template = 0 ";


        if (_lohnLauf.HasValue)
        {
            query += $" AND (sal_vrPAO00100.ParRunKey = {_lohnLauf.Value})";
        }

        // A null or empty list adds no employee filter, so every employee of the company is
        // included.
        if (_mitarbeiterList.IsNotNullOrEmpty())
        {
            var mitarbeiter = string.Join(",", _mitarbeiterList);
            query += " AND sal_vrPAO00100.PayoffEmplKey IN (" + mitarbeiter + ")";
        }

        if (_zahlungsArt.HasValue)
        {
            // A value of 1 keeps only PayoffType 1, and any value above 1 keeps all types above 1
            // together. For example, 3 gives PayoffType > 1. A value of 0 or below adds no type
            // filter.
            if (_zahlungsArt.Value == 1)
            {
                query += " AND (PayoffType = 1)";
            }
            else if (_zahlungsArt.Value > 1)
            {
                query += " AND (PayoffType > 1)";
            }
        }

        var parameterNames = new List<string>();
        var parameterValues = new List<object>();

        // Only the account number is passed as a SQL parameter. With a null or empty account, both
        // parameter arrays stay empty.
        if (!string.IsNullOrEmpty(_firmakonto))
        {
            query += " AND (ClientPayoffAccountNo = @firmakonto)";
            parameterNames.Add("@firmakonto");
            parameterValues.Add(_firmakonto);
        }

        query += " AND (PayOffPayRollState = 4)";

        var arrayList = new ArrayList();
        var data = XpoDefault.Session.ExecuteQuery(query, parameterNames.ToArray(), parameterValues.ToArray());

        // If data is null or no result set has rows, the empty ArrayList is returned. Records are
        // read only from ResultSet[0].
        if (data?.ResultSet?.Any(s => s.Rows.Any()) is true)
        {
            for (var i = 0; i < data.ResultSet[0].Rows.Count(); i++)
            {
                var yourRecord =
                    CopyValues(new ReportDaten.RecordvrPAO00100(), data.ResultSet[0].Rows[i].Values,
                        ReportDataType.LDAllMA);
                arrayList.Add(yourRecord);
            }
        }

        return arrayList;
    }
}
