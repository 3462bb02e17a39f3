/*
 * Provides the specific cultures once per process and a country list built from the ISO3166
 * package. The country list is created on first request per instance, sorted by two-letter code
 * and then cached.
 */
using Commons;
using ISO3166;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MIVORIO.BIZ.ISO20022
{
  public class RegionInfoProvider
  {
    /// <summary>
    /// Filled once during static initialization and shared by all callers, so changes made through
    /// GetCultureInfoList affect everyone.
    /// </summary>
    private static readonly List<CultureInfo> _ciList = CultureInfo.GetCultures(CultureTypes.SpecificCultures).ToList();
    private List<ICountry> _countryList;

    public static List<CultureInfo> GetCultureInfoList() => _ciList;

    public List<ICountry> GetListOfCountriesByRegion()
    {
      if (_countryList.IsNullOrEmpty())
      {
        List<ICountry> countries = ISO3166.Country.List.Select(item => (ICountry)new Country(item.TwoLetterCode, item.Name))
          .OrderBy(x => x.ISOCode).ToList();

        // XK is added only when the package lacks it. Because this runs after sorting, the entry
        // ends up at the end of the list, not in alphabetical order.
        if (countries.Count(x => x.ISOCode == "XK") == 0)
        {
          countries.Add(new Country("XK", "Kosovo"));
        }

        _countryList = new List<ICountry>(countries);
      }

      // Callers get the cached list itself, not a copy, so adding to it changes what later calls
      // return.
      return _countryList;
    }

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
  }
}
