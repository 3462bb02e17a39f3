/*
 * Builds one grouped SQL query over a payroll run's positions and maps each result row to a
 * LohnlaufJournalModel. Callers set the filters with AddParameters and the employee choice with
 * PrepareMitarbeiterList, both returning the instance for chaining. They then call GetDataAsync,
 * which reads the fields at that moment. Each filter with a value appends one AND condition and
 * one named parameter, and null filters add nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Commons;
using DevExpress.Xpo;
using Payroll.DataAccess.Reports.DataProviders.LohnlaufJournal.Model;

namespace Payroll.DataAccess.Reports.DataProviders.LohnlaufJournal
{
    /// <summary>
    /// The payroll-run journal for List &amp; Label, written from its caller (no other file holds its query): each
    /// employee's wage types in the run (sal_jahr) with unit and amount summed over the positions and the highest rate,
    /// the wage type's name in the report language, for the wage-type and amount range, department, workplace, wage status and
    /// employees given; the filters come back as report parameters.
    /// </summary>
    public class LohnlaufJournalDapperDataProvider
    {
        private int? _lohnlauf;
        /// <summary>
        /// The wage-type bounds are inclusive and compare the key FK_Lohnart, not Loa_Nr; either
        /// may be null alone, leaving that side open.
        /// </summary>
        private int? _vonLoa;
        private int? _bisLoa;
        /// <summary>
        /// Compared with each single position's Betrag in the WHERE clause, before summing: with
        /// vonBetrag 100, positions of 60 and 70 of one wage type are both dropped although their
        /// sum would be 130.
        /// </summary>
        private double? _vonBetrag;
        private double? _bisBetrag;
        private int? _abteilungKey;
        private int? _plzOrtKey;
        private int? _lohnstatusNr;
        private Language _language;
        private List<int> _mitarbeiterList;

        /// <summary>
        /// Overwrites every filter field on each call and leaves the employee list untouched, so it
        /// may come before or after PrepareMitarbeiterList.
        /// </summary>
        public LohnlaufJournalDapperDataProvider AddParameters(int? lohnlauf, int? vonLoa, int? bisLoa, double? vonBetrag, double? bisBetrag, int? abteilungKey,
            int? plzOrtKey, int? lohnstatusNr, Language language)
        {
            _lohnlauf = lohnlauf;
            _vonLoa = vonLoa;
            _bisLoa = bisLoa;
            _vonBetrag = vonBetrag;
            _bisBetrag = bisBetrag;
            _abteilungKey = abteilungKey;
            _plzOrtKey = plzOrtKey;
            _lohnstatusNr = lohnstatusNr;
            _language = language;
            return this;
        }

        /// <summary>The employees the journal lists (none: all).</summary>
        public LohnlaufJournalDapperDataProvider PrepareMitarbeiterList(List<int> mitarbeiterList)
        {
            _mitarbeiterList = mitarbeiterList;
            return this;
        }

        public Task<(IEnumerable<LohnlaufJournalModel> DataModels, Dictionary<string, object> Params)> GetDataAsync()
        {
            // names and values are parallel lists: the name at each index belongs to the value at
            // the same index, so every addition goes to both.
            var names = new List<string> { "lohnlauf" };
            var values = new List<object> { _lohnlauf };
            // Picks the numbered caption column: a language whose integer value is 3 gives
            // bezeichnung2, and values 0 and 1 both give bezeichnung0.
            var slot = Math.Max((int)_language - 1, 0);
            // Per run, employee and wage type, units and amounts are summed and date and rate are
            // the highest of the group; only employees with template 0 count.
            var sql = "SELECT sal_jahr.FK_LohnLauf, MAX(sal_jahr.datum), sal_jahr.FK_Pers, sal_mitarbeiter.PersNr, sal_mitarbeiter.Name, sal_mitarbeiter.Vorname," +
                      $" sal_jahr.FK_Lohnart, sal_lohnarten.Loa_Nr, sal_lohnarten.bezeichnung{slot}, SUM(sal_jahr.Einheit), MAX(sal_jahr.Ansatz), SUM(sal_jahr.Betrag)" +
                      " FROM sal_jahr" +
                      " INNER JOIN sal_lohnarten ON sal_lohnarten.Key_Lohnart = sal_jahr.FK_Lohnart AND sal_lohnarten.FK_Firma = sal_jahr.FK_Firma" +
                      " INNER JOIN sal_mitarbeiter ON sal_mitarbeiter.key_mitarbeiter = sal_jahr.FK_Pers" +
                      " INNER JOIN sal_xxmitarbeiterstelle ON sal_xxmitarbeiterstelle.Key_MaStelle = sal_jahr.FK_PersStelle" +
                      " WHERE sal_jahr.FK_LohnLauf = @lohnlauf AND sal_mitarbeiter.template = 0";
            // Extends the WHERE clause, so every call must come before the GROUP BY is appended.
            void Filter(string condition, string name, object value)
            {
                sql += " AND " + condition;
                names.Add(name);
                values.Add(value);
            }
            if (_vonLoa.HasValue) Filter("sal_jahr.FK_Lohnart >= @vonLoa", "vonLoa", _vonLoa);
            if (_bisLoa.HasValue) Filter("sal_jahr.FK_Lohnart <= @bisLoa", "bisLoa", _bisLoa);
            if (_vonBetrag.HasValue) Filter("sal_jahr.Betrag >= @vonBetrag", "vonBetrag", _vonBetrag);
            if (_bisBetrag.HasValue) Filter("sal_jahr.Betrag <= @bisBetrag", "bisBetrag", _bisBetrag);
            if (_abteilungKey.HasValue) Filter("sal_xxmitarbeiterstelle.FK_Abteilung = @abteilung", "abteilung", _abteilungKey);
            if (_lohnstatusNr.HasValue) Filter("sal_xxmitarbeiterstelle.FK_Lohnstatus = @lohnstatus", "lohnstatus", _lohnstatusNr);
            if (_plzOrtKey.HasValue)
            {
                // Keeps a position when its job position is linked through sal_burstelle to a
                // sal_bur entry with the given PLZOrt_ID; EXISTS counts the position once even
                // when several links match, so the sums are not multiplied.
                Filter("EXISTS (SELECT 1 FROM sal_burstelle INNER JOIN sal_bur ON sal_bur.BUR_ID = sal_burstelle.fk_bur" +
                       " WHERE sal_burstelle.fk_Stelle_Key = sal_xxmitarbeiterstelle.Key_MaStelle AND sal_bur.PLZOrt_ID = @plzOrt)", "plzOrt", _plzOrtKey);
            }
            if (_mitarbeiterList.IsNotNullOrEmpty())
            {
                // One placeholder per list entry: the list [7, 12] yields IN (@m0, @m1) with m0 =
                // 7 and m1 = 12.
                sql += " AND sal_jahr.FK_Pers IN (" + string.Join(", ", _mitarbeiterList.Select((m, i) => "@m" + i)) + ")";
                names.AddRange(_mitarbeiterList.Select((m, i) => "m" + i));
                values.AddRange(_mitarbeiterList.Cast<object>());
            }
            // FK_Pers after the names keeps two employees with the same name apart.
            sql += " GROUP BY sal_jahr.FK_LohnLauf, sal_jahr.FK_Pers, sal_mitarbeiter.PersNr, sal_mitarbeiter.Name, sal_mitarbeiter.Vorname, sal_jahr.FK_Lohnart," +
                   $" sal_lohnarten.Loa_Nr, sal_lohnarten.bezeichnung{slot} ORDER BY sal_mitarbeiter.Name, sal_mitarbeiter.Vorname, sal_jahr.FK_Pers, sal_jahr.FK_Lohnart";

            // ExecuteQuery runs now, but mapping rows to models is deferred until the sequence is
            // enumerated; indexes follow the SELECT list, and a null sum or rate becomes 0.
            var rows = XpoDefault.Session.ExecuteQuery(sql, names.ToArray(), values.ToArray()).ResultSet[0].Rows.Select(r => new LohnlaufJournalModel
            {
                ParRunKey = Convert.ToInt32(r.Values[0]),
                ParRunDate = Convert.ToDateTime(r.Values[1]),
                EmplKey = Convert.ToInt32(r.Values[2]),
                EmplNo = ((string)r.Values[3]).SecureTrim(),
                EmplName = ((string)r.Values[4]).SecureTrim(),
                EmplFirstName = ((string)r.Values[5]).SecureTrim(),
                SalCodeKey = Convert.ToInt32(r.Values[6]),
                SalCodeNo = ((string)r.Values[7]).SecureTrim(),
                SalCodeCaption = ((string)r.Values[8]).SecureTrim(),
                Unit = Convert.ToDouble(r.Values[9] ?? 0.0),
                Rate = Convert.ToDouble(r.Values[10] ?? 0.0),
                Amount = Convert.ToDouble(r.Values[11] ?? 0.0)
            });
            return ReportData.Result(rows, new Dictionary<string, object>
            {
                { "Lohnlauf", _lohnlauf }, { "VonLoa", _vonLoa }, { "BisLoa", _bisLoa }, { "VonBetrag", _vonBetrag }, { "BisBetrag", _bisBetrag },
                { "AbteilungKey", _abteilungKey }, { "PlzOrtKey", _plzOrtKey }, { "LohnstatusNr", _lohnstatusNr }, { "Language", _language },
                { "MitarbeiterList", _mitarbeiterList }
            });
        }
    }
}
