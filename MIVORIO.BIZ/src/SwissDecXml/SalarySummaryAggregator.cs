/*
 * Two entry points, GetSalaryCounters and GetSalaryTotals, each hand a chain of per-kind actions
 * to InputTypeProcessor and finish with Process on a fresh result object. The counters sum list
 * lengths across all persons through GetCount. The totals go through SalariesTotalBuilder, which
 * groups every person's salaries of one kind by InstitutionIDRef and passes them to a
 * kind-specific builder that shares the provider and the salary data. Tax-at-source totals are
 * built from the separate tax-at-source salary sequence instead of from the persons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obbenix.Payroll.Swissdec.Xml;
using NLog;
using MIVORIO.BIZ.SwissDecXml.Models;
using MIVORIO.BIZ.SwissDecXml.TotalBuilders;

namespace MIVORIO.BIZ.SwissDecXml
{
    class SalarySummaryAggregator
    {
        private readonly List<Person> _persons;
        private readonly ISwissdecDataProvider _provider;
        private readonly SalaryData _salaryData;
        private readonly IEnumerable<TaxAtSourceSalary> _qstSalaries;
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly Func<QstSalaryExtended, int?> GetKanton = x => x.QstCorrection?.KantonKey ?? ((int?)x.QstCodeHistory.KantonKey);
        /// <summary>
        /// No argument is checked here: a null persons list still gives zero counts in GetCount,
        /// but the totals builders receive it unchanged.
        /// </summary>
        public SalarySummaryAggregator(ISwissdecDataProvider provider, List<Person> persons,  SalaryData salaryData, IEnumerable<TaxAtSourceSalary> qstSalaries)
        {
            _persons = persons;
            _provider = provider;
            _salaryData = salaryData;
            _qstSalaries = qstSalaries;
        }

        public SalaryCounters GetSalaryCounters(){
            Logger.Debug("Building SalaryCounters");
            // Each action writes one counter property of the SalaryCounters passed to Process. A
            // null list counts as zero, so a person without UVG salaries adds nothing. For
            // example, two persons with 2 and 3 AHV entries give NumberOf_AHV_AVS_Salary_Tags = 5.
            // Both tax certificate counters go through TaxSalaries, so a person without
            // TaxSalaries adds zero to each.
            return new InputTypeProcessor<SalaryCounters>(_provider)
                .AHVAction(t => t.NumberOf_AHV_AVS_Salary_Tags = GetCount(person => person.AHV_AVS_Salaries?.Count ?? 0))
                .FAKAction(t => t.NumberOf_FAK_CAF_Salary_Tags = GetCount(person => person.FAK_CAF_Salaries?.Count ?? 0))
                .KTGAction(t => t.NumberOf_KTG_AMC_Salary_Tags = GetCount(person => person.KTG_AMC_Salaries?.Count ?? 0))
                .QSTAction(t => t.NumberOf_TaxAtSourceSalary_Tags = GetCount(person => person.TaxAtSourceSalaries?.Count ?? 0))
                .UVGAction(t => t.NumberOf_UVG_LAA_Salary_Tags = GetCount(person => person.UVG_LAA_Salaries?.Count ?? 0))
                .UVGZAction(t => t.NumberOf_UVGZ_LAAC_Salary_Tags = GetCount(person => person.UVGZ_LAAC_Salaries?.Count ?? 0))
                .StatisticSalaryAction(t => t.NumberOf_StatisticSalary_Tags = GetCount(person => person.StatisticSalaries?.Count ?? 0))
                .TaxAnnuityAction(t => t.NumberOf_TaxAnnuity_Tags = GetCount(person => person.TaxSalaries?.TaxAnnuityEntries?.Count ?? 0))
                .TaxSalaryAction(t => t.NumberOf_TaxSalary_Tags = GetCount(person => person.TaxSalaries?.TaxSalaryEntries?.Count ?? 0))
                .Process(new SalaryCounters());
        }

        public SalaryTotals GetSalaryTotals()
        {
            Logger.Debug("Building SalaryTotals");
            // The totals methods are called inside the lambdas, so a kind's totals are only
            // computed when its action is invoked.
            return new InputTypeProcessor<SalaryTotals>(_provider)
                .AHVAction(t => t.AHV_AVS_Totals = GetAHVTotals())
                .FAKAction(t => t.FAK_CAF_Totals = GetFAKTotals())
                .KTGAction(t => t.KTG_AMC_Totals = GetKTGTotals())
                .QSTAction(t => t.TaxAtSourceTotals = GetTaxAtSourceTotals())
                .UVGAction(t => t.UVG_LAA_Totals = GetUVGTotals())
                .UVGZAction(t => t.UVGZ_LAAC_Totals = GetUVGZTotals())
                .Process(new SalaryTotals());
        }

        private List<AHV_AVS_Totals> GetAHVTotals()
        {
            Logger.Debug("Building AHV_AVS_Totals");
            // Salaries are keyed by InstitutionIDRef, so entries for the same institution from
            // different persons fall into one group, which is handed to AHVTotalBuilder.
            return new SalariesTotalBuilder<AHV_AVS_Salary, AHV_AVS_Totals>(_provider, _persons)
                .GroupBy(person => person.AHV_AVS_Salaries, a => a.InstitutionIDRef)
                .UseBuilder(new AHVTotalBuilder(_provider, _salaryData))
                .Build();
        }

        private List<FAK_CAF_Totals> GetFAKTotals()
        {
            Logger.Debug("Building FAK_CAF_Totals");
            return new SalariesTotalBuilder<FAK_CAF_Salary, FAK_CAF_Totals>(_provider, _persons)
                .GroupBy(person => person.FAK_CAF_Salaries, a => a.InstitutionIDRef)
                .UseBuilder(new FakTotalBuilder(_provider, _salaryData))
                .Build();
        }

        private List<UVG_LAA_Totals> GetUVGTotals()
        {
            Logger.Debug("Building UVG_LAA_Totals");
            // UVG salaries are first wrapped with their owner's sex by ConvertUVGSalaries, so the
            // builder can use it alongside each salary.
            return new SalariesTotalBuilder<UVG_LAA_Salary_Ext, UVG_LAA_Totals>(_provider, _persons)
                .GroupBy(ConvertUVGSalaries, a => a.InstitutionIDRef)
                .UseBuilder(new UVGTotalBuilder(_provider, _salaryData))
                .Build();
        }

        private List<UVGZ_LAAC_Totals> GetUVGZTotals()
        {
            Logger.Debug("Building UVGZ_LAAC_Totals");
            return new SalariesTotalBuilder<UVGZ_LAAC_Salary_Ext, UVGZ_LAAC_Totals>(_provider, _persons)
               .GroupBy(ConvertUVGZSalaries, a => a.InstitutionIDRef)
               .UseBuilder(new UVGZTotalBuilder(_provider, _salaryData))
               .Build();
        }

        private List<TaxAtSourceTotals> GetTaxAtSourceTotals()
        {
            Logger.Debug("Building TaxAtSourceTotals");
            // Unlike the other totals, these come from the tax-at-source salaries passed to the
            // constructor, not from the persons list.
            return new TaxAtSourceTotalBuilder(_provider, _qstSalaries).Build();
        }

        private List<KTG_AMC_Totals> GetKTGTotals()
        {
            Logger.Debug("Building KTG_AMC_Totals");
             return new SalariesTotalBuilder<KTG_AMC_Salary_Ext, KTG_AMC_Totals>(_provider, _persons)
              .GroupBy(ConvertKTGSalaries, a => a.InstitutionIDRef)
              .UseBuilder(new KTGTotalBuilder(_provider, _salaryData))
              .Build();
        }

        /// <summary>
        /// A person with a null UVG list yields an empty list and adds nothing to any group.
        /// Particulars is dereferenced for every salary, so it must be set whenever a person has
        /// salaries, or a NullReferenceException follows.
        /// </summary>
        private static List<UVG_LAA_Salary_Ext> ConvertUVGSalaries(Person person)
        {
            var result = new List<UVG_LAA_Salary_Ext>();
            if (person.UVG_LAA_Salaries == null) return result;
            foreach (var salary in person.UVG_LAA_Salaries)
            {
                result.Add(new UVG_LAA_Salary_Ext(salary, person.Particulars.Sex));
            }

            return result;
        }

        /// <summary>
        /// Same pattern as ConvertUVGSalaries, applied to the supplementary accident list, with the
        /// same requirement that Particulars is set.
        /// </summary>
        private static List<UVGZ_LAAC_Salary_Ext> ConvertUVGZSalaries(Person person)
        {
            var result = new List<UVGZ_LAAC_Salary_Ext>();
            if (person.UVGZ_LAAC_Salaries == null) return result;
            foreach (var salary in person.UVGZ_LAAC_Salaries)
            {
                result.Add(new UVGZ_LAAC_Salary_Ext(salary, person.Particulars.Sex));
            }
            return result;
        }

        /// <summary>
        /// Same pattern for the sickness list: a null list gives an empty result, and each salary
        /// carries the person's sex.
        /// </summary>
        private static List<KTG_AMC_Salary_Ext> ConvertKTGSalaries(Person person)
        {
            var result = new List<KTG_AMC_Salary_Ext>();
            if (person.KTG_AMC_Salaries == null) return result;
            foreach (var salary in person.KTG_AMC_Salaries)
            {
                result.Add(new KTG_AMC_Salary_Ext(salary, person.Particulars.Sex));
            }
            return result;
        }

        private int GetCount(Func<Person, int> counter)
        {
            // Adds the per-person value over all persons. A null persons list gives 0 through the
            // null check, and an empty list gives 0 through Sum.
            return _persons?.Sum(counter) ?? 0;
        }
    }
}
