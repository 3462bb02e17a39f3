/*
 * Date and time literals for SQL text, in year-month-day order (the order the queries set with SET DATEFORMAT ymd).
 */
using System;
using System.Globalization;

namespace MIVORIO.BIZ
{
    public static class SQLDateHelper
    {
        public static string MsSqlDate(DateTime date) => SQLDate(date, true);

        public static string SQLDate(DateTime date, bool quoted) =>
            Quote(date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), quoted);

        public static string SQLDateTime(DateTime date, bool quoted) =>
            Quote(date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), quoted);

        private static string Quote(string text, bool quoted) => quoted ? "'" + text + "'" : text;
    }
}
