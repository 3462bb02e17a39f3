using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Commons;
using MIVORIO.BIZ;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Reports.FibuDetail;

namespace Payroll.DataAccess.Reports.DataProviders.FibuDetail
{
    /// <summary>
    /// The ledger detail rows for the List &amp; Label journals, written from its callers: the rows of the DevExpress
    /// journal's provider (the same query on sal_vrACC00200) for the employees, run or dates, wage types and amounts,
    /// kept when their debit or credit account is one of the chosen accounts and their debit or credit cost centre one
    /// of the chosen cost centres (no list: all), with the filters as report parameters.
    /// </summary>
    public class FibuDetailDapperDataProvider
    {
        private List<int> _mitarbeiterList;
        private int? _lohnlauf;
        private DateTime? _vonDatum;
        private DateTime? _bisDatum;
        private int? _vonLoa;
        private int? _bisLoa;
        private double? _vonBetrag;
        private double? _bisBetrag;
        private List<string> _fibuKontoList;
        private List<string> _fibuKstList;
        private int _firma;
        private Language _language;

        public FibuDetailDapperDataProvider AddParameters(List<int> mitarbeiterList, int? lohnlauf, DateTime? vonDatum, DateTime? bisDatum, int? vonLoa, int? bisLoa,
            double? vonBetrag, double? bisBetrag, List<string> fibuKontoList, List<string> fibuKstList, int firma, Language language)
        {
            _mitarbeiterList = mitarbeiterList;
            _lohnlauf = lohnlauf;
            _vonDatum = vonDatum;
            _bisDatum = bisDatum;
            _vonLoa = vonLoa;
            _bisLoa = bisLoa;
            _vonBetrag = vonBetrag;
            _bisBetrag = bisBetrag;
            _fibuKontoList = fibuKontoList;
            _fibuKstList = fibuKstList;
            _firma = firma;
            _language = language;
            return this;
        }

        public Task<(IEnumerable<ReportDaten.RecordvrACC00200> DataModels, Dictionary<string, object> Params)> GetDataAsync()
        {
            var rows = ReportData.Rows<ReportDaten.RecordvrACC00200>(Bootstrapper.GetInstance<FibuDetailDevExpressDataProvider>()
                    .AddParameters(_mitarbeiterList, _lohnlauf, _vonDatum, _bisDatum, _vonLoa, _bisLoa, _vonBetrag, _bisBetrag, null, null, null, null, _firma).GetData())
                .Where(r => (ReportData.InList(_fibuKontoList, r.FibuSollNo) || ReportData.InList(_fibuKontoList, r.FibuHabenNo))
                            && (ReportData.InList(_fibuKstList, r.KstSollNo) || ReportData.InList(_fibuKstList, r.KstHabenNo)));
            return ReportData.Result(rows, new Dictionary<string, object>
            {
                { "MitarbeiterList", _mitarbeiterList }, { "Lohnlauf", _lohnlauf }, { "VonDatum", _vonDatum }, { "BisDatum", _bisDatum }, { "VonLoa", _vonLoa },
                { "BisLoa", _bisLoa }, { "VonBetrag", _vonBetrag }, { "BisBetrag", _bisBetrag }, { "FibuKontoList", _fibuKontoList }, { "FibuKstList", _fibuKstList },
                { "Language", _language }
            });
        }
    }
}
