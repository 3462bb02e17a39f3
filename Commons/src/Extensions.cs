using System;
using System.Collections.Generic;
using System.Linq;
using Commons.API.i18n;

namespace Commons
{
    /// <summary>
    /// Extension methods shared by all parts.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Null and empty strings are returned unchanged; anything else loses leading and
        /// trailing white space.
        /// </summary>
        public static string SecureTrim(this string s)
        {
            if (string.IsNullOrEmpty(s))
                return s;

            return s.Trim();
        }

        public static bool IsNullOrEmpty(this string s) => string.IsNullOrEmpty(s);

        public static bool IsNotNullOrEmpty(this string s) => !string.IsNullOrEmpty(s);

        public static bool IsNullOrWhiteSpace(this string s) => string.IsNullOrWhiteSpace(s);

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items) => items == null || !items.Any();

        public static bool IsNotNullOrEmpty<T>(this IEnumerable<T> items) => !items.IsNullOrEmpty();

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }

        /// <summary>
        /// Runs first on the first item, pair on each item with the one after it, and last on the last item, in
        /// that order; a list of one item gets first and last.
        /// </summary>
        public static void ForEach<T>(this IList<T> items, Action<T> first, Action<T> last, Action<T, T> pair)
        {
            if (items.Count == 0)
                return;

            first(items[0]);
            for (var i = 1; i < items.Count; i++)
                pair(items[i - 1], items[i]);
            last(items[items.Count - 1]);
        }

        /// <summary>
        /// A new list holding the one item.
        /// </summary>
        public static List<T> AsList<T>(this T item) => new List<T> { item };

        /// <summary>
        /// The item at the index, or false (and default) when the index lies outside the list.
        /// </summary>
        public static bool TryGetValue<T>(this IList<T> items, int index, out T value)
        {
            bool found = items != null && index >= 0 && index < items.Count;
            value = found ? items[index] : default(T);
            return found;
        }

        /// <summary>
        /// Bezeichnung in the current language.
        /// </summary>
        public static string GetBezeichnung(this I18nBezeichnung item) => I18nUtils.GetBezeichnung(item);

        /// <summary>
        /// Kürzel in the current language.
        /// </summary>
        public static string GetKuerzel(this I18nKürzel item) => I18nUtils.GetKuerzel(item);

        public static DateTime FirstDayOfMonth(this DateTime date) => new DateTime(date.Year, date.Month, 1);

        public static DateTime LastDayOfMonth(this DateTime date) => new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));

        public static DateTime FirstDayOfYear(this DateTime date) => new DateTime(date.Year, 1, 1);

        /// <summary>
        /// The date without its time of day.
        /// </summary>
        public static DateTime NoTime(this DateTime date) => date.Date;

        public static DateTime LastDayOfPrevMonth(this DateTime date) => date.FirstDayOfMonth().AddDays(-1);

        public static DateTime FirstDayOfPrevMonth(this DateTime date) => date.FirstDayOfMonth().AddMonths(-1);

        public static bool HasSameYearMonth(this DateTime date, DateTime other) => date.SameMonthAndYear(other);

        /// <summary>
        /// True when the date lies between the first day of the month of from and the last day of
        /// the month of to, both included.
        /// </summary>
        public static bool InYearMonthRange(this DateTime date, DateTime from, DateTime to) =>
            date.Date >= from.FirstDayOfMonth() && date.Date <= to.LastDayOfMonth();

        /// <summary>
        /// True when the date lies in the months from the start to the end of the range.
        /// </summary>
        public static bool InYearMonthRange(this IRange<DateTime> range, DateTime date) => date.InYearMonthRange(range.Start, range.End);

        /// <summary>
        /// As above; a null from or to leaves that side open.
        /// </summary>
        public static bool InYearMonthRange(this DateTime date, DateTime? from, DateTime? to) =>
            (from == null || date.Date >= from.Value.FirstDayOfMonth()) && (to == null || date.Date <= to.Value.LastDayOfMonth());

        /// <summary>
        /// The same range one year earlier.
        /// </summary>
        public static IRange<DateTime> PrevYear(this IRange<DateTime> range) => new Range<DateTime>(range.Start.AddYears(-1), range.End.AddYears(-1));

        /// <summary>
        /// True when both ranges start and end in the same years.
        /// </summary>
        public static bool SameYear(this IRange<DateTime> range, IRange<DateTime> other) => range.Start.Year == other.Start.Year && range.End.Year == other.End.Year;

        /// <summary>
        /// True when a payroll run of that date lies in the reporting month, the month of the
        /// range's end.
        /// </summary>
        public static bool InLohnlaufMeldeMonat(this IRange<DateTime> range, DateTime date) => date.SameMonthAndYear(range.End);

        /// <summary>
        /// True when the date lies in the years from the start to the end of the range.
        /// </summary>
        public static bool InYearRange(this IRange<DateTime> range, DateTime date) => date.Year >= range.Start.Year && date.Year <= range.End.Year;

        /// <summary>
        /// True when the date lies between from and to, both included; a null from or to is open.
        /// </summary>
        public static bool InRange(this DateTime date, DateTime? from, DateTime? to) => (from == null || date >= from.Value) && (to == null || date <= to.Value);

        /// <summary>
        /// True when the date lies between from and to, each bound included when its flag says so; a null from
        /// or to is open.
        /// </summary>
        public static bool Between(this DateTime date, DateTime? from, DateTime? to, bool includeFrom, bool includeTo) =>
            (from == null || (includeFrom ? date >= from.Value : date > from.Value)) && (to == null || (includeTo ? date <= to.Value : date < to.Value));

        /// <summary>
        /// True when the value lies between the start and the end of the range, both included.
        /// </summary>
        public static bool InRange(this int value, IRange<int> range) => value >= range.Start && value <= range.End;

        public static DateTime FirstDayOfNextMonth(this DateTime date) => date.FirstDayOfMonth().AddMonths(1);

        /// <summary>
        /// The age in completed years on the given day.
        /// </summary>
        public static int GetAgeRounded(this DateTime birthDate, DateTime date)
        {
            var age = date.Year - birthDate.Year;
            return birthDate.AddYears(age) > date ? age - 1 : age;
        }

        /// <summary>
        /// The first day of the date's month, without time.
        /// </summary>
        public static DateTime OnlyMonthAndYear(this DateTime date) => date.FirstDayOfMonth();

        public static bool SameMonthAndYear(this DateTime date, DateTime other) => date.Year == other.Year && date.Month == other.Month;

        public static bool SameDayMonthAndYear(this DateTime date, DateTime other) => date.Date == other.Date;

        /// <summary>
        /// 23:59:59 of the date's day.
        /// </summary>
        public static DateTime JustBeforeMidnightTime(this DateTime date) => date.Date.AddDays(1).AddSeconds(-1);

        public static double ChangeSign(this double value) => -value;

        public static double? ChangeSign(this double? value) => -value;

        public static bool IsNumericNullOrZero(this double? value) => value == null || value == 0;

        public static bool IsNumericNullOrZero(this double value) => value == 0;

        /// <summary>
        /// A database value as bool: null (or DBNull) is false, anything else as Convert.ToBoolean reads it.
        /// </summary>
        public static bool ToBoolean(this object value) => value != null && value != DBNull.Value && Convert.ToBoolean(value);

        /// <summary>
        /// A number written with the invariant culture (as the declaration writes its amounts); null for null or
        /// empty text.
        /// </summary>
        public static double? ToDouble(this string value) =>
            string.IsNullOrEmpty(value) ? (double?)null : double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// The last length characters; see <see cref="Helper.Right"/>.
        /// </summary>
        public static string Right(this string s, int length) => Helper.Right(s, length);

        /// <summary>
        /// The first length characters; see <see cref="Helper.Left"/>.
        /// </summary>
        public static string Left(this string s, int length) => Helper.Left(s, length);

        /// <summary>
        /// s with suffix appended, s cut so that the whole stays within maxLength characters.
        /// </summary>
        public static string ConcatSuffixWithMaxLength(this string s, string suffix, int maxLength) => s.Left(maxLength - suffix.Length) + suffix;

        /// <summary>
        /// The list cut into lists of at most size items, in order.
        /// </summary>
        public static List<List<T>> ChunkBy<T>(this List<T> source, int size) =>
            source.Select((item, index) => new { item, index }).GroupBy(x => x.index / size).Select(g => g.Select(x => x.item).ToList()).ToList();

        /// <summary>
        /// The items in order, each key's first one only.
        /// </summary>
        public static List<T> FilterDuplicates<T, TKey>(this IEnumerable<T> source, Func<T, TKey> key) =>
            source.GroupBy(key).Select(g => g.First()).ToList();

        /// <summary>
        /// Splits the sequence into runs of neighbours: the next item joins the current run while
        /// sameGroup(previous item, next item) holds.
        /// </summary>
        public static IEnumerable<List<T>> SequentialGroup<T>(this IEnumerable<T> items, Func<T, T, bool> sameGroup)
        {
            var group = new List<T>();
            foreach (var item in items)
            {
                if (group.Count > 0 && !sameGroup(group[group.Count - 1], item))
                {
                    yield return group;
                    group = new List<T>();
                }
                group.Add(item);
            }
            if (group.Count > 0)
                yield return group;
        }

        /// <summary>
        /// Same as <see cref="SequentialGroup{T}"/>.
        /// </summary>
        public static IEnumerable<List<T>> GroupWhile<T>(this IEnumerable<T> items, Func<T, T, bool> sameGroup) => items.SequentialGroup(sameGroup);
    }
}
