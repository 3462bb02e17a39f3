/*
 * Defines the recap line model and a provider that fills it with one grouped SQL query summing a
 * run's position amounts per cost centre and wage type. Callers chain AddParameters and
 * PrepareMitarbeiterList, then call GetDataAsync. When asked, it first narrows the employee choice
 * to those paid in the run. Each filter with a value then appends one AND condition and named
 * parameter before the rows are mapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Commons;
using DevExpress.Xpo;
using MIVORIO.BIZ;
using MIVORIO.BIZ.ioc;

namespace Payroll.DataAccess.Reports.DataProviders.LohnlaufJournalRekap
{
    /// <summary>One line of the run journal's recap: a wage type's amount in the run, summed per cost centre.</summary>
    public class LohnlaufJournalRekapModel
    {
        public int KstId { get; set; }
        public int KostenstellenTypId { get; set; }
        /// <summary>
        /// Read from kstnr, which the left join leaves NULL for positions without a cost centre.
        /// </summary>
        public string KstNo { get; set; }
        public string KstCaption { get; set; }
        public int SalCodeKey { get; set; }
        public string SalCodeNo { get; set; }
        public string SalCodeCaption { get; set; }
        public double Amount { get; set; }
    }

    /// <summary>
    /// The recap of the payroll-run journal for List &amp; Label, written from its caller (no other file holds its
    /// query): the run's amounts (sal_jahr) per cost centre (with its type, sal_kostenstellen.endstufe; none: 0) and wage
    /// type, names in the report language, for the wage-type and amount range and the employees given, only those with a
    /// payout in the run when asked; the filters come back as report parameters.
    /// </summary>
    public class LohnlaufJournalRekapDapperDataProvider
    {
        private int? _lohnlauf;
        private int? _vonLoa;
        private int? _bisLoa;
        private double? _vonBetrag;
        private double? _bisBetrag;
        private Language _language;
        /// <summary>
        /// Takes effect only when a run is set.
        /// </summary>
        private bool _nurMitAuszahlung;
        private List<int> _mitarbeiterList;

        public LohnlaufJournalRekapDapperDataProvider AddParameters(int? lohnlauf, int? vonLoa, int? bisLoa, double? vonBetrag, double? bisBetrag, Language language)
        {
            _lohnlauf = lohnlauf;
            _vonLoa = vonLoa;
            _bisLoa = bisLoa;
            _vonBetrag = vonBetrag;
            _bisBetrag = bisBetrag;
            _language = language;
            return this;
        }

        /// <summary>The employees the recap sums (none: all); with nurMitAuszahlung only those paid in the run.</summary>
        public LohnlaufJournalRekapDapperDataProvider PrepareMitarbeiterList(bool nurMitAuszahlung, List<int> mitarbeiterList)
        {
            _nurMitAuszahlung = nurMitAuszahlung;
            _mitarbeiterList = mitarbeiterList;
            return this;
        }

        public Task<(IEnumerable<LohnlaufJournalRekapModel> DataModels, Dictionary<string, object> Params)> GetDataAsync()
        {
            // A local variable, so the narrowed list replaces only this and the report parameter
            // keeps the caller's list.
            var mitarbeiter = _mitarbeiterList;
            // Without a run the paid check is skipped and the given list is used as it is.
            if (_nurMitAuszahlung && _lohnlauf.HasValue)
            {
                var bezahlt = Bootstrapper.GetInstance<Mitarbeiter>().GetMitarbeiterMitAuszahlungByLL(XpoDefault.Session, _lohnlauf.Value).Select(m => m.key_mitarbeiter);
                // Intersect keeps the given order and drops duplicates: given [3, 5, 9] and paid
                // [5, 9, 11] yields [5, 9]; with no list given, all paid keys [5, 9, 11] are used.
                mitarbeiter = mitarbeiter.IsNotNullOrEmpty() ? mitarbeiter.Intersect(bezahlt).ToList() : bezahlt.ToList();
            }

            var names = new List<string> { "lohnlauf" };
            var values = new List<object> { _lohnlauf };
            // Same caption-column choice as the journal: the language value minus one, never below
            // 0.
            var slot = Math.Max((int)_language - 1, 0);
            // The LEFT JOIN keeps positions whose cost centre is missing or belongs to another
            // run. COALESCE turns their key and type into 0, while number and caption stay NULL.
            // There is no ORDER BY, so row order is left to the database.
            var sql = $"SELECT COALESCE(sal_kostenstellen.key_kst, 0), COALESCE(sal_kostenstellen.endstufe, 0), sal_kostenstellen.kstnr, sal_kostenstellen.bezeichnung{slot}," +
                      $" sal_jahr.FK_Lohnart, sal_lohnarten.Loa_Nr, sal_lohnarten.bezeichnung{slot}, SUM(sal_jahr.Betrag)" +
                      " FROM sal_jahr" +
                      " INNER JOIN sal_lohnarten ON sal_lohnarten.Key_Lohnart = sal_jahr.FK_Lohnart AND sal_lohnarten.FK_Firma = sal_jahr.FK_Firma" +
                      " LEFT JOIN sal_kostenstellen ON sal_kostenstellen.key_kst = sal_jahr.FK_KstNr AND sal_kostenstellen.fk_lohnlauf = sal_jahr.FK_LohnLauf" +
                      " WHERE sal_jahr.FK_LohnLauf = @lohnlauf";
            void Filter(string condition, string name, object value)
            {
                sql += " AND " + condition;
                names.Add(name);
                values.Add(value);
            }
            // Bounds are inclusive, and the amount bounds test each position before summing.
            if (_vonLoa.HasValue) Filter("sal_jahr.FK_Lohnart >= @vonLoa", "vonLoa", _vonLoa);
            if (_bisLoa.HasValue) Filter("sal_jahr.FK_Lohnart <= @bisLoa", "bisLoa", _bisLoa);
            if (_vonBetrag.HasValue) Filter("sal_jahr.Betrag >= @vonBetrag", "vonBetrag", _vonBetrag);
            if (_bisBetrag.HasValue) Filter("sal_jahr.Betrag <= @bisBetrag", "bisBetrag", _bisBetrag);
            if (mitarbeiter.IsNotNullOrEmpty())
            {
                // Placeholders @m0, @m1 and so on match the names m0, m1 at the same positions in
                // the parallel lists.
                sql += " AND sal_jahr.FK_Pers IN (" + string.Join(", ", mitarbeiter.Select((m, i) => "@m" + i)) + ")";
                names.AddRange(mitarbeiter.Select((m, i) => "m" + i));
                values.AddRange(mitarbeiter.Cast<object>());
            }
            else if (_nurMitAuszahlung)
            {
                // Nobody of the choice was paid in the run.
                sql += " AND 1 = 0";
            }
            // Grouping by the raw cost-centre columns puts all positions without a cost centre
            // into one group with key 0; the list must match the non-summed SELECT columns,
            // caption slot included.
            sql += " GROUP BY sal_kostenstellen.key_kst, sal_kostenstellen.endstufe, sal_kostenstellen.kstnr, sal_kostenstellen.bezeichnung" + slot +
                   $", sal_jahr.FK_Lohnart, sal_lohnarten.Loa_Nr, sal_lohnarten.bezeichnung{slot}";

            // Rows are mapped lazily when enumerated, and a null sum becomes 0.
            var rows = XpoDefault.Session.ExecuteQuery(sql, names.ToArray(), values.ToArray()).ResultSet[0].Rows.Select(r => new LohnlaufJournalRekapModel
            {
                KstId = Convert.ToInt32(r.Values[0]),
                KostenstellenTypId = Convert.ToInt32(r.Values[1]),
                KstNo = ((string)r.Values[2]).SecureTrim(),
                KstCaption = ((string)r.Values[3]).SecureTrim(),
                SalCodeKey = Convert.ToInt32(r.Values[4]),
                SalCodeNo = ((string)r.Values[5]).SecureTrim(),
                SalCodeCaption = ((string)r.Values[6]).SecureTrim(),
                Amount = Convert.ToDouble(r.Values[7] ?? 0.0)
            });
            // Returns the caller's original employee list, not the narrowed one.
            return ReportData.Result(rows, new Dictionary<string, object>
            {
                { "Lohnlauf", _lohnlauf }, { "VonLoa", _vonLoa }, { "BisLoa", _bisLoa }, { "VonBetrag", _vonBetrag }, { "BisBetrag", _bisBetrag },
                { "Language", _language }, { "NurMitAuszahlung", _nurMitAuszahlung }, { "MitarbeiterList", _mitarbeiterList }
            });
        }
    }
}
