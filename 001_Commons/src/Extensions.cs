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

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items) => items == null || !items.Any();

        public static bool IsNotNullOrEmpty<T>(this IEnumerable<T> items) => !items.IsNullOrEmpty();

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }

        /// <summary>
        /// A new list holding the one item.
        /// </summary>
        public static List<T> AsList<T>(this T item) => new List<T> { item };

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
        /// True when the date lies between the first day of the month of from and the last day of
        /// the month of to, both included.
        /// </summary>
        public static bool InYearMonthRange(this DateTime date, DateTime from, DateTime to) =>
            date.Date >= from.FirstDayOfMonth() && date.Date <= to.LastDayOfMonth();
    }
}
