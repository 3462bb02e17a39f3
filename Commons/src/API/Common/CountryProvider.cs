/*
 * Builds, once per provider instance, a list of countries from the regions of every specific .NET
 * culture, with duplicates dropped, Switzerland first and the others sorted by display name.
 */
using System.Collections.Generic;
using System.Linq;

namespace Commons.API.Common
{
    public class CountryProvider
    {
        private List<ICountry> _countries;

        public List<ICountry> GetCountries()
        {
            // The first call fills the cache and later calls return that same list, so changes a
            // caller makes to it persist.
            return _countries ?? (_countries = Populate());
        }

        private List<ICountry> Populate()
        {
            var countries = new List<ICountry>();

            foreach (var ci in System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures))
            {
                var country = new Country(new System.Globalization.RegionInfo(ci.Name));
                // Contains goes through Country.Equals, so cultures sharing a region, such as
                // de-CH and fr-CH, add it once.
                if (!countries.Contains(country))
                {
                    countries.Add(country);
                }
            }

            // First throws InvalidOperationException if no region has the code CHE.
            var switzerland = countries.First(x => x.ThreeLetterISOCode == "CHE"); // force switzerland as the first element
            var rest = countries.Where(x => x.ThreeLetterISOCode != "CHE");
            var populate = new List<ICountry> { switzerland };
            populate.AddRange(from x in rest orderby x.Name select x);
            return populate;
        }
    }
}
