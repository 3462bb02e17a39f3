/*
 * Builds one withholding-tax salary block per canton for a single employee from the canton-split
 * QST data the data provider returns, and shares one set of additional particulars (confession,
 * partner, children, concubinage) across all of them. The constructor swaps the passed-in employee
 * and position records for the latest history records of the reported month, when such records
 * exist, so every later method reads the state as of that month. Build then walks the cantons and,
 * for each, derives the current-month amounts, per-period history, yearly recapitulation and
 * corrections from the salary rows, the code history and the correction records. Partner details
 * are taken field by field from the month record, with the passed-in record filling the blanks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using NLog;
using Obbenix.Payroll.Swissdec;
using Obbenix.Payroll.Swissdec.Xml;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;
using MIVORIO.BIZ.SwissDecXml.Models;
using MIVORIO.BIZ.SwissDecXml.Validation;
using Convert = System.Convert;
using Helper = Commons.Helper;

namespace MIVORIO.BIZ.SwissDecXml.Builders
{
    /// <summary>
    /// Builds <see cref="TaxAtSourceSalary" /> responsible for the QST-Transaction
    /// </summary>
    internal class QstSalaryBuilder : SalaryBuilderBase<List<TaxAtSourceSalary>>
    {
        /// <summary>
        /// Logger Instance to use
        /// </summary>
        static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Statistic abbreviations of salary types not counted as work days
        /// </summary>
        static readonly List<string> QSTCodesFilter = new List<string> { "L", "M", "N", "O", "P" };

        /// <summary>
        /// Civil states for which a concubinage is reported
        /// </summary>
        static readonly List<Zivilstand> ConcubinatRelevant = new List<Zivilstand>
        {
            Zivilstand.Ledig, Zivilstand.Verwitwet, Zivilstand.Geschieden, Zivilstand.getrennt
        };
        
        /// <summary>
        /// The Lohnart-Id of "QSt-Ansatz"
        /// </summary>
        const int QST_Ansatz_Lohnart = 100730;

        /// <summary>
        /// Current Employee
        /// </summary>
        readonly sal_mitarbeiter _mitarbeiter;
        
        /// <summary>
        /// The Original Employee-Data
        /// (difference to <see cref="_mitarbeiter"/> is if option "use history data" is selected,
        /// then <see cref="_mitarbeiter"/> contains data from the historyRecord for the selected date)
        /// </summary>
        readonly sal_mitarbeiter _mitarbeiterOriginal;

        /// <summary>
        /// The stelle of the Employee.
        /// <see cref="_mitarbeiter"/> to determine the relevant <see cref="sal_xxmitarbeiterstelle"/>
        /// </summary>
        readonly sal_xxmitarbeiterstelle _stelle;
        
        /// <summary>
        /// The Original stelle of the Employee.
        /// (difference to <see cref="_stelle"/> is if option "use history data" is selected,
        /// then <see cref="_stelle"/> contains data from the historyRecord for the selected date)
        /// <see cref="_mitarbeiterOriginal"/> to determine the relevant <see cref="sal_xxmitarbeiterstelle"/>
        /// </summary>
        readonly sal_xxmitarbeiterstelle _stelleOriginal;
        
        /// <summary>
        /// Holds Comprehensive QST-Data-Set
        /// </summary>
        readonly QstData _qstData;

        /// <summary>
        /// flag if Partner-Data Fallback scenario applies
        /// (wie in mitarbeitermaske (trim(txt_Partner_name.Text) = "" or txt_Partner_name.Text = empty)
        /// </summary>
        readonly bool _isPartnerDataFallbackScenario;

        /// <summary>
        /// flag if subject is in partnership
        /// </summary>
        readonly bool _istInPartnerschaft;

        #region Daos

        /// <summary>
        /// Field initializers run before the constructor body, so this DAO is already available
        /// when the constructor looks up the current position.
        /// </summary>
        readonly MitarbeiterStelle _mitarbeiterstelleDao = Bootstrapper.GetInstance<MitarbeiterStelle>();
        /// <summary>
        /// Used only when history entries are rebuilt for cantonal corrections, to load the code
        /// history of the payroll run a correction refers to.
        /// </summary>
        readonly MitarbQstCodeHistDao _mitarbQstCodeHistDao = Bootstrapper.GetInstance<MitarbQstCodeHistDao>();

        #endregion

        /// <summary>
        /// Treats two payroll runs as equal when their Id values match; two null runs also compare
        /// equal, because both sides then yield null.
        /// </summary>
        class LLEqualityComparer: IEqualityComparer<Models.Lohnlauf>
        {
            public bool Equals(Models.Lohnlauf x, Models.Lohnlauf y) => x?.Id == y?.Id;
            public int GetHashCode(Models.Lohnlauf obj) => obj.GetHashCode();
        }
        
        /// <summary>
        /// Creates a new Instance of <see cref="QstSalaryBuilder" />
        /// </summary>
        /// <param name="dataProvider">The DataProvider to retrieve data from Database etc.</param>
        /// <param name="mitarbeiterSalaries">Salaries to consider</param>
        /// <param name="mitarbeiter">The Current Employee</param>
        public QstSalaryBuilder(ISwissdecDataProvider dataProvider, IEnumerable<SalaryExtended> mitarbeiterSalaries,
            sal_mitarbeiter mitarbeiter) : base(dataProvider, mitarbeiterSalaries)
        {
            // The passed-in record is kept as the fallback source for partner fields that the
            // month's history record leaves blank.
            _mitarbeiterOriginal = mitarbeiter;
            _stelleOriginal = _mitarbeiterstelleDao.GetAktuelleStelle(mitarbeiter.key_mitarbeiter, null);
            // Must be loaded before the two history lookups below, since both read their candidate
            // records from _qstData; DataProvider is already set by the base constructor at this
            // point.
            _qstData = dataProvider.GetQstData(mitarbeiter.key_mitarbeiter);

            // When no history record falls in the reported month, the passed-in record is used
            // unchanged.
            var historyRecord = GetCurrentMitarbeiterHistory();
            _mitarbeiter = historyRecord != null
                ? MitarbeiterHistoryDao.GetByHistory(historyRecord)
                : _mitarbeiterOriginal;

            // Same rule for the position: the latest position history record of the reported month
            // wins, otherwise the current position is used.
            var stelleHistoryRecord = GetCurrentMitarbeiterStelleHistory();
            _stelle = stelleHistoryRecord != null
                ? MitarbeiterStelleHistoryDao.GetByHistory(stelleHistoryRecord)
                : _stelleOriginal;

            // Partnership is decided from the month record only, by FK_Zivilstand being 2 or 10; a
            // null civil state counts as no partnership.
            _istInPartnerschaft = _mitarbeiter.FK_Zivilstand != null && 
                                  (_mitarbeiter.FK_Zivilstand == 2 ||
                                   _mitarbeiter.FK_Zivilstand == 10);

            // The fallback applies only in a partnership whose month record has a blank partner
            // name; payment, workplace canton, employment dates and the range check then read the
            // partner employment fields from the passed-in record instead.
            _isPartnerDataFallbackScenario =
                _istInPartnerschaft && String.IsNullOrWhiteSpace(_mitarbeiter.PartnerName);
        }

        /// <summary>
        /// Builds an instance of <see cref="TaxAtSourceSalary" />
        /// </summary>
        /// <returns></returns>
        public override List<TaxAtSourceSalary> Build()
        {
            Logger.Debug($"Creating  {nameof(TaxAtSourceSalary)} for {_mitarbeiter}");
            var taxAtSourceSalaries = new List<TaxAtSourceSalary>();

            // Built once and the same instance is assigned to every canton entry below.
            var additionalParticulars = CreateAdditionalParticulars();
            // Only year and month of the end of the reporting range are written.
            var currentMonth = $"{DataProvider.InputParams.Date.End:yyyy-MM}";

            var kantonsData = _qstData.GetQstKantonData();

            // With no canton data the result is null, not an empty list, so callers must handle
            // null.
            if (kantonsData.IsNullOrEmpty())
            {
                return null;
            }
            
            foreach (var qstKantonData in kantonsData)
            {
                Logger.Debug($"Creating  {nameof(TaxAtSourceSalary)} for {_mitarbeiter} and canton {qstKantonData.Canton.Kanton_kurz}");

                // The municipality number comes from this canton's code history record with the
                // latest accounting date; -1 is written when there is no record or the record has
                // no tax place.
                var burId = qstKantonData.CodeHistory.OrderBy(x => x.fk_lohnlauf.abrechnungsdatum).LastOrDefault()
                    ?.fk_qstort?.GDENr;
                
                // The institution reference is "#" followed by the upper-cased canton
                // abbreviation.
                var taxAtSourceSalary = new TaxAtSourceSalary
                {
                    InstitutionIDRef = "#" + qstKantonData.Canton.Kanton_kurz.ToUpper(),
                    AdditionalParticulars = additionalParticulars,
                    CurrentMonth = currentMonth,
                    Current = CreateCurrent(qstKantonData),
                    TaxAtSourceCanton = TypeConverters.ConvertCanton(qstKantonData.Canton),
                    TaxAtSourceMunicipalityID = burId ?? -1,
                    History = CreateHistory(qstKantonData),
                    Recapitulation = CreateRecapitulation(qstKantonData),
                    Correction = CreateCorrections(qstKantonData),
                    CorrectionConfirmed = CreateCorrectionsConfirmed(qstKantonData),
                };

                taxAtSourceSalaries.Add(taxAtSourceSalary);
            }

            return taxAtSourceSalaries;
        }

        /// <summary>
        /// Creates the CorrectionsConfirmed 
        /// </summary>
        private List<CorrectionConfirmed> CreateCorrectionsConfirmed(QstKantonData item)
        {
            Logger.Debug($"Creating  {nameof(CorrectionConfirmed)} for {_mitarbeiter}");
            // Only corrections flagged VonKSTV whose booking run lies in the reported month count;
            // the reported Month, however, is the month of the run the correction refers to.
            var relevantCorrections = item.Corrections.Where(x =>
                x.VonKSTV && DataProvider.InputParams.Date.InLohnlaufMeldeMonat(x.fk_lohnlauf.abrechnungsdatum)).ToList();
            
            // Null rather than an empty list when no correction qualifies.
            if (relevantCorrections.IsNullOrEmpty())
            {
                return null;
            }

            var correctionConfirmed = new List<CorrectionConfirmed>();
            foreach (var qstKorr in relevantCorrections)
            {
                // TaxAtSource takes QSTAbzugNew through ChangeSign, the same sign treatment the
                // cumulative and current tax amounts receive elsewhere in this class.
                var confirmed = new CorrectionConfirmed
                {
                    Month = $"{qstKorr.fk_betrifftlohnlauf.abrechnungsdatum:yyyy-MM}",
                    TaxAtSource = Utils.FormatZeroIfNull(qstKorr.QSTAbzugNew.ChangeSign()),
                    TaxableEarning = Utils.FormatZeroIfNull(qstKorr.QSTLohnNew),
                };
                correctionConfirmed.Add(confirmed);
            }

            // Month strings are yyyy-MM, so ordinal string order is also chronological order.
            return correctionConfirmed.OrderBy(x => x.Month).ToList();
        }

        /// <summary>
        /// Creates a collection of <see cref="TaxAtSourceCorrection" />
        /// </summary>
        private List<TaxAtSourceCorrection> CreateCorrections(QstKantonData item)
        {
            Logger.Debug($"Creating  {nameof(TaxAtSourceCorrection)} for {_mitarbeiter}");
            // An empty correction list and a list with no matching entry both give null.
            if (item.Corrections.IsNullOrEmpty())
            {
                return null;
            }

            // The complement of the confirmed set: only corrections not flagged VonKSTV, booked in
            // a run of the reported month.
            var relevantCorrections = item.Corrections.Where(x =>
                !x.VonKSTV && DataProvider.InputParams.Date.InLohnlaufMeldeMonat(x.fk_lohnlauf.abrechnungsdatum)).ToList();
            
            if (relevantCorrections.IsNullOrEmpty())
            {
                return null;
            }

            var corrections = new List<TaxAtSourceCorrection>(relevantCorrections.Count);

            // One builder serves all corrections: Use swaps in the correction before each Build,
            // and GetDeclarationCategory is handed over so the builder can derive entry, exit and
            // mutation data for this canton.
            var withdrawalAndMutationDataBuilder = new TaxAtSourceCorrectionBuilder(DataProvider, _qstData, item)
                .DeclarationCategoryFunction(GetDeclarationCategory);

            foreach (var qstKorr in relevantCorrections)
            {
                corrections.Add(withdrawalAndMutationDataBuilder.Use(qstKorr).Build());
            }

            return corrections;
        }

        /// <summary>
        /// Creates the <see cref="TaxAtSourceRecapitulation" />
        /// </summary>
        private List<TaxAtSourceRecapitulation> CreateRecapitulation(QstKantonData data)
        {
            Logger.Debug($"Creating  Recapitulation for {_mitarbeiter}");
            // One recapitulation per salary group; the capacity matches the group count before
            // correction periods are appended.
            var recaps = new List<TaxAtSourceRecapitulation>(data.GroupedSalaries4Rekap.Count);

            foreach (var salaryGroup in data.GroupedSalaries4Rekap)
            {
                recaps.Add(CreateRecap(salaryGroup, data));
            }

            // When the canton had corrections up to the current run, one extra period per cantonal
            // correction is appended.
            if (data.HadCantonCorrectionsTllCurrentLL())
            {
                recaps.AddRange(CreateRecapFromCorrections(data));
            }
            
            // Period starts are yyyy-MM-dd strings, so sorting them orders the recapitulations
            // chronologically.
            return recaps.OrderBy(x=>x.Period.from).ToList();
        }

        /// <summary>
        /// Creates <see cref="TaxAtSourceRecapitulation" /> instances from the Cantonal Corrections
        /// </summary>
        private List<TaxAtSourceRecapitulation> CreateRecapFromCorrections(QstKantonData data)
        {
            Logger.Debug($"Creating  RecapFromCorrections for {_mitarbeiter}");
            var recaps = new List<TaxAtSourceRecapitulation>();
            foreach (var qstKorr in data.GetCantonCorrections())
            {
                // Each cantonal correction yields a period covering the full calendar month of the
                // run it refers to.
                var accountingPeriod = new AccountingPeriod(qstKorr.fk_betrifftlohnlauf.abrechnungsdatum.FirstDayOfMonth(), qstKorr.fk_betrifftlohnlauf.abrechnungsdatum.LastDayOfMonth());
                // LastTax is the Einheit of the annual calculation on the latest
                // QST_Ansatz_Lohnart row of that month among the salaries kept under the old
                // canton, using only rows with an annual calculation and a stored code history; 0
                // when there is no such row.
                var lastTax = data
                    .SalariesWithOldKanton.FilterByAccountingPeriod(x => x.Abrechnungsdatum, accountingPeriod, useToIfNull: true)
                    .Where(x => x.JahresBerechnung != null && x.QstCodeHistory.Id  > 0)
                    .ToList().OrderBy(x => x.Abrechnungsdatum).LastOrDefault(x => x.Lohnart.Id  == QST_Ansatz_Lohnart)?.JahresBerechnung?.Einheit ?? 0;
                
                // Cumulative tax and taxable earning are fixed at zero for these periods, and the
                // workplace reference is the BUR id valid on the last day of the month.
                recaps.Add(new TaxAtSourceRecapitulation
                {
                    Period = accountingPeriod.GetTimePeriod(),
                    LastWorkplaceIDRef = $"#{data.GetBurId(accountingPeriod.To.Value)}",
                    TaxAtSourceCumulative = Utils.FormatZeroIfNull(0.00),
                    TaxableEarningCumulative = Utils.FormatZeroIfNull(0.00),
                    LastTax = Utils.FormatZeroIfNull(lastTax),
                });
            }

            return recaps;
        }

        /// <summary>
        /// Creates a <see cref="TaxAtSourceRecapitulation" />
        /// </summary>
        private TaxAtSourceRecapitulation CreateRecap(SalaryGroup<QstSalaryExtended> salaryGroup, QstKantonData data)
        {
            Logger.Debug($"Creating  {nameof(TaxAtSourceRecapitulation)} for {_mitarbeiter}");

            // Rows are filtered to the group's accounting period and must have an annual
            // calculation and a stored code history (Id above 0); every sum below works on this
            // list.
            var accountingPeriod = new QstAccountingTimeBuilder(DataProvider).UseSalary(salaryGroup).Build();
            var salaryGroupSalaries = salaryGroup.Salaries.FilterByAccountingPeriod(x => x.Lohnlauf.AbrechnungsDatum, accountingPeriod, useToIfNull: true)
                .Where(x => x.JahresBerechnung != null && x.QstCodeHistory.Id  > 0)
                .ToList();

            // Tax at source adds both tax-at-source evaluation types across all runs of the
            // period, while the taxable earning below first keeps only the last run of each month.
            var taxAbsourceCumulativeValue = salaryGroupSalaries
                .Where(x => x.Lohnart.TypJahresAuswertung == TypJahresAuswertung.QstCalculation_TaxAtSource ||  x.Lohnart.TypJahresAuswertung == TypJahresAuswertung.QstCalculation_TaxAtSource2)
                .ToList();

            
            
            // GetValueOrDefault turns a missing sum into zero before the sign is changed.
            var taxAtSourceCumulative = GetValueCumulativeWithRespectNachzahlung(taxAbsourceCumulativeValue).GetValueOrDefault(0.00).ChangeSign();
            // The latest rate row of the period supplies LastTax through its Einheit; 0 when there
            // is no rate row.
            var lastTax = salaryGroupSalaries.OrderBy(x => x.Abrechnungsdatum).LastOrDefault(x => x.Lohnart.Id  == QST_Ansatz_Lohnart)?.JahresBerechnung?.Einheit ?? 0;
            
                // Only QstCalculation_Value rows count here; a missing evaluation type is compared
                // as the enum's default value.
                var taxableEarningCumulative = GetTaxableEarningCumulativeWithRespectNachzahlung(
                    salaryGroupSalaries.Where(x => TypJahresAuswertung.QstCalculation_Value == x.Lohnart.TypJahresAuswertung.GetValueOrDefault()).ToList());
            
            return new TaxAtSourceRecapitulation
            {
                Period = new TimePeriod
                {
                    from = $"{accountingPeriod.From:yyyy-MM-dd}",
                    until = $"{accountingPeriod.To:yyyy-MM-dd}",
                },
                BoardOfDirectorsRemunerationCumulative = Utils.Format(GetSumFromQstDetail(salaryGroupSalaries, "G")),
                ChargesEffectiveCumulative = Utils.Format(GetSumFromQstDetail(salaryGroupSalaries, "I")),
                ChargesLumpSumCumulative = Utils.Format(GetSumFromQstDetail(salaryGroupSalaries, "J")),
                FamilyIncomeCumulative = Utils.Format(GetSumFromQstDetail(salaryGroupSalaries, "H")),
                GrantTaxAtSourceCode = _mitarbeiter.QSTSpezBewillCode ? new GrantTaxAtSourceCode() : null,
                LastWorkplaceIDRef = $"#{data.GetBurId(accountingPeriod.To.Value)}",
                OwnershipRightCumulative = Utils.Format(GetSumFromQstDetail(salaryGroupSalaries, "F")),
                SporadicBenefitsCumulative = Utils.Format(GetSumFromQstDetail(salaryGroupSalaries, "E")),
                TaxAtSourceCumulative = Utils.FormatZeroIfNull(taxAtSourceCumulative),
                TaxableEarningCumulative = Utils.FormatZeroIfNull(taxableEarningCumulative),
                TerminationPayCumulative = Utils.Format(GetSumFromQstDetail(salaryGroupSalaries, "D")),
                WorkDaysCumulativeCH = GetWorkDaysCumulativeCH(salaryGroupSalaries),
                LastTax = Utils.FormatZeroIfNull(lastTax)
            };
        }

        /// <summary>
        /// Checks and respects Nachzahlung (Edge Case)
        /// </summary>
        private double? GetTaxableEarningCumulativeWithRespectNachzahlung(List<QstSalaryExtended> salaries)
        {
            // Fall: mehrere LL im MM.YYYY -> Aufsplitten für die grp by sonnst vollständige Summe vom Anfang des Jahres bis und mit letztem LL des MM.YYYY 
            Logger.Debug("Checking for multiple LL in months");
            // Rows are grouped by month and year of their accounting date, and for each month only
            // the payroll run with the latest date is kept. Example: if one month has a regular
            // run and a later supplementary run and the next month has a single run, only rows of
            // the supplementary run and of the next month's run are summed.
            var llGroupedByMonth = salaries.GroupBy(x => $"{x.Abrechnungsdatum:MM.yyyy}").ToDictionary(x => x.Key, x => x.ToList());
            var llIds = new List<int>();
                       
            foreach (var llGroup in llGroupedByMonth)
            {
                // abrdatum sortiert, letzte LL ist der/die vom neusten abrdatum
                Logger.Debug("First group: " + llGroup.Key);
                // Runs are sorted by date before Distinct, so FirstOrDefault returns the latest
                // run; Distinct uses the default equality of the run objects.
                var latestLLInGroup = llGroup.Value.Select(x => x.Lohnlauf).OrderByDescending(x => x.AbrechnungsDatum).Distinct().FirstOrDefault();

                Logger.Debug($"Latest LL: {latestLLInGroup?.AbrechnungsDatum:dd.MM.yyyy}");
                if (latestLLInGroup != null)
                {
                   Logger.Debug($"Adding LLL {latestLLInGroup.Id}:{latestLLInGroup.AbrechnungsDatum:dd.MM.yyyy}");
                   llIds.Add(latestLLInGroup.Id);
                }
            }

            // The Nachzahlung rule is then applied to the reduced row list.
            var relevanteSalaries = salaries.Where(x=> llIds.Contains(x.Lohnlauf.Id)).ToList();
            Logger.Debug("Relevante LLs:" + String.Join(",", llIds));
            return GetValueCumulativeWithRespectNachzahlung(relevanteSalaries);

        }

        /// <summary>
        /// prüft "Nachzahlung" (Korrekturtyp in Personalakt_List.cs (Personalakt(); public void PersonaktDetail()).
        /// Auswertung wird hier mit Hilfe vom nächsten QST-Abzug gemacht, der Vorherige wird im Hintergrund ausgebucht 
        /// und zählt nicht zur Summe für die QST-Spalte in Meldung. QST-Spalte bedeutet, <see cref="TaxAtSourceRecapitulation.TaxableEarningCumulative"/> oder <see cref="TaxAtSourceRecapitulation.TaxAtSourceCumulative"/> 
        /// </summary>
        /// <param name="salaries">Liste mit relevanten Monatsabrechnungen</param>
        /// <returns></returns>
        private double? GetValueCumulativeWithRespectNachzahlung(List<QstSalaryExtended> salaries)
        {
            // Without any flagged row the plain sum below is returned, with duplicates of one
            // annual calculation dropped.
            if (salaries.Any(x=> x.QstCodeHistory.NachzahlungAlsKorr)) 
            {
                Logger.Debug("Found Nachzahlung als korrektur");
                // Trace: sorted rows [a, b, c] with c as the first flagged row give index 2, so b
                // is removed and a plus c are summed; when the very first row is flagged, nothing
                // is removed.
                var salarySortedByABD = salaries.OrderBy(x => x.Abrechnungsdatum).ToList();
                var fakeSalary = salarySortedByABD.First(x => x.QstCodeHistory.NachzahlungAlsKorr);
                var fakeIndex = salarySortedByABD.IndexOf(fakeSalary);
                Logger.Debug($"Nachzahlung at position {fakeIndex}");
                if (fakeIndex > 0)
                {
                    Logger.Debug($"Removing item at previous position:{fakeIndex - 1} where the correction was applied");
                    // Only the single row directly before the flagged row is dropped, whatever its
                    // payroll run or salary type.
                    salarySortedByABD.RemoveAt(fakeIndex - 1);
                }

                return salarySortedByABD
                    .FilterDuplicates(x => x.JahresBerechnung.Id)
                    .Sum(x => x.Betrag);
            }
            return salaries
                .FilterDuplicates(x => x.JahresBerechnung.Id)
                .Sum(x => x.Betrag);
        }

        /// <summary>
        /// extracts <see cref="TaxAtSourceCurrent.WorkDaysCumulativeCH"/> From salaries
        /// </summary>
        private int? GetWorkDaysCumulativeCH(List<QstSalaryExtended> salaries)
        {
            // Work days are reported only for residence abroad with a code that is not a
            // Sonderfall; otherwise the value is null.
            if (!IsEligible(_mitarbeiter))
            {
                return null;
            }
            // Only salary type 5800 rows with an annual calculation and stored code history count,
            // excluding the statistic abbreviations in QSTCodesFilter. After de-duplication the
            // first row of each calendar month supplies its Ansatz; example: one January row with
            // Ansatz 20 and two February rows with 19 each give 20 + 19 = 39.
            return salaries
                .Where(x => x.JahresBerechnung != null
                            && x.QstCodeHistory.Id > 0
                            && x.Lohnart.Id == 5800
                            &&  !QSTCodesFilter.Contains(x.Lohnart.StatistikKuerzel))
                .FilterDuplicates(x => x.JahresBerechnung?.Id)
                .GroupBy(x => x.Abrechnungsdatum.ToString("yyyyMM"))
                .Select(m => m.First())
                .Sum(x => x.JahresBerechnung?.Ansatz).ToInt32();
        }

        /// <summary>
        /// Stage check for <see cref="TaxAtSourceCurrent.WorkDaysCumulativeCH"/>
        /// </summary>
        private bool IsEligible(sal_mitarbeiter mitarbeiter)
        {
            // The stored code is trimmed and upper-cased before the Sonderfall check.
            return mitarbeiter.QSTWohnsitzAusland && !Utils.IsQstCodeSonderfall(mitarbeiter.qstcode.SecureTrim().ToUpper());
        }

        /// <summary>
        /// Sums the values of the salaries matching the condition, each annual calculation counted once
        /// </summary>
        private static double? GetSum(List<QstSalaryExtended> salaries, Func<QstSalaryExtended, bool> condition)
        {
            // An empty list gives null, whereas a list with no matching row sums to 0, so
            // Utils.Format receives the two cases differently.
            if (salaries.IsNullOrEmpty())
            {
                return null;
            }
            return salaries
                .Where(condition)
                .FilterDuplicates(x => x.JahresBerechnung.Id)
                .Sum(x => x.Betrag);
        }

        /// <summary>
        /// Sums all QST-Details specific values
        /// </summary>
        private static double? GetSumFromQstDetail(List<QstSalaryExtended> salaries, string qstDetail) =>
            GetSum(salaries, x => x.Lohnart.QstDetail == qstDetail);

        /// <summary>
        /// Creates the a list of <see cref="TaxAtSourceHistory" />
        /// </summary>
        private List<TaxAtSourceHistory> CreateHistory(QstKantonData data)
        {
            Logger.Debug($"Creating  History for {_mitarbeiter}");
            // One history entry per salary group, with the category read from the group's first
            // salary row.
            var taxAtSourceHistories = new List<TaxAtSourceHistory>(data.GroupedSalaries4History.Count);

            foreach (var salaryGroup in data.GroupedSalaries4History)
            {
                // The period is derived from the whole group by the same builder the
                // recapitulation uses.
                var accountingPeriod =
                    new QstAccountingTimeBuilder(DataProvider).UseSalary(salaryGroup).Build();

                taxAtSourceHistories.Add(new TaxAtSourceHistory
                {
                    Period = accountingPeriod.GetTimePeriod(),
                    TaxAtSourceCategory = GetTaxAtSourceCategory(salaryGroup.Salaries.First())
                });
            }

            // For each cantonal correction an extra entry covers the calendar month of the
            // affected run, with the category taken from the employee's code history of that run.
            if (data.HadCantonCorrectionsTllCurrentLL())
            {
                foreach (var qstKorr in data.GetCantonCorrections())
                {
                    var accountingPeriod = new AccountingPeriod(qstKorr.fk_betrifftlohnlauf.abrechnungsdatum.FirstDayOfMonth(), qstKorr.fk_betrifftlohnlauf.abrechnungsdatum.LastDayOfMonth());

                    // A fresh XPO session is opened and disposed for each correction lookup.
                    using (var session = new Session())
                    {
                        var history = _mitarbQstCodeHistDao.ByLL(_mitarbeiter.key_mitarbeiter, qstKorr.fk_betrifftlohnlauf.key_Lohnlauf, session);

                        taxAtSourceHistories.Add(new TaxAtSourceHistory
                        {
                            Period = accountingPeriod.GetTimePeriod(),
                            TaxAtSourceCategory = GetTaxAtSourceCategory(history),
                        });
                    }
                }
            }

            // Period starts are yyyy-MM-dd strings, so the entries come out in chronological
            // order.
            return taxAtSourceHistories.OrderBy(x => x.Period.@from).ToList();
        }

        /// <summary>
        /// Creates the <see cref="TaxAtSourceCurrent" />
        /// </summary>
        private TaxAtSourceCurrent CreateCurrent(QstKantonData data)
        {
            Logger.Debug($"Creating  {nameof(TaxAtSourceCurrent)} for {_mitarbeiter}");
            // Cantons not eligible for the current month get no current block.
            if (!data.IsEligibleForCurrent())
            {
                return null;
            }

            // Tax at source sums only QstCalculation_TaxAtSource rows of the reported month, while
            // taxable and ascertained earning go through the multiple-run rule, which may restrict
            // them to a single run.
            var taxAtSourceCumulative = GetSumInMeldeMonat(data.Salaries, TypJahresAuswertung.QstCalculation_TaxAtSource);
            var taxableEarningCumulative = GetSumRespectingMultipleLL(data.Salaries, TypJahresAuswertung.QstCalculation_Value);
            var ascertainedTaxableEarning = GetSumRespectingMultipleLL(data.Salaries, TypJahresAuswertung.QstCalculation_Value2);

            // Code history of the reported month, or the fallback record described at
            // GetLatestHistory.
            var latestQStCodeHistory = GetLatestHistory();
            var burId = data.GetCurrentBurId();

            DeclarationCategory declarationCategory = null;
            // A declaration category is built only for a mutation in the current run without a
            // correction in it; if it holds a withdrawal, the workplace becomes the BUR id valid
            // on the withdrawal date, parsed back from its yyyy-MM-dd string.
            if (data.HasMutationInCurrentLL && !data.HasCorrectionsInCurrentLL)
            {
                declarationCategory = GetDeclarationCategory(data);
                if (declarationCategory.Withdrawal != null)
                {
                    burId = data.GetBurId(declarationCategory.Withdrawal.ValidAsOf.ParseDate("yyyy-MM-dd"));
                }
            }

            return new TaxAtSourceCurrent
            {
                WorkplaceIDRef = $"#{burId}",
                Residence = GetResidence(),
                TaxAtSourceCategory = GetTaxAtSourceCategoryCurrent(latestQStCodeHistory, data),
                TaxAtSource = taxAtSourceCumulative.ChangeSign()
                    .ToString("0.00;-0.00;0.00", CultureInfo.InvariantCulture),
                TaxableEarning = Utils.FormatZeroIfNull(taxableEarningCumulative),
                AscertainedTaxableEarning = Utils.FormatZeroIfNull(ascertainedTaxableEarning),
                DeclarationCategory = declarationCategory,
            };
        }

        /// <summary>
        /// Gets the Current Mitarbeiter-Stelle-History
        /// </summary>
        private sal_xxmitarbeiterstelle_h GetCurrentMitarbeiterStelleHistory()
        {
            // Null without position history; otherwise the record of the reported month with the
            // latest run date, ties broken by the highest run sort key.
            if (_qstData.MitarbeiterStelleHistory.IsNullOrEmpty())
            {
                return null;
            }
            
            return _qstData.MitarbeiterStelleHistory.Where(x => DataProvider.InputParams.Date.InLohnlaufMeldeMonat(x.fk_lohnlauf.abrechnungsdatum))
                .OrderByDescending(x => x.fk_lohnlauf.abrechnungsdatum).ThenByDescending(x => x.fk_lohnlauf.sortkey).FirstOrDefault();
        }
        
        /// <summary>
        /// Gets the Mitarbeiter-History from LL in selected month
        /// </summary>
        private sal_mitarbeiter_h GetCurrentMitarbeiterHistory()
        {
            // Null without employee history; otherwise the same choice as for positions: latest
            // run date of the reported month, then highest sort key.
            if (_qstData.MitarbeiterHistory.IsNullOrEmpty())
            {
                return null;
            }

            return _qstData.MitarbeiterHistory
                .Where(x => DataProvider.InputParams.Date.InLohnlaufMeldeMonat(x.fk_lohnlauf.abrechnungsdatum))
                .OrderByDescending(x => x.fk_lohnlauf.abrechnungsdatum).ThenByDescending(x => x.fk_lohnlauf.sortkey).FirstOrDefault();
        }

        /// <summary>
        /// Gets the latest availbale historyRecord
        /// </summary>
        private sal_mitarbQstCodeHist GetLatestHistory()
        {
            // First choice is the latest code history record of the reported month, ordered by run
            // date and then sort key.
            var latest = _qstData.CodeHistory.Where(x => DataProvider.InputParams.Date.InLohnlaufMeldeMonat(x.fk_lohnlauf.abrechnungsdatum)).OrderByDescending(x => x.fk_lohnlauf.abrechnungsdatum).ThenByDescending(x => x.fk_lohnlauf.sortkey).FirstOrDefault();
                
            if (latest == null)
            {
                // Fallback is the first element of the descending order, that is the record with
                // the latest run date and highest sort key; null when there is no code history at
                // all.
                latest = _qstData.CodeHistory.OrderByDescending(x => x.fk_lohnlauf.abrechnungsdatum).ThenByDescending(x => x.fk_lohnlauf.sortkey).FirstOrDefault();
            }

            return latest;
        }

        /// <summary>
        /// Prepares <see cref="DeclarationCategory" /> in case of EIN-AUSTRITT
        /// </summary>
        /// <returns></returns>
        private DeclarationCategory GetDeclarationCategory(QstKantonData data)
        {
            Logger.Debug($"Creating  {nameof(DeclarationCategory)} for {_mitarbeiter}");

            // Returns null without a mutation in the current run, also when called through the
            // correction builder.
            if (!data.HasMutationInCurrentLL)
            {
                return null;
            }

            var declarationCategory = new DeclarationCategory();
            // Only mutations booked in a run of the reported month count; a later entry or
            // withdrawal overwrites an earlier one of the same type, while type 2 mutations
            // accumulate in a list.
            var mutations = data.Mutationen.Where(x => DataProvider.InputParams.Date.InLohnlaufMeldeMonat(x.fk_lohnlauf.abrechnungsdatum)).ToList();

            foreach (var mutation in mutations)
            {
                // A null type is logged and skipped; other values outside 0 to 2 fall through the
                // switch without any effect.
                if (mutation.Typ == null)
                {
                    Logger.Warn(
                        $"Mutation {mutation.Key_mitarbQst} has no or wrong type declared: {mutation.Typ}. Allowed are 0,1,2 ");
                    continue;
                }

                // A stored reason is cast to the enum; a missing reason stays null for the
                // converters.
                QSTMutationsGrund? grund = mutation.Grund == null ? (QSTMutationsGrund?)null : (QSTMutationsGrund)mutation.Grund;

                switch (mutation.Typ)
                {
                    case 0:
                        var entry = MutationAb(mutation.Gueltig_ab);
                        declarationCategory.Entry = new DeclarationCategoryDetailEntry
                        {
                            Reason = TypeConverters.ConvertQSTMutationEintrittsGrund(grund),
                            ValidAsOf = $"{entry:yyyy-MM-dd}",
                        };
                        break;
                    case 1:
                        // An exit on the last day of a month is kept; any other day moves back to
                        // the last day of the previous month, so an exit on the 15th is reported
                        // at the end of the month before.
                        var exit = mutation.Gueltig_ab.Day == DateTime.DaysInMonth(mutation.Gueltig_ab.Year, mutation.Gueltig_ab.Month)  ? mutation.Gueltig_ab : mutation.Gueltig_ab.LastDayOfPrevMonth();
                        declarationCategory.Withdrawal = new DeclarationCategoryDetailWithdrawal
                        {
                            Reason = TypeConverters.ConvertQSTMutationAustrittsGrund(grund),
                            ValidAsOf = $"{exit:yyyy-MM-dd}",
                        };
                        break;
                    case 2:
                        // A mutation on the first day is kept; any other day moves to the first
                        // day of the next month, so the 10th becomes the 1st of the following
                        // month.
                        var from = mutation.Gueltig_ab.Day == 1 ? mutation.Gueltig_ab : mutation.Gueltig_ab.FirstDayOfNextMonth();

                        var mutationEntry = new DeclarationCategoryDetailMutation
                        {
                            Reason = TypeConverters.ConvertQSTMutationMutationsGrund(grund),
                            ValidAsOf = $"{from:yyyy-MM-dd}",
                        };
                        AddMutation(declarationCategory, mutationEntry);
                        break;
                }
            }

            return declarationCategory;
        }

        /// <summary>
        /// Mutation sollte an einem ersten Tag eintreten
        /// istwann der Eintritt ist am 1, der Austritt wird auf letztenTag des Monats gesetzt
        /// </summary>
        private DateTime MutationAb(DateTime input)
        {
            // Example: the 1st stays the 1st, the last day of a month becomes the 1st of the next
            // month, and the 15th is returned unchanged.
            if (input.Day == 1)
            {
                return input;
            }
                    
            if (input.Day == input.LastDayOfMonth().Day)
            {
                return input.FirstDayOfNextMonth();
            }

            return input;
        }

        /// <summary>
        /// adds a <see cref="DeclarationCategoryDetailMutation" />
        /// </summary>
        private static void AddMutation(DeclarationCategory category, DeclarationCategoryDetailMutation mutation)
        {
            // The list is created on first use, so a category without type 2 mutations keeps
            // Mutation null.
            if (category.Mutation == null)
            {
                category.Mutation = new List<DeclarationCategoryDetailMutation>();
            }
            category.Mutation.Add(mutation);
        }

        /// <summary>
        /// Sums salaries within current range for specific salary type elements,
        /// con.: second and following month's LL is calculated from LL of month before same way
        /// </summary>
        private double GetSumRespectingMultipleLL(List<QstSalaryExtended> salaries, TypJahresAuswertung typJahresAuswertung)
        {
            // Multiple runs are detected across all rows passed in, not only those of the reported
            // month.
            var hasMultiple = HasMultipleLLAndInFollowingLL(salaries, out var llKey);

            // With multiple runs only rows of run llKey in the reported month count; a key of -1
            // matches no run, so the sum is 0.
            return hasMultiple
                ? GetSumForMultipleLLs(salaries, typJahresAuswertung, llKey)
                :  GetSumInMeldeMonat(salaries, typJahresAuswertung);

            // Same filters as GetSumInMeldeMonat, plus the restriction to one payroll run.
            double GetSumForMultipleLLs(List<QstSalaryExtended> s, TypJahresAuswertung typAuswertung, int? key)
            {
                Logger.Debug($"Multiple LL detected and in following LL, considering only partial sum of last LL for  {typAuswertung}");
                return s.Where(x => DataProvider.InputParams.Date.InLohnlaufMeldeMonat(x.Abrechnungsdatum)
                                    && x.JahresBerechnung != null
                                    && x.QstCodeHistory.Id > 0
                                    && x.Lohnart.TypJahresAuswertung == typAuswertung
                                    && x.Lohnlauf.Id == key)
                    .FilterDuplicates(x => x.JahresBerechnung?.Id)
                    .Sum(x => x.Betrag);
            }
        }

        /// <summary>
        /// Checks if subject has multiple QST-Relevant-LL's in current month and extracts Key of Latest
        /// </summary>
        private bool HasMultipleLLAndInFollowingLL(List<QstSalaryExtended> salaries, out int? llKey)
        {
            // For a null list the lifted comparison of null with 1 is false, so no multiple runs
            // are reported.
            var hasMultipleLL = salaries?.Select(x => x.Lohnlauf.Id).Distinct().Count() > 1;
            llKey = LatestLLKey(salaries);
            return hasMultipleLL;
        }

        /// <summary>
        /// extracts Key of Latest LL
        /// </summary>
        private int LatestLLKey(List<QstSalaryExtended> salaries)
        {
            // The latest run that has a positive QstCalculation_Value2 row is chosen, whatever its
            // month; -1 when there is none.
            var llKey = salaries?.Where(x => x.Lohnart.TypJahresAuswertung == TypJahresAuswertung.QstCalculation_Value2 && x.Betrag > 0)
                .Select(x => x.Lohnlauf)
                .OrderByDescending(x=>x.AbrechnungsDatum)
                .FirstOrDefault();

            return llKey?.Id ?? -1;
        }

        /// <summary>
        /// Sums salaries within current range for specific salary type elements
        /// </summary>
        private double GetSumInMeldeMonat(List<QstSalaryExtended> salaries, TypJahresAuswertung typJahresAuswertung)
        {
            // Rows must lie in the reported month, have an annual calculation, a stored code
            // history and the requested evaluation type; duplicates of one annual calculation are
            // dropped before summing Betrag.
            return salaries
                .Where(x => DataProvider.InputParams.Date.InLohnlaufMeldeMonat(x.Abrechnungsdatum)
                            && x.JahresBerechnung != null
                            && x.QstCodeHistory.Id > 0
                            && x.Lohnart.TypJahresAuswertung == typJahresAuswertung
                )
                .FilterDuplicates(x => x.JahresBerechnung?.Id)
                .Sum(x => x.Betrag);
        }

        /// <summary>
        /// Checks <see cref="TaxAtSourceCurrent" /> for corrections and enhances history data portion
        /// </summary>
        /// <returns></returns>
        private TaxAtSourceCategory GetTaxAtSourceCategoryCurrent(sal_mitarbQstCodeHist hist, QstKantonData data)
        {
            // A correction up to the current run replaces the code only when the history code is
            // not a Sonderfall; the returned category then holds only TaxAtSourceCode.
            var isSonderFall = Utils.IsQstCodeSonderfall(hist.QstCode);

            if (data.HasCorrectionsTillCurrentLL && !isSonderFall)
            {
                // If no correction is found despite the flag, the history category is used.
                var correction = data.GetCorrectionTillCurrentLL();
                if (correction != null)
                {
                    return new TaxAtSourceCategory
                    {
                        TaxAtSourceCode = correction.QSTCode
                    };
                }
            }

            return GetTaxAtSourceCategory(hist);
        }

        /// <summary>
        /// Gets the <see cref="TaxAtSourceCategory" /> from Qst-History
        /// </summary>
        private TaxAtSourceCategory GetTaxAtSourceCategory(sal_mitarbQstCodeHist hist)
        {
            Logger.Debug($"Creating  {nameof(TaxAtSourceCategory)} for {_mitarbeiter}");
            // A missing history record yields no category.
            if (hist == null)
            {
                return null;
            }

            // Sonderfall codes are reported as a predefined category with the code left null; all
            // other codes are reported as a code with no predefined category.
            if (Utils.IsQstCodeSonderfall(hist.QstCode))
            {
                return new TaxAtSourceCategory
                {
                    TaxAtSourceCode = null,
                    CategoryPredefined = TypeConverters.ConvertCategoryPredefined(hist.QstCode),
                };
            }

            return new TaxAtSourceCategory
            {
                TaxAtSourceCode = hist.QstCode,
                CategoryPredefined = null,
            };
        }

        /// <summary>
        /// Gets the <see cref="TaxAtSourceCategory" /> from Qst-Salaries
        /// </summary>
        private TaxAtSourceCategory GetTaxAtSourceCategory(QstSalaryExtended salary)
        {
            Logger.Debug($"Creating  {nameof(TaxAtSourceCategory)} for {_mitarbeiter}");
            if (salary == null)
            {
                return null;
            }

            // Sonderfall codes are taken from the code history and never from a correction.
            if (Utils.IsQstCodeSonderfall(salary.QstCodeHistory.QstCode))
            {
                return new TaxAtSourceCategory
                {
                    CategoryPredefined = TypeConverters.ConvertCategoryPredefined(salary.QstCodeHistory.QstCode),
                };
            }

            // The new code of a correction attached to the row wins over the code history.
            var taxAtSourceCode = salary.QstCorrection?.QstCode.NewValue ?? salary.QstCodeHistory.QstCode;

            return new TaxAtSourceCategory
            {
                TaxAtSourceCode = taxAtSourceCode
            };
        }

        /// <summary>
        /// Gets the <see cref="TaxAtSourceResidence" />
        /// </summary>
        private TaxAtSourceResidence GetResidence()
        {
            Logger.Debug($"Creating  {nameof(TaxAtSourceResidence)} for {_mitarbeiter}");
            // The abroad country is looked up only for residence abroad.
            var abroadCountry = _mitarbeiter.QSTWohnsitzAusland ? DataProvider.GetQstCountry(_mitarbeiter) : null;

            var residence = new TaxAtSourceResidence
            {
                AbroadCountry = abroadCountry,
            };

            // The canton is looked up whenever QSTWohnsitzKanton is set, but only written for
            // residence in Switzerland.
            var kanton = _mitarbeiter.QSTWohnsitzKanton != null
                ? DataProvider.GetKanton(_mitarbeiter.QSTWohnsitzKanton.Value)
                : null;
            
            residence.CantonCH = _mitarbeiter.QSTWohnsitzSchweiz ? TypeConverters.ConvertCanton(kanton) : null;
            residence.KindOfResidence = GetKindOfResidence();
            return residence;
        }

        /// <summary>
        /// Sets <see cref="KindOfResidence" /> are stored in the <see cref="TaxAtSourceResidence" />
        /// </summary>
        private KindOfResidence GetKindOfResidence()
        {
            Logger.Debug($"Creating  {nameof(KindOfResidence)} for {_mitarbeiter}");
            // Residence in Switzerland has no kind of residence.
            if (!_mitarbeiter.QSTWohnsitzAusland)
            {
                return null;
            }

            switch (_mitarbeiter.QSTAufenthaltsTyp)
            {
                case (int)Aufenthaltstyp.Tagesaufenthalter:
                   return new KindOfResidence {Daily = new Daily()};
                case (int)Aufenthaltstyp.Wochenaufenthalter:
                    // Weekly return home needs the employee's foreign residence address.
                    var adresse = DataProvider.Adresse(_mitarbeiter, Commons.AdressTyp.Wohnsitz_Ausland);
                    
                    // A missing address is recorded as a validation error and null is returned, so
                    // the build continues.
                    if (adresse == null)
                    {
                        var msg = string.Format(Resources.QstSalaryBuilder_GetKindOfResidence_Mitarbeiter__0___hat_kein_Wohnsitzadresse, _mitarbeiter);
                        DataProvider.AddValidationError(new XmlErrorData(nameof(KindOfResidence), msg));
                        return null;
                    }
                    
                    var kindOfResidence = new KindOfResidence();
                    // Street, ZIP code and place are trimmed; the country comes from the place key
                    // via LandBezeichnung.
                    kindOfResidence.Weekly = new Obbenix.Payroll.Swissdec.Xml.Address
                    {
                        Street = adresse.strasse.SecureTrim(),
                        ZIP_Code = adresse.fk_plzort?.plz.SecureTrim(),
                        City = adresse.fk_plzort?.ort.SecureTrim(),
                        Country = DataProvider.LandBezeichnung(adresse.fk_plzort?.key_plzortnr),
                    };
                    return kindOfResidence;
            }

            // Every other residence type gives null.
            return null;
        }

        /// <summary>
        /// Creates <see cref="AdditionalParticulars" />
        /// </summary>
        private AdditionalParticulars CreateAdditionalParticulars()
        {
            Logger.Debug($"Creating  {nameof(AdditionalParticulars)} for {_mitarbeiter}");

            // The confession key is cast to the Konfession enum before conversion; no confession
            // passes null.
            return new AdditionalParticulars
            {
                Denomination = TypeConverters.ConvertDenomination((Commons.Konfession?)_mitarbeiter.FK_Konfession),
                OtherActivities = TypeConverters.ConvertOtherActivities(_mitarbeiter.QSTandere),
                MarriagePartner = GetMarriagePartner(),
                ChildEntries = GetChildren(),
                Employment = Convert.ToBoolean(_mitarbeiter.Nebenerwerb) ? Obbenix.Payroll.Swissdec.Employment.No : Obbenix.Payroll.Swissdec.Employment.Yes,
                Annuity = Convert.ToBoolean(_mitarbeiter.QSTRente) ? String.Empty : null,
                Concubinage = GetConcubinage(),
            };
        }

        /// <summary>
        /// Creates Option Concubinage
        /// </summary>
        private Concubinage? GetConcubinage()
        {
            // Concubinage is reported only for the civil states in ConcubinatRelevant and only
            // when the employee has at least one child and a concubinage type; a null civil state
            // is none of them.
            if (_mitarbeiter.FK_Zivilstand != null && ConcubinatRelevant.Contains((Zivilstand)_mitarbeiter.FK_Zivilstand.Value) && !_qstData.Children.IsNullOrEmpty() && _mitarbeiter.KonkubinatsArt != null)
            {
                return TypeConverters.ConvertConcubinage((KonkubinatsArt)_mitarbeiter.KonkubinatsArt.Value);
            }

            return null;
        }

        /// <summary>
        /// Adds all children if there are any
        /// </summary>
        private List<Child> GetChildren()
        {
            Logger.Debug($"Creating  Children for {_mitarbeiter}");
            // Null rather than an empty list without children.
            if (_qstData.Children.IsNullOrEmpty())
            {
                Logger.Debug($"No  Children for {_mitarbeiter}");
                return null;
            }

            var children = new List<Child>();
            foreach (var kid in _qstData.Children)
            {
                children.Add(new Child
                {
                    Lastname = kid.name.SecureTrim(),
                    Firstname = kid.vorname.SecureTrim(),
                    DateOfBirth = $"{kid.gebdatum:yyyy-MM-dd}",
                    Start = $"{new DateTime(kid.gebdatum.Year, kid.gebdatum.Month, 1).AddMonths(1):yyyy-MM-dd}",
                    End = $"{kid.kz_bis:yyyy-MM-dd}",
                });
            }

            return children;
        }

        /// <summary>
        /// Builds a MarriagePartner in case of "Zivilstand" is in (Eingetragenepartnerschaft, registrierte Partnerschaft)
        /// </summary>
        private MarriagePartner GetMarriagePartner()
        {
            Logger.Debug($"Creating  {nameof(MarriagePartner)} for {_mitarbeiter}");

            // Reference day is the first day of the month in which the reporting range ends.
            var abrechnungsdatum = DataProvider.InputParams.Date.End.FirstDayOfMonth();

            // The partner is reported only when the civil state's valid-from date is set and lies
            // on or before that day.
            var validFromInRange = _mitarbeiter.ZivilStandGueltigAb != null &&
                                   abrechnungsdatum >= Convert.ToDateTime(_mitarbeiter.ZivilStandGueltigAb);

            if (!_istInPartnerschaft || !validFromInRange)
            {
                return null;
            }

            // Each partner field falls back to the passed-in record when the month record leaves
            // it blank.
            string name = _mitarbeiter.PartnerName.IsNullOrWhiteSpace()
                ? _mitarbeiterOriginal.PartnerName.SecureTrim()
                : _mitarbeiter.PartnerName.SecureTrim();
            
            string vorname = _mitarbeiter.PartnerVorname.IsNullOrWhiteSpace()
                ? _mitarbeiterOriginal.PartnerVorname.SecureTrim()
                : _mitarbeiter.PartnerVorname.SecureTrim();

            // Birth date follows the same rule: the month record first, the passed-in record when
            // it has none.
            DateTime? birthDate = _mitarbeiter.PartnerGebDatum ?? _mitarbeiterOriginal.PartnerGebDatum;
                
            var nr = _mitarbeiter.PartnerSozVersNr.SecureTrim().IsNullOrWhiteSpace()
                ? _mitarbeiterOriginal.PartnerSozVersNr.SecureTrim()
                : _mitarbeiter.PartnerSozVersNr.SecureTrim();

            // The check reads only the month record's number, not nr: an identification is emitted
            // only when that number, trimmed, has 16 characters and no "___", so a blank month
            // number means no identification even if nr came from the passed-in record.
            var checkNr = !string.IsNullOrEmpty(_mitarbeiter.PartnerSozVersNr) &&
                          _mitarbeiter.PartnerSozVersNr.SecureTrim().Length == 16 &&
                          !_mitarbeiter.PartnerSozVersNr.Contains("___");

            SocialInsuranceIdentification sozVersnr = null;
            if (checkNr)
            {
                sozVersnr = new SocialInsuranceIdentification
                {
                    SVASNumber = nr
                };
            }
            
            return new MarriagePartner
            {
                Lastname = name,
                Firstname = vorname,
                DateOfBirth = birthDate.HasValue ? $"{birthDate:yyyy-MM-dd}" : null,
                SocialInsuranceIdentification = sozVersnr,
                SeparateAddress = GetPartnerAddress(),
                Payment = GetPayment()
            };
        }

        /// <summary>
        /// Creates Payment for Partner
        /// </summary>
        private PartnerPayment GetPayment()
        {
            Logger.Debug($"Creating  {nameof(PartnerPayment)} for {_mitarbeiter}");
            // A payment requires the partner employment period to cover the end of the reporting
            // range.
            var isInRange = IsAbrechnungsInRange(DataProvider.InputParams.Date);

            // The first flag holds Partner_RentenBezueger and the second Partner_arbeitet, both
            // read from the passed-in record in the fallback scenario; with neither set there is
            // no payment.
            var arbeitetPartner = _isPartnerDataFallbackScenario ? _mitarbeiterOriginal.Partner_RentenBezueger : _mitarbeiter.Partner_RentenBezueger;
            var istRentenbezieherPartner = _isPartnerDataFallbackScenario ? Convert.ToBoolean(_mitarbeiterOriginal.Partner_arbeitet) : Convert.ToBoolean(_mitarbeiter.Partner_arbeitet);

            if (!isInRange || (!arbeitetPartner && !istRentenbezieherPartner))
            {
                return null;
            }

            var paymyPartner = new PartnerPayment();
            // The Annuity element is added only when the first flag is set and the second is not.
            if (arbeitetPartner && !istRentenbezieherPartner)
            {
                paymyPartner.Annuity = new Annuity();
            }

            var beschVon = _isPartnerDataFallbackScenario ? _mitarbeiterOriginal.Partner_BeschVon : _mitarbeiter.Partner_BeschVon;
            // Work details are added only when the employment start is set and not after the end
            // of the reporting range.
            var beschInRange = beschVon.HasValue && DataProvider.InputParams.Date.End >= beschVon.Value;

            if (beschInRange)
            {
                var workOrCompensatory = GetWorkOrCompensatory();
                // With both flags set the details go to WorkOrCompensatoryAndAnnuity, otherwise to
                // WorkOrCompensatory; the non-short-circuit & gives the same result as && here.
                if (arbeitetPartner & istRentenbezieherPartner)
                {
                    paymyPartner.WorkOrCompensatoryAndAnnuity = workOrCompensatory;
                }
                else
                {
                    paymyPartner.WorkOrCompensatory = workOrCompensatory;
                }
            }

            return paymyPartner;
        }

        /// <summary>
        /// Gets CantonAndEX for Heimatort
        /// </summary>
        private CantonAndEX GetCanton()
        {
            Logger.Debug($"Creating  {nameof(CantonAndEX)} for {_mitarbeiter}");
            // EX stays when there is no home place or its canton abbreviation does not convert.
            var cantonAndEx = CantonAndEX.EX;

            // The home place is read from the same record as the other partner employment fields.
            if (_isPartnerDataFallbackScenario)
            {
                if (_mitarbeiterOriginal.FK_PartnerHeimatort != null)
                {
                    var cantonAndExtmp =  TypeConverters.ConvertCantonAndEx(_mitarbeiterOriginal.FK_PartnerHeimatort.kt.SecureTrim());
                    if (cantonAndExtmp != null)
                    {
                        cantonAndEx = cantonAndExtmp.Value;
                    }
                } 
            }
            else
            {
                if (_mitarbeiter.FK_PartnerHeimatort != null)
                {
                    var cantonAndExtmp = TypeConverters.ConvertCantonAndEx(_mitarbeiter.FK_PartnerHeimatort.kt.SecureTrim());
                    if (cantonAndExtmp != null)
                    {
                        cantonAndEx = cantonAndExtmp.Value;
                    }
                }
            }
            
           
            return cantonAndEx;
        }

        /// <summary>
        /// Gets the <see cref="WorkOrCompensatory"/>
        /// </summary>
        private WorkOrCompensatory GetWorkOrCompensatory()
        {
            Logger.Debug($"Creating  {nameof(WorkOrCompensatory)} for {_mitarbeiter}");

            // Employment is Yes when Partner_Hauptbesch is set, read from the record chosen by the
            // fallback flag.
            var employment = _isPartnerDataFallbackScenario ? (Convert.ToBoolean(_mitarbeiterOriginal.Partner_Hauptbesch) ? Obbenix.Payroll.Swissdec.Employment.Yes : Obbenix.Payroll.Swissdec.Employment.No) : (Convert.ToBoolean(_mitarbeiter.Partner_Hauptbesch) ? Obbenix.Payroll.Swissdec.Employment.Yes : Obbenix.Payroll.Swissdec.Employment.No);
            // A null date interpolates to an empty string.
            var beschVon = _isPartnerDataFallbackScenario ? $"{_mitarbeiterOriginal.Partner_BeschVon:yyyy-MM-dd}" : $"{_mitarbeiter.Partner_BeschVon:yyyy-MM-dd}";
            var beschBis = _isPartnerDataFallbackScenario ? $"{_mitarbeiterOriginal.Partner_BeschBis:yyyy-MM-dd}" : $"{_mitarbeiter.Partner_BeschBis:yyyy-MM-dd}";

            return new WorkOrCompensatory
            {
                Employment = employment,
                Workplace = GetCanton(),
                Start = beschVon,
                End = beschBis,
            };
        }

        /// <summary>
        /// Checks if <see cref="IRange{T}" /> fits for <see cref="_mitarbeiter" />
        /// </summary>
        private bool IsAbrechnungsInRange(IRange<DateTime> abrechnungsdatum)
        {
            Logger.Debug($"Checking  {nameof(IsAbrechnungsInRange)} for {_mitarbeiter}");

            // In range means the start is missing or strictly before the range end, and the end is
            // missing or on or after the range end; && binds before ||. Example: start earlier in
            // the month with no end gives true, an end one day before the range end gives false.
            if (_isPartnerDataFallbackScenario)
            {
                if (_mitarbeiterOriginal.Partner_BeschVon.HasValue
                        && _mitarbeiterOriginal.Partner_BeschVon.Value < abrechnungsdatum.End || _mitarbeiterOriginal.Partner_BeschVon.HasValue == false)
                {
                    if (_mitarbeiterOriginal.Partner_BeschBis.HasValue
                            && _mitarbeiterOriginal.Partner_BeschBis.Value >= abrechnungsdatum.End || !_mitarbeiterOriginal.Partner_BeschBis.HasValue)
                    {
                        return true;
                    }
                }

                return false;
            }
            
            if (_mitarbeiter.Partner_BeschVon.HasValue
                    && _mitarbeiter.Partner_BeschVon.Value < abrechnungsdatum.End || _mitarbeiter.Partner_BeschVon.HasValue == false)
            {
                if (_mitarbeiter.Partner_BeschBis.HasValue
                        && _mitarbeiter.Partner_BeschBis.Value >= abrechnungsdatum.End || !_mitarbeiter.Partner_BeschBis.HasValue)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Gets an Address bases on the Partner-Data, via <see cref="DataProvider.LandBezeichnung" /> the country is specified.
        /// If the Partner-Data is empty, <see cref="sal_mitarbeiteradressen" /> with type "Partner" are used.
        /// </summary>
        private Obbenix.Payroll.Swissdec.Xml.Address GetPartnerAddress()
        {
            Logger.Debug($"Creating PartnerAddress for {_mitarbeiter}");
            // Street, ZIP code and place each fall back to the passed-in record when the month
            // record's value is blank.
            var strasse = _mitarbeiter.Partner_Strasse.IsNullOrWhiteSpace()
                ? _mitarbeiterOriginal.Partner_Strasse.SecureTrim()
                : _mitarbeiter.Partner_Strasse.SecureTrim();
            
            // The ZIP code of the month record's place is used only when it is non-blank; a
            // missing place gives false through ?? and selects the passed-in record's place.
            var plz = !_mitarbeiter.FK_PartnerOrt?.plz.SecureTrim().IsNullOrWhiteSpace() ?? false
                ? _mitarbeiter.FK_PartnerOrt?.plz.SecureTrim()
                : _mitarbeiterOriginal.FK_PartnerOrt?.plz.SecureTrim();
            
            var ort = !_mitarbeiter.FK_PartnerOrt?.ort.SecureTrim().IsNullOrWhiteSpace() ?? false
                ? _mitarbeiter.FK_PartnerOrt?.ort.SecureTrim()
                : _mitarbeiterOriginal.FK_PartnerOrt?.ort.SecureTrim();
            
            // This place record supplies the country key.
            var ortschaft = _mitarbeiter.FK_PartnerOrt ?? _mitarbeiterOriginal.FK_PartnerOrt;

            // The own address is used only with a non-blank street and a known place; otherwise
            // the employee's address of type Partner is used.
            if (!String.IsNullOrWhiteSpace(strasse)
                && ortschaft != null)
            {
                return new Obbenix.Payroll.Swissdec.Xml.Address
                {
                    Street = strasse,
                    ZIP_Code = plz,
                    City = ort,
                    Country = DataProvider.LandBezeichnung(ortschaft.key_plzortnr)
                };
            }

            // The fallback place is resolved again by its key through PlzOrtStruct, and the
            // country comes from that struct's key.
            sal_mitarbeiteradressen adr = DataProvider.Adresse(_mitarbeiter, Commons.AdressTyp.Partner);
            PlzOrtStruct plzOrt = DataProvider.PlzOrtStruct(adr.fk_plzort.key_plzortnr);
            var land = DataProvider.LandBezeichnung(plzOrt.key);
            return new Obbenix.Payroll.Swissdec.Xml.Address
            {
                Street = adr.strasse.SecureTrim(),
                ZIP_Code = plzOrt.plz.SecureTrim(),
                City = plzOrt.ort.SecureTrim(),
                Country = land
            };
        }
    }
}
