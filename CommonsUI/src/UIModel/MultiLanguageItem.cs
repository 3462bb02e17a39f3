using System.Collections.Generic;

using Commons;

namespace CommonsUI.UIModel
{
    /// <summary>
    /// One text in each language; a language without a text gives null.
    /// </summary>
    public class MultiLanguageItem
    {
        private readonly Dictionary<Language, string> _texts = new Dictionary<Language, string>();

        public string Get(Language language) => _texts.TryGetValue(language, out var text) ? text : null;

        public void Set(Language language, string text) => _texts[language] = text;
    }
}
