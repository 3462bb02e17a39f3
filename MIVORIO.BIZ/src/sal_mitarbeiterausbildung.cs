/*
 * Persists one row per sal_mitarbeiter and ausbildungsnr pair through XPO, with a link to a
 * sal_ausbildung plus dates, flags, text and amount fields. The composite key struct is stored
 * inline in the object and must be filled before saving, because XPO does not generate it. Most
 * setters go through SetPropertyValue so the session sees each change, and the text getters pass
 * stored values through SecureTrim. The fields in the Default-Felder region recur in the other
 * sal_ classes here.
 */
using System;
using Commons;
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Two-part key that XPO splits into the fk_mitarbeiter and ausbildungsnr columns named here;
    /// as the key, each pair must be unique per row.
    /// </summary>
    public struct MitarbeiterausbildungKey
    {
        [Persistent("fk_mitarbeiter")]
        public sal_mitarbeiter fk_mitarbeiter;
        [Persistent("ausbildungsnr")]
        public Int32 ausbildungsnr;

        public MitarbeiterausbildungKey(sal_mitarbeiter fk_mitarbeiter, Int32 ausbildungsnr)
        {
            this.fk_mitarbeiter = fk_mitarbeiter;
            this.ausbildungsnr = ausbildungsnr;
        }
    }

    public class sal_mitarbeiterausbildung : XPLiteObject
    {
        /// <summary>
        /// Key(false) turns off key generation, so callers must set both key parts before the first
        /// commit, for example through the MitarbeiterausbildungKey constructor.
        /// </summary>
        [Persistent, Key(false)]
        public MitarbeiterausbildungKey key;

        sal_ausbildung ffk_ausbildung;
        public sal_ausbildung fk_ausbildung
        {
            get => ffk_ausbildung;
            set
            {
                // An equal reference returns early with no notification; otherwise OnChanged
                // reports the old and new value so the session can track the change.
                if (ffk_ausbildung == value) return;
                sal_ausbildung oldValue = ffk_ausbildung;
                ffk_ausbildung = value;
                OnChanged("fk_ausbildung", oldValue, value);
            }
        }

        /// <summary>
        /// Size(50) limits the column to 50 characters; diplom and bemerkungen have the same limit.
        /// </summary>
        [Size(50)]
        string finstitut;
        public string institut
        {
            // Only reads pass through SecureTrim; the setter stores and compares the value exactly
            // as given.
            get => finstitut.SecureTrim();
            set => SetPropertyValue(nameof(institut), ref finstitut, value);
        }

        DateTime? fausbildung_von;
        public DateTime? ausbildung_von
        {
            get { return fausbildung_von; }
            set { SetPropertyValue("ausbildung_von", ref fausbildung_von, value); }
        }

        DateTime? fausbildung_bis;
        public DateTime? ausbildung_bis
        {
            get { return fausbildung_bis; }
            set { SetPropertyValue("ausbildung_bis", ref fausbildung_bis, value); }
        }

        int? fabgeschlossen;
        public int? abgeschlossen
        {
            get { return fabgeschlossen; }
            set { SetPropertyValue("abgeschlossen", ref fabgeschlossen, value); }
        }

        [Size(50)]
        string fdiplom;
        public string diplom
        {
            get => fdiplom.SecureTrim();
            set => SetPropertyValue(nameof(diplom), ref fdiplom, value);
        }

        double ffirmenbeitrag;
        public double firmenbeitrag
        {
            get => ffirmenbeitrag;
            set => SetPropertyValue(nameof(firmenbeitrag), ref ffirmenbeitrag, value);
        }

        DateTime? fverpflichtet_bis;
        public DateTime? verpflichtet_bis
        {
            get { return fverpflichtet_bis; }
            set { SetPropertyValue("verpflichtet_bis", ref fverpflichtet_bis, value); }
        }

        [Size(50)]
        string fbemerkungen;
        public string bemerkungen
        {
            get => fbemerkungen.SecureTrim();
            set => SetPropertyValue(nameof(bemerkungen), ref fbemerkungen, value);
        }

        double fbeteiligung_arbeitszeit;
        public double beteiligung_arbeitszeit
        {
            get => fbeteiligung_arbeitszeit;
            set => SetPropertyValue(nameof(beteiligung_arbeitszeit), ref fbeteiligung_arbeitszeit, value);
        }

        double fanzahl_tage;
        public double anzahl_tage
        {
            get => fanzahl_tage;
            set => SetPropertyValue(nameof(anzahl_tage), ref fanzahl_tage, value);
        }

        double fbeteiligung_kurskosten;
        public double beteiligung_kurskosten
        {
            get => fbeteiligung_kurskosten;
            set => SetPropertyValue(nameof(beteiligung_kurskosten), ref fbeteiligung_kurskosten, value);
        }

        double fanteil_proz_gesamtaufwand;
        public double anteil_proz_gesamtaufwand
        {
            get => fanteil_proz_gesamtaufwand;
            set => SetPropertyValue(nameof(anteil_proz_gesamtaufwand), ref fanteil_proz_gesamtaufwand, value);
        }

        #region Default-Felder

        DateTime? ffromdate;
        public DateTime? fromdate
        {
            get { return ffromdate; }
            set { SetPropertyValue("fromdate", ref ffromdate, value); }
        }

        DateTime? ftodate;
        public DateTime? todate
        {
            get { return ftodate; }
            set { SetPropertyValue("todate", ref ftodate, value); }
        }

        DateTime? finsertdate;
        public DateTime? insertdate
        {
            get { return finsertdate; }
            set { SetPropertyValue("insertdate", ref finsertdate, value); }
        }

        /// <summary>
        /// There is no Size attribute here, so insertuser and insertmachine use XPO's default
        /// string column length.
        /// </summary>
        string finsertuser;
        public string insertuser
        {
            get => finsertuser.SecureTrim();
            set => SetPropertyValue(nameof(insertuser), ref finsertuser, value);
        }

        string finsertmachine;
        public string insertmachine
        {
            get => finsertmachine.SecureTrim();
            set => SetPropertyValue(nameof(insertmachine), ref finsertmachine, value);
        }

        #endregion Default-Felder

        public sal_mitarbeiterausbildung(Session session) : base(session) { }
        /// <summary>
        /// Parameterless form binds to Session.DefaultSession, so objects made this way belong to
        /// that shared session rather than to a caller's unit of work.
        /// </summary>
        public sal_mitarbeiterausbildung() : base(DevExpress.Xpo.Session.DefaultSession) { }

        /// <summary>
        /// Protected constructor that also passes an XPClassInfo to the base, so only subclasses
        /// can call it.
        /// </summary>
        protected sal_mitarbeiterausbildung(DevExpress.Xpo.Session session, DevExpress.Xpo.Metadata.XPClassInfo classInfo) : base(session, classInfo)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
