/*
 * What a declaration reports, as the builders ask for it: the employees of a period (for an entry/exit notice
 * (AHV) those ticked in the export selection, otherwise every employee with a salary row in the period, with the
 * filters of InputParams, each once, in order of personnel number) and the wage-survey (LSE) categories linked to
 * the positions that run in a year.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using MIVORIO.BIZ.SwissDecXml.Models;

namespace MIVORIO.BIZ.SwissDecXml
{
    public partial class SwissDecDataProvider
    {
        public List<sal_mitarbeiter> MitarbeiterZuMelden(IRange<DateTime> date)
        {
            if (InputParams.IsAHVEintrittAustrittSelected)
            {
                return GetMitarbeiter(GetSelectedMitarbeiterForEAMeldung());
            }

            return Salaries(date).Select(x => x.MitarbeiterKey)
                                 .Distinct()
                                 .Select(GetMitarbeiter)
                                 .OrderBy(x => x.PersNr)
                                 .ToList();
        }

        /// <summary>
        /// The position-to-category links (sal_stellelse) of the positions that run in the years of date (entered
        /// by its end, not left before its start), grouped by position key; Year is the start year of date.
        /// </summary>
        private Dictionary<int, List<FirmaLSEStelleMapping>> LoadStelleLseIdMapping(IRange<DateTime> date)
        {
            return new XPQuery<sal_stellelse>(XpoDefault.Session)
                   .ToList()
                   .Where(x => x.fk_firmalse != null && x.fk_Stelle_Key != null
                               && (x.fk_Stelle_Key.Stelle_Eintritt == null || x.fk_Stelle_Key.Stelle_Eintritt.Value.Year <= date.End.Year)
                               && (x.fk_Stelle_Key.Stelle_Austritt == null || x.fk_Stelle_Key.Stelle_Austritt.Value.Year >= date.Start.Year))
                   .Select(x => new FirmaLSEStelleMapping
                                {
                                    StelleKey = x.fk_Stelle_Key.Key_MaStelle,
                                    StelleLseKey = x.STELLELSE_ID,
                                    LseId = x.fk_firmalse.LSE_ID,
                                    MitarbeiterKey = x.fk_Stelle_Key.fk_mitarbeiter.key_mitarbeiter,
                                    Art = x.fk_firmalse.Art,
                                    Sort = x.fk_firmalse.Sort,
                                    Year = date.Start.Year
                                })
                   .GroupBy(x => x.StelleKey)
                   .ToDictionary(g => g.Key, g => g.ToList());
        }
    }
}
