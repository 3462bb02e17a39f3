/*
 * Checks two-letter country codes and currency codes for payment data. Both checks walk the
 * specific-culture list from RegionInfoProvider and build a RegionInfo for each culture. A country
 * code missing there is looked up again in the ISO3166-based list, which also contains XK.
 */
namespace MIVORIO.BIZ.Iso20022_2025
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Commons;
    using NLog;

    public class CultureInfoValidator
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Shared by all calls; the single provider instance keeps its country list cached after
        /// the first fallback lookup.
        /// </summary>
        private static readonly List<CultureInfo> CIList = RegionInfoProvider.GetCultureInfoList();
        private static readonly RegionInfoProvider RegionInfoProvider = new RegionInfoProvider();

        /// <summary>
        /// Validate an ISO country code.
        /// </summary>
        /// <param name="isocode">The ISO code to validate</param>
        /// 
        /// <returns>- true: If country code is valid
        ///          - false: Otherwise</returns>
        public static bool ValidateIsoCountryCode2(string isocode)
        {
            if (string.IsNullOrWhiteSpace(isocode))
            {
                return false;
            }

            // The comparison is ordinal and case-sensitive, so "CH" matches the region of de-CH
            // while "ch" does not. The first culture whose region matches decides.
            var validateCultureInfo = CIList.FirstOrDefault(culture => new RegionInfo(culture.Name).TwoLetterISORegionName.Equals(isocode.SecureTrim()));

            if (validateCultureInfo != null)
            {
                Logger.Debug("Country with isocode " + isocode + " found in RegionInfo:" + validateCultureInfo);
                return true;
            }

            Logger.Debug($"Country with isocode {isocode} not found in RegionInfo, trying with external lib ISO-3166");

            // Second chance for codes RegionInfo does not know, using the cached ISO3166 list with
            // XK appended if needed.
            var country = RegionInfoProvider.GetListOfCountriesByRegion().FirstOrDefault(c => c.ISOCode == isocode.SecureTrim());
            if (country == null)
            {
                Logger.Debug("Country with isocode " + isocode + " not found in ISO3166");
                return false;
            }
            Logger.Debug("Country with isocode " + isocode + " found in ISO3166:" + country);
            return true;
        }

        /// <summary>
        /// Validate an ISO currency code.
        /// </summary>
        /// <param name="isocode">The ISO code to validate</param>
        /// 
        /// <returns>- true: If currency code is valid
        ///          - false: Otherwise</returns>
        public static bool ValidateISOCurrencyCode(string isocode)
        {
            if (string.IsNullOrWhiteSpace(isocode))
            {
                return false;
            }

            // True when any specific culture's region uses this currency, for example "CHF"
            // through de-CH. The check is case-sensitive and has no ISO3166 fallback.
            var validateCultureInfo = CIList.FirstOrDefault(culture => new RegionInfo(culture.Name).ISOCurrencySymbol.Equals(isocode.SecureTrim()));
            return validateCultureInfo != null;
        }
    }
}
