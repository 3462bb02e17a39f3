/*
 * Stores one token with its labels per culture and looks a label up by culture or by language,
 * returning null when none is stored. PayrollLohnblattMailFeeback holds a separate culture-keyed
 * table of four texts.
 */
using System.Collections.Generic;
using System.Globalization;
using Commons;

namespace MIVORIO.BIZ.Mail.Models
{

    class PlaceHolder : IPlaceHolder
    {


        private readonly Dictionary<CultureInfo, string> _bezeichnungen;

        public PlaceHolder(string token, Dictionary<CultureInfo, string> bezeichnungen)
        {
            Token = token;
            _bezeichnungen = bezeichnungen;
        }

        public string Token { get; }

        /// <summary>
        /// Turns the language into a culture through CultureInfoProvider.ByLanguage, then looks the
        /// label up like the culture overload.
        /// </summary>
        public string Bezeichnung(Language language)
        {
            _bezeichnungen.TryGetValue(CultureInfoProvider.ByLanguage(language)?.CI, out string text);
            return text;
        }

        /// <summary>
        /// TryGetValue leaves text null on a miss, so an unlisted culture gives null rather than an
        /// exception.
        /// </summary>
        public string Bezeichnung(CultureInfo ci)
        {
            _bezeichnungen.TryGetValue(ci, out string text);
            return text;
        }
    }

    public class PayrollLohnblattMailFeeback
    {

        public static readonly Dictionary<CultureInfo, string> Betreff =
            new Dictionary<CultureInfo, string>
            {
                { CultureInfoProvider.CultureInfoByLanguage(Language.German), "Sehr geehrter Herr" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.French), "Monsieur" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.Italian), "Egregio Signor" },
                { CultureInfoProvider.CultureInfoByLanguage(Language.English), "Dear Mr." }
            };
    }
}
