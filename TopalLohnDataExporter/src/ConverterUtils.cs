/*
 * Clips text to a maximum length, ending cut values with a tilde and adding a warning to the
 * caller's list.
 */
using System.Collections.Generic;
using Commons;

namespace TopalLohnDataExporter
{
    internal class ConverterUtils
    {
        public static string CheckMaxLength(string property, string source, int maxLength, List<string> errors)
        {
            if (source.IsNullOrEmpty() || source.Length <= maxLength)
            {
                return source;
            }

            errors.Add(string.Format("WARNUNG: {0} '{1}' ist zu lang und wurde geschnitten (max:{2}, aktuell:{3})", property, source, maxLength, source.Length));
            // The result is exactly maxLength characters long, so with maxLength 5, "abcdefg"
            // becomes "abcd~".
            return source.Substring(0, maxLength - 1) + "~";
        }
    }
}
