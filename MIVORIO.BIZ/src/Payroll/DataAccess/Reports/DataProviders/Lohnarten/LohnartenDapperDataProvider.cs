using System.Collections.Generic;
using System.Threading.Tasks;
using Commons;
using MIVORIO.BIZ;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Reports.Lohnarten;

namespace Payroll.DataAccess.Reports.DataProviders.Lohnarten
{
    /// <summary>
    /// The wage types of the firm for List &amp; Label, written from its caller: the rows of the DevExpress report's
    /// provider (the same query on sal_vrcSAL00400), with the filters as report parameters.
    /// </summary>
    public class LohnartenDapperDataProvider
    {
        private int? _vonLoa;
        private int? _bisLoa;
        private int _firma;
        private Language _language;

        public LohnartenDapperDataProvider AddParameters(int? vonLoa, int? bisLoa, int firma, Language language)
        {
            _vonLoa = vonLoa;
            _bisLoa = bisLoa;
            _firma = firma;
            _language = language;
            return this;
        }

        public Task<(IEnumerable<ReportDaten.RecordvrcSAL00400> DataModels, Dictionary<string, object> Params)> GetDataAsync()
        {
            var rows = Bootstrapper.GetInstance<LohnartenDevExpressDataProvider>().AddParameters(_vonLoa, _bisLoa, _firma).GetData();
            return ReportData.Result(ReportData.Rows<ReportDaten.RecordvrcSAL00400>(rows), new Dictionary<string, object>
            {
                { "VonLoa", _vonLoa }, { "BisLoa", _bisLoa }, { "Language", _language }
            });
        }
    }
}
