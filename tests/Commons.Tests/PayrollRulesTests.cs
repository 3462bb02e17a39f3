/*
 * Pins payroll rules in Commons to worked figures. It covers rounding to a step by mode and
 * social-insurance days, which count 30 per whole month and calendar days for part months,
 * including overlapping periods and back payments. It also covers pension dates and the AHV 21
 * pension age, reading the database column of the current language, and rewriting old formulas
 * into operator syntax. Each expected value below is traced from its inputs.
 */
using System;
using Commons.Service;
using Xunit;

namespace Commons.Tests
{
    public class PayrollRulesTests
    {
        /// <summary>
        /// Mode 2 rounds to the nearest step: 12.37 lies 0.02 from 12.35 and 0.03 from 12.40, and
        /// the midpoint 12.375 goes up to 12.40. Mode 0 raises 12.31 to 12.35, and mode 1 leaves
        /// 12.35, already on the step, unchanged. A step of 0 rounds to whole units, 12.5 becoming
        /// 13.
        /// </summary>
        [Theory]
        [InlineData(12.37, 2, 0.05, 12.35)]
        [InlineData(12.375, 2, 0.05, 12.40)]
        [InlineData(12.31, 0, 0.05, 12.35)]
        [InlineData(12.35, 1, 0.05, 12.35)]
        [InlineData(12.5, 2, 0, 13)]
        public void RoundingService_RoundsToTheStepByMode(double value, int mode, double step, double expected)
        {
            Assert.Equal(expected, RoundingService.Round(value, mode, step));
        }

        /// <summary>
        /// GetSVTage has two shapes: entry, exit, month and year, or entry, optional exit and
        /// billing date. From 15 to 28 February counts 28 - 15 + 1 = 14 days.
        /// </summary>
        [Fact]
        public void SVTage_CountWholeMonthsAs30AndPartMonthsByCalendarDays()
        {
            // February from the 15th: 14 days; March whole: 30 although it has 31
            Assert.Equal(44, Utils.AnzahlSVTage(new Range<DateTime>(new DateTime(2023, 2, 15), new DateTime(2023, 3, 31))));
            // leaving on 10 May: 10 days in May
            Assert.Equal(10, Utils.GetSVTage(new DateTime(2020, 1, 1), new DateTime(2023, 5, 10), 5, 2023));
            // no days in a month after the exit
            Assert.Equal(0, Utils.GetSVTage(new DateTime(2020, 1, 1), new DateTime(2023, 5, 10), 6, 2023));
            // by billing date, with no exit yet: entered on 15 February, 14 days in February
            Assert.Equal(14, Utils.GetSVTage(new DateTime(2023, 2, 15), null, new DateTime(2023, 2, 28)));
        }

        /// <summary>
        /// The two periods together cover 1 January to the 30 April billing date, with the overlap
        /// of 10 to 15 March counted once. That is 4 whole months × 30 = 120.
        /// </summary>
        [Fact]
        public void SVDays_OfAllPeriodsCountOverlapsOnceAndTheYearBeforeForABackPayment()
        {
            var periods = new MIVORIO.BIZ.Model.WorkingPeriods();
            periods.EmploymentPeriods.Add(new MIVORIO.BIZ.Model.EmploymentPeriod { From = new DateTime(2023, 1, 1), To = new DateTime(2023, 3, 15) });
            periods.EmploymentPeriods.Add(new MIVORIO.BIZ.Model.EmploymentPeriod { From = new DateTime(2023, 3, 10) });
            Assert.Equal(120, Utils.CalculateSVDays(periods, new DateTime(2023, 4, 30), false));
            // after an exit at the end of 2023, a back payment in January 2024 counts 2023 too
            periods.EmploymentPeriods[1].To = new DateTime(2023, 12, 31);
            // With the exit at the end of 2023, January 2024 has no days. The back-payment flag
            // makes the method count 2023 instead: 12 × 30 = 360.
            Assert.Equal(0, Utils.CalculateSVDays(periods, new DateTime(2024, 1, 31), false));
            Assert.Equal(360, Utils.CalculateSVDays(periods, new DateTime(2024, 1, 31), true));
        }

        [Fact]
        public void PensionDate_IsTheBirthdayAtThePensionAgeOfTheSex()
        {
            // The argument after the sex is the men's pension age (65) and the one after it the
            // women's (64), so the same birthday gives 2025 for a man and 2024 for a woman.
            Assert.Equal(new DateTime(2025, 5, 15), Utils.CalculatePensionDate(new DateTime(1960, 5, 15), Geschlecht.Maennlich, 65, 64));
            Assert.Equal(new DateTime(2024, 5, 15), Utils.CalculatePensionDate(new DateTime(1960, 5, 15), Geschlecht.Weiblich, 65, 64));
        }

        [Fact]
        public void PensionAgeAHV21_StartsTheMonthAfterTheReferenceAge()
        {
            // a woman born 10.05.1962 reaches 64 years and 6 months on 10.11.2026
            Assert.False(Utils.IsPensionAgeAccordingAHV21(new DateTime(1962, 5, 10), new DateTime(2026, 11, 30), Geschlecht.Weiblich, 65, 64));
            Assert.True(Utils.IsPensionAgeAccordingAHV21(new DateTime(1962, 5, 10), new DateTime(2026, 12, 31), Geschlecht.Weiblich, 65, 64));
            // a man born 15.05.1960 reaches 65 on 15.05.2025
            Assert.False(Utils.IsPensionAgeAccordingAHV21(new DateTime(1960, 5, 15), new DateTime(2025, 5, 31), Geschlecht.Maennlich, 65, 64));
            Assert.True(Utils.IsPensionAgeAccordingAHV21(new DateTime(1960, 5, 15), new DateTime(2025, 6, 30), Geschlecht.Maennlich, 65, 64));
        }

        /// <summary>
        /// Lower-case columns, one per language index, the way DBFieldTranslator reads them. Index
        /// 1 holds a padded French value.
        /// </summary>
        private class Record
        {
            public string bezeichnung0 { get; set; } = "Ledig";
            public string bezeichnung1 { get; set; } = " Célibataire ";
        }

        [Fact]
        public void DBFieldTranslator_ReadsTheColumnOfTheCurrentLanguage()
        {
            var saved = System.Threading.Thread.CurrentThread.CurrentUICulture;
            try
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("fr-CH");
                // Under fr-CH the translator reads bezeichnung1 and returns it trimmed.
                Assert.Equal("Célibataire", DBFieldTranslator.Get(new Record()));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = saved;
            }
        }

        [Fact]
        public void FormulaMigration_RewritesWordOperatorsLineBreaksAndPureFunctions()
        {
            // "AND" inside "ANDERS" is not replaced, so only whole words are matched. The newline
            // becomes a single space, giving "D_P && ! RESD_P || ANDERS(1)".
            var formula = Utils.ReplaceNewLines(Utils.ReplaceOperators("D_P AND NOT RESD_P\nOR ANDERS(1)",
                new System.Collections.Generic.Dictionary<string, string> { { "OR", "||" }, { "AND", "&&" }, { "NOT", "!" } }));
            // The listed names get "()" added unless a parenthesis already follows, so ANDERS(1)
            // stays as it is. D_P is also not matched inside RESD_P.
            Assert.Equal("D_P() && ! RESD_P() || ANDERS(1)",
                Utils.AddBracketsToPureFunctions(formula, new System.Collections.Generic.List<string> { "D_P", "RESD_P", "ANDERS" }));
        }
    }
}
