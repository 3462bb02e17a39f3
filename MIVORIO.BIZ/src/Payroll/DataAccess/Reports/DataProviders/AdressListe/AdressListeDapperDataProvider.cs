using System.Collections.Generic;
using System.Threading.Tasks;
using Commons;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Reports.AdressListe;

namespace Payroll.DataAccess.Reports.DataProviders.AdressListe
{
    /// <summary>
    /// The payroll address list for List &amp; Label, written from its caller: the rows of the DevExpress report's
    /// provider (the same query), with the filters as report parameters.
    /// </summary>
    public class AdressListeDapperDataProvider
    {
        private List<int> _mitarbeiterList;
        private Language _language;

        public AdressListeDapperDataProvider AddParameters(List<int> mitarbeiterList, Language language)
        {
            _mitarbeiterList = mitarbeiterList;
            _language = language;
            return this;
        }

        public Task<(IEnumerable<AdressModel> DataModels, Dictionary<string, object> Params)> GetDataAsync()
        {
            var rows = Bootstrapper.GetInstance<AdressListeDevExpressDataProvider>().AddParameters(_mitarbeiterList, _language).GetData();
            return ReportData.Result(rows, new Dictionary<string, object> { { "MitarbeiterList", _mitarbeiterList }, { "Language", _language } });
        }
    }
}
