/*
 * Builds one person's salary records of type T for a single evaluation basis. The caller sets
 * basis, filter, grouping processor, salary builder and an optional sort key through chained
 * setters. Build then checks that the basis has usable data, filters the salaries, groups them
 * through the grouping processor, converts each group with the salary builder and optionally sorts
 * the result. It returns null rather than an empty list when there is nothing to report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using NLog;
using MIVORIO.BIZ.SwissDecXml.Builders;
using MIVORIO.BIZ.SwissDecXml.Models;

namespace MIVORIO.BIZ.SwissDecXml
{
    internal class PersonSalariesBuilder<T, TW>
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The caller's list is kept as given; filtering builds a new list and leaves this one
        /// unchanged.
        /// </summary>
        private readonly List<SalaryExtended> _salaries;
        /// <summary>
        /// The basis is used only for the data check and for logging. Which salaries get grouped is
        /// decided by _filter alone.
        /// </summary>
        private TypJahresAuswertung _basis;
        private Func<SalaryExtended, bool> _filter;
        private SalaryDataGroupingProcessor _groupingProcessor;
        private SalaryBuilderBase<T> _salaryBuilder;
        private Func<T, TW> _orderKeySelector;

        public PersonSalariesBuilder(List<SalaryExtended> salaries)
        {
            _salaries = salaries;
        }

        public PersonSalariesBuilder<T, TW> Basis(TypJahresAuswertung typJahresAuswertung)
        {
            _basis = typJahresAuswertung;
            return this;
        }

        public PersonSalariesBuilder<T, TW> Filter(Func<SalaryExtended, bool> filter)
        {
            _filter = filter;
            return this;
        }

        public PersonSalariesBuilder<T, TW> SalaryDataGroupingProcessor(SalaryDataGroupingProcessor groupingProcessor)
        {
            _groupingProcessor = groupingProcessor;
            return this;
        }

        public PersonSalariesBuilder<T, TW> SalaryBuilder(SalaryBuilderBase<T> salaryBuilder)
        {
            _salaryBuilder = salaryBuilder;
            return this;
        }

        public PersonSalariesBuilder<T, TW> Order(Func<T, TW> orderKeySelector)
        {
            _orderKeySelector = orderKeySelector;
            return this;
        }

        /// <summary>
        /// If data exists, _filter, the grouping processor and the salary builder must all be set
        /// before Build, because each is invoked without a null check.
        /// </summary>
        public List<T> Build()
        {
            Logger.Debug("Building  " + typeof(T).Name + "..");

            if (!HasSalaryData())
            {
                Logger.Debug("No salary data for basis " + Commons.Utils.GetDescription(_basis) + "..");
                return null;
            }

            Logger.Debug("Filtering " + typeof(T).Name + " by Type ..");
            var packageSalaries = FilterByTypes(_salaries);

            Logger.Debug("Grouping " + typeof(T).Name + " salaries..");
            // Input hands the filtered salaries to the processor, then Process returns the groups
            // that are converted next.
            var salaryGroups = _groupingProcessor.Input(packageSalaries).Process();

            Logger.Debug("Creating Salaries " + typeof(T).Name + "..");
            // The single salary builder instance is reused for every group by handing it each
            // group through UseSalary.
            var salaries = CreateSalaries(salaryGroups, salary => _salaryBuilder.UseSalary(salary).Build());

            if (salaries.IsNullOrEmpty()) return null;
            if (_orderKeySelector != null)
            {
                // OrderBy is stable, so records with equal keys keep the order of their groups.
                return salaries.OrderBy<T, TW>((T x) => _orderKeySelector.Invoke(x))
                    .ToList<T>();
            }

            return salaries;
        }

        private bool HasSalaryData()
        {
            // A salary counts only with a VersicherungKey, a Lohncode and a TypJahresAuswertung
            // equal to _basis. For example, a salary of the right basis without a Lohncode is not
            // counted.
            var countSalaries = _salaries.Count(a => a.VersicherungKey != null && a.Lohncode != null && a.TypJahresAuswertung != null && a.TypJahresAuswertung == _basis);
            return countSalaries > 0;
        }

        private List<SalaryExtended> FilterByTypes(IEnumerable<SalaryExtended> salaries)
        {
            Logger.Debug("Filtering Data for basis " + Commons.Utils.GetDescription(_basis) + "..");
            // The && chain short-circuits, so _filter sees only salaries that passed the null
            // checks. The basis itself is not checked here.
            var filtered = salaries.Where(a => a.TypJahresAuswertung != null && a.VersicherungKey != null && a.Lohncode != null && _filter(a)).ToList();
            Logger.Debug($"{filtered.Count} Filtered Data for basis {Commons.Utils.GetDescription(_basis)} to be grouped ");
            return filtered;
        }

        private static List<T> CreateSalaries(IReadOnlyCollection<SalaryGroup<SalaryExtended>> salaryGroups, Func<SalaryGroup<SalaryExtended>, T> converter)
        {
            // Capacity matches the group count, since exactly one record is created per group.
            var salaries = new List<T>(salaryGroups.Count);
            salaries.AddRange(salaryGroups.Select(converter));
            return salaries;
        }
    }
}
