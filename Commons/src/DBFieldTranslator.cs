using System.Reflection;

namespace Commons
{
    /// <summary>
    /// Reads the language column of a database record (bezeichnung0 German, 1 French, 2 Italian,
    /// 3 English) for the current language.
    /// </summary>
    public static class DBFieldTranslator
    {
        /// <summary>
        /// The trimmed bezeichnung of the record in the current language; null for a null record.
        /// </summary>
        public static string Get(object record)
        {
            if (record == null)
                return null;
            var index = (int)CultureInfoProvider.GetCurrent().Language - 1;
            var property = record.GetType().GetProperty("bezeichnung" + index, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            return (property?.GetValue(record) as string).SecureTrim();
        }
    }
}
