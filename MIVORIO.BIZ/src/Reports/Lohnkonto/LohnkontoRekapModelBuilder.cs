/*
 * Builds the recapitulation rows of a yearly salary account for one company by pooling the salary
 * codes of all given employees and summing their monthly amounts. The codes go through three
 * filtered passes. Contribution types are grouped by code, insurance code and gender. Wage types
 * are grouped by code and insurance code. Everything else is grouped by code alone. A last pass
 * turns empty months into 0 or null according to the showZero flag, and the rows are returned
 * sorted by numeric code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using NLog;
using Payroll.DataAccess.Reports.DataProviders.Lohnkonto.Model;

namespace MIVORIO.BIZ.Reports.Lohnkonto
{
    /// <summary>
    /// The constructor only captures the inputs, and Build reads them to create a fresh set of rows
    /// on each call.
    /// </summary>
    class LohnkontoRekapModelBuilder
    {
        /// <summary>
        /// Set as Parent on every row that Build produces.
        /// </summary>
        private readonly Company _company;
        /// <summary>
        /// Source of the salary codes; codes of all employees are pooled, so each row holds company
        /// totals rather than per-employee figures.
        /// </summary>
        private readonly List<Employee> _employees;
        /// <summary>
        /// True turns empty months into 0; false turns them into null.
        /// </summary>
        private readonly bool _showZero;
        /// <summary>
        /// Yearly-overview types whose codes are summed per code, insurance code and gender.
        /// </summary>
        private readonly List<TypJahresAuswertung> _beitragKtgUvgz;
        /// <summary>
        /// Yearly-overview types whose codes are summed per code and insurance code, with genders
        /// added together.
        /// </summary>
        private readonly List<TypJahresAuswertung> _lohnKtgUvgz;

        /// <summary>
        /// The lists are stored as references, not copied, so changes the caller makes to them
        /// before Build are seen by Build.
        /// </summary>
        internal LohnkontoRekapModelBuilder(Company company, List<Employee> employees, bool showZero, 
            List<TypJahresAuswertung> beitragKtgUvgz, List<TypJahresAuswertung> lohnKtgUvgz)
        {
            _company = company;
            _employees = employees;
            _showZero = showZero;
            _beitragKtgUvgz = beitragKtgUvgz;
            _lohnKtgUvgz = lohnKtgUvgz;
        }

        /// <summary>
        /// Returns one row per group from all three passes, each with twelve SalaryItem months
        /// numbered 1 to 12. Summing double? values skips null amounts, and a month that no code in
        /// the group has yields 0, for example a group where every January is null gives January 0.
        /// </summary>
        public List<RecapitulationItem> Build()
        {
            Logger.Debug("Aggregating Rekap");
            // Codes of every employee are flattened into one list, so the same Code from different
            // employees falls into the same group below.
            var salaryCodes = _employees.SelectMany(x => x.SalaryCodes).ToList();
            var items = new List<RecapitulationItem>();

            // With no codes at all, the empty list is returned before any grouping or sorting.
            if (salaryCodes.IsNullOrEmpty())
                return items;

            // Contribution pass. The null test comes first because the cast to TypJahresAuswertung
            // needs a value. Fields outside the key, such as Id and Description, come from the
            // first code of the group, which is the first one met in employee order. Example: two
            // codes with key 5000, insurance A, male, and January 100 and 50, plus one with key
            // 5000, insurance A, female, and January 70, give two rows with January 150 and 70.
            var ktgUvgzBeitraegeItems = salaryCodes.Where(x =>
                x.YearlyOverviewType != null && _beitragKtgUvgz.Contains((TypJahresAuswertung) x.YearlyOverviewType))
                .GroupBy(x => new {x.Code, x.InsuranceCode, x.Gender})
                .Select((grp) => new RecapitulationItem
                {
                    Parent = _company,
                    Id = grp.First().Id,
                    Code = grp.Key.Code,
                    InsuranceCode = grp.Key.InsuranceCode,
                    Gender = grp.Key.Gender,
                    Description = grp.First().Description,
                    Insurance = grp.First().Insurance,
                    IsAlwaysVisible = grp.First().IsAlwaysVisible,
                    IsAuxiliary = grp.First().IsAuxiliary,
                    IsBase = grp.First().IsBase,
                    IsExcess = grp.First().IsExcess,
                    IsInvisible = grp.First().IsInvisible,
                    SalaryYear = grp.First().SalaryYear,
                    YearlyOverviewType = grp.First().YearlyOverviewType,
                    WageStatement = grp.First().WageStatement,
                    
                    January = new SalaryItem(1)
                    {
                        Amount = grp.Where(x => x.January != null).Sum(x => x.January.Amount)
                    },
                    February = new SalaryItem(2)
                    {
                        Amount = grp.Where(x => x.February != null).Sum(x => x.February.Amount)
                    },
                    March = new SalaryItem(3)
                    {
                        Amount = grp.Where(x => x.March != null).Sum(x => x.March.Amount)
                    },
                    April = new SalaryItem(4)
                    {
                        Amount = grp.Where(x => x.April != null).Sum(x => x.April.Amount)
                    },
                    May = new SalaryItem(5)
                    {
                        Amount = grp.Where(x => x.May != null).Sum(x => x.May.Amount)
                    },
                    June = new SalaryItem(6)
                    {
                        Amount = grp.Where(x => x.June != null).Sum(x => x.June.Amount)
                    },
                    July = new SalaryItem(7)
                    {
                        Amount = grp.Where(x => x.July != null).Sum(x => x.July.Amount)
                    },
                    August = new SalaryItem(8)
                    {
                        Amount = grp.Where(x => x.August != null).Sum(x => x.August.Amount)
                    },
                    September = new SalaryItem(9)
                    {
                        Amount = grp.Where(x => x.September != null).Sum(x => x.September.Amount)
                    },
                    October = new SalaryItem(10)
                    {
                        Amount = grp.Where(x => x.October != null).Sum(x => x.October.Amount)
                    },
                    November = new SalaryItem(11)
                    {
                        Amount = grp.Where(x => x.November != null).Sum(x => x.November.Amount)
                    },
                    December = new SalaryItem(12)
                    {
                        Amount = grp.Where(x => x.December != null).Sum(x => x.December.Amount)
                    }
                }).ToList();
            // OrderBy is stable, so rows with equal Code keep this insertion order after the final
            // sort: contribution rows, then wage rows, then the rest.
            items.AddRange(ktgUvgzBeitraegeItems);
            Logger.Debug($"Added {ktgUvgzBeitraegeItems.Count} KTG/UVGZ Beiträge grouped by Code, LoaNr and Gender");

            // Wage pass with the same summing, but Gender is left out of the key. Male and female
            // amounts for one code and insurance code therefore add into a single row, and that
            // row takes its Gender from the first code of the group.
            var ktgUvgzLoehneItems = salaryCodes.Where(x =>
                    x.YearlyOverviewType != null && _lohnKtgUvgz.Contains((TypJahresAuswertung) x.YearlyOverviewType))
                .GroupBy(x => new {x.Code, x.InsuranceCode})
                .Select((grp) => new RecapitulationItem
                {
                    Parent = _company,
                    Id = grp.First().Id,
                    Code = grp.Key.Code,
                    InsuranceCode = grp.Key.InsuranceCode,
                    Description = grp.First().Description,
                    Insurance = grp.First().Insurance,
                    IsAlwaysVisible = grp.First().IsAlwaysVisible,
                    IsAuxiliary = grp.First().IsAuxiliary,
                    IsBase = grp.First().IsBase,
                    IsExcess = grp.First().IsExcess,
                    IsInvisible = grp.First().IsInvisible,
                    SalaryYear = grp.First().SalaryYear,
                    YearlyOverviewType = grp.First().YearlyOverviewType,
                    WageStatement = grp.First().WageStatement,
                    Gender = grp.First().Gender,
                    //group by code is bad idea because several insurances can have the same code (LoaNr for KTG and UVGZ)
                    January = new SalaryItem(1)
                    {
                        Amount = grp.Where(x => x.January != null).Sum(x => x.January.Amount)
                    },
                    February = new SalaryItem(2)
                    {
                        Amount = grp.Where(x => x.February != null).Sum(x => x.February.Amount)
                    },
                    March = new SalaryItem(3)
                    {
                        Amount = grp.Where(x => x.March != null).Sum(x => x.March.Amount)
                    },
                    April = new SalaryItem(4)
                    {
                        Amount = grp.Where(x => x.April != null).Sum(x => x.April.Amount)
                    },
                    May = new SalaryItem(5)
                    {
                        Amount = grp.Where(x => x.May != null).Sum(x => x.May.Amount)
                    },
                    June = new SalaryItem(6)
                    {
                        Amount = grp.Where(x => x.June != null).Sum(x => x.June.Amount)
                    },
                    July = new SalaryItem(7)
                    {
                        Amount = grp.Where(x => x.July != null).Sum(x => x.July.Amount)
                    },
                    August = new SalaryItem(8)
                    {
                        Amount = grp.Where(x => x.August != null).Sum(x => x.August.Amount)
                    },
                    September = new SalaryItem(9)
                    {
                        Amount = grp.Where(x => x.September != null).Sum(x => x.September.Amount)
                    },
                    October = new SalaryItem(10)
                    {
                        Amount = grp.Where(x => x.October != null).Sum(x => x.October.Amount)
                    },
                    November = new SalaryItem(11)
                    {
                        Amount = grp.Where(x => x.November != null).Sum(x => x.November.Amount)
                    },
                    December = new SalaryItem(12)
                    {
                        Amount = grp.Where(x => x.December != null).Sum(x => x.December.Amount)
                    }
                }).ToList();
            items.AddRange(ktgUvgzLoehneItems);
            Logger.Debug($"Added {ktgUvgzLoehneItems.Count} KTG/UVGZ Löhne grouped by Code, LoaNr");

            // Remaining codes: && binds tighter than ||, so this keeps codes with no
            // yearly-overview type or with a type in neither list, and the null test
            // short-circuits before the cast. Grouping by Code alone merges different insurance
            // codes and genders, so InsuranceCode and Gender on the row come from the first member
            // only.
            var otherLohneItems = salaryCodes.Where(x => x.YearlyOverviewType == null ||
                    !_lohnKtgUvgz.Contains((TypJahresAuswertung) x.YearlyOverviewType)
                    && !_beitragKtgUvgz.Contains((TypJahresAuswertung) x.YearlyOverviewType)
                ).GroupBy(x => new {x.Code})
                .Select((grp) => new RecapitulationItem
                {
                    Parent = _company,
                    Id = grp.First().Id,
                    Code = grp.Key.Code,
                    Description = grp.First().Description,
                    Insurance = grp.First().Insurance,
                    IsAlwaysVisible = grp.First().IsAlwaysVisible,
                    IsAuxiliary = grp.First().IsAuxiliary,
                    IsBase = grp.First().IsBase,
                    IsExcess = grp.First().IsExcess,
                    IsInvisible = grp.First().IsInvisible,
                    SalaryYear = grp.First().SalaryYear,
                    YearlyOverviewType = grp.First().YearlyOverviewType,
                    WageStatement = grp.First().WageStatement,
                    Gender = grp.First().Gender,
                    InsuranceCode = grp.First().InsuranceCode,
                    January = new SalaryItem(1)
                    {
                        Amount = grp.Where(x => x.January != null).Sum(x => x.January.Amount)
                    },
                    February = new SalaryItem(2)
                    {
                        Amount = grp.Where(x => x.February != null).Sum(x => x.February.Amount)
                    },
                    March = new SalaryItem(3)
                    {
                        Amount = grp.Where(x => x.March != null).Sum(x => x.March.Amount)
                    },
                    April = new SalaryItem(4)
                    {
                        Amount = grp.Where(x => x.April != null).Sum(x => x.April.Amount)
                    },
                    May = new SalaryItem(5)
                    {
                        Amount = grp.Where(x => x.May != null).Sum(x => x.May.Amount)
                    },
                    June = new SalaryItem(6)
                    {
                        Amount = grp.Where(x => x.June != null).Sum(x => x.June.Amount)
                    },
                    July = new SalaryItem(7)
                    {
                        Amount = grp.Where(x => x.July != null).Sum(x => x.July.Amount)
                    },
                    August = new SalaryItem(8)
                    {
                        Amount = grp.Where(x => x.August != null).Sum(x => x.August.Amount)
                    },
                    September = new SalaryItem(9)
                    {
                        Amount = grp.Where(x => x.September != null).Sum(x => x.September.Amount)
                    },
                    October = new SalaryItem(10)
                    {
                        Amount = grp.Where(x => x.October != null).Sum(x => x.October.Amount)
                    },
                    November = new SalaryItem(11)
                    {
                        Amount = grp.Where(x => x.November != null).Sum(x => x.November.Amount)
                    },
                    December = new SalaryItem(12)
                    {
                        Amount = grp.Where(x => x.December != null).Sum(x => x.December.Amount)
                    }
                }).ToList();
            items.AddRange(otherLohneItems);
            Logger.Debug($"Added all others Löhne: {otherLohneItems.Count}, grouped by Code ");

            // Normalisation runs over the rows of all three passes. Sums are 0 both for months
            // nobody filled and for months that truly net to zero, so both cases are treated alike
            // here.
            items.ForEach(rekapItem =>
            {
                    rekapItem.SalaryItemsAsList().ForEach(salaryItem =>
                    {
                        // Amounts that IsNumericNullOrZero reports become 0 when showZero is set
                        // and null otherwise. Any other amount is left as summed.
                        if (salaryItem.Amount.IsNumericNullOrZero())
                            salaryItem.Amount = _showZero ? 0d : (double?)null;
                    });
            });

            Logger.Debug("Aggregating Rekap finished");
            // Sorts by Code read as a number, so code 900 comes before 1000, where a string sort
            // would put it after. Every Code must parse with double.Parse under the current
            // culture, or Build throws instead of returning.
            return items.OrderBy(x => double.Parse(x.Code)).ToList();
        }

        /// <summary>
        /// Shared by all instances; the debug messages above record how many rows each pass added.
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    }
}
