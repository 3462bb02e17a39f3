/*
 * Wraps one sal_firmaLohnlaeufe row as a ModelBase keyed by int, whose Id reads and writes
 * key_Lohnlauf. The copying constructor takes dates, flags and user fields as they are. It trims
 * the four Kürzel and four Bezeichnung variants with SecureTrim and flattens the related year
 * object into fk_jahr and fk_JahrDate. It also casts the stored run type to Lohnlauf.LohnlaufTyp.
 * FixierungsDatum reports the non-nullable fixdatum as null when it holds the SQL minimum date.
 */
using System;
using System.Data.SqlTypes;
using Commons;
using Commons.API.i18n;
using Payroll;
using Payroll.Model;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Model
{
    public class LohnLaufStruct : ModelBase<Int32>,
                                  I18nBezeichnung,
                                  I18nKürzel
    {
        public LohnLaufStruct()
        {
        }

        /// <summary>
        /// source is dereferenced without a check, so a null source throws; use the parameterless
        /// constructor for an empty instance.
        /// </summary>
        public LohnLaufStruct(sal_firmaLohnlaeufe source)
        {
            key_Lohnlauf = source.key_Lohnlauf;
            betrifftdatum = source.betrifftdatum;
            abrechnungsdatum = source.abrechnungsdatum;
            unterschriftsdatum = source.unterschriftsdatum;
            valutadatum = source.valutadatum;
            berechnet_am = source.berechnet_am;
            berechnet_von = source.berechnet_von;
            erfasstAm = source.erfasstAm;
            erfasstVon = source.erfasstVon;
            fibudatum = source.fibudatum;
            aktiv = source.aktiv;
            gesperrt = source.gesperrt;
            visible = source.visible;
            sortkey = source.sortkey;
            lohncode = source.lohncode;
            fixdatum = source.fixdatum;
            // Both year values go through the null-conditional operator: with no related year
            // object, fk_jahr and fk_JahrDate are both null instead of throwing.
            fk_jahr = source.fk_jahr?.key_jahr;
            fk_eigenelohnlaeufe = source.fk_eigenelohnlaeufe;
            // Plain enum cast with no range check: a stored number that matches no LohnlaufTyp
            // member still becomes that numeric value as the enum.
            lohnlauftyp = (Lohnlauf.LohnlaufTyp)source.lohnlauftyp;
            fk_JahrDate = source.fk_jahr?.jahr;
            fk_template = source.FK_lohnlauf_template;

            Kürzel0 = source.Kürzel0.SecureTrim();
            Kürzel1 = source.Kürzel1.SecureTrim();
            Kürzel2 = source.Kürzel2.SecureTrim();
            Kürzel3 = source.Kürzel3.SecureTrim();
            Bezeichnung0 = source.Bezeichnung0.SecureTrim();
            Bezeichnung1 = source.Bezeichnung1.SecureTrim();
            Bezeichnung2 = source.Bezeichnung2.SecureTrim();
            Bezeichnung3 = source.Bezeichnung3.SecureTrim();
            fk_template = source.FK_lohnlauf_template;
        }

        public Int32 key_Lohnlauf { get; set; }
        public String Kürzel0 { get; set; }
        public String Kürzel1 { get; set; }
        public String Kürzel2 { get; set; }
        public String Kürzel3 { get; set; }
        public String Bezeichnung0 { get; set; }
        public String Bezeichnung1 { get; set; }
        public String Bezeichnung2 { get; set; }
        public String Bezeichnung3 { get; set; }
        public DateTime betrifftdatum { get; set; }
        public DateTime abrechnungsdatum { get; set; }
        public DateTime unterschriftsdatum { get; set; }
        public DateTime valutadatum { get; set; }
        public String berechnet_von { get; set; }
        public DateTime berechnet_am { get; set; }
        public String erfasstVon { get; set; }
        public DateTime erfasstAm { get; set; }
        public DateTime fibudatum { get; set; }
        public Int32 aktiv { get; set; }
        public Int32 gesperrt { get; set; }
        public Int32 visible { get; set; }
        public Int32 sortkey { get; set; }
        public Int32 lohncode { get; set; }
        public DateTime fixdatum { get; set; }
        /// <summary>
        /// Exactly SqlDateTime.MinValue (1753-01-01) maps to null, and any other date is returned.
        /// Example: fixdatum 1753-01-01 gives null; fixdatum 0001-01-01, the DateTime default left
        /// by the parameterless constructor, is not equal and comes back as a date.
        /// </summary>
        public DateTime? FixierungsDatum => fixdatum != (DateTime) SqlDateTime.MinValue ? (DateTime?) fixdatum : null;
        public Int32? fk_jahr { get; set; }
        public Int32? fk_eigenelohnlaeufe { get; set; }
        public Lohnlauf.LohnlaufTyp lohnlauftyp { get; set; }
        public String fk_JahrDate { get; set; }

        /// <summary>
        /// Id is a view on key_Lohnlauf, not a separate value, so setting either one changes both.
        /// </summary>
        public override Int32 Id
        {
            get => key_Lohnlauf;
            set => key_Lohnlauf = value;
        }

        public Int32? fk_template { get; set; }

        public override string ToString()
        {
            // Shows only the first Kürzel and Bezeichnung variants, with the billing date
            // formatted as yyyy-MM-dd.
            return string.Format(@"LohnLaufStruct[Id:{0}. Kuerzel:{1}, Bezeichnung:{2},Abrechnungsdatum:{3:yyyy-MM-dd}, FK_Jahr:{4}]", 
                this.Id, 
                this.Kürzel0,
                this.Bezeichnung0,
                this.abrechnungsdatum,
                this.fk_jahr
            );
        }
    }
}
