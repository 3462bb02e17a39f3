/*
 * Formats amounts as two-decimal invariant-culture strings, sums string-valued salary fields by
 * parsing them back to numbers, and turns optional dates into a TimePeriod of yyyy-MM-dd strings.
 * The month checks parse such a period back into dates. The accounting-time helpers clamp dates to
 * the reporting year. The total builders call Sum and SumAndFormat for every total they emit.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Commons;
using Obbenix.Payroll.Swissdec;
using Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml
{
  internal static class Utils
  {
    public static bool IsQstCodeSonderfall(string qstCode)
    {
      // Upper-casing first makes the check case-insensitive: "abc1" becomes "ABC1" and matches. A
      // null or empty code is never a special case.
      return !qstCode.IsNullOrEmpty() && SonderFallQstCode.Matches(qstCode.ToUpperInvariant()).Count >= 1;
    }

    /// <summary>
    /// The format sections are positive, negative and zero. A value that rounds to zero, such as
    /// -0.001, uses the zero section and prints "0.00", not "-0.00". A missing value, or one that
    /// IsNumericNullOrZero flags, gives null.
    /// </summary>
    public static string Format(double? value)
    {
      return !value.HasValue || value.Value.IsNumericNullOrZero() ? null : value.Value.ToString("0.00;-0.00;0.00", CultureInfo.InvariantCulture);
    }

    public static string FormatZeroIfNull(double? value)
    {
      return !value.HasValue || value.Value.IsNumericNullOrZero() ? 0.ToString("0.00;-0.00;0.00", CultureInfo.InvariantCulture) : value.Value.ToString("0.00;-0.00;0.00", CultureInfo.InvariantCulture);
    }

    public static string FormatEmptyIfNull(double? value)
    {
      return !value.HasValue ? string.Empty : value.Value.IsNumericNullOrZero() ? string.Empty : value.Value.ToString("0.00;-0.00;0.00", CultureInfo.InvariantCulture);
    }

    public static double Sum<T>(System.Collections.Generic.IEnumerable<T> salaries, Func<T, string> attribute)
    {
      // Each value goes through Parse, so a null or empty value adds 0 and an unparsable one
      // throws. Example: "1200", null and "-300" sum to 900.
      return !salaries.IsNotNullOrEmpty() ? 0 : salaries.Sum<T>(a => Parse(attribute(a)));
    }

    public static string SumAndFormat<T>(System.Collections.Generic.IEnumerable<T> salaries, Func<T, string> attribute)
    {
      return Sum<T>(salaries, attribute).ToString("0.00;-0.00;0.00", CultureInfo.InvariantCulture) ?? "";
    }

    private static double Parse(string aNumber)
    {
      if (string.IsNullOrEmpty(aNumber))
        return 0;

      double result;
      // The typographic minus sign is replaced so TryParse sees an ASCII leading sign. Only a sign
      // and a decimal point are allowed, so thousands separators or spaces make the parse fail.
      if (double.TryParse(aNumber.Replace("−", "-"), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfoProvider.ByLanguage(Language.DE).CI, out result))
        return result;

      throw new Commons.Exceptions.ManagedException("Cannot Parse Double " + aNumber);
    }

    public static TimePeriod GetTimePeriod(DateTime? from, DateTime? to)
    {
      // Without a start date neither bound is set, even when an end date is given.
      var range = new TimePeriod();

      if (!from.HasValue)
        return range;

      range.from = $"{from:yyyy-MM-dd}";

      if (to.HasValue)
        range.until = $"{to:yyyy-MM-dd}";
      return range;
    }

    public static bool IsInOctoberDateRange(DateTime? from, DateTime? to)
    {
      return IsInOctoberDateRange(GetTimePeriod(from, to));
    }

    public static bool IsInOctoberDateRange(TimePeriod range)
    {
      return IsInMonthDateRange(range, 10);
    }

    public static bool IsInMonthDateRange(DateTime from, DateTime? to, int month)
    {
      // An open-ended range covers every month from its start month on. Example: a start in March
      // with no end, checked for month 10, gives true.
      if (!to.HasValue)
        return from.Month <= month;

      // Only month numbers are compared, not years. November to February checked for month 10
      // gives false because 11 > 10.
      if (from.Month <= month)
        return to.Value.Month >= month;

      return false;
    }

    public static bool IsInMonthDateRange(TimePeriod range, int month)
    {
      // range.from must be set. A period built from a missing start date has none, and
      // DateTime.Parse throws on it.
      var from = DateTime.Parse(range.from);
      DateTime? to = string.IsNullOrEmpty(range.until) ? null : (DateTime?)DateTime.Parse(range.until);
      return IsInMonthDateRange(from, to, month);
    }

    /// <summary>
    /// Wird verwendet, wenn ein Mitarbeiter den Arbeitgeber gewechselt hat
    /// Quelle: https://github.com/swissdec/prototyping/wiki/Abrechnung-über-ein-Jahr
    /// Bsp: 80%, January - July (mit einem Arbeitgeber); August - December (mit einem anderen Arbeitgeber)
    /// </summary>
    public static DateTime GetAccountingTimeTo(DateTime? date, int meldeJahr)
    {
      // GetAccountingTimeFrom mirrors this for starts. Example: 2019-08-01 with meldeJahr 2020
      // becomes 2020-01-01.
      return !date.HasValue || date.Value.Year > meldeJahr ? new DateTime(meldeJahr, 12, 31) : date.Value;
    }

    public static DateTime GetAccountingTimeFrom(DateTime? date, int meldeJahr)
    {
      return !date.HasValue || date.Value.Year < meldeJahr ? new DateTime(meldeJahr, 1, 1) : date.Value;
    }

    /// <summary>
    /// Matches any run of three capital letters anywhere in the code, not only a code that is
    /// exactly three letters.
    /// </summary>
    private static readonly Regex SonderFallQstCode = new Regex("[A-Z]{3}", RegexOptions.Compiled);
  }
}
