/*
 * Splits one employee's withholding-tax salary records into reporting groups in three stages
 * driven by Process. First the records are split by StelleKey. Next, each position's records are
 * cut into runs of consecutive billing months, and each run is cut again into periods bounded by
 * tax entry and exit mutations. Every resulting period is then split by canton, tax code and
 * number of children, or by canton alone after GroupByStelleAndKantonOnly, and each group's period
 * is narrowed by GetAccountingPeriod. Input must be called before Process, and the data provider's
 * input date range fills in period bounds that are null.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Commons;
using NLog;
using MIVORIO.BIZ.SwissDecXml.Models;

namespace MIVORIO.BIZ.SwissDecXml
{
    /// <summary>
    /// Configuration methods return the same instance, so calls can be chained before Process, and
    /// the settings persist across later Process calls.
    /// </summary>
    public class QstSalaryDataGroupingProcessor
    {
        /// <summary>
        /// Set only through Input; Process reads its Count without a null check, so Input is a
        /// precondition of Process.
        /// </summary>
        private List<QstSalaryExtended> _input;

        /// <summary>
        /// Only InputParams.Date Start and End are read here, as fallbacks in GetAccountingPeriod
        /// when a parent period has no From or To.
        /// </summary>
        protected ISwissdecDataProvider DataProvider;

        private readonly sal_mitarbeiter _mitarbeiter;

        /// <summary>
        /// Nothing in this class resets it, so once set every later Process call on this instance
        /// splits the final groups by canton only.
        /// </summary>
        private bool _groupByStelleAndKantonOnly;

        /// <summary>
        /// True when next is billed in the same month as previous, or in the month right after it:
        /// the day after previous month's last day must equal the first day of next's month.
        /// Example: 31.03 then 30.04 stay together, 31.03 then 31.05 start a new run, and 31.12
        /// then 31.01 of the next year stay together.
        /// </summary>
        private static readonly Func<QstSalaryExtended, QstSalaryExtended, bool> Contiguous = (previous, next) =>  
            previous.Abrechnungsdatum.SameMonthAndYear(next.Abrechnungsdatum) 
            || previous.Abrechnungsdatum.LastDayOfMonth().AddDays(1).SameDayMonthAndYear( next.Abrechnungsdatum.FirstDayOfMonth());
           

        private static readonly NLog.ILogger Logger = LogManager.GetCurrentClassLogger();

        public QstSalaryDataGroupingProcessor(ISwissdecDataProvider dataProvider , sal_mitarbeiter mitarbeiter)
        {
            DataProvider = dataProvider;
            _mitarbeiter = mitarbeiter;
        }



        /// <summary>
        /// The QstCodeHistory accountingPeriod could be 01.01.2014-31.12.2014, while the salary's accountingPeriod could be 3.3.2014-31.3.2014
        /// Meaning the salary was processed during the year, but apparently no new QstCode was found so the old one was saved
        /// In such case, we must only use the qstCode from 1.3.2014 to 31.3.2014
        /// So we could already group really ordered by this
        /// </summary>
        private readonly Func<QstSalaryExtended, string> QstCodeExtractor = (salary) => salary.QstCorrection != null && salary.QstCorrection.BetrifftLohnlauf.Id == salary.Lohnlauf.Id 
            ? salary.QstCorrection.QstCode.NewValue 
            : salary.QstCodeHistory.QstCode;

        /// <summary>
        /// Like the code extractor, this prefers the correction's value only when the correction
        /// targets the same payroll run (Lohnlauf Id) as this salary; otherwise the QstCodeHistory
        /// value is used, so a correction made for another run never changes this salary's
        /// grouping.
        /// </summary>
        private readonly Func<QstSalaryExtended, int> QstKinderExtractor = (salary) => 
            salary.QstCorrection != null && salary.QstCorrection.BetrifftLohnlauf.Id == salary.Lohnlauf.Id 
                ? salary.QstCorrection.Kinder.NewValue 
                : salary.QstCodeHistory.Kinder;

        private readonly Func<QstSalaryExtended, int?> QstKantonExtractor = (salary) => salary.QstCorrection != null && salary.QstCorrection.BetrifftLohnlauf.Id == salary.Lohnlauf.Id 
            ? salary.QstCorrection.KantonKey 
            : salary.QstCodeHistory.KantonKey;


        /// <summary>
        /// Switches the final split to canton only, ignoring tax code and children, and returns
        /// this instance for chaining.
        /// </summary>
        public QstSalaryDataGroupingProcessor GroupByStelleAndKantonOnly()
        {
            _groupByStelleAndKantonOnly = true;
            return this;

        }


        /// <summary>
        /// Stores the list reference as given; Process later reads this same list.
        /// </summary>
        public QstSalaryDataGroupingProcessor Input(List<QstSalaryExtended> input) {
            _input = input;
            return this;
        }


        /// <summary>
        /// Each StelleKey is processed on its own, so billing runs and mutation periods never mix
        /// records from different positions; the result concatenates the groups in the order the
        /// dictionary yields the positions.
        /// </summary>
        public virtual List<SalaryGroup<QstSalaryExtended>> Process()
        {
            Logger.Debug($"Start grouping {_input.Count} qst salaries");

            //Important: must do this first group, so that we do not process the salaries from previous stellen, in the same range
            //Or we might get wrong qst codes
            var groups = GroupItemsByStelle();

            var finals = new List<SalaryGroup<QstSalaryExtended>>();

            foreach (var pair in groups)
            {
                foreach (var salaryGroup in GroupByQSTPeriods(pair.Value))
                {
                    finals.AddRange(GroupByKantonAndOrCode(salaryGroup));
                }
            }

            Logger.Debug($"Grouped salaries: {finals.Count}");

            return finals;
        }


        /// <summary>
        /// Cuts the records into runs of consecutive billing months, then replaces each run with
        /// the periods found from its mutations; a run for which ParseQstPeriods gives null or an
        /// empty list adds no group, so its salaries are left out of the result.
        /// </summary>
        private List<SalaryGroup<QstSalaryExtended>> GroupByQSTPeriods(List<QstSalaryExtended> source)
        {
            Logger.Debug("Start grouping by periods");

            var groups = new List<SalaryGroup<QstSalaryExtended>>();
           
            var ordered = source.OrderBy(x => x.Abrechnungsdatum).ToList();
            foreach (var group in _groupByContiguousAbrechnungsPeriods(DataProvider, ordered))
            {
                var qstGroups = ParseQstPeriods(group.Salaries);
                if (qstGroups.IsNotNullOrEmpty()) {
                    groups.AddRange(qstGroups);
                }
            }
            Logger.Debug("Grouping by periods finished");

            return groups;
        }


        /// <summary>
        /// 每个Group的accountingPeriod的定义是从群组的第一个Qst Entry的日期到最后一个Qst Exit的日期
        /// Qst entry的定义是mutation的typ为0， reason不为2,的第一个salary的月份的第一天
        /// -> accountingPeriod.From = First(qstentry).month.firstday
        /// Qst exit的定义是mutation的typ为1,reason不为17的最后一个salary的月份的一后一天
        /// </summary>
        /// <param name="groupSalaries"></param>
        /// <returns></returns>
        private List<SalaryGroup<QstSalaryExtended>> ParseQstPeriods(List<QstSalaryExtended> groupSalaries) {

            Logger.Debug("Start parsing mutations for qst periods");
            var mutationPeriods = IteratePeriods(groupSalaries);

            var output = new List<SalaryGroup<QstSalaryExtended>>();

            // Reached when IteratePeriods returns null or an empty list; this fallback again takes
            // only salaries with a JahresBerechnung, and without any it returns null, which the
            // caller skips.
            if (mutationPeriods.IsNullOrEmpty()) {
                Logger.Debug("No qst- entry/exit found, returning");
                //We are doing a yearcalc but the mitarbeiter never entered or exit anything during the whole year
                //In such case we need to create a SINGLE qst group with the whole accountingperiod 1.1.year - 31.12.year
                var yearcalcPeriod = groupSalaries.Where(x => x.JahresBerechnung != null).OrderBy(x => x.Abrechnungsdatum).ToList();

                if (yearcalcPeriod.IsNullOrEmpty()){ return null; }

                return new List<SalaryGroup<QstSalaryExtended>> {
                    new SalaryGroup<QstSalaryExtended>
                    {
                        // The period runs from the first yearcalc salary's AccountingPeriod.From
                        // to the last one's To in billing order, and only yearcalc salaries are
                        // put in this group.
                        AccountingPeriod = new AccountingPeriod(yearcalcPeriod.First().AccountingPeriod.From,
                            yearcalcPeriod.Last().AccountingPeriod.To),
                        Salaries = yearcalcPeriod.ToList()
                    }
                };
            }


            // A salary goes into every period whose month range contains its billing date, so
            // salaries outside all periods are dropped and a salary can appear twice when two
            // periods share a month.
            foreach (var period in mutationPeriods)
            {
                output.Add(
                          new SalaryGroup<QstSalaryExtended>
                          {
                              AccountingPeriod = period,
                              Salaries = groupSalaries
                                  .Where(x => x.Abrechnungsdatum.InYearMonthRange(period.From, period.To))
                                  .OrderBy(x => x.Abrechnungsdatum).ToList(),
                          });
            }

            Logger.Debug($"Found {mutationPeriods.Count} qst periods");

            return output;
        }


        /// <summary>
        /// Builds tax periods from the entry and exit mutations carried by the salaries; each proxy
        /// keeps the AccountingPeriod of the salary that carried the mutation, and that period
        /// supplies the open end when only one side of a period is known.
        /// </summary>
        private List<AccountingPeriod> IteratePeriods (List<QstSalaryExtended> salaries)
        {
            Logger.Debug("Start Iterating mutation's periods");
            /* Need also to take the actual from/to from the salary's accounting period*/

            //We select the Mutation from the Salary, not the actual mutation
            //We select also the AccountingPeriod from the salary so that we can use it (from to) if needed
            //We need to get distinct by mutation's ID
            var mutationProxies = salaries
                .Where(x => x.Mutation != null && (IsEintrittMutation(x.Mutation) || IsAustrittMutation(x.Mutation)))
                .Select(x => new MutationProxy {Mutation = x.Mutation, AccountingPeriod = x.AccountingPeriod})
                .FilterDuplicates(x => x.Mutation.Id).OrderBy(x => x.Mutation.GültigAb).ToList();

            // With no entry or exit mutation, a single yearcalc range is returned instead, or null
            // when no salary has a JahresBerechnung.
            if (mutationProxies.IsNullOrEmpty())
            {
                //We are doing a yearcalc but the mitarbeiter never entered or exit anything during the whole year
                //In such case we need to create a SINGLE qst group with the whole accountingperiod 1.1.year - 31.12.year
                var yearcalcPeriod = salaries.Where(x => x.JahresBerechnung != null).OrderBy(x => x.Abrechnungsdatum).ToList();
                if (yearcalcPeriod.IsNotNullOrEmpty())
                {
                    return new List<AccountingPeriod> {new AccountingPeriod(yearcalcPeriod.First().AccountingPeriod.From,
                        yearcalcPeriod.Last().AccountingPeriod.To)
                    };
                }
                return null;
            }



            // The filter above leaves only entries and exits, so this branch always returns.
            // Example: an exit with GültigAb 15.06 on a salary whose period starts 01.06 gives
            // 01.06–30.06; an entry with GültigAb 10.03 on a salary whose period ends 31.03 gives
            // 10.03–31.03. Each case reads .Value, so the carrying salary's bound must be set.
            if (mutationProxies.Count == 1) {//Exactly one
                var singleMutation = mutationProxies.First();
                if (IsAustrittMutation(singleMutation.Mutation)) {
                    return new List<AccountingPeriod> {
                        new AccountingPeriod(singleMutation.AccountingPeriod.From.Value.FirstDayOfMonth(), ConvertMutationTo(singleMutation.Mutation))
                    };
                }
                else if (IsEintrittMutation(singleMutation.Mutation)) { 
                    return new List<AccountingPeriod> {
                        new AccountingPeriod(singleMutation.Mutation.GültigAb, singleMutation.AccountingPeriod.To.Value)
                    };
                }
            }

            //Lets iterate the mutations. If we have more than one mutation the qst periods should not be 'complete' from 1.to31.12 (NO YEARCALC case)
            //But this scenario is possible : 

            //Eintritt 1.5.2014, first salary processed 31.5.2014 (as lohnlauf)

            List<AccountingPeriod> qstPeriods = new List<AccountingPeriod>();

            // first = prev, last= next
            mutationProxies.ForEach((first) => {
                // An exit passed as first closes a period that starts on the first day of the
                // month of its carrying salary's period start, as in the single-exit case.
                if (IsAustrittMutation(first.Mutation))
                {
                    qstPeriods.Add(new AccountingPeriod(first.AccountingPeriod.From.Value.FirstDayOfMonth(), ConvertMutationTo(first.Mutation)));
                }
            }, (last) => {
                // An entry passed as last opens a period that runs to its carrying salary's period
                // end, as in the single-entry case.
                if (IsEintrittMutation(last.Mutation)) { 
                    qstPeriods.Add(new AccountingPeriod(last.Mutation.GültigAb, last.AccountingPeriod.To.Value));
               }
            }, (prev, next) => { 
                // Only an entry followed by an exit, in GültigAb order, forms a closed period.
                // Example: entry 01.05 then exit 20.09 gives 01.05–30.09, and entry 01.05 then
                // exit 01.10 gives the same, because an exit on the first of a month ends with the
                // previous month.
                if (prev.Mutation.Id != next.Mutation.Id //We need to compare the mutation ID since we might have an exit and enter in the same month
                  && IsEintrittMutation(prev.Mutation) && IsAustrittMutation(next.Mutation))
                {
                    qstPeriods.Add(new AccountingPeriod(prev.Mutation.GültigAb, ConvertMutationTo(next.Mutation)));
                }
            }); 
            Logger.Debug("Finished Iterating mutation's periods");

            return qstPeriods;
        }

        /// <summary>
        /// A mutation with Typ 1 and Grund 17 counts as neither exit nor entry, so it is ignored
        /// when periods are built; GetAccountingPeriod repeats this same condition.
        /// </summary>
        private bool IsAustrittMutation(QstMutation mutation)
        {
            return mutation != null && mutation.Typ == 1 && mutation.Grund != 17;
        }

        /// <summary>
        /// A mutation with Typ 0 and Grund 2 is excluded, so it neither opens a period here nor
        /// moves a group's start in GetAccountingPeriod, which repeats this condition.
        /// </summary>
        private bool IsEintrittMutation(QstMutation mutation)
        {
            return mutation != null && mutation.Typ == 0 && mutation.Grund != 2;
        }


        /// <summary>
        /// Pairs a mutation with the AccountingPeriod of the salary it was read from, since the
        /// mutation date alone gives only one bound of a period.
        /// </summary>
        private class MutationProxy
        {
            public AccountingPeriod AccountingPeriod { get; set; }

            public QstMutation Mutation { get; set; }

        }

        /// <summary>
        /// 在这个阶段已经确定了Qst的分组主体是一个Qst Code, 这个Qst Code的有效期是accountingperiod 中Processed Lohnlauf的来源
        /// 现在主要是需要分别一个accountingperiod是否因为多种Qstcode而需要来分组,
        /// 如果是，那么每个qstcode都会被按照开始的日期和结束的日期排序
        /// 两个方向，一是如果有多个code，每个code之间看看其实和结束的时间是否相连，如果相连
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private List<SalaryGroup<QstSalaryExtended>> GroupByKantonAndOrCode(SalaryGroup<QstSalaryExtended> source) {
            // Both branches narrow each resulting group to the incoming group's period through
            // GetAccountingPeriod; the canton-only branch puts salaries that differ only in code
            // or number of children into one group.
            if (_groupByStelleAndKantonOnly) {
                return _groupByKanton(DataProvider, source, (x) => QstKantonExtractor(x));
            }
            return _groupByKantonAndCode(DataProvider, source, (x) => QstCodeExtractor(x), (x) => QstKinderExtractor(x), (x) => QstKantonExtractor(x));
        }

        private static DateTime ConvertMutationTo(QstMutation mutation)
        {
            // Example: GültigAb 15.05 gives 31.05, so the month of a mid-month exit is still
            // covered; GültigAb 01.06 also gives 31.05, so June is not included.
            return mutation.GültigAb.Day != 1 ? mutation.GültigAb.LastDayOfMonth() : mutation.GültigAb.LastDayOfPrevMonth();
        }

        

        /// <summary>
        /// 按照Stelle 的开始时间和结束时间的分组
        /// </summary>
        /// <returns></returns>
        private Dictionary<int, List<QstSalaryExtended>> GroupItemsByStelle()
        {
            // Each StelleKey's list ends up holding all of that key's salaries: the
            // contiguous-position groups are only joined back together, each sorted by billing
            // date, and the next stage sorts by billing date again.
            Logger.Debug($"Start grouping {_input.Count} qst salaries by Stellen");

            var transformed =
                _input.GroupBy(x => x.StelleKey).ToDictionary(g => g.Key, gi => gi.ToList());

            var result = new Dictionary<int, List<QstSalaryExtended>>();

            foreach (var pair in transformed)
            {
                Logger.Debug($"Grouping salaries by Stelle {pair.Key}: {pair.Value.Count} salaries");
                var groups = _groupByContiguousStellePeriods(pair.Value);
                var salariesInStelle = new List<QstSalaryExtended>();

                foreach (var salaryGroup in groups)
                {
                    salariesInStelle.AddRange(salaryGroup.Salaries.ToList());
                }

                result.Add(pair.Key, new List<QstSalaryExtended>(salariesInStelle));
            }

            return result;
        }


        /// <summary>
        /// Whenever a mitarbeiter has more than 1 stelle, his salaries (all set to the Same Stelle in XMLDATACOLLECTION)
        /// So we cannot just group all the salaries based on the BerAda , 1.1 - 31.12
        /// We need to verify in which Stelle has the mitarbeiter received the salary, and then group the other ones
        /// </summary>
        private readonly Func<List<QstSalaryExtended>, List<SalaryGroup<QstSalaryExtended>>> _groupByContiguousStellePeriods =
         (input) =>
         {
             Logger.Debug("Start grouping contiguous salaries");
             // Sorting by the nullable StellenEintritt puts records without an entry date first.
             // The predicate joins next to previous only when next's position starts the day after
             // previous's position ended, e.g. exit 30.06 and entry 01.07, and it returns false
             // whenever previous has no exit date.
             var groups = input.OrderBy(d => d.StellenEintritt)
                 .GroupWhile((previous, next) =>
                 {
                     if (previous.StellenAustritt != null)
                     {
                         var dayAfterPrevEnd = previous.StellenAustritt.Value.AddDays(1);
                         return (next.StellenEintritt != null && dayAfterPrevEnd == next.StellenEintritt.Value);
                     }
                     else
                     {
                         return false;
                     }

                 })
                 .Select(group =>
                 {
                     var list = group.OrderBy(s => s.Abrechnungsdatum).ToList();

                     // Uses the entry date of the earliest-billed record and the exit date of the
                     // latest-billed one, and either may be null.
                     var ap = new AccountingPeriod(list.First().StellenEintritt, list.Last().StellenAustritt);

                     return new SalaryGroup<QstSalaryExtended>
                     {
                         AccountingPeriod = ap,
                         Salaries = list
                     };
                 }).ToList();

             Logger.Debug($"Contiguous groups: {groups.Count()}");

             return groups;
         };

        /// <summary>
        /// Wrapped in a delegate so that we can easy unit test this
        /// </summary>
        private readonly Func<ISwissdecDataProvider, List<QstSalaryExtended>, List<SalaryGroup<QstSalaryExtended>>> _groupByContiguousAbrechnungsPeriods =
            (ISwissdecDataProvider dataprovider, List<QstSalaryExtended> input) =>
            {

                Logger.Debug("Start grouping contiguous abrechnungsperiods salaries");

                var groups = input.OrderBy(d => d.Abrechnungsdatum)
                                      .GroupWhile((previous, next) =>
                                      {
                                          return Contiguous(previous, next);
                                      }).ToList();
                Logger.Debug($"Found {groups.Count} contiguous groups");

                var result = new List<SalaryGroup<QstSalaryExtended>>(groups.Count());

                foreach (var x in groups)
                {
                    //Do not forget to sort
                    var list = x.ToList().OrderBy((d) => d.Abrechnungsdatum).ToList();

                    // The run starts on the first day of its first billing month, unless the first
                    // salary's AccountingPeriod.From lies in that same month, which is then used
                    // as is: billing 31.03 with From 15.03 gives 15.03.
                    DateTime from = list.First().Abrechnungsdatum.FirstDayOfMonth();
                    if (list.First().AccountingPeriod.From.HasValue && list.First().AccountingPeriod.From.Value.SameMonthAndYear(from))
                    {
                        from = list.First().AccountingPeriod.From.Value;
                    }


                    // The end mirrors the start: the last day of the last billing month, replaced
                    // by the last salary's AccountingPeriod.To when it falls in that month, e.g.
                    // To 20.07 with billing 31.07 gives 20.07.
                    DateTime to = list.Last().Abrechnungsdatum.LastDayOfMonth();

                    if (list.Last().AccountingPeriod.To.HasValue && list.Last().AccountingPeriod.To.Value.SameMonthAndYear(to))
                    {
                        to = list.Last().AccountingPeriod.To.Value;
                    }

                    Logger.Debug($"Adding group for period {from:dd.MM.yyyy}->{to:dd.MM.yyyy}, salaries count: {list.Count} ");

                    result.Add(new SalaryGroup<QstSalaryExtended> {
                        AccountingPeriod = new AccountingPeriod(from, to),
                        Salaries = list
                    });


                }
                Logger.Debug($"Abrechnungsdatum Contiguous groups: {result.Count}");
                return result;
            };

        private readonly Func<ISwissdecDataProvider, SalaryGroup<QstSalaryExtended>, Func<QstSalaryExtended, string>, Func<QstSalaryExtended, int>, Func<QstSalaryExtended, int?>, List<SalaryGroup<QstSalaryExtended>>>
            _groupByKantonAndCode =
            (ISwissdecDataProvider dataprovider, SalaryGroup<QstSalaryExtended> input, Func<QstSalaryExtended, string> qstCodeFunc, Func<QstSalaryExtended, int> qstKinderFunc, Func<QstSalaryExtended, int?> qstKtFunc) =>
            {
                Logger.Debug("Start grouping same period/kt/kinder and code groups");

                // GroupBy places every salary of the input group in exactly one output group,
                // keyed on its effective code, number of children and canton, so corrections for
                // the same payroll run are taken into account.
                var finals = input.Salaries.OrderBy(d => d.Abrechnungsdatum)
                    .GroupBy(x => new GroupingKey<string, int, int?>(qstCodeFunc(x), qstKinderFunc(x), qstKtFunc(x)))
                    .Select(group =>
                    {
                        //group is the new ordered dates
                        //100% the same period
                        var list = group.OrderBy(x => x.Abrechnungsdatum).ToList();

                        // The group's period is narrowed to its own billed months and mutations,
                        // but never extends past the input group's period.
                        var ap = GetAccountingPeriod(dataprovider, input.AccountingPeriod, list);

                        return new SalaryGroup<QstSalaryExtended> {
                            AccountingPeriod = ap,
                            Salaries = list
                        };
                    }).ToList();

                Logger.Debug($"Same  period/kt/kinder and code groups: {finals.Count}");
                return finals;
            };

        private readonly Func<ISwissdecDataProvider, SalaryGroup<QstSalaryExtended>, Func<QstSalaryExtended, int?>, List<SalaryGroup<QstSalaryExtended>>>
            _groupByKanton =
            (ISwissdecDataProvider dataprovider, SalaryGroup<QstSalaryExtended> input, Func<QstSalaryExtended, int?> qstKtFunc) =>
            {
                Logger.Debug("Start grouping same period/kt groups");

                // Same as the code-based grouping, but the key is built from the effective canton
                // only.
                var finals = input.Salaries.OrderBy(d => d.Abrechnungsdatum)
                    .GroupBy(x => new GroupingKey<int?>(qstKtFunc(x)))
                    .Select(group =>
                    {
                        //group is the new ordered dates
                        //100% the same period

                        var list = group.OrderBy(x => x.Abrechnungsdatum).ToList();
                        var ap = GetAccountingPeriod(dataprovider, input.AccountingPeriod, list);

                        return new SalaryGroup<QstSalaryExtended> {
                            AccountingPeriod = ap,
                            Salaries = list
                        };
                    }).ToList();

                Logger.Debug($"Same  period/kt groups: {finals.Count}");
                return finals;
            };

        /// <summary>
        /// Comparing Ticks ignores DateTimeKind, and the new DateTime has Kind Unspecified; GetMin
        /// below behaves the same.
        /// </summary>
        private static DateTime GetMax(DateTime from1, DateTime from2) {
            return new DateTime(Math.Max(from1.Ticks, from2.Ticks));
        }

        private static DateTime GetMin(DateTime to1, DateTime to2) {
            return new DateTime(Math.Min(to1.Ticks, to2.Ticks));
        }

        /// <summary>
        /// Narrows the parent period to the months billed in the group and to its mutations.
        /// Example: parent 01.01–31.12, salaries billed March to June, last entry GültigAb 10.03,
        /// last exit GültigAb 15.06: from = max(01.01, 01.03, 01.03) = 01.03 and to = min(31.12,
        /// 30.06, 30.06) = 30.06.
        /// </summary>
        private static AccountingPeriod GetAccountingPeriod(ISwissdecDataProvider dataprovider, AccountingPeriod period, List<QstSalaryExtended> salaries) {
            // A null parent bound falls back to the provider's input date range; the salaries must
            // be in billing order and non-empty, since First and Last are read.
            DateTime from = GetMax(period.From ?? dataprovider.InputParams.Date.Start, salaries.First().Abrechnungsdatum.FirstDayOfMonth());
            // Takes the last salary in billing order that carries an entry, cut to the first day
            // of its month; GetMax means the start can only move later.
            var lastStp = salaries.LastOrDefault(x => x.Mutation != null && x.Mutation.Typ == 0 && x.Mutation.Grund != 2);
            if (lastStp != null) {
                from = GetMax(from, lastStp.Mutation.GültigAb.FirstDayOfMonth());
            }
            DateTime to = GetMin(period.To ?? dataprovider.InputParams.Date.End, salaries.Last().Abrechnungsdatum.LastDayOfMonth());
            var lastStE = salaries.LastOrDefault(x => x.Mutation != null && x.Mutation.Typ == 1 && x.Mutation.Grund != 17);
            if (lastStE != null)
            {
                // Same month rule as ConvertMutationTo: an exit on the first of a month ends on
                // the last day of the previous month, otherwise on the last day of the exit month;
                // GetMin means this can only shorten the period.
                var to1 = lastStE.Mutation.GültigAb.Day == 1 ? lastStE.Mutation.GültigAb.LastDayOfPrevMonth() : lastStE.Mutation.GültigAb.LastDayOfMonth();
                to = GetMin(to, to1);
            }
            return new AccountingPeriod(from, to);
        }

    }
}
