/*
 * Returns per-language text for a value: the constructor takes one formatter per language, and
 * Translate calls the formatter for the requested language, falling back to the German formatter.
 */
using Commons;
using System;

namespace MIVORIO.BIZ.Reports
{
    class Translator<T>
    {
        private readonly Func<T, string> _de;
        private readonly Func<T, string> _fr;
        private readonly Func<T, string> _en;
        private readonly Func<T, string> _it;
        private readonly T _input;

        /// <summary>
        /// Arguments come in the order de, fr, it, en, so Italian precedes English.
        /// </summary>
        public Translator(T input, Func<T, string> de, Func<T, string> fr, Func<T, string> it, Func<T, string> en)
        {
            _input = input;
            _de = de;
            _fr = fr;
            _it = it;
            _en = en;
        }

        /// <summary>
        /// Null input gives an empty string. A null language, a language outside the four cases, or
        /// a result that is null or whitespace falls back to _de; for example, French with _fr
        /// returning " " yields _de(_input).
        /// </summary>
        public string Translate(Commons.Language? language)
        {
            if (_input is null)
                return string.Empty;

            string translated = string.Empty;
            if (language!=null)
            {
                switch (language)
                {
                    case Language.German:
                        translated = _de(_input);
                        break;
                    case Language.French:
                        translated = _fr(_input);
                        break;
                    case Language.Italian:
                        translated = _it(_input);
                        break;
                    case Language.English:
                        translated = _en(_input);
                        break;
                }
            }

            return !string.IsNullOrWhiteSpace(translated) ? translated : _de(_input);
        }
    }
}
