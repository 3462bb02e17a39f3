/*
 * Creates one wage-survey statistics record per position of an employee. Callers set the employee
 * with UseMitarbeiter and then the salary data with UseSalaryData. UseSalaryData at once checks
 * the employee for a back payment after leaving in the previous year, so that order is required
 * before Build. That flag decides which positions are used and whether lookups run on the
 * previous-year or the current range. For each position, amounts are summed by statistics code and
 * mapping sort keys become position, contract and education values. October figures are added when
 * they apply.
 */
using Commons;
using NLog;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.SwissDecXml.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml.Builders
{
    internal class StatisticSalaryBuilder : SwissdecBuilderBase<ISwissdecDataProvider, List<StatisticSalary>>
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private sal_mitarbeiter _mitarbeiter;
        private SalaryData _salaryData;
        /// <summary>
        /// Fixed in UseSalaryData; read by GetStellen and CreateStatisticSalary.
        /// </summary>
        private bool _hasNachzahlungNachAustrittImVorjahr;

        public StatisticSalaryBuilder(ISwissdecDataProvider dataProvider) : base(dataProvider)
        {
            Logger.Debug("Initializing Statistic Salary Data..");
        }

        public StatisticSalaryBuilder UseMitarbeiter(sal_mitarbeiter mitarbeiter)
        {
            _mitarbeiter = mitarbeiter;
            return this;
        }

        public StatisticSalaryBuilder UseSalaryData(SalaryData salaryData)
        {
            _salaryData = salaryData;
            // _mitarbeiter must already be set here, since the check reads it.
            _hasNachzahlungNachAustrittImVorjahr = _salaryData.HasNachzahlungNachAustrittImVorjahr(_mitarbeiter);
            return this;
        }

        /// <inheritdoc />
        public override List<StatisticSalary> Build()
        {
            Logger.Debug($"Building Statistic Salary Data for mitarbeiter {_mitarbeiter}..");

            // Each position yields exactly one record, in the order GetStellen returns them.
            return GetStellen(_mitarbeiter).Select(CreateStatisticSalary).ToList();
        }

        private IEnumerable<sal_xxmitarbeiterstelle> GetStellen(sal_mitarbeiter mitarbeiter)
        {
            IEnumerable<sal_xxmitarbeiterstelle> source;

            // check if mitarbeiter hasNachzahlungNachAustrittImVorjahr and add letzeStelle to stellen
            if (_hasNachzahlungNachAustrittImVorjahr)
            {
                source = new List<sal_xxmitarbeiterstelle>()
                {
                    DataProvider.GetLetzteStelleBisJahr(mitarbeiter.key_mitarbeiter, DataProvider.InputParams.VorJahrDate)
                };
            }
            else
            {
                // Without the flag, all positions come from the salary data for this employee.
                source = _salaryData.GetStellen(mitarbeiter);
            }

            return source;
        }


        private static string GetSumByKuerzels(List<string> kuerzels, List<SalaryExtended> salaries)
        {
            return Format(GetSumValueByKuerzels(kuerzels, salaries));
        }

        private static string GetSumByKuerzel(string kuerzel, List<SalaryExtended> salaries)
        {
            return Format(GetSumValueByKuerzel(kuerzel, salaries));
        }

        private static double? GetSumValueByKuerzels(List<string> kuerzels, List<SalaryExtended> salaries)
        {
            // An empty match sums to 0, which Format turns into an empty string.
            return salaries.Where(x => kuerzels.Contains(x.StatistikKuerzel)).Sum(x => x.Betrag);
        }

        private static double? GetSumValueByKuerzel(string kuerzel, List<SalaryExtended> salaries)
        {
            return salaries.Where(x => x.StatistikKuerzel == kuerzel).Sum(x => x.Betrag);
        }

        private static int? SortKey(IEnumerable<FirmaLSEStelleMapping> source, LSE art)
        {
            // SingleOrDefault gives null when no mapping has this kind and throws when more than
            // one has.
            return source.SingleOrDefault(x => x.Art == (int)art)?.Sort;
        }

        private static string Format(double? value)
        {
            // Unlike FormatValue in the salary builders, zero and null both become an empty
            // string; other values get two decimals with a point, e.g. 1234.5 gives "1234.50".
            return value is null or 0 ? string.Empty : value.Value.ToString("0.00;-0.00;0.00", CultureInfo.InvariantCulture);
        }

        private StatisticSalary CreateStatisticSalary(sal_xxmitarbeiterstelle stelle)
        {
            // Mappings, BUR position and time period all use the range chosen by the back-payment
            // flag.
            var zeitraum = _hasNachzahlungNachAustrittImVorjahr ? DataProvider.InputParams.VorJahrDate : DataProvider.InputParams.Date;

            var mapping = DataProvider.GetFirmaLSEMappings(_mitarbeiter.key_mitarbeiter, stelle.Key_MaStelle, zeitraum);
            var burstelle = DataProvider.GetBURstelle(stelle.Key_MaStelle, zeitraum);
            var salaries = _salaryData.GetSalaries4Stats(_mitarbeiter, stelle);
            var octoberSalaries = _salaryData.GetSalaries4StatsInOctober(_mitarbeiter, stelle);
            var period = GetTimePeriod(stelle, zeitraum);

            var octoberMonth = OctoberMonth(stelle, octoberSalaries, period);

            var positionSortKey = SortKey(mapping, LSE.Position);
            var contractSortKey = SortKey(mapping, LSE.Contract);
            var educationSortKey = SortKey(mapping, LSE.Education);

            // Units of entries with wage types 10100 and 10120 are summed separately for the hours
            // and lessons fields; entries without units are skipped.
            var totalHourOfWork = salaries.Where(x => x.KeyLohnart == 10100 && x.Einheit.HasValue).Sum(x => x.Einheit.Value);
            var totalLessonsOfWork = salaries.Where(x => x.KeyLohnart == 10120 && x.Einheit.HasValue)
                .Sum(x => x.Einheit.Value);

            // GrossEarnings combines three codes, e.g. I 5000, F1 200 and F2 -50 give "5150.00".
            // WorkplaceIDRef is "#" alone when the BUR position or its link is null, since
            // interpolation renders null as empty.
            return new StatisticSalary
            {
                Position = TypeConverters.ConvertPosition(positionSortKey),
                Allowances = GetSumByKuerzel("J", salaries),
                BVG_LPP_PurchaseContribution = GetSumByKuerzel("Z", salaries),
                BVG_LPP_RegularContribution = GetSumByKuerzel("M", salaries),
                CapitalPayment = GetSumByKuerzel("S", salaries),
                Contract = TypeConverters.ConvertEmploymentContract(contractSortKey),
                Earnings13th = GetSumByKuerzel("O", salaries),
                Education = TypeConverters.ConvertEducation(educationSortKey),
                FamilyIncomeSupplement = GetSumByKuerzel("K", salaries),
                FringeBenefits = GetSumByKuerzel("R", salaries),
                GrossEarnings = GetSumByKuerzels(new List<string>() { "I", "F1", "F2" }, salaries),
                JobTitle = DataProvider.GetStelleBezeichnung(stelle.Key_MaStelle),
                October = octoberMonth,
                OtherBenefits = GetSumByKuerzel("T", salaries),
                Overtime = GetSumByKuerzel("P", salaries),
                PaymentsByThird = GetSumByKuerzel("Y", salaries),
                Period = period.GetTimePeriod(),
                SocialContributions = GetSumByKuerzel("L", salaries),
                SporadicBenefits = GetSumByKuerzel("Q", salaries),
                TotalHoursOfWork = Format(totalHourOfWork),
                TotalLessonsOfWork = Convert.ToInt32(totalLessonsOfWork),
                WorkplaceIDRef = $"#{burstelle?.fk_bur?.BUR_ID}"
            };
        }

        private MonthValues OctoberMonth(sal_xxmitarbeiterstelle stelle, List<SalaryExtended> octoberSalaries, AccountingPeriod period)
        {
            // No October record when there are no October entries or the employee left before 31
            // October.
            if (octoberSalaries.IsNullOrEmpty() || _salaryData.IstVor31OctoberAusgetreten(_mitarbeiter))
            {
                return null;
            }

            var octoberhourofwork = octoberSalaries.Where(x => x.KeyLohnart == 10100 && x.Einheit.HasValue)
                .Sum(x => x.Einheit.Value);

            var octoberlessonsofwork = octoberSalaries.Where(x => x.KeyLohnart == 10120 && x.Einheit.HasValue)
                .Sum(x => x.Einheit.Value);

            var octoberGross = GetSumByKuerzels(new List<string>() { "I", "F1", "F2" }, octoberSalaries);
            var octoberSocial = GetSumByKuerzel("L", octoberSalaries);
            var octoberAllowance = GetSumByKuerzel("J", octoberSalaries);

            // An all-empty October also yields null when the period starts in or after October and
            // ends in or before it. The Value calls are reached only after the earlier checks
            // pass, and they need both bounds set.
            if (string.IsNullOrEmpty(octoberGross) && string.IsNullOrEmpty(octoberSocial) &&
                string.IsNullOrEmpty(octoberAllowance) && octoberhourofwork == 0 &&
                octoberlessonsofwork == 0 &&
                period.From.Value.Month >= 10 &&
                period.To.Value.Month <= 10)
            {
                return null;
            }

            Logger.Debug("October month in range, create stats..");
            // ActivityRate comes from the position's Pensum, not from the salary entries.
            return new MonthValues
            {
                ActivityRate = Convert.ToInt32(stelle.Stelle_Pensum),
                Allowances = octoberAllowance,
                BVG_LPP_RegularContribution = GetSumByKuerzel("M", octoberSalaries),
                FamilyIncomeSupplement = GetSumByKuerzel("K", octoberSalaries),
                GrossEarnings = octoberGross,
                PaymentsByThird = GetSumByKuerzel("Y", octoberSalaries),
                SocialContributions = octoberSocial,
                TotalHoursOfWork = Format(octoberhourofwork),
                TotalLessonsOfWork = Convert.ToInt32(octoberlessonsofwork)
            };
        }

        /// <summary>
        /// Utils derives the bounds from the position's entry and exit dates and the start year of
        /// the given range.
        /// </summary>
        private AccountingPeriod GetTimePeriod(sal_xxmitarbeiterstelle stelle, IRange<DateTime> jahr)
        {
            return new AccountingPeriod(Utils.GetAccountingTimeFrom(stelle.Stelle_Eintritt, jahr.Start.Year), Utils.GetAccountingTimeTo(stelle.Stelle_Austritt, jahr.Start.Year));
        }
    }
}
