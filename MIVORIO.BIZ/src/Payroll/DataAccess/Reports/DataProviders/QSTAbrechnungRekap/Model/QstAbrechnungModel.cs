using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.API.i18n;
using MIVORIO.BIZ;

namespace Payroll.DataAccess.Reports.DataProviders.QSTAbrechnungRekap.Model
{
    /// <summary>One line of the withholding-tax recap: an employee's wage type in a canton and tariff, summed over the months.</summary>
    public class QstAbrechnungModel
    {
        public string QstState { get; set; }
        public string QstTarif { get; set; }
        public int EmplKey { get; set; }
        public string EmplNo { get; set; }
        public string EmplName { get; set; }
        public string EmplFirstName { get; set; }
        public string EmplNationalID { get; set; }
        public int SalCodeKey { get; set; }
        public string SalCodeCaption { get; set; }
        public double Amount { get; set; }
    }

    /// <summary>
    /// Sums the withholding-tax rows per canton, tariff, employee and wage type, with the wage type's name in the report
    /// language, ordered by canton, name and wage type.
    /// </summary>
    public class QstAbrechnungModelConverter
    {
        private readonly Language _language;

        public QstAbrechnungModelConverter(Language language)
        {
            _language = language;
        }

        public List<QstAbrechnungModel> Get(List<ReportDaten.RecordvrPER01000> rows)
        {
            return rows.GroupBy(r => new { r.QstState, r.QstTarif, r.EmplKey, r.SalCodeKey })
                .Select(g => new QstAbrechnungModel
                {
                    QstState = g.Key.QstState,
                    QstTarif = g.Key.QstTarif,
                    EmplKey = g.Key.EmplKey,
                    EmplNo = g.First().EmplNo,
                    EmplName = g.First().EmplName,
                    EmplFirstName = g.First().EmplFirstName,
                    EmplNationalID = g.First().EmplNationalID,
                    SalCodeKey = g.Key.SalCodeKey,
                    SalCodeCaption = I18nUtils.GetBezeichnung(Lohnart.Data(g.Key.SalCodeKey), _language),
                    Amount = g.Sum(r => r.Amount)
                })
                .OrderBy(m => m.QstState).ThenBy(m => m.EmplName).ThenBy(m => m.EmplFirstName).ThenBy(m => m.SalCodeKey).ToList();
        }
    }
}
