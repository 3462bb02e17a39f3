using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Commons
{
    /// <summary>
    /// Description of an enum member, read by key from the ResourceManager of the given resource class
    /// in the current UI culture.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private readonly string _key;
        private readonly Type _resourceType;

        public LocalizedDescriptionAttribute(string key, Type resourceType)
        {
            _key = key;
            _resourceType = resourceType;
        }

        public override string Description => GetDescription(null);

        /// <summary>
        /// The text in the given culture; null means the current UI culture.
        /// </summary>
        public string GetDescription(CultureInfo culture) => Translate(_key, _resourceType, culture);

        /// <summary>
        /// Looks the key up in the ResourceManager of the resource class; the key itself when missing.
        /// </summary>
        internal static string Translate(string key, Type resourceType, CultureInfo culture)
        {
            var rm = (ResourceManager)resourceType.GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(null);
            return rm?.GetString(key, culture) ?? key;
        }
    }
}
