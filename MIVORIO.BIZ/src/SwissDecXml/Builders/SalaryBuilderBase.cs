/*
 * Provides a shared base for builders that turn an employee's salary entries into formatted report
 * amounts. A derived builder gets the full salary list in the constructor and a salary group
 * through UseSalary. It then calls the helpers, which filter entries by a condition, annual
 * evaluation type, wage type or pay run, always also by the group's position key. Each helper sums
 * Betrag and formats the total through FormatValue. The reporting range is read once from the
 * provider's input parameters at construction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Commons;
using NLog;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.SwissDecXml.Models;

namespace MIVORIO.BIZ.SwissDecXml.Builders
{
    public abstract class SalaryBuilderBase<T> : SwissdecBuilderBase<ISwissdecDataProvider, T>
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        protected readonly IEnumerable<SalaryExtended> MitarbeiterSalaries;
        /// <summary>
        /// Set only through UseSalary, so it stays null until that call.
        /// </summary>
        protected SalaryGroup<SalaryExtended> SalaryGroup;
        protected IRange<DateTime> MeldeDatum;

        internal SalaryBuilderBase(ISwissdecDataProvider dataProvider, IEnumerable<SalaryExtended> mitarbeiterSalaries) : base(dataProvider)
        {
            MitarbeiterSalaries = mitarbeiterSalaries;
            MeldeDatum = DataProvider.InputParams.Date;
        }

        /// <summary>
        /// Returns this so the call can be chained before the derived builder's Build.
        /// </summary>
        public SalaryBuilderBase<T> UseSalary(SalaryGroup<SalaryExtended> salaryGroup)
        {
            SalaryGroup = salaryGroup;
            return this;
        }

        /// <summary>
        /// An empty match sums to 0, giving "0.00", or an empty string when showZero is false.
        /// </summary>
        protected string GetValue(SalaryGroup<SalaryExtended> input, Func<SalaryExtended, bool> condition, bool showZero = true)
        {
            return FormatValue(input.Salaries.Where(condition).Sum(x => x.Betrag), showZero);
        }

        protected string GetExtValueByTypJahresAuswertung(SalaryGroup<SalaryExtended> salaryGroup, IEnumerable<SalaryExtended> input, List<TypJahresAuswertung> typJahresAuswertung, AccountingPeriod period, bool showZero = true)
        {
            // Distinct pay-run ids of the group's own entries, used below to keep only input
            // entries from those pay runs.
            var lohnlaufKeyList = salaryGroup.Salaries.Select(x => x.Lohnlauf.Id).Distinct().ToList();

            double wert;

            // When the period ends inside the previous-year range, the pay-run filter is dropped
            // and all entries of the position count. Only entries whose StelleKey equals that of
            // the group's First entry are summed, and entries without an evaluation type are
            // skipped.
            if (period.To.HasValue && DataProvider.InputParams.VorJahrDate.InYearRange(period.To.Value))
            {
                wert = input
                    .Where(x => x.TypJahresAuswertung.HasValue && typJahresAuswertung.Contains(x.TypJahresAuswertung.Value) &&
                                x.StelleKey == salaryGroup.First.StelleKey)
                    .Sum(x => x.Betrag);
            }
            else
            {
                wert = input
                    .Where(x => x.TypJahresAuswertung.HasValue && typJahresAuswertung.Contains(x.TypJahresAuswertung.Value) &&
                                lohnlaufKeyList.Contains(x.Lohnlauf.Id) &&
                                x.StelleKey == salaryGroup.First.StelleKey)
                    .Sum(x => x.Betrag);
            }

            return FormatValue(wert, showZero);
        }

        protected string GetExtValueByTypJahresAuswertung(SalaryGroup<SalaryExtended> salaryGroup, IEnumerable<SalaryExtended> input, TypJahresAuswertung typJahresAuswertung, AccountingPeriod period, bool showZero = true)
        {
            return GetExtValueByTypJahresAuswertung(salaryGroup, input, new List<TypJahresAuswertung>() { typJahresAuswertung }, period, showZero);
        }

        protected string GetValueByLohnart(SalaryGroup<SalaryExtended> salaryGroup, IEnumerable<SalaryExtended> input, int lohnart, AccountingPeriod period, bool showZero = true)
        {
            var lohnlaufKeyList = salaryGroup.Salaries.Select(x => x.Lohnlauf.Id).Distinct().ToList();

            double wert;

            // Same previous-year rule as the evaluation-type version, matching KeyLohnart instead.
            if (period.To.HasValue && DataProvider.InputParams.VorJahrDate.InYearRange(period.To.Value))
            {
                wert = input
                    .Where(x => x.KeyLohnart == lohnart && x.StelleKey == salaryGroup.First.StelleKey)
                    .Sum(x => x.Betrag);
            }
            else
            {
                wert = input
                    .Where(x => x.KeyLohnart == lohnart && lohnlaufKeyList.Contains(x.Lohnlauf.Id) &&
                                x.StelleKey == salaryGroup.First.StelleKey)
                    .Sum(x => x.Betrag);
            }

            return FormatValue(wert, showZero);
        }

        /// <summary>
        /// No pay-run filter here; entries must instead have an Abrechnungsdatum within the
        /// year-month range of period, and a null evaluation type never matches.
        /// </summary>
        protected string GetValueByTypJahresAuswertung(SalaryGroup<SalaryExtended> salaryGroup, IEnumerable<SalaryExtended> input, TypJahresAuswertung typJahresAuswertung, AccountingPeriod period, bool showZero = true)
        {
            return FormatValue(input
                .Where(x => x.TypJahresAuswertung == typJahresAuswertung && x.Abrechnungsdatum.InYearMonthRange(period.From, period.To) &&
                            x.StelleKey == salaryGroup.First.StelleKey)
                .Sum(x => x.Betrag), showZero);
        }

        private static string FormatValue(double sum, bool showZero = true)
        {
            if (sum == 0 && !showZero)
                return string.Empty;

            // Invariant culture keeps a decimal point and there is no thousands separator, e.g.
            // 1234.5 gives "1234.50", -3 gives "-3.00" and 0 gives "0.00".
            return sum.ToString("0.00;-0.00;0.00", CultureInfo.InvariantCulture);
        }
    }
}
