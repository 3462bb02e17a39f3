/*
 * Extension helpers that parse dates, cut a list down to an accounting period, turn a period into
 * a TimePeriod and turn a SumEntry into a sort-sum element. The sort-sum converters return null
 * when there is no usable sum.
 */
using Commons;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml.Models
{
    public static class Extensions
    {
        /// <summary>
        /// Uses the invariant culture so the result does not depend on machine settings; a string
        /// that does not match the format throws a FormatException.
        /// </summary>
        public static DateTime ParseDate(this String date, String format)
        {
            return DateTime.ParseExact(date, format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// helper method to filter a list using a time period.
        /// </summary>
        /// <param name="source">the list to be filtered</param>
        /// <param name="dateFunc">the function that determines which attribute shall be used for filtering</param>
        /// <param name="accountingPeriod">the time period</param>
        /// <remarks>With useToIfNull a period without a start begins where it ends (its end's month).</remarks>
        public static List<T> FilterByAccountingPeriod<T>(this List<T> source, Func<T, DateTime> dateFunc, AccountingPeriod accountingPeriod, bool ignoreDays = true, bool useToIfNull = false)
        {
            // A null or empty list is returned as the same instance, while any other input yields
            // a new filtered list.
            if (source.IsNullOrEmpty())
            {
                return source;
            }
            DateTime? from = accountingPeriod.From;
            DateTime? to = accountingPeriod.To;
            if (useToIfNull && from == null)
            {
                from = to;
            }

            // legacy behaviour interprets a day as month in SwissDec XML generation.
            if (ignoreDays)
            {
                from = from?.FirstDayOfMonth();
                to = to?.LastDayOfMonth();
            }

            return source.Where(x => dateFunc(x).Between(from, to, true, true)).ToList();
        }

        public static TimePeriod GetTimePeriod(this AccountingPeriod dateRange)
        {
            if (dateRange == null)
            {
                return null;
            }

            return new TimePeriod()
            {
                from = string.Format("{0:yyyy-MM-dd}", dateRange.From),
                until = string.Format("{0:yyyy-MM-dd}", dateRange.To),
            };
        }

        public static SortSum ToSortSum(this SumEntry item)
        {
            if (item == null)
            {
                return null;
            }

            // A SumEntry whose value formats to empty text yields null instead of an element with
            // an empty Sum.
            string sum = Utils.FormatEmptyIfNull(item.Value);
            if (string.IsNullOrEmpty(sum))
            {
                return null;
            }

            return new SortSum()
            {
                Text = item.Text,
                Sum = sum,
            };
        }

        public static SortSumOptional ToSortSumOptional(this SumEntry item)
        {
            if (item == null)
            {
                return null;
            }

            // Apart from the result type, this matches ToSortSum, with the same rule that null or
            // empty sums produce null.
            string sum = Utils.FormatEmptyIfNull(item.Value);
            if (string.IsNullOrEmpty(sum))
            {
                return null;
            }

            return new SortSumOptional()
            {
                Text = item.Text,
                Sum = sum,
            };
        }
    }
}
