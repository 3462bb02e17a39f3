/*
 * Collects, for one employee and one canton, the withholding-tax records up to the current
 * reporting period and answers reporting questions about them. The constructor does the heavy work
 * once: it resolves the employee's latest position, filters code history and mutations by canton,
 * keeps all corrections, selects the salaries whose effective canton matches, and groups that
 * selection two ways. The other members read these lists, or the unfiltered QstData, against the
 * provider's InputParams.Date. Lists are built from that date at construction, while the
 * properties read it again each time they are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using NLog;
using MIVORIO.BIZ.SwissDecXml.Models;

namespace MIVORIO.BIZ.SwissDecXml
{
    public class QstKantonData
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly ISwissdecDataProvider _dataprovider;
        /// <summary>
        /// Unfiltered source data; IsQstRelevant and the canton-change checks read this rather than
        /// the canton-filtered lists.
        /// </summary>
        private readonly QstData _qstData;
        private readonly sal_burstelle _aktuelleBurStelle;
        /// <summary>
        /// Read by IsStelleAktiv. It must be resolved before the BUR position, whose lookup needs
        /// its Key_MaStelle.
        /// </summary>
        private readonly sal_xxmitarbeiterstelle _aktuelleStelle;

        /// <summary>
        /// True when a correction's canton differs from the canton of the code-history entry it
        /// refers to. A correction with no such history entry counts as no change.
        /// </summary>
        private readonly Func<sal_mitarbQstKorr, bool> _hadCantonChange =
            corr =>
            {
                var history = MitarbQSTKorrektur.GetBetrifftQstHistory(corr.fk_betrifftlohnlauf.key_Lohnlauf, corr.FK_Mitarbeiter.key_mitarbeiter);

                if (history == null)
                {
                    return false;
                }

                Logger.Debug($"HadCantonChange:{corr.fk_kanton} vs {history.fk_kanton}");

                return corr.fk_kanton != history.fk_kanton;
            };

        /// <summary>
        /// Compares the correction's own canton with the given one by FK_Kanton. The logged short
        /// names are only for tracing.
        /// </summary>
        private readonly Func<sal_kantone, sal_mitarbQstKorr, bool> IsOldKantonSameAsCurrent =
            (b, corr) =>
            {
                Logger.Debug(
                    $"IsOldKantonSameAsCurrent:{corr.fk_kanton} vs {b.FK_Kanton}");

                return corr.fk_kanton == b.FK_Kanton;
            };

        /// <summary>
        /// These range predicates test a record's payroll-run settlement date with
        /// InputParams.Date.InYearMonthRange.
        /// </summary>
        private readonly Func<ISwissdecDataProvider, QstSalaryExtended, bool> TillCurrentLL =
            (c, salary) => c.InputParams.Date.InYearMonthRange(salary.Abrechnungsdatum);

        private readonly Func<ISwissdecDataProvider, sal_mitarbQstELM, bool>
            MutationTillCurrentLL = (d, mutation) =>
                d.InputParams.Date.InYearMonthRange(mutation.fk_lohnlauf.abrechnungsdatum);

        private readonly Func<ISwissdecDataProvider, sal_mitarbQstCodeHist, bool>
            HistTillCurrentLL = (e, hist) => e.InputParams.Date.InYearMonthRange(hist.fk_lohnlauf.abrechnungsdatum);

        private readonly Func<ISwissdecDataProvider, sal_mitarbQstKorr, bool>
            CorrTillCurrentLL = (f, corr) => f.InputParams.Date.InYearMonthRange(corr.fk_lohnlauf.abrechnungsdatum);

        /// <summary>
        /// Decides which canton a salary belongs to. A correction wins only if it targets the
        /// salary's own payroll run and was itself settled within the input range. Example: a March
        /// salary corrected by an in-range April run counts under the correction's KantonKey, not
        /// the history's.
        /// </summary>
        private readonly Func<ISwissdecDataProvider, QstSalaryExtended, int> GetKanton =
            (g, salary) =>
            {
                if (salary.QstCorrection != null
                    && salary.QstCorrection.BetrifftLohnlauf.Id == salary.Lohnlauf.Id
                    && g.InputParams.Date.InYearMonthRange(
                        salary.QstCorrection.Lohnlauf.AbrechnungsDatum)
                )
                {
                    return salary.QstCorrection.KantonKey;
                }

                // With neither an applicable correction nor code history, the result is -1.
                return salary.QstCodeHistory?.KantonKey ?? -1;
            };

        public QstKantonData(ISwissdecDataProvider dataprovider, QstData data, sal_mitarbeiter mitarbeiter,
            sal_kantone canton)
        {
            Logger.Debug(
                $"Initializing QstKantonData for {mitarbeiter} and Kanton {canton.Kanton_kurz.SecureTrim()}");
            _dataprovider = dataprovider;
            _qstData = data;
            Canton = canton;
            Mitarbeiter = mitarbeiter;
            _aktuelleStelle =
                _dataprovider.GetLetzteStelleBisJahr(mitarbeiter.key_mitarbeiter, _dataprovider.InputParams.Date);
            _aktuelleBurStelle = _dataprovider.GetBURstelle(_aktuelleStelle.Key_MaStelle,
                _dataprovider.InputParams.Date);
            Logger.Debug(" =>Filtering CodeHistory");
            // Overload resolution picks the code-history Filter here, because data.CodeHistory is
            // a List; the mutations call below binds to the IReadOnlyCollection overload.
            CodeHistory = Filter(data.CodeHistory, canton);
            Logger.Debug(" =>Filtering Mutationen");
            Mutationen = Filter(data.Mutationen, canton);
            Logger.Debug(" =>Filtering Corrections");
            // Corrections are not narrowed to the canton. A null or empty source becomes an empty
            // list, so later members can use it directly.
            Corrections = data.Corrections.IsNullOrEmpty() ? Enumerable.Empty<sal_mitarbQstKorr>().ToList() : data.Corrections;
            Logger.Debug(" =>Filtering Salaries");
            // Salaries counted for this canton must be in range, and GetKanton must resolve them
            // to this canton, so corrections can move a salary in or out.
            Salaries = data.Salaries
                .Where(x => TillCurrentLL(_dataprovider, x) && GetKanton(_dataprovider, x) == canton.FK_Kanton)
                .ToList();
            Logger.Debug(" =>grouping Salaries for History");
            // Both groupings start from the same filtered Salaries with separate processor
            // instances. The recap one groups only by position and canton.
            GroupedSalaries4History = new QstSalaryDataGroupingProcessor(_dataprovider, mitarbeiter)
                .Input(Salaries)
                .Process();
            Logger.Debug(" =>grouping Salaries for Rekap");
            GroupedSalaries4Rekap = new QstSalaryDataGroupingProcessor(_dataprovider, mitarbeiter)
                .Input(Salaries)
                .GroupByStelleAndKantonOnly()
                .Process();
            Logger.Debug(" =>grouping Salaries with old kanton for Rekap with corrections");
            // Uses only the code-history canton and ignores corrections. A salary that a
            // correction moved away therefore still appears here for its former canton.
            SalariesWithOldKanton = data.Salaries
                .Where(x =>
                    x.QstCodeHistory != null &&
                    TillCurrentLL(_dataprovider, x) &&
                    x.QstCodeHistory.KantonKey == canton.FK_Kanton
                ).ToList();

            Logger.Debug(
                $"QstKantonData initialized for {Mitarbeiter} and Kanton {canton.Kanton_kurz.SecureTrim()}");
        }

        public List<QstSalaryExtended> Salaries { get; }

        public List<SalaryGroup<QstSalaryExtended>> GroupedSalaries4History { get; }

        public List<SalaryGroup<QstSalaryExtended>> GroupedSalaries4Rekap { get; }

        public sal_kantone Canton { get; }
        public sal_mitarbeiter Mitarbeiter { get; }
        public List<sal_mitarbQstELM> Mutationen { get; }

        public List<sal_mitarbQstCodeHist> CodeHistory { get; }

        public List<sal_mitarbQstKorr> Corrections { get; }
        public List<QstSalaryExtended> SalariesWithOldKanton { get; }

        /// <summary>
        /// Reportable for the current period only when the tax code applies to this canton in the
        /// reporting month and the position is active and not blocked.
        /// </summary>
        public bool IsEligibleForCurrent()
        {
            var liable = IsQstRelevant() && IsStelleAktiv();
            Logger.Debug($"Mitarbeiter {Mitarbeiter} is eligible for Current {liable}");
            return liable;
        }

        private bool IsQstRelevant()
        {
            // Searches the employee's full code history, not the canton-filtered one, and takes
            // the first entry whose run falls in the reporting month.
            var history = _qstData.CodeHistory.FirstOrDefault(x =>
                _dataprovider.InputParams.Date.InLohnlaufMeldeMonat(x.fk_lohnlauf.abrechnungsdatum)
            );

            // If no entry is found, the null-conditional comparison yields false, and the && stops
            // before history.fk_kanton is read.
            var liable = history?.FK_qst > 0 && Equals(history.fk_kanton, Canton?.Id);
            Logger.Debug(
                $"Mitarbeiter {Mitarbeiter} is QST relevant for Kt:{Canton?.Kanton_kurz} => {liable}(Abzug:{history?.FK_qst}, Kanton:{history?.fk_kanton})");

            return liable;
        }

        private bool IsStelleAktiv()
        {
            var blocked = Convert.ToBoolean(_aktuelleStelle.gesperrt);
            // A position counts as active if it is flagged active or its exit is cancelled. A
            // blocked flag overrides both.
            var active = Convert.ToBoolean(_aktuelleStelle.Stelle_Aktiv) ||
                         Convert.ToBoolean(_aktuelleStelle.austrittaufheben);

            Logger.Debug($"Mitarbeiter {Mitarbeiter}, Stelle=> Gesperrt:{blocked}, Aktiv:{active}");

            return active && !blocked;
        }

        /// <summary>
        /// Only mutations kept by the canton filter count, and their run must fall in the reporting
        /// month.
        /// </summary>
        public bool HasMutationInCurrentLL => !Mutationen.IsNullOrEmpty() && Mutationen.Any(x =>
            _dataprovider.InputParams.Date.InLohnlaufMeldeMonat(x.fk_lohnlauf.abrechnungsdatum)
        );

        public bool HasCorrectionsInCurrentLL => !Corrections.IsNullOrEmpty() && Corrections.Any(x =>
            _dataprovider.InputParams.Date.InLohnlaufMeldeMonat(x.fk_lohnlauf.abrechnungsdatum)
        );

        public bool HasCorrectionsTillCurrentLL
        {
            get
            {
                // The range spans year-to-date. If the period runs from March to May, it covers
                // the first day of the start year through the last day of May.
                var tillMeldeLLRange = new Range<DateTime>
                {
                    Start = _dataprovider.InputParams.Date.Start.FirstDayOfYear(),
                    End = _dataprovider.InputParams.Date.End.LastDayOfMonth()
                };

                return !Corrections.IsNullOrEmpty() && Corrections.Any(x =>
                    tillMeldeLLRange.InYearMonthRange(x.fk_lohnlauf.abrechnungsdatum)
                );
            }
        }

        /// <summary>
        /// Same test as HasCorrectionsTillCurrentLL, but skips corrections flagged VonKSTV.
        /// </summary>
        public bool HasCorrectionsNoKstvTllCurrentLL
        {
            get
            {
                var tillMeldeLLRange = new Range<DateTime>
                {
                    Start = _dataprovider.InputParams.Date.Start.FirstDayOfYear(),
                    End = _dataprovider.InputParams.Date.End.LastDayOfMonth()
                };

                return !Corrections.IsNullOrEmpty() && Corrections.Any(x =>
                    !x.VonKSTV && tillMeldeLLRange.InYearMonthRange(x.fk_lohnlauf.abrechnungsdatum)
                );
            }
        }

        /// <summary>
        /// Looks across all corrections for one settled year-to-date that changed the canton and
        /// whose canton is this one.
        /// </summary>
        public bool HadCantonCorrectionsTllCurrentLL()
        {
            var tillMeldeLLRange = new Range<DateTime>
            {
                Start = _dataprovider.InputParams.Date.Start.FirstDayOfYear(),
                End = _dataprovider.InputParams.Date.End.LastDayOfMonth()
            };

            return !_qstData.Corrections.IsNullOrEmpty() && _qstData.Corrections.Any(x =>
                _hadCantonChange(x) &&
                IsOldKantonSameAsCurrent(Canton, x) &&
                tillMeldeLLRange.InYearMonthRange(x.fk_lohnlauf.abrechnungsdatum)
            );
        }

        /// <summary>
        /// Returns the first correction that was settled year-to-date and targets a payroll run in
        /// the reporting month. It returns null when nothing matches.
        /// </summary>
        public sal_mitarbQstKorr GetCorrectionTillCurrentLL()
        {
            if (Corrections.IsNullOrEmpty())
            {
                return null;
            }

            var tillMeldeLLRange = new Range<DateTime>
            {
                Start = _dataprovider.InputParams.Date.Start.FirstDayOfYear(),
                End = _dataprovider.InputParams.Date.End.LastDayOfMonth()
            };

            return Corrections.FirstOrDefault(x =>
                tillMeldeLLRange.InYearMonthRange(x.fk_lohnlauf.abrechnungsdatum) &&
                _dataprovider.InputParams.Date.InLohnlaufMeldeMonat(x.fk_betrifftlohnlauf.abrechnungsdatum)
            );
        }

        /// <summary>
        /// Unlike HadCantonCorrectionsTllCurrentLL, this applies no date range, so canton-changing
        /// corrections from any run are returned.
        /// </summary>
        public List<sal_mitarbQstKorr> GetCantonCorrections()
        {
            return _qstData.Corrections.IsNullOrEmpty()
                ? new List<sal_mitarbQstKorr>()
                : _qstData.Corrections.Where(x =>
                    _hadCantonChange(x) &&
                    IsOldKantonSameAsCurrent(Canton, x)
                ).ToList();
        }

        /// <summary>
        /// Uses the end of the input period as the reference date.
        /// </summary>
        public int GetCurrentBurId()
        {
            return GetBurId(_dataprovider.InputParams.Date.End);
        }

        public int GetBurId(DateTime date)
        {
            return GetBurId(Mitarbeiter, date);
        }

        public override string ToString()
        {
            return $"QstKantonData[Mitarbeiter:{Mitarbeiter}, Kanton:{Canton}]";
        }

        private int GetBurId(sal_mitarbeiter mitarbeiter, DateTime date)
        {
            // The BUR number comes from the position found for the given date, not from the
            // position resolved in the constructor.
            var stelle = _dataprovider.FindBurStelle(mitarbeiter.key_mitarbeiter, date);
            return stelle.fk_bur.BUR_ID;
        }

        /// <summary>
        /// An entry needs an annual calculation, a non-empty tax code and a settlement date in the
        /// reporting month.
        /// </summary>
        private bool HasEntriesInCurrentLL =>
            !Salaries.IsNullOrEmpty() && Salaries.Any(x => x.JahresBerechnung != null &&
                                                           x.QstCodeHistory.QstCode.IsNotNullOrEmpty() &&
                                                           _dataprovider.InputParams.Date
                                                               .InLohnlaufMeldeMonat(x.Abrechnungsdatum));

        /// <summary>
        /// Type 0 and 1 mutations are kept only if their tax location maps to this canton. All
        /// other types are kept regardless of canton.
        /// </summary>
        private List<sal_mitarbQstELM> Filter(IReadOnlyCollection<sal_mitarbQstELM> mutationen, sal_kantone canton)
        {
            Logger.Debug(
                $"Filtering mutationen for {Mitarbeiter} and Kanton {canton.Kanton_kurz.SecureTrim()}");
            if (mutationen.IsNullOrEmpty())
            {
                return Enumerable.Empty<sal_mitarbQstELM>().ToList();
            }

            var qstOrteDb = GetOrtschaften(mutationen);
            // Keyed by location number. Only locations of in-range mutations are loaded, so a type
            // 0 or 1 mutation outside the range finds no mapping and is dropped.
            var mappings = qstOrteDb.ToDictionary(t => t.key_plzortnr);

            var list = new List<sal_mitarbQstELM>();
            list.AddRange(mutationen.Where(x => (x.Typ == 1 || x.Typ == 0) && (
                x.fk_qstort != null
                && mappings.ContainsKey(x.fk_qstort.Value)
                && canton.FK_Kanton == mappings[x.fk_qstort.Value].fk_kanton
            )));

            // Non-location types are appended after the location-based ones, so the result is not
            // in source order.
            list.AddRange(mutationen.Where(x => !(x.Typ == 1 || x.Typ == 0)));
            return list;
        }

        private List<sal_ortschaften> GetOrtschaften(IReadOnlyCollection<sal_mitarbQstELM> mutationen)
        {
            if (mutationen.IsNullOrEmpty())
            {
                return Enumerable.Empty<sal_ortschaften>().ToList();
            }

            // Requests each location once by passing distinct keys from mutations that have a
            // location and fall within the input range.
            var list = _dataprovider.GetOrtschaften(mutationen
                .Where(x => x.fk_qstort.HasValue && MutationTillCurrentLL(_dataprovider, x))
                .Select(x => x.fk_qstort.Value).Distinct().ToList());

            Logger.Debug($"Ortschaften aus mutationen {string.Join(",", list)}");

            return list;
        }

        private List<sal_mitarbQstCodeHist> Filter(List<sal_mitarbQstCodeHist> history, sal_kantone canton)
        {
            Logger.Debug(
                $"Filtering History for {Mitarbeiter} and Kanton {canton.Kanton_kurz.SecureTrim()}");

            if (history.IsNullOrEmpty())
            {
                return Enumerable.Empty<sal_mitarbQstCodeHist>().ToList();
            }

            // Keeps entries with a positive tax code, a canton equal to this one, and a run within
            // the input range.
            return new List<sal_mitarbQstCodeHist>(history.Where(x =>
                x.FK_qst > 0 && x.fk_kanton != null
                             && canton.FK_Kanton ==
                             x.fk_kanton
                             && HistTillCurrentLL(_dataprovider, x)
            ));
        }
    }
}
