/*
 * Holds the filters given to AddParameters, which must run before GetDataAsync. GetDataAsync then
 * runs the resolved query provider with them. It returns the rows together with the filters as
 * named report parameters.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Commons;
using MIVORIO.BIZ;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Reports.AusbezahlteKiZu;

namespace Payroll.DataAccess.Reports.DataProviders.AusbezahlteKiZu
{
    /// <summary>
    /// The paid child allowances for List &amp; Label, written from its caller: the rows of the DevExpress report's
    /// provider (the same query on sal_vrPER01200), with the filters as report parameters.
    /// </summary>
    public class AusbezahlteKiZuDapperDataProvider
    {
        private int _vonMonat;
        private int _bisMonat;
        private int _jahr;
        private string _kanton;
        private List<int> _mitarbeiterList;
        private int _firma;
        /// <summary>
        /// Only goes into the report parameters; the query is not given the language.
        /// </summary>
        private Language _language;

        /// <summary>
        /// Returns the same instance, so GetDataAsync can be chained on it; calling it again
        /// overwrites every filter.
        /// </summary>
        public AusbezahlteKiZuDapperDataProvider AddParameters(int vonMonat, int bisMonat, int jahr, string kanton, List<int> mitarbeiterList, int firma, Language language)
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

        public Task<(IEnumerable<ReportDaten.RecordvrPER01200> DataModels, Dictionary<string, object> Params)> GetDataAsync()
        {
            // A fresh provider is resolved on each call and gets the stored filters, firma
            // included.
            var rows = Bootstrapper.GetInstance<AusbezahlteKiZuDevExpressDataProvider>()
                .AddParameters(_vonMonat, _bisMonat, _jahr, _kanton, _mitarbeiterList, _firma).GetData();
            // The firma filter narrows the query but is not among the parameters, while Language
            // appears only here.
            return ReportData.Result(ReportData.Rows<ReportDaten.RecordvrPER01200>(rows), new Dictionary<string, object>
            {
                { "VonMonat", _vonMonat }, { "BisMonat", _bisMonat }, { "Jahr", _jahr }, { "Kanton", _kanton }, { "MitarbeiterList", _mitarbeiterList }, { "Language", _language }
            });
        }
    }
}
