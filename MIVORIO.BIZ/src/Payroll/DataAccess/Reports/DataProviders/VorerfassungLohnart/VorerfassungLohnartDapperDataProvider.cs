using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Commons;
using MIVORIO.BIZ;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Reports.VorerfassungLohnart;

namespace Payroll.DataAccess.Reports.DataProviders.VorerfassungLohnart
{
    /// <summary>
    /// The pre-entered wage items per wage type for List &amp; Label, written from its caller: the rows of the DevExpress report's provider (the same
    /// query), with the filters as report parameters.
    /// </summary>
    public class VorerfassungLohnartDapperDataProvider
    {
        private int? _lohnlauf;
        private int? _vonLoa;
        private int? _bisLoa;
        private List<int> _mitarbeiterList;
        private int _firma;
        private Language _language;

        public VorerfassungLohnartDapperDataProvider AddParameters(int? lohnlauf, int? vonLoa, int? bisLoa, List<int> mitarbeiterList, int firma, Language language)
        {
            _lohnlauf = lohnlauf;
            _vonLoa = vonLoa;
            _bisLoa = bisLoa;
            _mitarbeiterList = mitarbeiterList;
            _firma = firma;
            _language = language;
            return this;
        }

        public Task<(IEnumerable<ReportDaten.RecordvrPAR00700> DataModels, Dictionary<string, object> Params)> GetDataAsync()
        {
            var rows = Bootstrapper.GetInstance<VorerfassungLohnartDevExpressDataProvider>().AddParameters(_lohnlauf, _vonLoa, _bisLoa, _mitarbeiterList, _firma).GetData().Cast<ReportDaten.RecordvrPAR00700>();
            return ReportData.Result(rows, new Dictionary<string, object>
            {
                { "Lohnlauf", _lohnlauf }, { "VonLoa", _vonLoa }, { "BisLoa", _bisLoa }, { "MitarbeiterList", _mitarbeiterList }, { "Language", _language }
            });
        }
    }
}
