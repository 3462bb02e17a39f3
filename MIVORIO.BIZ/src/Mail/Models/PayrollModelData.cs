/*
 * Holds the static localized data for payroll mails: eight placeholder tokens, salutation tables
 * for men and women in formal and informal form, and the label of each token in German, French,
 * Italian and English. Every table is keyed by the CultureInfo that CultureInfoProvider returns
 * for a language, so lookups only match cultures equal to those. PayrollMailModel reads the
 * salutation tables and the token keys, while the PlaceholdersByLanguage methods turn the same
 * list into token and label pairs for one language.
 */
using System.Collections.Generic;
using Commons;
using System.Globalization;
using System.Linq;

namespace MIVORIO.BIZ.Mail.Models
{
    public class PayrollModelData
    {


        /// <summary>
        ///Lohnlauf Jahr
        /// </summary>
        public const string TOKEN_YEAR = "{$1}";

        /// <summary>
        ///Lohnlauf Monat
        /// </summary>
        public const string TOKEN_MONTH = "{$2}";

        /// <summary>
        ///Nachname des Mitarbeiters
        /// </summary>
        public const string TOKEN_LASTNAME = "{$3}";

        /// <summary>
        ///Vorname des Mitarbeiters
        /// </summary>
        public const string TOKEN_FIRSTNAME = "{$4}";

        /// <summary>
        ///Anrede formell
        /// </summary>
        public const string TOKEN_SALUTATION_FORM = "{$5}";

        /// <summary>
        ///Anrede informell
        /// </summary>
        public const string TOKEN_SALUTATION = "{$6}";

        /// <summary>
        ///Absender
        /// </summary>
        public const string TOKEN_SENDER = "{$7}";

        /// <summary>
        ///Firma
        /// </summary>
        public const string TOKEN_COMPANY = "{$8}";

        /// <summary>
        /// Formal salutation for men, read by PayrollMailModel.AnredeFormell when Geschlecht is
        /// Maennlich. The indexer there throws for any culture not listed, so a new language needs
        /// an entry in all four salutation tables.
        /// </summary>
        public static readonly Dictionary<CultureInfo, string> AnredeFormellM = new Dictionary<CultureInfo, string>
        {
            { CultureInfoProvider.CultureInfoByLanguage(Language.German), "Sehr geehrter Herr" },
            { CultureInfoProvider.CultureInfoByLanguage(Language.French), "Monsieur" },
            { CultureInfoProvider.CultureInfoByLanguage(Language.Italian), "Egregio Signor" },
            { CultureInfoProvider.CultureInfoByLanguage(Language.English), "Dear Mr." }
        };

        /// <summary>
        /// Formal salutation for women, chosen for every Geschlecht other than Maennlich, with the
        /// same four culture keys as the male table.
        /// </summary>
        public static readonly Dictionary<CultureInfo, string> AnredeFormellW = new Dictionary<CultureInfo, string>
        {
            { CultureInfoProvider.CultureInfoByLanguage(Language.German), "Sehr geehrte Frau" },
            { CultureInfoProvider.CultureInfoByLanguage(Language.French), "Madame" },
            { CultureInfoProvider.CultureInfoByLanguage(Language.Italian), "Gentil Signora" },
            { CultureInfoProvider.CultureInfoByLanguage(Language.English), "Dear Mrs." }
        };

        /// <summary>
        /// Informal salutation for men, read by PayrollMailModel.Anrede and bound to the informal
        /// salutation token in Replacements.
        /// </summary>
        public static readonly Dictionary<CultureInfo, string> AnredeM = new Dictionary<CultureInfo, string>
        {
            { CultureInfoProvider.CultureInfoByLanguage(Language.German), "Lieber" },
            { CultureInfoProvider.CultureInfoByLanguage(Language.French), "Cher" },
            { CultureInfoProvider.CultureInfoByLanguage(Language.Italian), "Caro" },
            { CultureInfoProvider.CultureInfoByLanguage(Language.English), "Dear" }
        };

        /// <summary>
        /// Informal salutation for every other Geschlecht value, with the same lookup rules as the
        /// male table.
        /// </summary>
        public static readonly Dictionary<CultureInfo, string> AnredeW =
            new Dictionary<CultureInfo, string>
            {
                { CultureInfoProvider.CultureInfoByLanguage(Language.German), "Liebe" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.French), "Chère" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Italian), "Cara" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.English), "Dear" }
            };

        /// <summary>
        /// The list order sets the order of the items returned by PlaceholdersByLanguage, here year
        /// first and company last. Each token must appear only once, because ReplacementsByLanguage
        /// and GetPlaceHolders build dictionaries keyed by token and ToDictionary throws on a
        /// duplicate key. A token added here gets no value in PayrollMailModel.Replacements until a
        /// matching case is added there.
        /// </summary>
        public static readonly List<IPlaceHolder> PlaceHolders = new List<IPlaceHolder>
        {
            new PlaceHolder(TOKEN_YEAR, new Dictionary<CultureInfo, string>
            {
                { CultureInfoProvider.CultureInfoByLanguage(Language.German), "Lohnlauf-Jahr" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.French), "Année" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Italian), "Anno" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.English), "Year" },
            }),
            new PlaceHolder(TOKEN_MONTH, new Dictionary<CultureInfo, string>
            {
                { CultureInfoProvider.CultureInfoByLanguage(Language.German), "Lohnlauf-Monat" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.French), "Mois" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Italian), "Mese" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.English), "Month" },
            }),
            new PlaceHolder(TOKEN_LASTNAME, new Dictionary<CultureInfo, string>
            {
                { CultureInfoProvider.CultureInfoByLanguage(Language.German), "Nachname des Mitarbeiters" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.French), "Nom" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Italian), "Cognome" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.English), "Last Name" },
            }),
            new PlaceHolder(TOKEN_FIRSTNAME, new Dictionary<CultureInfo, string>
            {
                { CultureInfoProvider.CultureInfoByLanguage(Language.German), "Vorname des Mitarbeiters" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.French), "Prénom" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Italian), "Nome" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.English), "First Name" },
            }),
            new PlaceHolder(TOKEN_SALUTATION_FORM, new Dictionary<CultureInfo, string>
            {
                { CultureInfoProvider.CultureInfoByLanguage(Language.German), "Anrede formell" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.French), "Salutation formelle" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Italian), "Saluto formale" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.English), "Formal salutation" },
            }),
            new PlaceHolder(TOKEN_SALUTATION, new Dictionary<CultureInfo, string>
            {
                { CultureInfoProvider.CultureInfoByLanguage(Language.German), "Anrede informell" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.French), "Salutation" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Italian), "Saluto" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.English), "Salutation" },
            }),
            new PlaceHolder(TOKEN_SENDER, new Dictionary<CultureInfo, string>
            {
                { CultureInfoProvider.CultureInfoByLanguage(Language.German), "Absender" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.French), "Éxpediteur" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Italian), "Mittente" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.English), "Sender" },
            }),
            new PlaceHolder(TOKEN_COMPANY, new Dictionary<CultureInfo, string>
            {
                { CultureInfoProvider.CultureInfoByLanguage(Language.German), "Firma" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.French), "Entreprise" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Italian), "Ditta" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.English), "Company" },
            })
        };


        /// <summary>
        /// Builds one token and label pair per placeholder for the given culture, in list order; a
        /// culture without labels yields pairs whose label is null, because Bezeichnung returns the
        /// default of a failed lookup.
        /// </summary>
        public static List<ILocalizedPlaceHolderItem> PlaceholdersByLanguage(CultureInfo ci)
        {
            // The Cast only changes the element type, so the List constructor receives a sequence
            // of the interface type.
            return new List<ILocalizedPlaceHolderItem>(PlaceHolders.Select(item => new LocalizedPlaceHolderItem(item.Token, item.Bezeichnung(ci))).Cast<ILocalizedPlaceHolderItem>());
        }


        /// <summary>
        /// Works like the culture overload, but each PlaceHolder resolves the culture from the
        /// language through CultureInfoProvider.
        /// </summary>
        public static List<ILocalizedPlaceHolderItem> PlaceholdersByLanguage(Language language)
        {
            return new List<ILocalizedPlaceHolderItem>(PlaceHolders.Select(item => new LocalizedPlaceHolderItem(item.Token, item.Bezeichnung(language))).Cast<ILocalizedPlaceHolderItem>());
        }

        /// <summary>
        /// Maps each token to its label for the culture, so "{$2}" maps to "Month" for English;
        /// PayrollMailModel uses only the keys and puts its own values in place of the labels.
        /// </summary>
        public static Dictionary<string, string> ReplacementsByLanguage(CultureInfo ci)
        {
            return PlaceHolders.ToDictionary(placeholder => placeholder.Token, placeholder => placeholder.Bezeichnung(ci));
        }


        /// <summary>
        /// Returns the same mapping as ReplacementsByLanguage, built the same way as a fresh
        /// dictionary on each call.
        /// </summary>
        public static Dictionary<string, string> GetPlaceHolders(CultureInfo ci)
        {
            return PlaceHolders.ToDictionary(placeholder => placeholder.Token, placeholder => placeholder.Bezeichnung(ci));
        }
    }
}
