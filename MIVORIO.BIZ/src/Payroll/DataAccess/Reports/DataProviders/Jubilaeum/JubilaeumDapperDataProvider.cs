/*
 * Produces the service-anniversary rows of a company for a report. The rows come from the
 * container's DevExpress provider with the employee, firm and month filters. When a department key
 * is set, only employees holding a position in that department are kept. AddParameters must run
 * before GetDataAsync. Language and department reach only this class, not the inner provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Commons;
using DevExpress.Xpo;
using MIVORIO.BIZ;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Reports.Jubilaeum;

namespace Payroll.DataAccess.Reports.DataProviders.Jubilaeum
{
    /// <summary>
    /// The service anniversaries for List &amp; Label, written from its caller: the rows of the DevExpress report's
    /// provider (the same query on sal_vrcPER00400), with a department only those employees who hold a position in it,
    /// and the filters as report parameters.
    /// </summary>
    public class JubilaeumDapperDataProvider
    {
        private List<int> _mitarbeiterList;
        private int _firma;
        private int? _vonMonat;
        private int? _bisMonat;
        private Language _language;
        private int? _abteilungKey;

        public JubilaeumDapperDataProvider AddParameters(List<int> mitarbeiterList, int firma, int? vonMonat, int? bisMonat, Language language, int? abteilungKey)
        {
            _mitarbeiterList = mitarbeiterList;
            _firma = firma;
            _vonMonat = vonMonat;
            _bisMonat = bisMonat;
            _language = language;
            _abteilungKey = abteilungKey;
            return this;
        }

        public Task<(IEnumerable<ReportDaten.RecordvrcPER00400> DataModels, Dictionary<string, object> Params)> GetDataAsync()
        {
            var rows = ReportData.Rows<ReportDaten.RecordvrcPER00400>(Bootstrapper.GetInstance<JubilaeumDevExpressDataProvider>()
                .AddParameters(_mitarbeiterList, _firma, _vonMonat, _bisMonat).GetData());
            // Filtering happens in memory, after the inner provider has returned all its rows.
            if (_abteilungKey.HasValue)
            {
                // An employee with several positions in the department appears several times here,
                // which does not change the Contains test.
                var inAbteilung = XpoDefault.Session.ExecuteQuery("SELECT fk_mitarbeiter FROM sal_xxmitarbeiterstelle WHERE FK_Abteilung = @abteilung",
                        new[] { "abteilung" }, new object[] { _abteilungKey.Value })
                    .ResultSet[0].Rows.Select(r => Convert.ToInt32(r.Values[0])).ToList();
                // A department without positions yields an empty list, so no rows remain.
                rows = rows.Where(r => inAbteilung.Contains(r.EmplKey)).ToList();
            }
            // Unset months and department go to the report as null values.
            return ReportData.Result(rows, new Dictionary<string, object>
            {
                { "MitarbeiterList", _mitarbeiterList }, { "VonMonat", _vonMonat }, { "BisMonat", _bisMonat }, { "Language", _language }, { "AbteilungKey", _abteilungKey }
            });
        }
    }
}
