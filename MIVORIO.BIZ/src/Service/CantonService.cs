/*
 * Translates between the Canton enum, integer canton ids and two-letter short names such as "ZH".
 * Two dictionaries hold the 26 cantons in each direction and must be kept in step when a canton is
 * added. Id lookups first check that the number is positive and defined in the enum. Short-name
 * lookups trim the input and match it exactly. Unknown input gives null or an empty string instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using Commons;
using StructureMap;

namespace Commons.Service
{
    [Singleton]
    public class CantonService
    {
        private readonly Dictionary<Canton, string> _idCantonMap = new Dictionary<Canton, string>
        {
            {Canton.AG, "AG"},
            {Canton.AI, "AI"},
            {Canton.AR, "AR"},
            {Canton.BE, "BE"},
            {Canton.BL, "BL"},
            {Canton.BS, "BS"},
            {Canton.FR, "FR"},
            {Canton.GE, "GE"},
            {Canton.GL, "GL"},
            {Canton.GR, "GR"},
            {Canton.JU, "JU"},
            {Canton.LU, "LU"},
            {Canton.NE, "NE"},
            {Canton.NW, "NW"},
            {Canton.OW, "OW"},
            {Canton.SG, "SG"},
            {Canton.SH, "SH"},
            {Canton.SO, "SO"},
            {Canton.SZ, "SZ"},
            {Canton.TG, "TG"},
            {Canton.TI, "TI"},
            {Canton.UR, "UR"},
            {Canton.VD, "VD"},
            {Canton.VS, "VS"},
            {Canton.ZG, "ZG"},
            {Canton.ZH, "ZH"}
        };

        private readonly Dictionary<string, Canton> _shortNameCantonMap = new Dictionary<string, Canton>
        {
            {"AG", Canton.AG},
            {"AI", Canton.AI},
            {"AR", Canton.AR},
            {"BE", Canton.BE},
            {"BL", Canton.BL},
            {"BS", Canton.BS},
            {"FR", Canton.FR},
            {"GE", Canton.GE},
            {"GL", Canton.GL},
            {"GR", Canton.GR},
            {"JU", Canton.JU},
            {"LU", Canton.LU},
            {"NE", Canton.NE},
            {"NW", Canton.NW},
            {"OW", Canton.OW},
            {"SG", Canton.SG},
            {"SH", Canton.SH},
            {"SO", Canton.SO},
            {"SZ", Canton.SZ},
            {"TG", Canton.TG},
            {"TI", Canton.TI},
            {"UR", Canton.UR},
            {"VD", Canton.VD},
            {"VS", Canton.VS},
            {"ZG", Canton.ZG},
            {"ZH", Canton.ZH}
        };
        
        public Canton? GetCanton(string shortName)
        {
            // Null or empty input gives null before any trimming.
            if (shortName.IsNullOrEmpty()) return null;

            Canton canton;
            // The name is trimmed, so " ZH " gives Canton.ZH; the dictionary compares
            // case-sensitively, so "zh" gives null.
            if (_shortNameCantonMap.TryGetValue(shortName.SecureTrim(), out canton))
            {
                return canton;
            }

            return null;
        }

        public Canton? GetCanton(int? id)
        {
            // Null, zero, negative and numbers not defined in Canton all give null; otherwise the
            // number is cast directly without using the maps.
            if (!id.HasValue || id <= 0 || !Enum.IsDefined(typeof(Canton), id))
                return null;
            
            return (Canton) id;
        }

        /// <summary>
        /// The cantons of the given short names; a short name that names no canton is left out.
        /// </summary>
        public List<Canton> GetCantons(List<string> shortNames)
        {
            // Keeps the input order and any duplicates; for example, {"BE", "xx", "BE"} gives [BE,
            // BE].
            var cantons = new List<Canton>();
            foreach (var shortName in shortNames)
            {
                var canton = GetCanton(shortName);
                if (canton.HasValue) cantons.Add(canton.Value);
            }
            return cantons;
        }

        public string GetCantonShortName(int? id)
        {
            // Invalid ids give an empty string here, where GetCanton gives null.
            if (!id.HasValue || id <= 0 || !Enum.IsDefined(typeof(Canton), id))
                return string.Empty;
            
            string canton;
            if (_idCantonMap.TryGetValue((Canton) id, out canton))
            {
                return canton;
            }

            // Reached only for an enum value that is defined but missing from _idCantonMap.
            return null;
        }
    }
}
