/*
 * Builds a token-to-value map for a financial export from one payroll run and one wage type.
 * Replacements asks FibuPlaceHoldersData for the token set in the current language's culture and
 * uses only its keys. It fills each known token with the run's year or month, the run's
 * description or abbreviation, or the wage type's description. The map is built on the first call
 * and cached in _replacements, so later changes to CurrentLanguage, Lohnlauf or Lohnart do not
 * rebuild it.
 */
using System.Collections.Generic;
using Commons;
using Commons.API.i18n;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ
{
    public class FibuExportModelDataModel
    {
        /// <summary>
        /// Stays null until the first Replacements call, then holds the map returned on every later
        /// call.
        /// </summary>
        private Dictionary<string, string> _replacements;

        public Language CurrentLanguage { get; set; }

        public LohnLaufStruct Lohnlauf { get; set; }
        public LoaStruct Lohnart { get; set; }

        /// <summary>
        /// "yyyy" gives the four-digit year, and "MM" in Monat gives a zero-padded month, so a run
        /// settled in March gives "03".
        /// </summary>
        public string Jahr => Lohnlauf.abrechnungsdatum.ToString("yyyy", CultureInfoProvider.ByLanguage(CurrentLanguage).CI);

        public string Monat => Lohnlauf.abrechnungsdatum.ToString("MM", CultureInfoProvider.ByLanguage(CurrentLanguage).CI);

        public string LohnlaufBezeichnung => Lohnlauf.GetBezeichnung();

        public string LohnlaufKürzel => Lohnlauf.GetKuerzel();

        public string LohnartBezeichnung => Lohnart.GetBezeichnung();

        public Dictionary<string, string> Replacements()
        {
            if (_replacements is not null) return _replacements;

            _replacements = new Dictionary<string, string>();
            var data =
                FibuPlaceHoldersData.ReplacementsByLanguage(CultureInfoProvider.ByLanguage(CurrentLanguage).CI);
            foreach (var dataSet in data)
            {
                // Only the five known tokens get a value; any other key from the token set is left
                // out of the map.
                switch (dataSet.Key)
                {
                    case FibuPlaceHoldersData.TOKEN_YEAR:
                        _replacements.Add(dataSet.Key, Jahr);
                        break;
                    case FibuPlaceHoldersData.TOKEN_MONTH:
                        _replacements.Add(dataSet.Key, Monat);
                        break;
                    case FibuPlaceHoldersData.TOKEN_LL_BEZ:
                        _replacements.Add(dataSet.Key, LohnlaufBezeichnung);
                        break;
                    case FibuPlaceHoldersData.TOKEN_LL_KZ:
                        _replacements.Add(dataSet.Key, LohnlaufKürzel);
                        break;
                    case FibuPlaceHoldersData.TOKEN_LOHNART_BEZ:
                        _replacements.Add(dataSet.Key, LohnartBezeichnung);
                        break;
                }
            }

            return _replacements;
        }
    }

}
