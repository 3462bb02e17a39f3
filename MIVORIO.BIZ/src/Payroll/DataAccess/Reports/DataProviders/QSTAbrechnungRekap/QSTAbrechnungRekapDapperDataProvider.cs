using System.Collections.Generic;
using System.Threading.Tasks;
using Commons;
using MIVORIO.BIZ;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Reports.QSTAbrechnungRekap;

namespace Payroll.DataAccess.Reports.DataProviders.QSTAbrechnungRekap
{
    /// <summary>
    /// The withholding-tax rows of the recap for List &amp; Label, written from its caller: the rows of the DevExpress
    /// report's provider (the same query on sal_vrPER01000 and the choice of run in months with several), with the
    /// filters as report parameters.
    /// </summary>
    public class QSTAbrechnungRekapDapperDataProvider
    {
        private int _vonMonat;
        private int _bisMonat;
        private int _jahr;
        private string _kanton;
        private List<int> _mitarbeiterList;
        private int _firma;
        private Language _language;

        public QSTAbrechnungRekapDapperDataProvider AddParameters(int vonMonat, int bisMonat, int jahr, string kanton, List<int> mitarbeiterList, int firma, Language language)
        {
            _vonMonat = vonMonat;
            _bisMonat = bisMonat;
            _jahr = jahr;
            _kanton = kanton;
            _mitarbeiterList = mitarbeiterList;
            _firma = firma;
            _language = language;
            return this;
        }

        public Task<(IEnumerable<ReportDaten.RecordvrPER01000> DataModels, Dictionary<string, object> Params)> GetDataAsync()
        {
            var rows = Bootstrapper.GetInstance<QSTAbrechnungRekapDevExpressDataProvider>()
                .AddParameters(_vonMonat, _bisMonat, _jahr, _kanton, _mitarbeiterList, _firma).GetData();
            return ReportData.Result(ReportData.Rows<ReportDaten.RecordvrPER01000>(rows), new Dictionary<string, object>
            {
                { "VonMonat", _vonMonat }, { "BisMonat", _bisMonat }, { "Jahr", _jahr }, { "Kanton", _kanton }, { "MitarbeiterList", _mitarbeiterList }, { "Language", _language }
            });
        }
    }
}
