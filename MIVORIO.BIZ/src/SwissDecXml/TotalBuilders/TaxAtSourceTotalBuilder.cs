/*
 * Aggregates withholding-tax salary records into one totals entry per institution reference. The
 * constructor parses each salary into an internal record and merges its corrections and confirmed
 * corrections per month. Build then groups those records by institution and sums three things:
 * current-month amounts, cumulative recapitulation amounts and per-month corrections. Commission
 * on each tax amount uses a percentage rate that the data provider looks up for the canton read
 * from the institution reference. Parsing happens once at construction, so Build works on that
 * snapshot of the salaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using NLog;
using Obbenix.Payroll.Swissdec.Xml;
using MIVORIO.BIZ.SwissDecXml.Models;

namespace MIVORIO.BIZ.SwissDecXml.TotalBuilders {
    internal class TaxAtSourceTotalBuilder {
        /// <summary>
        /// Parsed records, materialized once in the constructor; Build groups them by institution
        /// reference.
        /// </summary>
        private readonly IEnumerable<QstSalaryTotalData> _data;
        private readonly ISwissdecDataProvider _dataProvider;

        /// <summary>
        /// _dataProvider must be assigned before Parse runs, because Parse calls the provider for
        /// every salary to look up its rate.
        /// </summary>
        internal TaxAtSourceTotalBuilder(ISwissdecDataProvider dataProvider, IEnumerable<TaxAtSourceSalary> salaries) {
            _dataProvider = dataProvider;
            _data = Parse(salaries);
        }

        public List<TaxAtSourceTotals> Build() {
            Logger.Debug("Converting data as TaxAtSourceTotals");

            var result = new List<TaxAtSourceTotals>();

            // Each key is an institution reference, and its value holds all parsed salary records
            // for it.
            var dateDict = _data
                .GroupBy(x => x.InstitutionIdRef)
                .ToDictionary(g => g.Key, g => g.ToList());

            foreach (var instrIdRef in dateDict) {
                // The rate is looked up again from the group key rather than read from the
                // records' stored Ansatz.
                var ansatz = GetAnsatz(instrIdRef.Key);
                var totalTaxableEarning = instrIdRef.Value.Sum(x => x.TaxableEarning);
                var totalTaxAtSource = instrIdRef.Value.Sum(x => x.TaxAtSource);
                // Salaries without recapitulations carry null here, so they are filtered out
                // before flattening.
                var recapitulations = instrIdRef.Value
                    .Where(x => x.Recapitulations.IsNotNullOrEmpty()).SelectMany(x => x.Recapitulations).ToList();

                // An institution with no recapitulation on any of its salaries gets no totals
                // entry at all, even if it has current-month amounts or corrections.
                if (!recapitulations.IsNullOrEmpty()) {
                    var totalTaxableEarningCumulative = recapitulations.Sum(x => x.TaxableEarningCumulative);
                    var totalTaxAtSourceCumulative = recapitulations.Sum(x => x.TaxAtSourceCumulative);

                    var corrections = Corrections(instrIdRef.Value, ansatz);

                    // The month of the first record stands for the whole group. The year period
                    // comes from the provider's input date range, not from the recapitulation
                    // periods.
                    var t = new TaxAtSourceTotals {
                        InstitutionIDRef = instrIdRef.Key,
                        CorrectionMonth = corrections,

                        TotalMonth = new TaxAtSourceTotalsMonth {
                            TotalTaxableEarning = Utils.FormatZeroIfNull(totalTaxableEarning),
                            TotalCommission = Utils.FormatZeroIfNull(Commission(ansatz, totalTaxAtSource)),
                            TotalTaxAtSource = Utils.FormatZeroIfNull(totalTaxAtSource),

                            CurrentMonth = string.Format("{0:yyyy-MM}", instrIdRef.Value.First().Month)
                        },
                        TotalYear = new TaxAtSourceTotalsPeriod {
                            Period = new TimePeriod {
                                @from = string.Format("{0:yyyy-MM-dd}", _dataProvider.InputParams.Date.Start),
                                until = string.Format("{0:yyyy-MM-dd}", _dataProvider.InputParams.Date.End),
                            },
                            TotalCommission = Utils.FormatZeroIfNull(Commission(ansatz, totalTaxAtSourceCumulative)),
                            TotalTaxAtSource = Utils.FormatZeroIfNull(totalTaxAtSourceCumulative),
                            TotalTaxableEarning = Utils.FormatZeroIfNull(totalTaxableEarningCumulative)
                        }
                    };

                    result.Add(t);
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the two characters after the first as the canton short name: a reference made of
        /// 'X', 'AB' and further characters gives 'AB'. A reference shorter than three characters
        /// makes Substring throw ArgumentOutOfRangeException. Null or empty references yield null.
        /// </summary>
        private sal_kantone GetKantonFromInstIdRef(string instIdRef) {
            if (instIdRef.IsNullOrEmpty()) {
                return null;
            }

            var shortName = instIdRef.Substring(1, 2);

            return _dataProvider.GetKanton(shortName);
        }

        /// <summary>
        /// For each corrected month, subtracts the old sums (after ChangeSign) from the new sums
        /// and applies the commission rate to the resulting tax difference.
        /// </summary>
        private List<TaxAtSourceTotalsCorrectionMonth> Corrections(List<QstSalaryTotalData> items, double ansatz) {
            Logger.Debug("Parsing QstSalaryTotalData for corrections");

            // Build only passes non-empty groups, so it never receives this null.
            if (items.IsNullOrEmpty()) {
                return null;
            }

            var result = new List<TaxAtSourceTotalsCorrectionMonth>();

            // Several salaries can correct the same month; their entries are merged here into one
            // correction month.
            var grouped = items
                .Where(x => x.Corrections.IsNotNullOrEmpty())
                .SelectMany(x => x.Corrections)
                .GroupBy(x => x.Month)
                .ToDictionary(g => g.Key, g => g.ToList());

            foreach (var kvp in grouped) {
                var totalTaxAtSourceNew = kvp.Value.Sum(x => x.TaxAtSourceNew);
                // Old amounts pass through ChangeSign and are then subtracted from the new amounts
                // below.
                var totalTaxAtSourceOld = kvp.Value.Sum(x => x.TaxAtSourceOld).ChangeSign();
                var totalTaxableEarningNew = kvp.Value.Sum(x => x.TaxableEarningNew);
                var totalTaxableEarningOld = kvp.Value.Sum(x => x.TaxableEarningOld).ChangeSign();

                var totalTaxAtSource = totalTaxAtSourceNew - totalTaxAtSourceOld;
                // Same formula as Commission.
                var totalCommission = ansatz / 100d * totalTaxAtSource;

                var correctionMonth = new TaxAtSourceTotalsCorrectionMonth {
                    Month = string.Format("{0:yyyy-MM}", kvp.Key),
                    TotalCommission = Utils.FormatZeroIfNull(totalCommission),
                    TotalTaxAtSource = Utils.FormatZeroIfNull(totalTaxAtSourceNew - totalTaxAtSourceOld),
                    TotalTaxableEarning = Utils.FormatZeroIfNull(totalTaxableEarningNew - totalTaxableEarningOld)
                };

                result.Add(correctionMonth);
            }

            return result;
        }

        /// <summary>
        /// Each salary becomes one record. The ToList at the end makes the rate lookups and parsing
        /// run once here rather than on every enumeration of _data.
        /// </summary>
        private IEnumerable<QstSalaryTotalData> Parse(IEnumerable<TaxAtSourceSalary> salaries) {
            Logger.Debug("Parsing TaxAtSourceSalary");

            var result = salaries.Select(salary => {
                var ansatz = GetAnsatz(salary.InstitutionIDRef);
                var parsedCorrections = ParseCorrections(salary);
                var parsedCorrectionsConfirmed = ParseCorrectionsConfirmed(salary);

                // Merges both correction lists so each month appears only once per salary.
                var combinedCorrections = AggregateCorrections(parsedCorrections, parsedCorrectionsConfirmed);

                return new QstSalaryTotalData {
                    Month = salary.CurrentMonth.ParseDate("yyyy-MM"),
                    Ansatz = ansatz,
                    InstitutionIdRef = salary.InstitutionIDRef,
                    TaxAtSource = salary.Current?.TaxAtSource.ToDouble() ?? 0,
                    TaxableEarning = salary.Current?.TaxableEarning.ToDouble() ?? 0,
                    Corrections = combinedCorrections,
                    Recapitulations = ParseRecapitulations(salary)
                };
            });

            return result.ToList();
        }

        /// <summary>
        /// Resolves the canton from the institution reference and asks the provider for that
        /// canton's commission rate, a percentage as used by Commission.
        /// </summary>
        private double GetAnsatz(string instRefId) {
            var kanton = GetKantonFromInstIdRef(instRefId);
            if (kanton == null) {
                return 0;
            }
            return _dataProvider.GetAnsatzCommission(kanton.Id);
        }

        /// <summary>
        /// The rate is a percentage: rate 3 and amount 1000 give 3 / 100 * 1000 = 30.
        /// </summary>
        private double Commission(double ansatz, double input) {
            return ansatz / 100d * input;
        }

        /// <summary>
        /// Returns null, not an empty list, when a salary has no recapitulations; Build filters
        /// such salaries out.
        /// </summary>
        private List<QstSalaryTotalRecapitulation> ParseRecapitulations(TaxAtSourceSalary salary) {
            Logger.Debug("Parsing TaxAtSourceSalary Recapitulations");

            if (salary.Recapitulation.IsNullOrEmpty()) {
                return null;
            }

            var result = new List<QstSalaryTotalRecapitulation>();

            foreach (var taxAtSourceRecapitulation in salary.Recapitulation) {
                Logger.Debug($"Parsing recapitulations {taxAtSourceRecapitulation.Period}");

                var recapitulation = new QstSalaryTotalRecapitulation {
                    TaxableEarningCumulative = taxAtSourceRecapitulation.TaxableEarningCumulative.ToDouble() ?? 0,
                    TaxAtSourceCumulative = taxAtSourceRecapitulation.TaxAtSourceCumulative.ToDouble() ?? 0
                };

                result.Add(recapitulation);
            }

            return result;
        }

        /// <summary>
        /// Returns an empty list when there are no corrections, so AggregateCorrections can copy
        /// and concatenate it without null checks.
        /// </summary>
        private List<QstSalaryTotalCorrectionData> ParseCorrections(TaxAtSourceSalary salary) {
            Logger.Debug("Parsing TaxAtSourceSalary Corrections");

            if (salary.Correction.IsNullOrEmpty()) {
                return new List<QstSalaryTotalCorrectionData>();
            }

            var result = new List<QstSalaryTotalCorrectionData>();

            foreach (var correction in salary.Correction) {
                Logger.Debug("Parsing corrections " + correction.Month);

                result.Add(new QstSalaryTotalCorrectionData {
                    Month = correction.Month.ParseDate("yyyy-MM"),
                    TaxableEarningNew = correction.New?.TaxableEarning.ToDouble() ?? 0,
                    TaxAtSourceNew = correction.New?.TaxAtSource.ToDouble() ?? 0,
                    TaxableEarningOld = correction.Old?.TaxableEarning.ToDouble() ?? 0,
                    TaxAtSourceOld = correction.Old?.TaxAtSource.ToDouble() ?? 0,
                });
            }

            return result;
        }

        /// <summary>
        /// Confirmed corrections carry only the confirmed amounts, stored as the new side; the old
        /// side stays 0.
        /// </summary>
        private List<QstSalaryTotalCorrectionData> ParseCorrectionsConfirmed(TaxAtSourceSalary salary) {
            Logger.Debug("Parsing TaxAtSourceSalary Corrections confirmed");

            if (salary.CorrectionConfirmed.IsNullOrEmpty()) {
                return new List<QstSalaryTotalCorrectionData>();
            }

            var result = new List<QstSalaryTotalCorrectionData>();

            foreach (var correctionConfirmed in salary.CorrectionConfirmed) {
                Logger.Debug("Parsing CorrectionConfirmed: " + correctionConfirmed.Month);

                result.Add(new QstSalaryTotalCorrectionData {
                    Month = correctionConfirmed.Month.ParseDate("yyyy-MM"),
                    TaxableEarningNew = correctionConfirmed.TaxableEarning.ToDouble() ?? 0,
                    TaxAtSourceNew = correctionConfirmed.TaxAtSource.ToDouble() ?? 0
                });
            }

            return result;
        }

        /// <summary>
        /// Concatenates both lists into a new list, leaving the inputs untouched, and sums each
        /// field per month. For example, a correction with new tax 100 and a confirmed correction
        /// with tax 20 for the same month become one entry with TaxAtSourceNew 120.
        /// </summary>
        private List<QstSalaryTotalCorrectionData> AggregateCorrections(List<QstSalaryTotalCorrectionData> corrections, List<QstSalaryTotalCorrectionData> correctionsConfirmed) {
            Logger.Debug("Aggregating corrections");

            var copySource = new List<QstSalaryTotalCorrectionData>(corrections);

            copySource.AddRange(correctionsConfirmed);

            var combined = copySource
                .GroupBy(x => x.Month)
                .Select(g => new QstSalaryTotalCorrectionData {
                    Month = g.Key,
                    TaxAtSourceOld = g.Sum(x => x.TaxAtSourceOld),
                    TaxableEarningNew = g.Sum(x => x.TaxableEarningNew),
                    TaxableEarningOld = g.Sum(x => x.TaxableEarningOld),
                    TaxAtSourceNew = g.Sum(x => x.TaxAtSourceNew)
                });

            return combined.ToList();
        }

        /// <summary>
        /// One parsed salary: its current-month amounts plus its per-month corrections and
        /// cumulative recapitulations. Recapitulations is null when the salary has none.
        /// </summary>
        private class QstSalaryTotalData {
            public string InstitutionIdRef { get; set; }
            public double TaxAtSource { get; set; }
            public double TaxableEarning { get; set; }
            public double Ansatz { get; set; }
            public DateTime Month { get; set; }
            public List<QstSalaryTotalCorrectionData> Corrections { get; set; }
            public List<QstSalaryTotalRecapitulation> Recapitulations { get; set; }

            public override string ToString() {
                return $"QstSalaryTotalData[InstitutionIdRef:{InstitutionIdRef}, Month:{Month}, TaxAtSource:{TaxAtSource}, TaxableEarning:{TaxableEarning}]";
            }
        }

        /// <summary>
        /// Cumulative year-to-date amounts from one recapitulation period of a salary.
        /// </summary>
        private class QstSalaryTotalRecapitulation {
            public double TaxableEarningCumulative { get; set; }
            public double TaxAtSourceCumulative { get; set; }

            public override string ToString() {
                return
                    $"QstSalaryTotalRecapitulation[TaxableEarningCumulative:{TaxableEarningCumulative}, TaxAtSourceCumulative:{TaxAtSourceCumulative}]";
            }
        }

        /// <summary>
        /// Amounts before and after a correction for one month; for confirmed corrections only the
        /// new amounts are set.
        /// </summary>
        private class QstSalaryTotalCorrectionData {
            public DateTime Month { get; set; }
            public double TaxAtSourceOld { get; set; }
            public double TaxableEarningOld { get; set; }
            public double TaxAtSourceNew { get; set; }
            public double TaxableEarningNew { get; set; }

            public override string ToString() {
                return
                    $"QstSalaryTotalCorrectionData[Month:{Month}, TaxAtSourceOld:{TaxAtSourceOld}, TaxAtSourceNew:{TaxAtSourceNew},TaxableEarningOld:{TaxableEarningOld}, TaxableEarningNew:{TaxableEarningNew}]";
            }
        }

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    }

}
