/*
 * Turns a gender code into Geschlecht: "M" or "F" in any letter case, e.g. "m", maps to Maennlich
 * or Weiblich.
 */
using Commons;
using System;

namespace MIVORIO.BIZ.Converters
{
    public static class DataConverter
    {
        private const string Maennlich = "M";

        private const string Weiblich = "F";
        public static Geschlecht? Convert(string geschlecht)
        {
            if (geschlecht.IsNullOrEmpty())
            {
                return null;
            }
            if (string.Equals(geschlecht, Maennlich, StringComparison.InvariantCultureIgnoreCase))
            {
                return Geschlecht.Maennlich;
            }

            if (string.Equals(geschlecht, Weiblich, StringComparison.InvariantCultureIgnoreCase))
            {
                return Geschlecht.Weiblich;
            }

            // Any other code, such as "X", also gives null, so callers cannot tell an unknown code
            // from a missing one.
            return null;
        }
    }
}
