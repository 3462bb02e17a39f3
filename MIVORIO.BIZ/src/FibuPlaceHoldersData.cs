/*
 * Defines five placeholder tokens and a display label for each in German, French, Italian and
 * English. PlaceHolders is the single source list. PlaceholdersByLanguage projects it into
 * token/label items for a Language, and ReplacementsByLanguage projects it into a token-to-label
 * dictionary for a CultureInfo. FibuExportModelDataModel takes that dictionary's keys as the
 * tokens to fill with payroll run values.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Commons;
using MIVORIO.BIZ.Mail.Models;

namespace MIVORIO.BIZ
{

    public static class FibuPlaceHoldersData
    {
        /// <summary>
        /// These literal strings are what export templates must contain. FibuExportModelDataModel
        /// switches on these constants, so a new token also needs a case there, or it gets no
        /// value.
        /// </summary>
        public const string TOKEN_YEAR = "{$1}";
        public const string TOKEN_MONTH = "{$2}";
        public const string TOKEN_LOHNART_BEZ = "{$3}";
        public const string TOKEN_LL_KZ = "{$4}";
        public const string TOKEN_LL_BEZ = "{$5}";

        /// <summary>
        /// Each entry pairs a token with labels keyed by the CultureInfo that CultureInfoProvider
        /// returns for a language. The list order sets the order of the items returned by
        /// PlaceholdersByLanguage.
        /// </summary>
        public static readonly List<IPlaceHolder> PlaceHolders = new()
        {
            new PlaceHolder(TOKEN_YEAR, new Dictionary<CultureInfo, string>
            {
                { CultureInfoProvider.CultureInfoByLanguage(Language.Deutsch), "Jahr" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Französisch), "Année" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Italienisch), "Anno" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Englisch), "Year" },
            }),
            new PlaceHolder(TOKEN_MONTH, new Dictionary<CultureInfo, string>
            {
                { CultureInfoProvider.CultureInfoByLanguage(Language.Deutsch), "Monat" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Französisch), "Mois" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Italienisch), "Mese" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Englisch), "Month" },
            }),
            new PlaceHolder(TOKEN_LOHNART_BEZ, new Dictionary<CultureInfo, string>
            {
                { CultureInfoProvider.CultureInfoByLanguage(Language.Deutsch), "Lohnartbezeichnunug" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Französisch), "Désignation GS" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Italienisch), "Descrizione del genere di salario" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Englisch), "Description of the salary type" },
            }),
            new PlaceHolder(TOKEN_LL_KZ, new Dictionary<CultureInfo, string>
            {
                { CultureInfoProvider.CultureInfoByLanguage(Language.Deutsch), "Lohnlauf-Kurzbezeichnung" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Französisch), "Désignation période salaire abrégé" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Italienisch), "Descrizione corta del periodo di salario" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Englisch), "Short description of the salary period" },
            }),
            new PlaceHolder(TOKEN_LL_BEZ, new Dictionary<CultureInfo, string>
            {
                { CultureInfoProvider.CultureInfoByLanguage(Language.Deutsch), "Lohnlaufbezeichnung" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Französisch), "Désignation période salaire" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Italienisch), "Descrizione del periodo di salario" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Englisch), "Description of the salary period" },
            }),
        };

        /// <summary>
        /// The Cast is needed because a List of LocalizedPlaceHolderItem cannot be used as a List
        /// of ILocalizedPlaceHolderItem; List&lt;T&gt; is not covariant.
        /// </summary>
        public static List<ILocalizedPlaceHolderItem> PlaceholdersByLanguage(Language language)
            => PlaceHolders.Select(item => new LocalizedPlaceHolderItem(item.Token, item.Bezeichnung(language))).Cast<ILocalizedPlaceHolderItem>().ToList();

        /// <summary>
        /// ToDictionary throws on a duplicate key, so every token in PlaceHolders must be unique.
        /// The values are the localized labels, not payroll data.
        /// </summary>
        public static Dictionary<string, string> ReplacementsByLanguage(CultureInfo ci) =>
            PlaceHolders.ToDictionary(placeholder => placeholder.Token, placeholder => placeholder.Bezeichnung(ci));

    }

}
