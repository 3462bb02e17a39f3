using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Commons;
using MIVORIO.BIZ;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Reports.FibuSaldo;

namespace Payroll.DataAccess.Reports.DataProviders.FibuSaldo
{
    /// <summary>
    /// The account balances for List &amp; Label, written from its caller: the rows of the DevExpress report's provider
    /// (the same query on sal_vrACC01500), kept when their account is one of the chosen accounts (no list: all), with
    /// the filters as report parameters.
    /// </summary>
    public class FibuSaldoDapperDataProvider
    {
        private List<int> _mitarbeiterList;
        private int? _lohnlauf;
        private List<string> _fibuKontoList;
        private double? _vonBetrag;
        private double? _bisBetrag;
        private int _firma;
        private Language _language;

        public FibuSaldoDapperDataProvider AddParameters(List<int> mitarbeiterList, int? lohnlauf, List<string> fibuKontoList, double? vonBetrag, double? bisBetrag, int firma, Language language)
        {
            _mitarbeiterList = mitarbeiterList;
            _lohnlauf = lohnlauf;
            _fibuKontoList = fibuKontoList;
            _vonBetrag = vonBetrag;
            _bisBetrag = bisBetrag;
            _firma = firma;
            _language = language;
            return this;
        }

        public Task<(IEnumerable<ReportDaten.RecordvrACC01500> DataModels, Dictionary<string, object> Params)> GetDataAsync()
        {
            var rows = ReportData.Rows<ReportDaten.RecordvrACC01500>(Bootstrapper.GetInstance<FibuSaldoDevExpressDataProvider>()
                    .AddParameters(_mitarbeiterList, _lohnlauf, null, null, _vonBetrag, _bisBetrag, _firma).GetData())
                .Where(r => ReportData.InList(_fibuKontoList, r.FibuNo));
            return ReportData.Result(rows, new Dictionary<string, object>
            {
                { "MitarbeiterList", _mitarbeiterList }, { "Lohnlauf", _lohnlauf }, { "FibuKontoList", _fibuKontoList }, { "VonBetrag", _vonBetrag },
                { "BisBetrag", _bisBetrag }, { "Language", _language }
            });
        }
    }
}
