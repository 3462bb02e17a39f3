/*
 * Extends the base salary grouping for old-age insurance. After the base processor has grouped
 * salaries, each group is checked for a change in pension status, detected through AHV-free
 * salaries. A group with a change is split into consecutive runs of months that share the same
 * AHV-free state. Every group gathered so far then has its accounting period rebuilt through
 * AccountingTimeBuilder.
 */
using System.Collections.Generic;
using System.Linq;
using Commons;
using NLog;
using MIVORIO.BIZ.SwissDecXml.Builders;
using MIVORIO.BIZ.SwissDecXml.Models;

namespace MIVORIO.BIZ.SwissDecXml
{
    public class AHVDataGroupingProcessor : SalaryDataGroupingProcessor
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// A salary counts as AHV-free only when its TypJahresAuswertung is set and equals
        /// AHV_Frei_Lohn.
        /// </summary>
        private readonly System.Func<SalaryExtended, bool> _isAhvFreiType = x => x.TypJahresAuswertung.HasValue && x.TypJahresAuswertung.Value == TypJahresAuswertung.AHV_Frei_Lohn;

        public AHVDataGroupingProcessor(ISwissdecDataProvider dataProvider) : base(dataProvider) { }

        public override List<SalaryGroup<SalaryExtended>> Process()
        {
            // The base grouping runs first; the pension split only refines the groups it returns.
            var retVal = base.Process();
            return Process4PensionStateChange(retVal);
        }

        private List<SalaryGroup<SalaryExtended>> Process4PensionStateChange(List<SalaryGroup<SalaryExtended>> items)
        {
            var retVal = new List<SalaryGroup<SalaryExtended>>();
            foreach (var item in items)
            {
                if (!HasRenteStatusChanged(item.Salaries))
                {
                    Logger.Debug("No pension status changed, continue..");
                    retVal.Add(item);
                    continue;
                }

                Logger.Debug("Pension status changed, add new accounting period");
                // Months are keyed by the month number of AbrechnungsDatum alone and sorted
                // ascending, so splitting follows calendar order within the group.
                var groupedByMonth = item.Salaries.GroupBy(x => x.Lohnlauf.AbrechnungsDatum.Month)
                    .ToDictionary(g => g.Key, g => g.ToList()).OrderBy(x => x.Key).ToList();

                SplitGroup4PensionStateChange(retVal, groupedByMonth);
                // Runs over all of retVal, so groups added earlier without a split also get their
                // accounting period rebuilt.
                SetAccountingPeriods(retVal);
            }

            Logger.Debug("New accounting period for pension status change added");
            return retVal;
        }

        private void SplitGroup4PensionStateChange(List<SalaryGroup<SalaryExtended>> retVal, List<KeyValuePair<int, List<SalaryExtended>>> groupedByMonth)
        {
            var hasAhvFreiSalaries = false;
            // The first group is added before the loop, so the first month's salaries always land
            // in it.
            var currentGroup = new SalaryGroup<SalaryExtended>();
            retVal.Add(currentGroup);

            foreach (var keyValuePair in groupedByMonth)
            {
                var newHasAhvFreiSalaries = keyValuePair.Value.Count(_isAhvFreiType) > 0;

                // The first month only sets the baseline. For example, months 1 and 2 without
                // AHV-free salaries and months 3 and 4 with them yield the groups [1,2] and [3,4],
                // while the pattern free, not free, free yields three groups.
                if (keyValuePair.Key == groupedByMonth.First().Key)
                {
                    hasAhvFreiSalaries = newHasAhvFreiSalaries;
                }

                if (hasAhvFreiSalaries != newHasAhvFreiSalaries)
                {
                    hasAhvFreiSalaries = newHasAhvFreiSalaries;
                    // The month's list becomes the new group's Salaries itself, and the following
                    // months with the same state are appended to that same list.
                    currentGroup = new SalaryGroup<SalaryExtended> { Salaries = keyValuePair.Value };
                    retVal.Add(currentGroup);
                }
                else
                {
                    currentGroup.Salaries.AddRange(keyValuePair.Value);
                }
            }
        }

        private void SetAccountingPeriods(IEnumerable<SalaryGroup<SalaryExtended>> salaries)
        {
            foreach (var group in salaries)
            {
                // A provisional period from the first salary's From to the last salary's To is set
                // before the group is handed to the builder. The built period then replaces it.
                group.AccountingPeriod = new AccountingPeriod(group.First.From, group.Last.To);
                group.AccountingPeriod = new AccountingTimeBuilder(DataProvider).UseSalary(group).Build();
            }
        }

        private bool HasRenteStatusChanged(IReadOnlyCollection<SalaryExtended> salaries)
        {
            // Compares distinct payroll runs with the number of distinct runs holding AHV-free
            // salaries. With 3 runs and 1 run holding AHV-free salaries the result is true; with 0
            // AHV-free salaries it is false; with 3 runs that all hold AHV-free salaries it is
            // false, because each run is counted once however many AHV-free salaries it holds.
            var countDistinctLohnlaeufe = salaries.Select(x => x.Lohnlauf.Id).Distinct().Count();
            var countAhvFrei = salaries.Where(_isAhvFreiType).Select(x => x.Lohnlauf.Id).Distinct().Count();
            return countAhvFrei != 0 && countDistinctLohnlaeufe != countAhvFrei;
        }
    }
}
