using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Commons
{
    /// <summary>
    /// Helpers for enum descriptions, resources and streams.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The description of an enum member in the current UI culture (LocalizedDescription or
        /// Description attribute), else the member's name; empty for null.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            if (value == null)
                return string.Empty;
            var field = value.GetType().GetField(value.ToString());
            var attribute = field?.GetCustomAttributes(typeof(DescriptionAttribute), false).OfType<DescriptionAttribute>().FirstOrDefault();
            return attribute?.Description ?? value.ToString();
        }

        /// <summary>
        /// The attribute of type T on the enum member; null when it has none.
        /// </summary>
        public static T GetAttribute<T>(this Enum value) where T : Attribute =>
            value.GetType().GetField(value.ToString())?.GetCustomAttributes(typeof(T), false).OfType<T>().FirstOrDefault();

        /// <summary>
        /// Whether the stored institution mask shares a bit with the given institution.
        /// </summary>
        public static bool IsOfType(int value, SwissdecAuswahl type) => (value & (int)type) != 0;

        /// <summary>
        /// Same as <see cref="GetDescription"/>.
        /// </summary>
        public static string Description(Enum value) => GetDescription(value);

        /// <summary>
        /// The description of an enum member in the given language.
        /// </summary>
        public static string DescriptionInLanguage(this Enum value, Language language)
        {
            if (value == null)
                return string.Empty;
            var attribute = value.GetType().GetField(value.ToString())?.GetCustomAttributes(typeof(LocalizedDescriptionAttribute), false).OfType<LocalizedDescriptionAttribute>().FirstOrDefault();
            return attribute?.GetDescription(CultureInfoProvider.CultureInfoByLanguage(language)) ?? GetDescription(value);
        }

        /// <summary>
        /// The string of the key in the resource class, in the given language.
        /// </summary>
        public static string Translate(string key, Type resourceType, Language language) =>
            LocalizedDescriptionAttribute.Translate(key, resourceType, CultureInfoProvider.CultureInfoByLanguage(language));

        /// <summary>
        /// Ja or Nein in the current UI culture; null counts as false.
        /// </summary>
        public static string GetLocalizedBoolean(bool? value) => value == true ? Properties.Resources.Boolean_Ja : Properties.Resources.Boolean_Nein;

        /// <summary>
        /// Ja or Nein for a flag stored as a number: any value but 0 is Ja, null is Nein.
        /// </summary>
        public static string GetLocalizedBoolean(int? value) => GetLocalizedBoolean(value.HasValue && value.Value != 0);

        /// <summary>
        /// The overlap of two periods; null when they do not overlap.
        /// </summary>
        public static IRange<DateTime> GetIntersection(IRange<DateTime> a, IRange<DateTime> b) => Intersect(new List<IRange<DateTime>> { a, b });

        /// <summary>
        /// The period all the periods share, from the latest start to the earliest end; null when
        /// they do not all overlap.
        /// </summary>
        public static IRange<DateTime> Intersect(this List<IRange<DateTime>> ranges)
        {
            var range = new Range<DateTime>(ranges.Max(r => r.Start), ranges.Min(r => r.End));
            return range.Start <= range.End ? range : null;
        }

        /// <summary>
        /// The number of calendar months the period touches, e.g. 01.03.2024 to 31.08.2024 gives 6.
        /// </summary>
        public static int GetNrMonthInRangeWithinYear(this IRange<DateTime> range) =>
            (range.End.Year - range.Start.Year) * 12 + range.End.Month - range.Start.Month + 1;

        /// <summary>
        /// Social-insurance (AHV) days of a period: 30 for each month it covers whole, the calendar
        /// days it covers in a month it covers in part, so a year counts at most 360. 0 when the
        /// period is empty or null.
        /// </summary>
        public static int AnzahlSVTage(IRange<DateTime> range)
        {
            var days = 0;
            if (range == null)
                return days;
            for (var month = range.Start.FirstDayOfMonth(); month <= range.End.Date; month = month.AddMonths(1))
            {
                var from = range.Start.Date > month ? range.Start.Date : month;
                var to = range.End.Date < month.LastDayOfMonth() ? range.End.Date : month.LastDayOfMonth();
                days += from == month && to == month.LastDayOfMonth() ? 30 : (to - from).Days + 1;
            }
            return days;
        }

        /// <summary>
        /// Social-insurance days (see <see cref="AnzahlSVTage"/>) of all employment periods together,
        /// from the start of the billing date's year, or of the year before when a back payment
        /// after the exit falls into the following year, to the end of the billing month. Days on
        /// which periods overlap count once.
        /// </summary>
        public static int CalculateSVDays(MIVORIO.BIZ.Model.WorkingPeriods periods, DateTime abrechnungsDatum, bool isNachzahlungInFolgeJahr)
        {
            var to = abrechnungsDatum.LastDayOfMonth();
            var days = 0;
            for (var month = new DateTime(abrechnungsDatum.Year - (isNachzahlungInFolgeJahr ? 1 : 0), 1, 1); month <= to; month = month.AddMonths(1))
            {
                var covered = Enumerable.Range(0, DateTime.DaysInMonth(month.Year, month.Month)).Select(d => month.AddDays(d))
                    .Count(day => periods.EmploymentPeriods.Any(p => p.From.Date <= day && (p.To == null || p.To.Value.Date >= day)));
                days += covered == DateTime.DaysInMonth(month.Year, month.Month) ? 30 : covered;
            }
            return days;
        }

        /// <summary>
        /// Social-insurance days (see <see cref="AnzahlSVTage"/>) in the given month of an employment
        /// from eintritt to austritt (either open when null).
        /// </summary>
        public static int GetSVTage(DateTime? eintritt, DateTime? austritt, int month, int year)
        {
            var first = new DateTime(year, month, 1);
            var range = Intersect(new List<IRange<DateTime>> { new Range<DateTime>(eintritt ?? first, austritt ?? first.LastDayOfMonth()), new Range<DateTime>(first, first.LastDayOfMonth()) });
            return AnzahlSVTage(range);
        }

        /// <summary>
        /// Social-insurance days in the billing month of an employment from eintritt to austritt
        /// (either open when null).
        /// </summary>
        public static int GetSVTage(DateTime? eintritt, DateTime? austritt, DateTime abrechnungsdatum) =>
            GetSVTage(eintritt, austritt ?? abrechnungsdatum.LastDayOfMonth(), abrechnungsdatum.Month, abrechnungsdatum.Year);

        /// <summary>
        /// True when the value is null or the type's default (0 for numbers).
        /// </summary>
        public static bool IsNullOrDefault<T>(T? value) where T : struct => !value.HasValue || value.Value.Equals(default(T));

        public static bool IsNotNullOrDefault<T>(T? value) where T : struct => !IsNullOrDefault(value);

        /// <summary>
        /// True when the person receives the old-age pension in the month of date, that is from the
        /// month after reaching the reference age: men mMaenner years; women mFrauen years, under
        /// AHV 21 raised by 3, 6 and 9 months for those born in 1961, 1962 and 1963 and by 12 months
        /// for those born later, never above the men's age.
        /// </summary>
        public static bool IsPensionAgeAccordingAHV21(DateTime geburtsdatum, DateTime date, Geschlecht geschlecht, int mMaenner, int mFrauen)
        {
            var months = mMaenner * 12;
            if (geschlecht == Geschlecht.Weiblich)
            {
                var raise = geburtsdatum.Year <= 1960 ? 0 : Math.Min(12, (geburtsdatum.Year - 1960) * 3);
                months = Math.Min(mFrauen * 12 + raise, months);
            }
            return geburtsdatum.AddMonths(months) < date.FirstDayOfMonth();
        }

        /// <summary>
        /// The day a person reaches the pension age of their sex (men mannAge, women weibAge).
        /// </summary>
        public static DateTime CalculatePensionDate(this DateTime geburtsdatum, Geschlecht geschlecht, int mannAge, int weibAge) =>
            geburtsdatum.AddYears(geschlecht == Geschlecht.Maennlich ? mannAge : weibAge);

        /// <summary>
        /// Each whole word of the formula that is a key of operators becomes its value (AND to
        /// &amp;&amp;); null stays null.
        /// </summary>
        public static string ReplaceOperators(string formula, Dictionary<string, string> operators) =>
            formula == null ? null : operators.Aggregate(formula, (f, op) => Regex.Replace(f, @"\b" + Regex.Escape(op.Key) + @"\b", op.Value));

        /// <summary>
        /// Each line break of the formula becomes a space; null stays null.
        /// </summary>
        public static string ReplaceNewLines(string formula) => formula == null ? null : Regex.Replace(formula, @"\r\n|\r|\n", " ");

        /// <summary>
        /// Each function of the list that the formula calls without brackets gets empty brackets
        /// (BR_F to BR_F()); null stays null.
        /// </summary>
        public static string AddBracketsToPureFunctions(string formula, List<string> pureFunctions) =>
            formula == null ? null : pureFunctions.Aggregate(formula, (f, name) => Regex.Replace(f, @"\b" + Regex.Escape(name) + @"\b(?!\s*\()", name + "()"));

        /// <summary>
        /// The number of lines left in the stream.
        /// </summary>
        public static int CountLines(Stream stream)
        {
            var count = 0;
            var reader = new StreamReader(stream);
            while (reader.ReadLine() != null)
                count++;
            return count;
        }
    }
}
