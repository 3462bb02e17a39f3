using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Commons;
using MIVORIO.BIZ;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Reports.Auszahlungsliste;

namespace Payroll.DataAccess.Reports.DataProviders.Auszahlungsliste
{
    /// <summary>
    /// The payout list for List &amp; Label, written from its callers: the rows of the DevExpress report's provider (the
    /// same query on sal_vrPAO00100), narrowed to the runs dated in the period when one is given. The report parameters
    /// are the payment filters (no column of the view holds a payment group, so that one is only handed on): the payslip
    /// report adds them to its own, which hold the run, employees, language and period.
    /// </summary>
    public class AuszahlungslisteDapperDataProvider
    {
        private int? _lohnlauf;
        private List<int> _mitarbeiterList;
        private int? _zahlungsArt;
        private string _firmakonto;
        private int _firma;
        private int? _zahlungsGruppe;
        private DateTime? _periodFrom;
        private DateTime? _periodTo;

        public AuszahlungslisteDapperDataProvider AddParameters(int? lohnlauf, List<int> mitarbeiterList, int? zahlungsArt, string firmakonto, int firma,
            int? zahlungsGruppe, Language language, DateTime? periodFrom, DateTime? periodTo)
        {
            _lohnlauf = lohnlauf;
            _mitarbeiterList = mitarbeiterList;
            _zahlungsArt = zahlungsArt;
            _firmakonto = firmakonto;
            _firma = firma;
            _zahlungsGruppe = zahlungsGruppe;
            _periodFrom = periodFrom;
            _periodTo = periodTo;
            return this;
        }

        public Task<(IEnumerable<ReportDaten.RecordvrPAO00100> DataModels, Dictionary<string, object> Params)> GetDataAsync()
        {
            var rows = ReportData.Rows<ReportDaten.RecordvrPAO00100>(Bootstrapper.GetInstance<AuszahlungslisteDevExpressDataProvider>()
                    .AddParameters(_lohnlauf, _mitarbeiterList, _zahlungsArt, _firmakonto, _firma).GetData())
                .Where(r => (!_periodFrom.HasValue || r.ParRunDate >= _periodFrom) && (!_periodTo.HasValue || r.ParRunDate <= _periodTo));
            return ReportData.Result(rows, new Dictionary<string, object>
            {
                { "ZahlungsArt", _zahlungsArt }, { "Firmakonto", _firmakonto }, { "ZahlungsGruppe", _zahlungsGruppe }
            });
        }
    }
}
