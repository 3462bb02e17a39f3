/*
 * Groups one employee's salary records for Swiss salary declarations and returns a flat list of
 * groups, each with its accounting period. A caller sets the records with Input, may choose
 * IgnoreCode, and then calls Process. Process first splits the records by StelleKey and orders
 * each Stelle's records by employment start. It then groups each Stelle's records by insurance and
 * period, and by Lohncode unless codes are ignored. The resulting groups from all Stellen are
 * concatenated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using NLog;
using MIVORIO.BIZ.SwissDecXml.Models;

namespace MIVORIO.BIZ.SwissDecXml
{
    public class SalaryDataGroupingProcessor
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Holds the list passed to Input. Process reads it without a null check, so Input must be
        /// called first or Process throws on _input.Count.
        /// </summary>
        private List<SalaryExtended> _input;
        /// <summary>
        /// Defaults to false, so grouping includes Lohncode unless IgnoreCode(true) is called.
        /// </summary>
        private bool _ignoreCode;

        protected ISwissdecDataProvider DataProvider;

        public SalaryDataGroupingProcessor(ISwissdecDataProvider dataProvider)
        {
            DataProvider = dataProvider;
        }

        /// <summary>
        /// Stores the caller's list by reference and returns this so calls can be chained before
        /// Process.
        /// </summary>
        public SalaryDataGroupingProcessor Input(List<SalaryExtended> input)
        {
            this._input = input;
            return this;
        }

        public SalaryDataGroupingProcessor IgnoreCode(bool ignoreCode)
        {
            this._ignoreCode = ignoreCode;
            return this;
        }

        public virtual List<SalaryGroup<SalaryExtended>> Process()
        {
            Logger.Debug($"Start grouping {_input.Count} salaries");

            var salariesByStelle = ItemsByStelle();

            var result = new List<SalaryGroup<SalaryExtended>>();
            foreach (var keyValuePair in salariesByStelle)
            {
                // Each Stelle is grouped separately, so records of different Stellen never share a
                // group even when their insurance and period match.
                var groups = _ignoreCode
                    ? _groupByPeriodsVers(keyValuePair.Value)
                    : _groupByPeriodsVersAndCode(keyValuePair.Value);

                result.AddRange(groups);
            }

            Logger.Debug($"Grouped salaries: {result.Count}");

            return result;
        }

        /// <summary>
        /// Returns the records of each StelleKey, ordered by StellenEintritt through the
        /// contiguous-period step.
        /// </summary>
        private Dictionary<int, List<SalaryExtended>> ItemsByStelle()
        {
            //get all items by stelle
            var itemsByStelle = _input
                .GroupBy(x => x.StelleKey)
                .ToDictionary(g => g.Key, gi => gi.ToList());

            //create new dict
            var salariesByStelle = new Dictionary<int, List<SalaryExtended>>();

            //check if no stellen given
            if (itemsByStelle.Count == 0)
            {
                //do group processing, it could be there are only lohnart related values in the import which don't have any Stellen-related data 
                salariesByStelle.Add(-1, _input);
                // GroupBy yields at least one group for any non-empty list, so this branch runs
                // only when _input is empty; Process then groups an empty list and returns no
                // groups.
                return salariesByStelle;
            }

            //loop over all stellen
            foreach (var stelle in itemsByStelle)
            {
                Logger.Debug($"Grouping salaries by Stelle {stelle.Key}: {stelle.Value.Count} salaries");

                //group salaries in contiguous stellen periods
                var contiguousStellenPeriods = _groupByContiguousStellePeriods(stelle.Value);

                // Only the order survives this flattening: the contiguous groups' own periods are
                // discarded and the records are concatenated back into one list per Stelle.
                var stelleItems = new List<SalaryExtended>();
                foreach (var contiguousSalary in contiguousStellenPeriods)
                {
                    stelleItems.AddRange(contiguousSalary.Salaries);
                }

                salariesByStelle.Add(stelle.Key, stelleItems);
            }
            return salariesByStelle;
        }

        //first step
        private readonly Func<List<SalaryExtended>, List<SalaryGroup<SalaryExtended>>> _groupByContiguousStellePeriods =
            input =>
            {
                Logger.Debug("Start grouping contiguous salaries");

                // The predicate links two neighbours in entry order when the earlier exit plus one
                // day equals the later entry, e.g. exit 31 Jan and entry 1 Feb; a null exit never
                // links.
                var contiguousGroups = input
                    .OrderBy(d => d.StellenEintritt)
                    .GroupWhile((previous, next) =>
                        previous.StellenAustritt != null && previous.StellenAustritt.Value.AddDays(1) == next.StellenEintritt)
                    .Select(group =>
                    {
                        // The period runs from the first record's entry to the last record's exit,
                        // so an open-ended last record gives a null end.
                        var groupPeriod = new AccountingPeriod(group.First().StellenEintritt, group.Last().StellenAustritt);
                        return new SalaryGroup<SalaryExtended>()
                        {
                            AccountingPeriod = groupPeriod,
                            Salaries = group.ToList()
                        };
                    })
                    .ToList();
                Logger.Debug($"Contiguous groups: {contiguousGroups.Count()}");
                return contiguousGroups;
            };

        private readonly Func<List<SalaryExtended>, List<SalaryGroup<SalaryExtended>>> _groupByPeriodsVersAndCode =
            input =>
            {
                Logger.Debug("Start grouping same period vers/lohncode groups");

                List<SalaryGroup<SalaryExtended>> sameVersCodeGroups;

                // With several distinct codes the key uses each record's own From/To; with one
                // code it uses the employment entry/exit dates instead.
                if (LohncodeHasChanged(input))
                {
                    // Ordering by Abrechnungsdatum before GroupBy keeps each group's salaries in
                    // settlement-date order, because LINQ GroupBy preserves source order within
                    // groups.
                    sameVersCodeGroups = input
                        .OrderBy(d => d.Abrechnungsdatum)
                        .GroupBy(x => new { x.VersicherungKey, x.From, x.To, x.Lohncode })
                        .Select(group =>
                        {
                            var groupPeriod = new AccountingPeriod(group.Key.From, group.Key.To);
                            return new SalaryGroup<SalaryExtended>()
                            {
                                AccountingPeriod = groupPeriod,
                                Salaries = group.ToList()
                            };
                        })
                        .ToList();
                }
                else
                {
                    sameVersCodeGroups = input
                       .OrderBy(d => d.Abrechnungsdatum)
                       .GroupBy(x => new { x.VersicherungKey, x.StellenEintritt, x.StellenAustritt, x.Lohncode })
                       .Select(group =>
                       {
                           var groupPeriod = new AccountingPeriod(group.Key.StellenEintritt, group.Key.StellenAustritt);
                           return new SalaryGroup<SalaryExtended>()
                           {
                               AccountingPeriod = groupPeriod,
                               Salaries = group.ToList()
                           };
                       })
                       .ToList();
                }

                Logger.Debug($"Same  period/vers/lohncode groups: {sameVersCodeGroups.Count()}");
                return sameVersCodeGroups;
            };

        /// <summary>
        /// Used when codes are ignored: records with the same insurance and employment entry/exit
        /// fall into one group whatever their Lohncode or From/To.
        /// </summary>
        private readonly Func<List<SalaryExtended>, List<SalaryGroup<SalaryExtended>>> _groupByPeriodsVers = input =>
        {
            Logger.Debug("Start grouping same period/vers groups");

            var samePeriodsGroups = input
                .OrderBy(d => d.Abrechnungsdatum)
                .GroupBy(x => new { x.VersicherungKey, x.StellenEintritt, x.StellenAustritt })
                .Select(group =>
                {
                    var groupPeriod = new AccountingPeriod(group.Key.StellenEintritt, group.Key.StellenAustritt);
                    return new SalaryGroup<SalaryExtended>()
                    {
                        AccountingPeriod = groupPeriod,
                        Salaries = group.ToList()
                    };
                })
                .ToList();

            Logger.Debug($"Same  period/vers groups: {samePeriodsGroups.Count()}");
            return samePeriodsGroups;
        };

        private static bool LohncodeHasChanged(IEnumerable<SalaryExtended> input)
        {
            // An empty input has zero distinct codes and returns false, as does any input whose
            // records all share one code, e.g. two records both with code 1000.
            return input.Select(x => x.Lohncode).Distinct().Count() > 1;
        }
    }
}
