using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Commons;
using MIVORIO.BIZ;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Reports.LSE;

namespace Payroll.DataAccess.Reports.DataProviders.LSE
{
    /// <summary>
    /// The wage structure survey (LSE) data for List &amp; Label, written from its caller: the rows of the DevExpress
    /// report's provider (the same query on sal_vrJOB00200) for the session's firm, with the filters as report
    /// parameters.
    /// </summary>
    public class LSEDapperDataProvider
    {
        private List<int> _mitarbeiterList;
        private Language _language;
        private int _jahr;

        public LSEDapperDataProvider AddParameters(List<int> mitarbeiterList, Language language, int jahr)
        {
            _mitarbeiterList = mitarbeiterList;
            _language = language;
            _jahr = jahr;
            return this;
        }

        public Task<(IEnumerable<object> DataModels, Dictionary<string, object> Params)> GetDataAsync()
        {
            var rows = Bootstrapper.GetInstance<LSEDevExpressDataProvider>()
                .AddParameters(_mitarbeiterList, SessionManager.Current?.Firma ?? 1).GetData().Cast<object>();
            return ReportData.Result(rows, new Dictionary<string, object> { { "MitarbeiterList", _mitarbeiterList }, { "Language", _language }, { "Jahr", _jahr } });
        }
    }

    /// <summary>The survey rows, built at run time by the report's query, as wage data records (properties by name).</summary>
    public class LseModelConverter
    {
        public List<ReportDaten.RecordGenerelleLohndaten> Get(List<object> rows)
        {
            return rows.Select(row =>
            {
                var record = new ReportDaten.RecordGenerelleLohndaten();
                foreach (var property in row.GetType().GetProperties())
                {
                    typeof(ReportDaten.RecordGenerelleLohndaten).GetProperty(property.Name)?.SetValue(record, property.GetValue(row));
                }
                return record;
            }).ToList();
        }
    }
}
