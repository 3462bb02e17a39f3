/*
 * Persists a bookkeeping configuration that references a sal_firma and a sal_firmaLohnlaeufe, with
 * validity dates, many nullable integer settings, two sets of view settings with formulas, fixing
 * and export status, a rounding value and four description texts. It derives from XPLiteObject, so
 * XPO adds no optimistic-locking or deferred-deletion columns, and deleting removes the row.
 * Scalar setters go through SetPropertyValue, while the two reference setters compare, assign and
 * call OnChanged themselves. Only Bezeichnung0 to Bezeichnung3 are trimmed on read. bezeichnung,
 * buchungskreis and the formulas come back exactly as stored.
 */
using System;
using Commons;
namespace MIVORIO.BIZ
{
    public class sal_fibuconfigbasis : DevExpress.Xpo.XPLiteObject, Commons.API.i18n.I18nBezeichnung
    {
        private int fkey_config;
        private sal_firma ffk_firma;
        private int flohncode_org;
        private System.Nullable<System.DateTime> fVon;
        private System.Nullable<System.DateTime> fBis;
        private sal_firmaLohnlaeufe ffk_lohnlauf;
        private System.Nullable<System.Int32> forganisationdef_visible;
        private System.Nullable<System.Int32> fstellendef_visible;
        private System.Nullable<System.Int32> ffk_lohndurchlaufkto;
        private System.Nullable<System.Int32> ffk_minusnettokto;
        private System.Nullable<System.Int32> fstammkst_zwingend;
        private System.Nullable<System.Int32> ftechverteilschluessel;
        private System.Nullable<System.Int32> fsicht3_aktiv;
        private System.Nullable<System.Int32> fsicht3_wahl;
        private string fsicht3_formel;
        private System.Nullable<System.Int32> fsicht4_aktiv;
        private System.Nullable<System.Int32> fsicht4_wahl;
        private string fsicht4_formel;
        private System.Nullable<System.Int32> ffixiert;
        private System.Nullable<System.Int32> fexportiert;
        private System.Nullable<System.Int32> ffk_gueltigablohnlauf;
        private System.Nullable<System.Int32> fkstverteilung_100;
        private System.Nullable<System.DateTime> fexportdatum;
        private double fRundungGenauigkeit;
        private string fbuchungskreis;
        private int fTopalBelegKey;

        /// <summary>
        /// The key is declared without arguments, so XPO does not generate it; callers assign it
        /// before saving (FibuConfigBasis.GetUniqueKey).
        /// </summary>
        [DevExpress.Xpo.Key()]
        public int key_config
        {
            get { return fkey_config; }
            set { SetPropertyValue("key_config", ref fkey_config, value); }
        }

        /// <summary>
        /// Assigning the reference already held returns before OnChanged, so nothing is marked
        /// changed. A different object, or null, is stored and reported together with the old
        /// value.
        /// </summary>
        public sal_firma fk_firma
        {
            get { return ffk_firma; }
            set
            {
                sal_firma oldvalue = ffk_firma;
                if (oldvalue == value)
                    return;
                ffk_firma = value;
                OnChanged("fk_firma", oldvalue, value);
            }
        }

        /// <summary>
        /// Not nullable, so a new object holds 0 until a value is set.
        /// </summary>
        public int lohncode_org
        {
            get { return flohncode_org; }
            set { SetPropertyValue("lohncode_org", ref flohncode_org, value); }
        }

        /// <summary>
        /// Von and Bis are both nullable, so either end of the validity range can be left open.
        /// </summary>
        public System.Nullable<System.DateTime> Von
        {
            get { return fVon; }
            set { SetPropertyValue("Von", ref fVon, value); }
        }

        public System.Nullable<System.DateTime> Bis
        {
            get { return fBis; }
            set { SetPropertyValue("Bis", ref fBis, value); }
        }

        /// <summary>
        /// Held as a loaded sal_firmaLohnlaeufe object, whereas fk_gueltigablohnlauf stores only a
        /// nullable number. The setter follows the same compare-then-OnChanged pattern as fk_firma.
        /// </summary>
        public sal_firmaLohnlaeufe fk_lohnlauf
        {
            get { return ffk_lohnlauf; }
            set
            {
                sal_firmaLohnlaeufe oldvalue = ffk_lohnlauf;
                if (oldvalue == value)
                    return;
                ffk_lohnlauf = value;
                OnChanged("fk_lohnlauf", oldvalue, value);
            }
        }

        /// <summary>
        /// Like most settings in this class, this is a nullable Int32, so null, 0 and any other
        /// value stay distinct when stored and read back.
        /// </summary>
        public System.Nullable<System.Int32> organisationdef_visible
        {
            get { return forganisationdef_visible; }
            set { SetPropertyValue("organisationdef_visible", ref forganisationdef_visible, value); }
        }

        public System.Nullable<System.Int32> stellendef_visible
        {
            get { return fstellendef_visible; }
            set { SetPropertyValue("stellendef_visible", ref fstellendef_visible, value); }
        }

        /// <summary>
        /// Stored as a plain nullable number, not a reference, so XPO neither loads nor checks a
        /// related object for it. The same holds for fk_minusnettokto.
        /// </summary>
        public System.Nullable<System.Int32> fk_lohndurchlaufkto
        {
            get { return ffk_lohndurchlaufkto; }
            set { SetPropertyValue("fk_lohndurchlaufkto", ref ffk_lohndurchlaufkto, value); }
        }

        public System.Nullable<System.Int32> fk_minusnettokto
        {
            get { return ffk_minusnettokto; }
            set { SetPropertyValue("fk_minusnettokto", ref ffk_minusnettokto, value); }
        }

        public System.Nullable<System.Int32> stammkst_zwingend
        {
            get { return fstammkst_zwingend; }
            set { SetPropertyValue("stammkst_zwingend", ref fstammkst_zwingend, value); }
        }

        public System.Nullable<System.Int32> techverteilschluessel
        {
            get { return ftechverteilschluessel; }
            set { SetPropertyValue("techverteilschluessel", ref ftechverteilschluessel, value); }
        }

        public System.Nullable<System.Int32> sicht3_aktiv
        {
            get { return fsicht3_aktiv; }
            set { SetPropertyValue("sicht3_aktiv", ref fsicht3_aktiv, value); }
        }

        public System.Nullable<System.Int32> sicht3_wahl
        {
            get { return fsicht3_wahl; }
            set { SetPropertyValue("sicht3_wahl", ref fsicht3_wahl, value); }
        }

        /// <summary>
        /// Returned untrimmed, unlike the Bezeichnung texts, so leading or trailing spaces in a
        /// formula survive a round trip.
        /// </summary>
        public string sicht3_formel
        {
            get { return fsicht3_formel; }
            set { SetPropertyValue("sicht3_formel", ref fsicht3_formel, value); }
        }

        public System.Nullable<System.Int32> sicht4_aktiv
        {
            get { return fsicht4_aktiv; }
            set { SetPropertyValue("sicht4_aktiv", ref fsicht4_aktiv, value); }
        }

        public System.Nullable<System.Int32> sicht4_wahl
        {
            get { return fsicht4_wahl; }
            set { SetPropertyValue("sicht4_wahl", ref fsicht4_wahl, value); }
        }

        public string sicht4_formel
        {
            get { return fsicht4_formel; }
            set { SetPropertyValue("sicht4_formel", ref fsicht4_formel, value); }
        }

        /// <summary>
        /// fixiert, exportiert and exportdatum are separate columns, and setting one of them here
        /// does not change the others.
        /// </summary>
        public System.Nullable<System.Int32> fixiert
        {
            get { return ffixiert; }
            set { SetPropertyValue("fixiert", ref ffixiert, value); }
        }

        public System.Nullable<System.Int32> exportiert
        {
            get { return fexportiert; }
            set { SetPropertyValue("exportiert", ref fexportiert, value); }
        }

        public System.Nullable<System.Int32> fk_gueltigablohnlauf
        {
            get { return ffk_gueltigablohnlauf; }
            set { SetPropertyValue("fk_gueltigablohnlauf", ref ffk_gueltigablohnlauf, value); }
        }

        public System.Nullable<System.Int32> kstverteilung_100
        {
            get { return fkstverteilung_100; }
            set { SetPropertyValue("kstverteilung_100", ref fkstverteilung_100, value); }
        }

        public System.Nullable<System.DateTime> exportdatum
        {
            get { return fexportdatum; }
            set { SetPropertyValue("exportdatum", ref fexportdatum, value); }
        }

        /// <summary>
        /// A non-nullable double, so a new object starts at 0.0 until a value is assigned.
        /// </summary>
        public double RundungGenauigkeit
        {
            get { return fRundungGenauigkeit; }
            set { SetPropertyValue("RundungGenauigkeit", ref fRundungGenauigkeit, value); }
        }

        /// <summary>
        /// Also returned untrimmed.
        /// </summary>
        public string buchungskreis
        {
            get { return fbuchungskreis; }
            set { SetPropertyValue("buchungskreis", ref fbuchungskreis, value); }
        }

        private string fbezeichnung;
        /// <summary>The one-language description beside Bezeichnung0-3; carrying a run forward copies it.</summary>
        public string bezeichnung
        {
            get { return fbezeichnung; }
            set { SetPropertyValue("bezeichnung", ref fbezeichnung, value); }
        }

        /// <summary>
        /// Like RundungGenauigkeit this is not nullable, so 0 is stored when no value has been set.
        /// </summary>
        public int TopalBelegKey
        {
            get { return fTopalBelegKey; }
            set { SetPropertyValue("TopalBelegKey", ref fTopalBelegKey, value); }
        }



        /// <summary>
        /// Each of the four texts maps to a varchar(50) column when XPO creates or updates the
        /// schema. The getter trims the value, while the setter stores exactly what it is given.
        /// </summary>
        private string _bezeichnung0;
        [DevExpress.Xpo.DbType("varchar(50)")]
        public string Bezeichnung0
        {
            get { return _bezeichnung0.SecureTrim(); }
            set { SetPropertyValue("Bezeichnung0", ref _bezeichnung0, value); }
        }
        private string _bezeichnung1;
        [DevExpress.Xpo.DbType("varchar(50)")]
        public string Bezeichnung1
        {
            get { return _bezeichnung1.SecureTrim(); }
            set { SetPropertyValue("Bezeichnung1", ref _bezeichnung1, value); }
        }
        private string _bezeichnung2;
        [DevExpress.Xpo.DbType("varchar(50)")]
        public string Bezeichnung2
        {
            get { return _bezeichnung2.SecureTrim(); }
            set { SetPropertyValue("Bezeichnung2", ref _bezeichnung2, value); }
        }
        private string _bezeichnung3;
        [DevExpress.Xpo.DbType("varchar(50)")]
        public string Bezeichnung3
        {
            get { return _bezeichnung3.SecureTrim(); }
            set { SetPropertyValue("Bezeichnung3", ref _bezeichnung3, value); }
        }



        public sal_fibuconfigbasis(DevExpress.Xpo.Session session) : base(session) { }

        /// <summary>
        /// Binds the object to XPO's default session, so it is loaded and saved through that
        /// session rather than one the caller passes in.
        /// </summary>
        public sal_fibuconfigbasis() : base(DevExpress.Xpo.Session.DefaultSession) { }

        /// <summary>
        /// XPO calls AfterConstruction only for objects created in code, not for objects loaded
        /// from the database, so defaults for new rows belong here. At present it only calls the
        /// base.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Example: key_config 7 with a pay run whose Id is 3 formats as
        /// sal_fibuconfigbasis[key_config:'7', fk_lohnlauf:'3'].
        /// </summary>
        public override string ToString()
        {
            // Shows an empty pay run id while no pay run is assigned.
            return string.Format("sal_fibuconfigbasis[key_config:'{0}', fk_lohnlauf:'{1}']", key_config, fk_lohnlauf?.Id);

        }
    }
}
