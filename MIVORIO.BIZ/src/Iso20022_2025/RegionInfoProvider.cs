/*
 * The culture list is built once, when the type is first used, and is shared by all callers. The
 * country list is cached per instance and is built on the first call to
 * GetListOfCountriesByRegion.
 */
namespace MIVORIO.BIZ.Iso20022_2025
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Commons;
    using ISO3166;
    using MIVORIO.BIZ.ISO20022;

    /// <summary>
    /// This class exists with the sole purpose to get a list of all ISO 3166 Countries.
    /// Since there is no implementation of a list of Countries in .Net itself, 
    /// we use ISO3166 library to get them.
    /// Kosovo is not officially recognized by ISO and has no official alpha 2 ISO code.
    /// In order to prevent issues with XSD validation which uses alpha2 iso code, Kosovo is added with the ISO code XK if the library does not contain it.
    /// </summary>
    public class RegionInfoProvider
    {
        /// <summary>
        /// Minimal ICountry used both for entries from the library and for the added XK entry.
        /// </summary>
        private class Country : ICountry
        {
            public Country(string iso, string name)
            {
                ISOCode = iso;
                Name = name;
            }

            public string ISOCode { get; }
            public string Name { get; }
        }

        private static readonly List<CultureInfo> _ciList = CultureInfo.GetCultures(CultureTypes.SpecificCultures).ToList();

        private List<ICountry> _countryList;

        public static List<CultureInfo> GetCultureInfoList()
        {
            return _ciList;
        }

        public List<ICountry> GetListOfCountriesByRegion()
        {
            if (_countryList.IsNullOrEmpty())
            {
                // The list is sorted by ISO code before XK is appended, so an added XK sits at the
                // end instead of in order.
                var ct = ISO3166.Country.List.Select(item => new Country(item.TwoLetterCode, item.Name)).Cast<ICountry>().OrderBy(x => x.ISOCode).ToList();

                var kosovoCount = ct.Count(x => x.ISOCode == "XK");

                if (kosovoCount == 0)
                {
                    ct.Add(new Country("XK", "Kosovo"));
                }

                _countryList = new List<ICountry>(ct);
            }

            // Returns the cached list itself, so changes a caller makes to it are visible in later
            // calls.
            return _countryList;
        }
    }
}
