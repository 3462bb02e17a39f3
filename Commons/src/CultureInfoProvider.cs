using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace Commons
{
    /// <summary>
    /// The supported cultures, one per Language, indexed 0 to 3 in the order DE, FR, IT, EN (the
    /// order of the language slots 0 to 3 of the i18n fields).
    /// </summary>
    public static class CultureInfoProvider
    {
        private class SupportedIndexedCulture : ISupportedIndexedCulture
        {
            public SupportedIndexedCulture(int index, Language language, string name)
            {
                Index = index;
                Language = language;
                CI = CultureInfo.GetCultureInfo(name);
                Label = CI.Parent.NativeName;
            }

            public int Index { get; }
            public Language Language { get; }
            public CultureInfo CI { get; }
            public string Label { get; }
        }

        public static List<ISupportedIndexedCulture> SupportedCultures { get; } = new List<ISupportedIndexedCulture>
        {
            new SupportedIndexedCulture(0, Language.DE, "de-CH"),
            new SupportedIndexedCulture(1, Language.FR, "fr-CH"),
            new SupportedIndexedCulture(2, Language.IT, "it-CH"),
            new SupportedIndexedCulture(3, Language.EN, "en-US"),
        };

        /// <summary>
        /// The supported culture of the current UI language; German where that language is not supported.
        /// </summary>
        public static ISupportedIndexedCulture GetCurrent()
        {
            var name = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            return SupportedCultures.FirstOrDefault(x => x.CI.TwoLetterISOLanguageName == name) ?? SupportedCultures[0];
        }

        public static CultureInfo Current => GetCurrent().CI;

        public static ISupportedIndexedCulture ByLanguage(Language language) => SupportedCultures.First(x => x.Language == language);

        public static CultureInfo CultureInfoByLanguage(Language language) => ByLanguage(language).CI;
    }
}
