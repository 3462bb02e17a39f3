using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Commons;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Reports.PKAbrechnung;

namespace Payroll.DataAccess.Reports.DataProviders.PKAbrechnung
{
    /// <summary>
    /// The pension fund (PK) statement for List &amp; Label, written from its caller: the rows of the DevExpress
    /// report's provider (the same queries), with the filters as report parameters.
    /// </summary>
    public class PKAbrechnungDapperDataProvider
    {
        private int _vonMonat;
        private int _bisMonat;
        private int _jahr;
        private int _firma;
        private List<int> _mitarbeiterList;
        private Language _language;

        public PKAbrechnungDapperDataProvider AddParameters(int vonMonat, int bisMonat, int jahr, int firma, List<int> mitarbeiterList, Language language)
        {
            _vonMonat = vonMonat;
            _bisMonat = bisMonat;
            _jahr = jahr;
            _firma = firma;
            _mitarbeiterList = mitarbeiterList;
            _language = language;
            return this;
        }

        public Task<(IEnumerable<object> DataModels, Dictionary<string, object> Params)> GetDataAsync()
        {
            var rows = Bootstrapper.GetInstance<PKAbrechnungDevExpressDataProvider>()
                .AddParameters(_vonMonat, _bisMonat, _jahr, _firma, _mitarbeiterList).GetData().Cast<object>();
            return ReportData.Result(rows, new Dictionary<string, object>
            {
                { "VonMonat", _vonMonat }, { "BisMonat", _bisMonat }, { "Jahr", _jahr }, { "MitarbeiterList", _mitarbeiterList }, { "Language", _language }
            });
        }
    }
}
