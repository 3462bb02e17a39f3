/*
 * Collects the canton numbers relevant to QST for a date range by running one raw SQL query
 * through an XPO Session and reading its result sets. The query unions two sources: cantons from
 * employees' QST code history, and cantons named by corrections of type NEUER_KANTON. Both sources
 * are limited to salary runs whose accounting month falls inside the range. UNION also removes
 * cantons that appear in both sources.
 */
namespace MIVORIO.BIZ.Dao;

using Commons;
using DevExpress.Xpo;
using Payroll.DataAccess.Extensions;
using KorrekturTyp = Commons.QSTKorrekturTyp;
using StructureMap;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// DAO for QstKantonen (QST cantons)
/// </summary>
[Singleton]
public class QstKantonenDao
{
    /// <summary>
    /// Determines the cantons relevant for the QST
    /// </summary>
    /// <param name="date">Period to check</param>
    /// <returns>List of cantons whose tax is relevant for the given period as integers</returns>
    public List<int> GetQstRelevantCantons(IRange<System.DateTime> date)
    {
        // All comparisons work by month, not by day. Each month is encoded as year*100+month, so a
        // range from January to March 2024 accepts runs valued 202401 to 202403. The first part
        // keeps non-template employees with an active position that started by the range's end
        // month. That position must have no exit, a cancelled exit (austrittaufheben = 1), or an
        // exit in or after the start month. Only history rows with fk_qst above zero count.
        var sql = " SELECT DISTINCT sal_mitarbqstcodehist.fk_kanton as Canton " +
                  " FROM   sal_mitarbeiter " +
                  "   INNER JOIN sal_xxmitarbeiterstelle ON sal_xxmitarbeiterstelle.fk_mitarbeiter = sal_mitarbeiter.key_mitarbeiter " +
                  "   INNER JOIN sal_mitarbQstCodeHist ON sal_mitarbQstCodeHist.fk_mitarbeiter = sal_mitarbeiter.key_mitarbeiter " +
                  "   INNER JOIN sal_firmaLohnlaeufe ON sal_firmaLohnlaeufe.key_Lohnlauf = sal_mitarbQstCodeHist.fk_lohnlauf " +
                  " WHERE  sal_mitarbeiter.template = 0 " +
                 $"       AND ( Year(sal_xxmitarbeiterstelle.stelle_eintritt) < {date.End.Year} " +
                 $"              OR ( Month(sal_xxmitarbeiterstelle.stelle_eintritt) <= {date.End.Month} " +
                 $"                   AND Year(sal_xxmitarbeiterstelle.stelle_eintritt) = {date.End.Year} ) ) " +
                  "       AND ( ( sal_xxmitarbeiterstelle.stelle_austritt IS NULL " +
                  "                OR sal_xxmitarbeiterstelle.austrittaufheben = 1 ) " +
                 $"              OR Year(sal_xxmitarbeiterstelle.stelle_austritt) > {date.Start.Year} " +
                 $"              OR ( Month(sal_xxmitarbeiterstelle.stelle_austritt) >= {date.Start.Month} " +
                 $"                   AND Year(sal_xxmitarbeiterstelle.stelle_austritt) = {date.Start.Year} ) ) " +
                  "       AND ( sal_xxmitarbeiterstelle.stelle_aktiv = 1 ) " +
                 $" and YEAR(sal_firmaLohnlaeufe.abrechnungsdatum) * 100 + MONTH(sal_firmaLohnlaeufe.abrechnungsdatum) <= {date.End.Year * 100 + date.End.Month} " +
                 $" and YEAR(sal_firmaLohnlaeufe.abrechnungsdatum) * 100 + MONTH(sal_firmaLohnlaeufe.abrechnungsdatum) >= {date.Start.Year * 100 + date.Start.Month} " +
                  " and sal_mitarbQstCodeHist.fk_qst > 0 " +
                  " UNION " +
                   "select distinct sal_mitarbqstkorr.fk_kanton  as Canton " +
                  " from sal_mitarbqstkorr inner join sal_firmaLohnlaeufe " +
                  "   on sal_firmaLohnlaeufe.key_Lohnlauf = sal_mitarbQstKorr.fk_lohnlauf " +
                 $"where KorrekturTyp = {(int) KorrekturTyp.NEUER_KANTON} " +
                 $"and YEAR(sal_firmaLohnlaeufe.abrechnungsdatum) * 100 + MONTH(sal_firmaLohnlaeufe.abrechnungsdatum) <= {date.End.Year * 100 + date.End.Month} " +
                 $"and YEAR(sal_firmaLohnlaeufe.abrechnungsdatum) * 100 + MONTH(sal_firmaLohnlaeufe.abrechnungsdatum) >= {date.Start.Year * 100 + date.Start.Month} ";

        using (var tempSession = new Session())
        {
            // ResultSet[0] carries the column metadata, used here to map column names to
            // positions, and ResultSet[1] carries the data rows.
            var data = tempSession.ExecuteQueryWithMetadata(sql);
            var columnNames = data.ResultSet[0].ColumnNames();

            // Empty result
            if (data.ResultSet[1].Rows.All(x => x.Values.IsNullOrEmpty()))
            {
                // All returns true over an empty sequence, so a query with no matching rows also
                // ends here.
                return new List<int>();
            }

            // Rows with a null canton are skipped, and the cast expects the database to return the
            // column as a boxed int.
            return data.ResultSet[1].Rows
                       .Where(row => row.Values.IsNotNullOrEmpty() && row.Values[columnNames["Canton"]] != null)
                       .Select(row => (int) row.Values[columnNames["Canton"]])
                       .ToList();
        }
    }
}
