/*
 * Checks whether a string is a known ISO country or currency code by matching it against the
 * region data of a cached culture list. Country codes not found there get a second try against a
 * country list from RegionInfoProvider.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Commons;
using NLog;

namespace MIVORIO.BIZ.ISO20022;

public class CultureInfoValidator
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    private static readonly List<CultureInfo> CIList = RegionInfoProvider.GetCultureInfoList();
    //http://www.iso.org/iso/home/standards/country_codes.htm
    private static readonly RegionInfoProvider RegionInfoProvider = new RegionInfoProvider();

    public static bool ValidateIsoCountryCode2(string isocode)
    {
        //ISO 3166-1 alpha-2
        if (String.IsNullOrWhiteSpace(isocode))
            return false;
        
        // A RegionInfo is built for each culture on every check. The match is exact and case
        // sensitive, so lower-case input such as "de" never matches a two-letter region name here.
        CultureInfo ci = CIList.FirstOrDefault(culture => new RegionInfo(culture.Name).TwoLetterISORegionName.Equals(isocode.SecureTrim()));
        if (ci != null)
        {
            Logger.Debug($"Country with isocode {isocode} found in RegionInfo:{ci}");
            return true;
        }
        Logger.Debug("Country with isocode " + isocode + " not found in RegionInfo, trying with external lib ISO-3166");

        // Reached only when no culture matched. The fallback compares ISOCode with ==, which is
        // also exact.
        ICountry c = RegionInfoProvider.GetListOfCountriesByRegion().FirstOrDefault(c => c.ISOCode == isocode.SecureTrim());
        if (c == null)
        {
            Logger.Debug("Country with isocode " + isocode + " not found in ISO3166");
            return false;
        }
        Logger.Debug($"Country with isocode {isocode} found in ISO3166:{c}");
        return true;
    }

    public static bool ValidateISOCurrencyCode(String isocode)
    {
        if (String.IsNullOrWhiteSpace(isocode))
            return false;

        // Uses the same exact, case-sensitive match against each region's ISOCurrencySymbol, with
        // no second source to fall back on.
        CultureInfo ci = CIList.FirstOrDefault(culture => new RegionInfo(culture.Name).ISOCurrencySymbol.Equals(isocode.SecureTrim()));
        return ci != null;
    }
}
