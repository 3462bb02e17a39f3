/*
 * Provides named functions for formula evaluation: absolute value, maximum and minimum, date
 * parts, days in a month, and a conditional pick. Each function is a delegate field, and
 * Functions() returns them in a name-keyed dictionary with the aliases TM and IFT. Most functions
 * return null when any input is null. MAX, MIN and TAGMONAT log a conversion or date failure and
 * then rethrow it to the caller.
 */
using System;
using System.Globalization;
using NLog;

namespace MIVORIO.BIZ.Parser
{
    public class Formulas
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Null passes through unchanged, so an empty input gives an empty result rather than an
        /// exception.
        /// </summary>
        private readonly Func<double?,double?> ABS = (d) =>
            {
                if (d == null)
                {
                    return null;
                }
                return Math.Abs(d.Value);
            };
        private readonly Func<object, object, double?> MAX = (o1, o2) =>
            {
                if (o1 == null || o2 == null)
                {
                    return null;
                }
                double? result=null;
                try
                {
                    result = Math.Max(Convert.ToDouble(o1, CultureInfo.InvariantCulture), Convert.ToDouble(o2, CultureInfo.InvariantCulture));
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Fehler Functions.MAX: $" + e.Message);
                    throw;
                }
                return result;
            };
        /// <summary>
        /// Works the same way as MAX, including null handling, invariant-culture conversion and
        /// log-then-rethrow on bad input.
        /// </summary>
        private readonly Func<object, object, double?> MIN = (o1, o2) =>
            {
                if (o1 == null || o2 == null)
                {
                    return null;
                }
                double? result = null;
                try
                {
                    result = Math.Min(Convert.ToDouble(o1, CultureInfo.InvariantCulture), Convert.ToDouble(o2, CultureInfo.InvariantCulture));
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Fehler Functions.MIN: $" + e.Message);
                    throw;
                }
                return result;
            };
        /// <summary>
        /// Only the year comes from the date, and the month comes from the second argument, e.g. a
        /// date in 2024 with month 2 gives 29. A month outside 1..12 makes DaysInMonth throw, which
        /// is logged and rethrown.
        /// </summary>
        private readonly Func<DateTime?, int?,int?> TAGMONAT = (date, month) =>
            {
                if (date == null || month == null)
                {
                    return null;
                }
                int? result = null;
                try
                {
                    var workDate = date.Value;
                    // ToLocalTime treats Utc and Unspecified values as UTC, so a value near
                    // midnight on New Year can land in the neighbouring year.
                    workDate = workDate.ToLocalTime();
                    result = DateTime.DaysInMonth(workDate.Year,month.Value);
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Fehler Functions.TAGMONAT: $" + e.Message);
                    throw;
                }
                return result;
            };
        /// <summary>
        /// The null-conditional operators carry a null date through to a null year without a
        /// separate check.
        /// </summary>
        private readonly Func<DateTime?, int?> JAHR  = (date) =>
            {
                var workDate = date?.ToLocalTime();
                return workDate?.Year;
            };
        private readonly Func<DateTime?, int?> MONAT  = (date) =>
            {
                var workDate = date?.ToLocalTime();
                return workDate?.Month;
            };
        private readonly Func<DateTime?, int?> TAG  = (date) =>
            {
                if (date == null)
                {
                    return null;
                }
                var workDate = date.Value;
                workDate = workDate.ToLocalTime();
                return workDate.Day;
            };
        /// <summary>
        /// The condition is a plain bool, and both branch values are already computed when they are
        /// passed in.
        /// </summary>
        private readonly Func<bool,object,object,object> IF = (expr, truePart,falsePart) => 
            {
                if (expr)
                {
                    return truePart;
                }
                return falsePart;
            }; 
        /// <summary>
        /// Unlike TAGMONAT, an out-of-range month is clamped instead of throwing, e.g. (2023, 14)
        /// becomes December and gives 31, and 0 becomes January. The year is not clamped.
        /// </summary>
        private readonly Func<int, int, int> TAGEINMONAT = (year, month) =>
            {
                month = Math.Min(month, 12);
                month = Math.Max(month, 1);
                return DateTime.DaysInMonth(year,month);
            };
        /// <summary>
        /// A new dictionary is built on each call, and aliased names point to the same delegate
        /// instance.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> Functions()
        {
            return new System.Collections.Generic.Dictionary<string, object>
            {
                { "ABS", ABS},
                { "MAX", MAX},
                { "MIN", MIN},
                { "TAGMONAT", TAGMONAT},
                { "TM", TAGMONAT},
                { "MONAT", MONAT},
                { "JAHR", JAHR},
                { "TAG", TAG},
                { "IF", IF},
                { "IFT", IF},
                { "TAGEINMONAT", TAGEINMONAT},
            };
        }
    }
}
