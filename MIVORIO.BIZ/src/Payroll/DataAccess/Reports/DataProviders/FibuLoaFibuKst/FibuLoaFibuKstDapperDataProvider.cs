using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Commons;
using MIVORIO.BIZ;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Reports.FibuLoaFibuKst;

namespace Payroll.DataAccess.Reports.DataProviders.FibuLoaFibuKst
{
    /// <summary>
    /// The accounts and cost centres of the wage types of a run for List &amp; Label, written from its caller: the rows
    /// of the DevExpress report's provider (the same query on sal_vrACC00300), without the wage types that have neither
    /// a debit nor a credit account when those are to be hidden, with the filters as report parameters.
    /// </summary>
    public class FibuLoaFibuKstDapperDataProvider
    {
        private int? _lohnlauf;
        private int? _vonLoa;
        private int? _bisLoa;
        private bool _nichtKontierteLoaAusblenden;
        private int _firma;
        private Language _language;

        public FibuLoaFibuKstDapperDataProvider AddParameters(int? lohnlauf, int? vonLoa, int? bisLoa, bool nichtKontierteLoaAusblenden, int firma, Language language)
        {
            _lohnlauf = lohnlauf;
            _vonLoa = vonLoa;
            _bisLoa = bisLoa;
            _nichtKontierteLoaAusblenden = nichtKontierteLoaAusblenden;
            _firma = firma;
            _language = language;
            return this;
        }

        public Task<(IEnumerable<ReportDaten.RecordvrACC00300> DataModels, Dictionary<string, object> Params)> GetDataAsync()
        {
            var rows = ReportData.Rows<ReportDaten.RecordvrACC00300>(Bootstrapper.GetInstance<FibuLoaFibuKstDevExpressDataProvider>()
                    .AddParameters(_lohnlauf, _vonLoa, _bisLoa, _firma).GetData())
                .Where(r => !_nichtKontierteLoaAusblenden || !string.IsNullOrEmpty(r.FibuSollNo) || !string.IsNullOrEmpty(r.FibuHabenNo));
            return ReportData.Result(rows, new Dictionary<string, object>
            {
                { "Lohnlauf", _lohnlauf }, { "VonLoa", _vonLoa }, { "BisLoa", _bisLoa }, { "NichtKontierteLoaAusblenden", _nichtKontierteLoaAusblenden }, { "Language", _language }
            });
        }
    }
}
