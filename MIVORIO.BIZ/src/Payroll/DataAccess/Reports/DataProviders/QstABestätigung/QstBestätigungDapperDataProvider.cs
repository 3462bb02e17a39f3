/*
 * Feeds the withholding-tax confirmation report. The provider fetches the recap rows through
 * QSTAbrechnungRekapDevExpressDataProvider and hands them, with the filters, to the report. The
 * converter turns such rows into one confirmation per employee under the issuing firm.
 * AddParameters must run before GetDataAsync, because the query reads only the stored fields. The
 * converter reuses QstAbrechnungModelConverter for the lines, so their sums and order match the
 * recap.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Commons;
using MIVORIO.BIZ;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Reports.QSTAbrechnungRekap;
using Payroll.DataAccess.Reports.DataProviders.QSTAbrechnungRekap.Model;

namespace Payroll.DataAccess.Reports.DataProviders.QstABestätigung
{
    /// <summary>
    /// The withholding-tax rows of the employees' confirmations for List &amp; Label, written from its caller (no other
    /// file holds its query): the rows of the withholding-tax recap (sal_vrPER01000) of every canton, with the filters as
    /// report parameters.
    /// </summary>
    public class QstBestätigungDapperDataProvider
    {
        private int _vonMonat;
        private int _bisMonat;
        private int _jahr;
        private List<int> _mitarbeiterList;
        /// <summary>
        /// The firm filters the query, but unlike the other settings it is not passed on as a
        /// report parameter.
        /// </summary>
        private int _firma;
        private Language _language;

        public QstBestätigungDapperDataProvider AddParameters(int vonMonat, int bisMonat, int jahr, List<int> mitarbeiterList, int firma, Language language)
        {
            _vonMonat = vonMonat;
            _bisMonat = bisMonat;
            _jahr = jahr;
            _mitarbeiterList = mitarbeiterList;
            _firma = firma;
            _language = language;
            return this;
        }

        public Task<(IEnumerable<ReportDaten.RecordvrPER01000> DataModels, Dictionary<string, object> Params)> GetDataAsync()
        {
            // The canton argument is an empty string here, where the recap provider passes its
            // chosen canton. The query runs right here, before any Task is returned.
            var rows = Bootstrapper.GetInstance<QSTAbrechnungRekapDevExpressDataProvider>()
                .AddParameters(_vonMonat, _bisMonat, _jahr, string.Empty, _mitarbeiterList, _firma).GetData();
            return ReportData.Result(ReportData.Rows<ReportDaten.RecordvrPER01000>(rows), new Dictionary<string, object>
            {
                { "VonMonat", _vonMonat }, { "BisMonat", _bisMonat }, { "Jahr", _jahr }, { "MitarbeiterList", _mitarbeiterList }, { "Language", _language }
            });
        }
    }

    /// <summary>One employee's confirmation: the person and the withholding-tax lines of the period.</summary>
    public class QstBestätigungModel
    {
        public int EmplKey { get; set; }
        public string EmplNo { get; set; }
        public string EmplName { get; set; }
        public string EmplFirstName { get; set; }
        public string EmplNationalID { get; set; }
        public string EmplAddress { get; set; }
        public string EmplZIP { get; set; }
        public string EmplCity { get; set; }
        /// <summary>
        /// Starts empty, so a model built without the converter never has null Lines.
        /// </summary>
        public List<QstAbrechnungModel> Lines { get; set; } = new List<QstAbrechnungModel>();
    }

    /// <summary>The confirmations of all employees of the report, with the firm that issues them.</summary>
    public class QstBestätigungAggregatedModel
    {
        public string ClientCaption { get; set; }
        public string ClientStreet { get; set; }
        public string ClientZip { get; set; }
        public string ClientCity { get; set; }
        public List<QstBestätigungModel> Employees { get; set; } = new List<QstBestätigungModel>();
    }

    /// <summary>Gathers the withholding-tax rows into one confirmation per employee (lines as the recap sums them).</summary>
    public class QstBestätigungModelConverter
    {
        /// <summary>
        /// The lines are summed once over all rows; each employee then picks their own by EmplKey,
        /// and Where keeps the recap order (canton, name, first name, wage type). Person and
        /// address fields come from the employee's first row, and the firm from the very first row.
        /// Example: rows for employee 7 of 1000 and 1200 on wage type 100, in one canton and
        /// tariff, give one line of 2200. Empty rows give null firm fields and no employees.
        /// </summary>
        public QstBestätigungAggregatedModel Get(List<ReportDaten.RecordvrPER01000> rows, Language language)
        {
            var lines = new QstAbrechnungModelConverter(language).Get(rows);
            var first = rows.FirstOrDefault();
            return new QstBestätigungAggregatedModel
            {
                ClientCaption = first?.ClientCaption,
                ClientStreet = first?.ClientStreet,
                ClientZip = first?.ClientZip,
                ClientCity = first?.ClientCity,
                Employees = rows.GroupBy(r => r.EmplKey).Select(g => new QstBestätigungModel
                {
                    EmplKey = g.Key,
                    EmplNo = g.First().EmplNo,
                    EmplName = g.First().EmplName,
                    EmplFirstName = g.First().EmplFirstName,
                    EmplNationalID = g.First().EmplNationalID,
                    EmplAddress = g.First().EmplAddress,
                    EmplZIP = g.First().EmplZIP,
                    EmplCity = g.First().EmplCity,
                    Lines = lines.Where(l => l.EmplKey == g.Key).ToList()
                }).OrderBy(e => e.EmplName).ThenBy(e => e.EmplFirstName).ToList()
            };
        }
    }
}
