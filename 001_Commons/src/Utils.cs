using System;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace Commons
{
    /// <summary>
    /// Helpers for enum descriptions, resources and streams.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The description of an enum member in the current UI culture (LocalizedDescription or
        /// Description attribute), else the member's name; empty for null.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            if (value == null)
                return string.Empty;
            var field = value.GetType().GetField(value.ToString());
            var attribute = field?.GetCustomAttributes(typeof(DescriptionAttribute), false).OfType<DescriptionAttribute>().FirstOrDefault();
            return attribute?.Description ?? value.ToString();
        }

        /// <summary>
        /// The attribute of type T on the enum member; null when it has none.
        /// </summary>
        public static T GetAttribute<T>(this Enum value) where T : Attribute =>
            value.GetType().GetField(value.ToString())?.GetCustomAttributes(typeof(T), false).OfType<T>().FirstOrDefault();

        /// <summary>
        /// Same as <see cref="GetDescription"/>.
        /// </summary>
        public static string Description(Enum value) => GetDescription(value);

        /// <summary>
        /// The description of an enum member in the given language.
        /// </summary>
        public static string DescriptionInLanguage(this Enum value, Language language)
        {
            if (value == null)
                return string.Empty;
            var attribute = value.GetType().GetField(value.ToString())?.GetCustomAttributes(typeof(LocalizedDescriptionAttribute), false).OfType<LocalizedDescriptionAttribute>().FirstOrDefault();
            return attribute?.GetDescription(CultureInfoProvider.CultureInfoByLanguage(language)) ?? GetDescription(value);
        }

        /// <summary>
        /// The string of the key in the resource class, in the given language.
        /// </summary>
        public static string Translate(string key, Type resourceType, Language language) =>
            LocalizedDescriptionAttribute.Translate(key, resourceType, CultureInfoProvider.CultureInfoByLanguage(language));

        /// <summary>
        /// Ja or Nein in the current UI culture; null counts as false.
        /// </summary>
        public static string GetLocalizedBoolean(bool? value) => value == true ? Properties.Resources.Boolean_Ja : Properties.Resources.Boolean_Nein;

        /// <summary>
        /// The number of lines left in the stream.
        /// </summary>
        public static int CountLines(Stream stream)
        {
            var count = 0;
            var reader = new StreamReader(stream);
            while (reader.ReadLine() != null)
                count++;
            return count;
        }
    }
}
