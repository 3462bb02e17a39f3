using System;
using System.Collections.Generic;
using Commons;
using Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model;

namespace Payroll.DataAccess.Reports.DataProviders.Personalstamm
{
    /// <summary>
    /// Settings of the personnel master data (Personalstamm) model builders, written from their callers: Init with the
    /// report language, then the fluent setters, then Build.
    /// </summary>
    public abstract class PersonalstammModelBuilderBase : SimpleTrackeableBuilder<PersonalstammModel>
    {
        protected Language _language;
        protected int _year;
        protected DateTime _billingDate;
        protected int _lohnlaufCurrentKey;
        protected int _firmaKey;
        protected List<int> _selection;

        /// <summary>Sets every setting back to its default and the report language.</summary>
        public virtual PersonalstammModelBuilderBase Init(Language language)
        {
            _language = language;
            _year = 0;
            _billingDate = default;
            _lohnlaufCurrentKey = 0;
            _firmaKey = 0;
            _selection = new List<int>();
            return this;
        }

        public virtual PersonalstammModelBuilderBase Year(int year)
        {
            _year = year;
            return this;
        }

        public virtual PersonalstammModelBuilderBase BillingDate(DateTime billingDate)
        {
            _billingDate = billingDate;
            return this;
        }

        public virtual PersonalstammModelBuilderBase LohnlaufCurrentKey(int lohnlaufKey)
        {
            _lohnlaufCurrentKey = lohnlaufKey;
            return this;
        }

        public virtual PersonalstammModelBuilderBase Firma(int firma)
        {
            _firmaKey = firma;
            return this;
        }

        public virtual PersonalstammModelBuilderBase MitarbeiterSelection(List<int> selection)
        {
            _selection = selection;
            return this;
        }

        /// <summary>The text of the item in the language (German, French, Italian, English), trimmed; none: empty.</summary>
        protected static string Get<T>(T item, Language language, Func<T, string> de, Func<T, string> fr, Func<T, string> it, Func<T, string> en) where T : class
        {
            if (item == null)
            {
                return string.Empty;
            }
            switch (language)
            {
                case Language.FR:
                    return fr(item).SecureTrim();
                case Language.IT:
                    return it(item).SecureTrim();
                case Language.EN:
                    return en(item).SecureTrim();
                default:
                    return de(item).SecureTrim();
            }
        }

        /// <summary>The sex of a salutation's code in the report language: "F" female, any other code male, none empty.</summary>
        protected string GetGeschlechtFromAnrede(string geschlecht)
        {
            if (string.IsNullOrEmpty(geschlecht))
            {
                return string.Empty;
            }
            return (geschlecht.SecureTrim() == "F" ? Geschlecht.Weiblich : Geschlecht.Maennlich).DescriptionInLanguage(_language);
        }

        protected string GetKonfession(int? value) => Describe<Konfession>(value);

        protected string GetZivilstand(int? value) => Describe<Zivilstand>(value);

        protected string GetKonkubinatArt(int? value) => Describe<KonkubinatsArt>(value);

        protected string GetAufenthaltstyp(int? value) => Describe<QstWohnsitzAusland>(value);

        protected string GetZahlungstyp(int? value) => Describe<ZahlungsTyp>(value);

        protected string GetAuszahlungsart(int? value) => Describe<KontoArt>(value);

        /// <summary>
        /// The stored number as its member of E in the report language; null or a number that E does not define gives an
        /// empty string, so stray numbers never reach the report.
        /// </summary>
        private string Describe<E>(int? value) where E : struct, Enum
        {
            if (!value.HasValue || !Enum.IsDefined(typeof(E), value.Value))
            {
                return string.Empty;
            }
            return ((Enum)Enum.ToObject(typeof(E), value.Value)).DescriptionInLanguage(_language);
        }

        /// <summary>The settings of this build, by name, as the report shows them.</summary>
        public Dictionary<string, object> FormattedParameters => new Dictionary<string, object>
        {
            { "Language", _language }, { "Jahr", _year }, { "Abrechnungsdatum", _billingDate }, { "Lohnlauf", _lohnlaufCurrentKey }, { "Firma", _firmaKey }
        };
    }
}
