/*
 * Passes the pre-entered wage items to the List & Label report. AddParameters stores the filters,
 * then GetDataAsync runs the DevExpress provider's query with them and pairs the rows with a
 * parameter dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Commons;
using MIVORIO.BIZ;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Reports.Vorerfassung;

namespace Payroll.DataAccess.Reports.DataProviders.Vorerfassung
{
    /// <summary>
    /// The pre-entered wage items for List &amp; Label, written from its caller: the rows of the DevExpress report's provider (the same
    /// query), with the filters as report parameters.
    /// </summary>
    public class VorerfassungDapperDataProvider
    {
        private int? _lohnlauf;
        private int? _vonLoa;
        private int? _bisLoa;
        private List<int> _mitarbeiterList;
        private int _firma;
        private Language _language;

        public VorerfassungDapperDataProvider AddParameters(int? lohnlauf, int? vonLoa, int? bisLoa, List<int> mitarbeiterList, int firma, Language language)
        {
            _lohnlauf = lohnlauf;
            _vonLoa = vonLoa;
            _bisLoa = bisLoa;
            _mitarbeiterList = mitarbeiterList;
            _firma = firma;
            _language = language;
            return this;
        }

        public Task<(IEnumerable<object> DataModels, Dictionary<string, object> Params)> GetDataAsync()
        {
            // Cast<object> only widens the element type to fit the declared IEnumerable<object>;
            // the rows keep their own type. Unset run or wage-type bounds go into the parameters
            // as null.
            var rows = Bootstrapper.GetInstance<VorerfassungDevExpressDataProvider>().AddParameters(_lohnlauf, _vonLoa, _bisLoa, _mitarbeiterList, _firma).GetData().Cast<object>();
            return ReportData.Result(rows, new Dictionary<string, object>
            {
                { "Lohnlauf", _lohnlauf }, { "VonLoa", _vonLoa }, { "BisLoa", _bisLoa }, { "MitarbeiterList", _mitarbeiterList }, { "Language", _language }
            });
        }
    }
}
