/*
 * Keeps the filters from AddParameters and hands them unchanged to the resolved query provider
 * when GetDataAsync runs, so AddParameters must be called first. The rows come back typed as
 * object. The filters, firma excepted, go out as named report parameters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Commons;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Reports.Differenzen;

namespace Payroll.DataAccess.Reports.DataProviders.Differenzen
{
    /// <summary>
    /// The differences between two payroll runs for List &amp; Label, written from its caller: the rows of the
    /// DevExpress report's provider (the same query on sal_vrPAR00200), with the filters as report parameters.
    /// </summary>
    public class DifferenzenDapperDataProvider
    {
        private List<int> _mitarbeiterList;
        private int _firma;
        private int _vonLoa;
        private int _bisLoa;
        /// <summary>
        /// This and _lohnlauf2 are the two runs the rows are compared between; either may be null
        /// and is passed on as given.
        /// </summary>
        private int? _lohnlauf;
        private int? _lohnlauf2;
        /// <summary>
        /// With _bisBetrag, a nullable amount range passed through as given; the null case is left
        /// to the query provider.
        /// </summary>
        private double? _vonBetrag;
        private double? _bisBetrag;
        private Language _language;

        /// <summary>
        /// Returns this for chaining; a second call replaces all nine stored values.
        /// </summary>
        public DifferenzenDapperDataProvider AddParameters(List<int> mitarbeiterList, int firma, int vonLoa, int bisLoa, int? lohnlauf, int? lohnlauf2,
            double? vonBetrag, double? bisBetrag, Language language)
        {
            _mitarbeiterList = mitarbeiterList;
            _firma = firma;
            _vonLoa = vonLoa;
            _bisLoa = bisLoa;
            _lohnlauf = lohnlauf;
            _lohnlauf2 = lohnlauf2;
            _vonBetrag = vonBetrag;
            _bisBetrag = bisBetrag;
            _language = language;
            return this;
        }

        public Task<(IEnumerable<object> DataModels, Dictionary<string, object> Params)> GetDataAsync()
        {
            // Cast<object> only retypes the sequence to fit the object-typed result; the elements
            // stay the query's own rows.
            var rows = Bootstrapper.GetInstance<DifferenzenDevExpressDataProvider>()
                .AddParameters(_mitarbeiterList, _firma, _vonLoa, _bisLoa, _lohnlauf, _lohnlauf2, _vonBetrag, _bisBetrag).GetData().Cast<object>();
            // _firma is used only to filter the query, so it is the one stored value missing from
            // these parameters.
            return ReportData.Result(rows, new Dictionary<string, object>
            {
                { "MitarbeiterList", _mitarbeiterList }, { "VonLoa", _vonLoa }, { "BisLoa", _bisLoa }, { "Lohnlauf", _lohnlauf }, { "Lohnlauf2", _lohnlauf2 },
                { "VonBetrag", _vonBetrag }, { "BisBetrag", _bisBetrag }, { "Language", _language }
            });
        }
    }
}
