/*
 * Maps one stored booking row through DevExpress XPO. It holds a key, four numbered Buchungstext
 * slots, and references to a configuration, a staff position, a company and a year. It also holds
 * integer fields for the Soll and Haben sides (FibuSoll/FibuHaben, kstnr, Sicht3, Sicht4), an
 * amount, a date, two status characters and an error code. Scalar setters go through
 * SetPropertyValue, which stores the value and raises XPO change notification, while the four
 * reference setters compare by reference and call OnChanged themselves. Only the four numbered
 * text getters pass their value through SecureTrim; every other string getter returns what is
 * stored.
 */
using System;
using DevExpress.Xpo;
using Commons;
using Commons.API.i18n;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Derives from XPLiteObject, so the table gets none of the optimistic-lock or
    /// deferred-deletion columns that XPCustomObject would add. Buchungstext0 to Buchungstext3 are
    /// the four text slots next to the I18nBuchungstext interface.
    /// </summary>
    public class sal_jahrfibu : XPLiteObject, I18nBuchungstext
    {
        /// <summary>
        /// Binds the object to the given session, which tracks its changes and later saves it; this
        /// is the constructor to use inside a unit of work.
        /// </summary>
        public sal_jahrfibu(Session session) : base(session) { }

        /// <summary>
        /// Falls back to XPO's static Session.DefaultSession, so an object built this way is not
        /// part of any unit of work the caller has open.
        /// </summary>
        public sal_jahrfibu() : base(DevExpress.Xpo.Session.DefaultSession) { }

        /// <summary>
        /// XPO calls this only for newly created objects, not for ones loaded from the database, so
        /// defaults placed here would not overwrite stored values; for now it only runs the base
        /// logic.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        private int fKey_Jahrfibu;
        private string _buchungstext0;
        private string _buchungstext1;
        private string _buchungstext2;
        private string _buchungstext3;
        private sal_fibuconfigbasis fFK_KonfigFibu;
        private sal_xxmitarbeiterstelle fFK_PersStelle;
        private sal_firma fFK_Firma;
        private int fFK_Lohnart;
        private sal_jahr fFK_Jahr;
        private int ffk_kstnrsoll;
        private int fFK_FibuSoll;
        private int fFK_FibuHaben;
        private double fBetrag;
        private DateTime fdatum;
        private char fFixiert;
        private char fExportiert;
        private int ferrorcode;
        private string fbuchungstext;
        private int ffk_kstnrhaben;
        private int fFK_Sicht3Soll;
        private int fFK_Sicht3Haben;
        private int fFK_Sicht4Soll;
        private int fFK_Sicht4Haben;
        private string fSicht3WertSoll;
        private string fSicht3WertHaben;
        private string fSicht4WertSoll;
        private string fSicht4WertHaben;
        private int fSHFaktor;
        private double fungerundet;

        /// <summary>
        /// The key has no AutoGenerate setting, so XPO assigns no value: code creating a row must
        /// set Key_Jahrfibu itself, or the row is saved with key 0.
        /// </summary>
        [Key]
        public int Key_Jahrfibu
        {
            get { return fKey_Jahrfibu; }
            set { SetPropertyValue("Key_Jahrfibu", ref fKey_Jahrfibu, value); }
        }

        /// <summary>
        /// Stored as varchar(100); the setter keeps the value as given and the getter returns it
        /// through SecureTrim, so what is read can differ from what is stored. Buchungstext1 to
        /// Buchungstext3 behave the same way.
        /// </summary>
        [DevExpress.Xpo.DbType("varchar(100)")]
        public string Buchungstext0
        {
            get { return _buchungstext0.SecureTrim(); }
            set { SetPropertyValue("Buchungstext0", ref _buchungstext0, value); }
        }

        [DevExpress.Xpo.DbType("varchar(100)")]
        public string Buchungstext1
        {
            get { return _buchungstext1.SecureTrim(); }
            set { SetPropertyValue("Buchungstext1", ref _buchungstext1, value); }
        }

        [DevExpress.Xpo.DbType("varchar(100)")]
        public string Buchungstext2
        {
            get { return _buchungstext2.SecureTrim(); }
            set { SetPropertyValue("Buchungstext2", ref _buchungstext2, value); }
        }

        [DevExpress.Xpo.DbType("varchar(100)")]
        public string Buchungstext3
        {
            get { return _buchungstext3.SecureTrim(); }
            set { SetPropertyValue("Buchungstext3", ref _buchungstext3, value); }
        }
      
        /// <summary>
        /// Returns early when the same instance is assigned again, so no change is raised;
        /// otherwise it replaces the field and OnChanged reports old and new values so XPO marks
        /// the object modified. FK_PersStelle, FK_Firma and FK_Jahr follow the same pattern.
        /// </summary>
        public sal_fibuconfigbasis FK_KonfigFibu
        {
            get { return fFK_KonfigFibu; }
            set
            {
                sal_fibuconfigbasis oldValue = fFK_KonfigFibu;
                if (ReferenceEquals(oldValue, value)) return;
                fFK_KonfigFibu = value;
                OnChanged("FK_KonfigFibu", oldValue, value);
            }
        }

        public sal_xxmitarbeiterstelle FK_PersStelle
        {
            get { return fFK_PersStelle; }
            set
            {
                sal_xxmitarbeiterstelle oldValue = fFK_PersStelle;
                if (ReferenceEquals(oldValue, value)) return;
                fFK_PersStelle = value;
                OnChanged("FK_PersStelle", oldValue, value);
            }
        }

        public sal_firma FK_Firma
        {
            get { return fFK_Firma; }
            set
            {
                sal_firma oldValue = fFK_Firma;
                if (ReferenceEquals(oldValue, value)) return;
                fFK_Firma = value;
                OnChanged("FK_Firma", oldValue, value);
            }
        }

        /// <summary>
        /// Held as a plain integer rather than a reference, so XPO loads no related object and an
        /// unset value reads 0.
        /// </summary>
        public int FK_Lohnart
        {
            get { return fFK_Lohnart; }
            set { SetPropertyValue("FK_Lohnart", ref fFK_Lohnart, value); }
        }

        public sal_jahr FK_Jahr
        {
            get { return fFK_Jahr; }
            set
            {
                sal_jahr oldValue = fFK_Jahr;
                if (ReferenceEquals(oldValue, value)) return;
                fFK_Jahr = value;
                OnChanged("FK_Jahr", oldValue, value);
            }
        }

        /// <summary>
        /// XPO maps columns by property name, so the lowercase names fk_kstnrsoll and fk_kstnrhaben
        /// are part of the table layout and renaming them changes the mapping.
        /// </summary>
        public int fk_kstnrsoll
        {
            get { return ffk_kstnrsoll; }
            set { SetPropertyValue("fk_kstnrsoll", ref ffk_kstnrsoll, value); }
        }

        public int FK_FibuSoll
        {
            get { return fFK_FibuSoll; }
            set { SetPropertyValue("FK_FibuSoll", ref fFK_FibuSoll, value); }
        }

        public int FK_FibuHaben
        {
            get { return fFK_FibuHaben; }
            set { SetPropertyValue("FK_FibuHaben", ref fFK_FibuHaben, value); }
        }

        /// <summary>
        /// Betrag and ungerundet are independent doubles; nothing in this class derives one from
        /// the other or rounds either.
        /// </summary>
        public double Betrag
        {
            get { return fBetrag; }
            set { SetPropertyValue("Betrag", ref fBetrag, value); }
        }

        /// <summary>
        /// A non-nullable DateTime, so an unset date reads DateTime.MinValue rather than null.
        /// </summary>
        public DateTime datum
        {
            get { return fdatum; }
            set { SetPropertyValue("datum", ref fdatum, value); }
        }

        /// <summary>
        /// Fixiert and Exportiert are single characters; an unset flag is '\0', and the class does
        /// not restrict which characters are stored.
        /// </summary>
        public char Fixiert
        {
            get { return fFixiert; }
            set { SetPropertyValue("Fixiert", ref fFixiert, value); }
        }

        public char Exportiert
        {
            get { return fExportiert; }
            set { SetPropertyValue("Exportiert", ref fExportiert, value); }
        }

        /// <summary>
        /// Stored as given; a row whose errorcode was never set reads 0.
        /// </summary>
        public int errorcode
        {
            get { return ferrorcode; }
            set { SetPropertyValue("errorcode", ref ferrorcode, value); }
        }

        /// <summary>
        /// Unlike Buchungstext0 to Buchungstext3, this getter returns the stored text unchanged,
        /// and the property carries no DbType, so XPO's default string mapping sets its column.
        /// </summary>
        public string buchungstext
        {
            get { return fbuchungstext; }
            set { SetPropertyValue("buchungstext", ref fbuchungstext, value); }
        }

        public int fk_kstnrhaben
        {
            get { return ffk_kstnrhaben; }
            set { SetPropertyValue("fk_kstnrhaben", ref ffk_kstnrhaben, value); }
        }

        /// <summary>
        /// FK_Sicht3Soll through FK_Sicht4Haben are integers paired by name with the Sicht3Wert and
        /// Sicht4Wert strings below; the class keeps no link between an id and its text.
        /// </summary>
        public int FK_Sicht3Soll
        {
            get { return fFK_Sicht3Soll; }
            set { SetPropertyValue("FK_Sicht3Soll", ref fFK_Sicht3Soll, value); }
        }

        public int FK_Sicht3Haben
        {
            get { return fFK_Sicht3Haben; }
            set { SetPropertyValue("FK_Sicht3Haben", ref fFK_Sicht3Haben, value); }
        }

        public int FK_Sicht4Soll
        {
            get { return fFK_Sicht4Soll; }
            set { SetPropertyValue("FK_Sicht4Soll", ref fFK_Sicht4Soll, value); }
        }

        public int FK_Sicht4Haben
        {
            get { return fFK_Sicht4Haben; }
            set { SetPropertyValue("FK_Sicht4Haben", ref fFK_Sicht4Haben, value); }
        }

        /// <summary>
        /// The Sicht value strings are returned as stored, without SecureTrim.
        /// </summary>
        public string Sicht3WertSoll
        {
            get { return fSicht3WertSoll; }
            set { SetPropertyValue("Sicht3WertSoll", ref fSicht3WertSoll, value); }
        }

        public string Sicht3WertHaben
        {
            get { return fSicht3WertHaben; }
            set { SetPropertyValue("Sicht3WertHaben", ref fSicht3WertHaben, value); }
        }

        public string Sicht4WertSoll
        {
            get { return fSicht4WertSoll; }
            set { SetPropertyValue("Sicht4WertSoll", ref fSicht4WertSoll, value); }
        }

        public string Sicht4WertHaben
        {
            get { return fSicht4WertHaben; }
            set { SetPropertyValue("Sicht4WertHaben", ref fSicht4WertHaben, value); }
        }

        /// <summary>
        /// SHFaktor accepts any integer; the class does not limit it to a sign or range.
        /// </summary>
        public int SHFaktor
        {
            get { return fSHFaktor; }
            set { SetPropertyValue("SHFaktor", ref fSHFaktor, value); }
        }

        public double ungerundet
        {
            get { return fungerundet; }
            set { SetPropertyValue("ungerundet", ref fungerundet, value); }
        }

        /// <summary>
        /// The pre-entry's free text, which the account assignment copies onto its rows and the
        /// posting sends as the line's free code.
        /// </summary>
        string ffibuFreeText;
        /// <summary>
        /// Like buchungstext, returned as stored and mapped with XPO's default string settings.
        /// </summary>
        public string fibuFreeText
        {
            get { return ffibuFreeText; }
            set { SetPropertyValue("fibuFreeText", ref ffibuFreeText, value); }
        }
    }
}
