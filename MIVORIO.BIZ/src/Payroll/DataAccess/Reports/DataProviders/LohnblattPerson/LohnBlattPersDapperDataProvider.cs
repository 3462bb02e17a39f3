/*
 * Produces payslip rows for a report. The container's DevExpress provider loads them with the run,
 * employee, department, place, wage status and pay flags. This class then narrows them in memory
 * to a run date and an inclusive period when those are set. AddParameters must run before
 * GetDataAsync. Run date, period and language never reach the inner provider, and all filters
 * return as report parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Commons;
using MIVORIO.BIZ;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Reports.LohnBlattPers;

namespace Payroll.DataAccess.Reports.DataProviders.LohnblattPerson
{
    /// <summary>
    /// The payslip rows for List &amp; Label, written from its caller: the rows of the DevExpress report's provider (the
    /// same query on sal_vrPAR00800), narrowed to the run date and the period when they are given, with the filters as
    /// report parameters.
    /// </summary>
    public class LohnBlattPersDapperDataProvider
    {
        private DateTime? _lohnlaufDate;
        private int? _lohnlauf;
        private int? _abteilungKey;
        private int? _plzOrtKey;
        private int? _lohnstatusNr;
        private bool _vormonatBeachten;
        private int _nettolohn;
        private int _bruttolohn;
        private DateTime? _periodFrom;
        private DateTime? _periodTo;
        private Language _language;
        private bool _nurMitAuszahlung;
        private List<int> _mitarbeiterList;

        public LohnBlattPersDapperDataProvider AddParameters(DateTime? lohnlaufDate, int? lohnlauf, int? abteilungKey, int? plzOrtKey, int? lohnstatusNr,
            bool vormonatBeachten, int nettolohn, int bruttolohn, DateTime? periodFrom, DateTime? periodTo, Language language, bool nurMitAuszahlung,
            List<int> mitarbeiterList)
        {
            _lohnlaufDate = lohnlaufDate;
            _lohnlauf = lohnlauf;
            _abteilungKey = abteilungKey;
            _plzOrtKey = plzOrtKey;
            _lohnstatusNr = lohnstatusNr;
            _vormonatBeachten = vormonatBeachten;
            _nettolohn = nettolohn;
            _bruttolohn = bruttolohn;
            _periodFrom = periodFrom;
            _periodTo = periodTo;
            _language = language;
            _nurMitAuszahlung = nurMitAuszahlung;
            _mitarbeiterList = mitarbeiterList;
            return this;
        }

        public Task<(IEnumerable<ReportDaten.RecordvrPAR00800> DataModels, Dictionary<string, object> Params)> GetDataAsync()
        {
            // The four null arguments fill positional slots this class leaves empty, so argument
            // order must follow the inner AddParameters signature. Where is deferred and reads the
            // fields when the rows are enumerated, so a later AddParameters call on this instance
            // changes the result. The run date matches by calendar day, ignoring any time of day
            // in it. The period bounds compare full timestamps, so a period end at midnight
            // excludes a run later that day.
            var rows = ReportData.Rows<ReportDaten.RecordvrPAR00800>(Bootstrapper.GetInstance<LohnBlattPersDevExpressDataProvider>()
                    .AddParameters(_nurMitAuszahlung, _lohnlauf, _mitarbeiterList, null, null, null, null, _abteilungKey, _plzOrtKey, _lohnstatusNr,
                        _vormonatBeachten, _nettolohn, _bruttolohn).GetData())
                .Where(r => (!_lohnlaufDate.HasValue || r.ParRunDate.Date == _lohnlaufDate.Value.Date)
                            && (!_periodFrom.HasValue || r.ParRunDate >= _periodFrom) && (!_periodTo.HasValue || r.ParRunDate <= _periodTo));
            // Every stored setting is echoed, the unset ones as null.
            return ReportData.Result(rows, new Dictionary<string, object>
            {
                { "LohnlaufDate", _lohnlaufDate }, { "Lohnlauf", _lohnlauf }, { "AbteilungKey", _abteilungKey }, { "PlzOrtKey", _plzOrtKey },
                { "LohnstatusNr", _lohnstatusNr }, { "VormonatBeachten", _vormonatBeachten }, { "PeriodFrom", _periodFrom }, { "PeriodTo", _periodTo },
                { "Language", _language }, { "NurMitAuszahlung", _nurMitAuszahlung }, { "MitarbeiterList", _mitarbeiterList }
            });
        }
    }
}
