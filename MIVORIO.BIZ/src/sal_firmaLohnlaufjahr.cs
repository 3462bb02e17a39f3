/*
 * Maps a year row owned by a firm onto an XPLiteObject. It holds the year and a short code as
 * trimmed strings, an int fixiert marker, who fixed the year and when, who fixed the last month
 * and when, and four designation texts. All values are only stored. Setting fixiert does not fill
 * the matching _von and _am fields, so callers must set them together.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Linq.Expressions;
using Commons.API.i18n;

namespace MIVORIO.BIZ
{
    public class sal_firmaLohnlaufjahr : XPLiteObject, I18nBezeichnung
    {
        int fkey_jahr;
        /// <summary>
        /// [Key] without AutoGenerate, so the caller supplies the key value before saving.
        /// </summary>
        [Key]
        public int key_jahr
        {
            get { return fkey_jahr; }
            set { SetPropertyValue<int>("key_jahr", ref fkey_jahr, value); }
        }

        sal_firma ffk_firma;
        public sal_firma fk_firma
        {
            get { return ffk_firma; }
            set { SetPropertyValue<sal_firma>("fk_firma", ref ffk_firma, value); }
        }

        /// <summary>
        /// The year is a string column, so comparisons and sorting on it are textual; for example
        /// "9" sorts after "10" because characters are compared one by one.
        /// </summary>
        string fjahr;
        public String jahr
        {
            get { return fjahr.SecureTrim(); }
            set { SetPropertyValue<String>("jahr", ref fjahr, value); }
        }

        string fkuerzel;
        public String kuerzel
        {
            get { return fkuerzel.SecureTrim(); }
            set { SetPropertyValue<String>("kuerzel", ref fkuerzel, value); }
        }

        /// <summary>
        /// An int rather than a bool; nothing here limits it to 0 or 1.
        /// </summary>
        int ffixiert;
        public int fixiert
        {
            get { return ffixiert; }
            set { SetPropertyValue<int>("fixiert", ref ffixiert, value); }
        }

        string fjahrfixiert_von;
        public string jahrfixiert_von
        {
            get { return fjahrfixiert_von.SecureTrim(); }
            set { SetPropertyValue<string>("jahrfixiert_von", ref fjahrfixiert_von, value); }
        }

        /// <summary>
        /// Non-nullable, so a year that was never fixed shows DateTime.MinValue here rather than
        /// null; the same holds for letztermonatfixiert_am.
        /// </summary>
        DateTime fjahrfixiert_am;
        public DateTime jahrfixiert_am
        {
            get { return fjahrfixiert_am; }
            set { SetPropertyValue<DateTime>("jahrfixiert_am", ref fjahrfixiert_am, value); }
        }

        string fletztermonatfixiert_von;
        public string letztermonatfixiert_von
        {
            get { return fletztermonatfixiert_von.SecureTrim(); }
            set { SetPropertyValue<string>("letztermonatfixiert_von", ref fletztermonatfixiert_von, value); }
        }

        DateTime fletztermonatfixiert_am;
        public DateTime letztermonatfixiert_am
        {
            get { return fletztermonatfixiert_am; }
            set { SetPropertyValue<DateTime>("letztermonatfixiert_am", ref fletztermonatfixiert_am, value); }
        }
        string _bezeichnung0;
        /// <summary>
        /// DbType sets the column type XPO uses when it creates the schema, varchar(50), for all
        /// four Bezeichnung columns.
        /// </summary>
        [DbType("varchar(50)")]
        public string Bezeichnung0
        {
            // Trimmed on read but stored as given, so change detection in the setter works on the
            // untrimmed text.
            get { return _bezeichnung0.SecureTrim(); }
            set { SetPropertyValue<string>("Bezeichnung0", ref _bezeichnung0, value); }
        }

        string _bezeichnung1;
        [DbType("varchar(50)")]
        public string Bezeichnung1
        {
            get { return _bezeichnung1.SecureTrim(); }
            set { SetPropertyValue<string>("Bezeichnung1", ref _bezeichnung1, value); }
        }

        string _bezeichnung2;
        [DbType("varchar(50)")]
        public string Bezeichnung2
        {
            get { return _bezeichnung2.SecureTrim(); }
            set { SetPropertyValue<string>("Bezeichnung2", ref _bezeichnung2, value); }
        }

        string _bezeichnung3;
        [DbType("varchar(50)")]
        public string Bezeichnung3
        {
            get { return _bezeichnung3.SecureTrim(); }
            set { SetPropertyValue<string>("Bezeichnung3", ref _bezeichnung3, value); }
        }
        /// <summary>
        /// The Session overload uses the caller's session; the parameterless one binds to
        /// Session.DefaultSession.
        /// </summary>
        public sal_firmaLohnlaufjahr(Session session) : base(session) { }
        public sal_firmaLohnlaufjahr()
            : base(Session.DefaultSession) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

}
