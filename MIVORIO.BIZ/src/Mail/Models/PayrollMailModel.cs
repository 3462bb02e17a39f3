/*
 * Supplies the per-employee values for payroll mails and maps each placeholder token to its value
 * in Replacements. Year, month name and salutations are derived from Date, Geschlecht and
 * CultureInfo, so CultureInfo must be set before any of them is read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Commons;

namespace MIVORIO.BIZ.Mail.Models
{

    public class PayrollMailModel : IPayrollMailModel
    {


        public string Jahr => Date.ToString("yyyy", CultureInfo);

        /// <summary>
        /// The full month name in the set culture, so the same Date gives "März" for German and
        /// "March" for English.
        /// </summary>
        public string Monat => Date.ToString("MMMM", CultureInfo);

        public string Name { get; set; }

        public string Vorname { get; set; }

        /// <summary>
        /// Maennlich picks the male table and every other value picks the female one; a culture
        /// missing from the tables makes the indexer throw KeyNotFoundException.
        /// </summary>
        public string AnredeFormell => Geschlecht.Equals(Geschlecht.Maennlich) ? AnredeFormellM(CultureInfo) : AnredeFormellW(CultureInfo);

        public string Anrede => Geschlecht.Equals(Geschlecht.Maennlich) ? AnredeM(CultureInfo) : AnredeW(CultureInfo);

        public string Absender { get; set; }

        public string Firma { get; set; }

        public CultureInfo CultureInfo { get; set; }

        public DateTime Date { private get; set; }
        
        public Geschlecht Geschlecht { private get; set; }

        private static string AnredeFormellM(CultureInfo ci) => PayrollModelData.AnredeFormellM[ci];

        private static string AnredeFormellW(CultureInfo ci) => PayrollModelData.AnredeFormellW[ci];

        private static string AnredeM(CultureInfo ci) => PayrollModelData.AnredeM[ci];

        private static string AnredeW(CultureInfo ci) => PayrollModelData.AnredeW[ci];

        /// <summary>
        /// Walks the token keys of ReplacementsByLanguage, ignoring its labels, and stores the
        /// model value for each token, so "{$1}" maps to Jahr. The result is built once and
        /// returned on every later call, so properties changed after the first call are not
        /// reflected.
        /// </summary>
        public Dictionary<string, string> Replacements()
        {
            if (_replacements != null) return _replacements;
            _replacements = new Dictionary<string, string>();
            foreach (var entry in PayrollModelData.ReplacementsByLanguage(CultureInfo))
            {
                switch (entry.Key)
                {
                    case PayrollModelData.TOKEN_YEAR:
                        _replacements.Add(entry.Key, Jahr);
                        break;
                    case PayrollModelData.TOKEN_MONTH:
                        _replacements.Add(entry.Key, Monat);
                        break;
                    case PayrollModelData.TOKEN_COMPANY:
                        _replacements.Add(entry.Key, Firma);
                        break;
                    case PayrollModelData.TOKEN_FIRSTNAME:
                        _replacements.Add(entry.Key, Vorname);
                        break;
                    case PayrollModelData.TOKEN_LASTNAME:
                        _replacements.Add(entry.Key, Name);
                        break;
                    case PayrollModelData.TOKEN_SALUTATION_FORM:
                        _replacements.Add(entry.Key, AnredeFormell);
                        break;
                    case PayrollModelData.TOKEN_SALUTATION:
                        _replacements.Add(entry.Key, Anrede);
                        break;
                    case PayrollModelData.TOKEN_SENDER:
                        _replacements.Add(entry.Key, Absender);
                        break;
                }
            }
            return _replacements;
        }

        private Dictionary<string, string> _replacements = null;
    }
}
