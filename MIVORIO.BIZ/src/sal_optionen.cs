/*
 * Holds a per-firm settings row as an XPO persistent object keyed by its sal_firma reference, so
 * each firm has at most one sal_optionen row. Every property wraps a backing field and writes
 * through SetPropertyValue. String getters return the field passed through SecureTrim, and
 * value-type getters return the field as is. The settings form groups: numbered paths with
 * matching activity values, file-output options, sorting choices, connection and numbering
 * settings prefixed Topal, and notification delays whose field initialisers give new rows their
 * defaults. Nullable ints can hold a NULL column distinct from 0, which plain ints cannot.
 */
using System;
using DevExpress.Xpo;
using Commons;

namespace MIVORIO.BIZ
{
	public class sal_optionen : XPLiteObject
	{
        private sal_firma ffk_firma;
		/// <summary>
		/// The key is an object reference, so the primary key column holds the firm's key value.
		/// XPO does not generate it, so fk_firma must be set to a sal_firma from the same Session
		/// before this row is saved. Assigning a firm that already has a row produces a duplicate
		/// key.
		/// </summary>
		[Key]
        public sal_firma fk_firma
        {
			get { return ffk_firma; }
			set { SetPropertyValue("fk_firma", ref ffk_firma, value); }
        }

		/// <summary>
		/// Nullable Int32: a NULL column reads back as null, so callers must choose their own value
		/// for the missing case instead of receiving 0.
		/// </summary>
		private System.Nullable<System.Int32> fahvrentenalter;
        public System.Nullable<System.Int32> ahvrentenalter
        {
			get { return fahvrentenalter; }
			set { SetPropertyValue("ahvrentenalter", ref fahvrentenalter, value); }
        }

		/// <summary>
		/// These strings carry no Size attribute, so XPO maps them to its default string column
		/// length; only the properties marked Size(-1) or DbType further down get unbounded
		/// columns.
		/// </summary>
		private string fdtaauftraggeber;
        public string dtaauftraggeber
        {
			get { return fdtaauftraggeber.SecureTrim(); }
			set { SetPropertyValue("dtaauftraggeber", ref fdtaauftraggeber, value); }
        }

		private string fdtaabsender;
        public string dtaabsender
        {
			get { return fdtaabsender.SecureTrim(); }
			set { SetPropertyValue("dtaabsender", ref fdtaabsender, value); }
        }

		private string fdtatransaktionsnr;
        public string dtatransaktionsnr
        {
			get { return fdtatransaktionsnr.SecureTrim(); }
			set { SetPropertyValue("dtatransaktionsnr", ref fdtatransaktionsnr, value); }
        }

		/// <summary>
		/// Plain int, unlike the nullable ezagcrlf below, so this property cannot hold null and
		/// starts at 0 on a new object.
		/// </summary>
		private int fdtacrlf;
        public int dtacrlf
        {
			get { return fdtacrlf; }
			set { SetPropertyValue("dtacrlf", ref fdtacrlf, value); }
        }

		private string fezagtaxkonto;
        public string ezagtaxkonto
        {
			get { return fezagtaxkonto.SecureTrim(); }
			set { SetPropertyValue("ezagtaxkonto", ref fezagtaxkonto, value); }
        }

		private string fezaglastkonto;
        public string ezaglastkonto
        {
			get { return fezaglastkonto.SecureTrim(); }
			set { SetPropertyValue("ezaglastkonto", ref fezaglastkonto, value); }
        }

		private string fezagfileid;
        public string ezagfileid
        {
			get { return fezagfileid.SecureTrim(); }
			set { SetPropertyValue("ezagfileid", ref fezagfileid, value); }
        }

		/// <summary>
		/// Plain int, so a new object starts at 0.
		/// </summary>
		private int fezagsanr;
        public int ezagsanr
        {
			get { return fezagsanr; }
			set { SetPropertyValue("ezagsanr", ref fezagsanr, value); }
        }

		private System.Nullable<System.Int32> fezagcrlf;
        public System.Nullable<System.Int32> ezagcrlf
        {
			get { return fezagcrlf; }
			set { SetPropertyValue("ezagcrlf", ref fezagcrlf, value); }
        }

		/// <summary>
		/// pfad1aktiv to pfad5aktiv pair by number with the strings pfad1 to pfad5. They are
		/// nullable ints rather than bools, so null, 0 and any other number are distinct stored
		/// states.
		/// </summary>
		private System.Nullable<System.Int32> fpfad1aktiv;
        public System.Nullable<System.Int32> pfad1aktiv
        {
			get { return fpfad1aktiv; }
			set { SetPropertyValue("pfad1aktiv", ref fpfad1aktiv, value); }
        }

		private System.Nullable<System.Int32> fpfad2aktiv;
        public System.Nullable<System.Int32> pfad2aktiv
        {
			get { return fpfad2aktiv; }
			set { SetPropertyValue("pfad2aktiv", ref fpfad2aktiv, value); }
        }

		private System.Nullable<System.Int32> fpfad3aktiv;
        public System.Nullable<System.Int32> pfad3aktiv
        {
			get { return fpfad3aktiv; }
			set { SetPropertyValue("pfad3aktiv", ref fpfad3aktiv, value); }
        }

		private System.Nullable<System.Int32> fpfad4aktiv;
        public System.Nullable<System.Int32> pfad4aktiv
        {
			get { return fpfad4aktiv; }
			set { SetPropertyValue("pfad4aktiv", ref fpfad4aktiv, value); }
        }

		private System.Nullable<System.Int32> fpfad5aktiv;
        public System.Nullable<System.Int32> pfad5aktiv
        {
			get { return fpfad5aktiv; }
			set { SetPropertyValue("pfad5aktiv", ref fpfad5aktiv, value); }
        }

		/// <summary>
		/// Each of pfad1 to pfad5 reads through SecureTrim, so the value read back may differ from
		/// the text passed to the setter.
		/// </summary>
		private string fpfad1;
        public string pfad1
        {
			get { return fpfad1.SecureTrim(); }
			set { SetPropertyValue("pfad1", ref fpfad1, value); }
        }

		private string fpfad2;
        public string pfad2
        {
			get { return fpfad2.SecureTrim(); }
			set { SetPropertyValue("pfad2", ref fpfad2, value); }
        }

		private string fpfad3;
        public string pfad3
        {
			get { return fpfad3.SecureTrim(); }
			set { SetPropertyValue("pfad3", ref fpfad3, value); }
        }

		private string fpfad4;
        public string pfad4
        {
			get { return fpfad4.SecureTrim(); }
			set { SetPropertyValue("pfad4", ref fpfad4, value); }
        }

		private string fpfad5;
        public string pfad5
        {
			get { return fpfad5.SecureTrim(); }
			set { SetPropertyValue("pfad5", ref fpfad5, value); }
        }

		/// <summary>
		/// Nullable count paired with the nullable nettoabweichung below. Both read back as null
		/// when the column is NULL.
		/// </summary>
		private System.Nullable<System.Int32> fnettodurchlaeufe;
        public System.Nullable<System.Int32> nettodurchlaeufe
        {
			get { return fnettodurchlaeufe; }
			set { SetPropertyValue("nettodurchlaeufe", ref fnettodurchlaeufe, value); }
        }

		/// <summary>
		/// nettoabweichung is the only floating-point setting in this class. As a Double it carries
		/// binary rounding, so exact equality with a decimal literal can fail.
		/// </summary>
		private System.Nullable<System.Double> fnettoabweichung;
        public System.Nullable<System.Double> nettoabweichung
        {
			get { return fnettoabweichung; }
			set { SetPropertyValue("nettoabweichung", ref fnettoabweichung, value); }
        }

		/// <summary>
		/// abeintrittstag, bisaustrittstag and vollendetermonat are nullable ints, so each can be
		/// left unset as NULL instead of 0.
		/// </summary>
		private System.Nullable<System.Int32> fabeintrittstag;
        public System.Nullable<System.Int32> abeintrittstag
        {
			get { return fabeintrittstag; }
			set { SetPropertyValue("abeintrittstag", ref fabeintrittstag, value); }
        }

		private System.Nullable<System.Int32> fbisaustrittstag;
        public System.Nullable<System.Int32> bisaustrittstag
        {
			get { return fbisaustrittstag; }
			set { SetPropertyValue("bisaustrittstag", ref fbisaustrittstag, value); }
        }

		private System.Nullable<System.Int32> fvollendetermonat;
        public System.Nullable<System.Int32> vollendetermonat
        {
			get { return fvollendetermonat; }
			set { SetPropertyValue("vollendetermonat", ref fvollendetermonat, value); }
        }

        /// <summary>
        /// Reference to sal_waehrungen, stored as a foreign-key column. The assigned object must
        /// come from the same Session, and null leaves the column NULL.
        /// </summary>
        private sal_waehrungen ffk_leitwaehrung;
        public sal_waehrungen fk_leitwaehrung
        {
			get { return ffk_leitwaehrung; }
			set { SetPropertyValue("fk_leitwaehrung", ref ffk_leitwaehrung, value); }
        }

		/// <summary>
		/// techverteilschluessel and stammkstzwingend are plain ints, so they cannot be NULL and
		/// start at 0 on a new object.
		/// </summary>
		private int ftechverteilschluessel;
        public int techverteilschluessel
        {
			get { return ftechverteilschluessel; }
			set { SetPropertyValue("techverteilschluessel", ref ftechverteilschluessel, value); }
        }

		private int fstammkstzwingend;
        public int stammkstzwingend
        {
			get { return fstammkstzwingend; }
			set { SetPropertyValue("stammkstzwingend", ref fstammkstzwingend, value); }
        }

		/// <summary>
		/// Nullable, like keinegehaltstabelle below, so null stays distinct from 0 when these
		/// values are read back.
		/// </summary>
		private System.Nullable<System.Int32> fdtasalaerzahlung;
        public System.Nullable<System.Int32> dtasalaerzahlung
        {
			get { return fdtasalaerzahlung; }
			set { SetPropertyValue("dtasalaerzahlung", ref fdtasalaerzahlung, value); }
        }

		private System.Nullable<System.Int32> fkeinegehaltstabelle;
        public System.Nullable<System.Int32> keinegehaltstabelle
        {
			get { return fkeinegehaltstabelle; }
			set { SetPropertyValue("keinegehaltstabelle", ref fkeinegehaltstabelle, value); }
        }

		/// <summary>
		/// rw_zwingend and za_zwingend are plain ints defaulting to 0. The neighbouring
		/// rw_beifehlerweiter and ll_beifehlerweiter are nullable and can therefore be null.
		/// </summary>
		private int frw_zwingend;
        public int rw_zwingend
        {
			get { return frw_zwingend; }
			set { SetPropertyValue("rw_zwingend", ref frw_zwingend, value); }
        }

		private int fza_zwingend;
        public int za_zwingend
        {
			get { return fza_zwingend; }
			set { SetPropertyValue("za_zwingend", ref fza_zwingend, value); }
        }

		private System.Nullable<System.Int32> fahv_suva_rechnen;
        public System.Nullable<System.Int32> ahv_suva_rechnen
        {
			get { return fahv_suva_rechnen; }
			set { SetPropertyValue("ahv_suva_rechnen", ref fahv_suva_rechnen, value); }
        }

		private System.Nullable<System.Int32> frw_beifehlerweiter;
        public System.Nullable<System.Int32> rw_beifehlerweiter
        {
			get { return frw_beifehlerweiter; }
			set { SetPropertyValue("rw_beifehlerweiter", ref frw_beifehlerweiter, value); }
        }

		private System.Nullable<System.Int32> fll_beifehlerweiter;
        public System.Nullable<System.Int32> ll_beifehlerweiter
        {
			get { return fll_beifehlerweiter; }
			set { SetPropertyValue("ll_beifehlerweiter", ref fll_beifehlerweiter, value); }
        }

		/// <summary>
		/// stellenpensum_100 and the three stellen_sortierung values are nullable ints, so an unset
		/// sort level reads back as null rather than 0.
		/// </summary>
		private System.Nullable<System.Int32> fstellenpensum_100;
        public System.Nullable<System.Int32> stellenpensum_100
        {
			get { return fstellenpensum_100; }
			set { SetPropertyValue("stellenpensum_100", ref fstellenpensum_100, value); }
        }

		private System.Nullable<System.Int32> fstellen_automatisch_sortieren;
        public System.Nullable<System.Int32> stellen_automatisch_sortieren
        {
			get { return fstellen_automatisch_sortieren; }
			set { SetPropertyValue("stellen_automatisch_sortieren", ref fstellen_automatisch_sortieren, value); }
        }

		private System.Nullable<System.Int32> fstellen_sortierung1;
        public System.Nullable<System.Int32> stellen_sortierung1
        {
			get { return fstellen_sortierung1; }
			set { SetPropertyValue("stellen_sortierung1", ref fstellen_sortierung1, value); }
        }

		private System.Nullable<System.Int32> fstellen_sortierung2;
        public System.Nullable<System.Int32> stellen_sortierung2
        {
			get { return fstellen_sortierung2; }
			set { SetPropertyValue("stellen_sortierung2", ref fstellen_sortierung2, value); }
        }

		private System.Nullable<System.Int32> fstellen_sortierung3;
        public System.Nullable<System.Int32> stellen_sortierung3
        {
			get { return fstellen_sortierung3; }
			set { SetPropertyValue("stellen_sortierung3", ref fstellen_sortierung3, value); }
        }

		/// <summary>
		/// ezagumlaute and dtaumlaute are nullable ints, so null is distinct from 0 for these
		/// values.
		/// </summary>
		private System.Nullable<System.Int32> fezagumlaute;
        public System.Nullable<System.Int32> ezagumlaute
        {
			get { return fezagumlaute; }
			set { SetPropertyValue("ezagumlaute", ref fezagumlaute, value); }
        }

		private System.Nullable<System.Int32> fdtaumlaute;
        public System.Nullable<System.Int32> dtaumlaute
        {
			get { return fdtaumlaute; }
			set { SetPropertyValue("dtaumlaute", ref fdtaumlaute, value); }
        }

		/// <summary>
		/// Like the other short strings, read through SecureTrim and stored in a column of XPO's
		/// default string length.
		/// </summary>
		private string fdtaext;
        public string dtaext
        {
			get { return fdtaext.SecureTrim(); }
			set { SetPropertyValue("dtaext", ref fdtaext, value); }
        }

		/// <summary>
		/// The four lobla_ values are plain ints, so each starts at 0 on a new object and cannot be
		/// NULL.
		/// </summary>
		private int flobla_abteilung;
        public int lobla_abteilung
        {
			get { return flobla_abteilung; }
			set { SetPropertyValue("lobla_abteilung", ref flobla_abteilung, value); }
        }

		private int flobla_funktion;
        public int lobla_funktion
        {
			get { return flobla_funktion; }
			set { SetPropertyValue("lobla_funktion", ref flobla_funktion, value); }
        }

		private int flobla_ffunktion;
        public int lobla_ffunktion
        {
			get { return flobla_ffunktion; }
			set { SetPropertyValue("lobla_ffunktion", ref flobla_ffunktion, value); }
        }

		private int flobla_arbeitsort;
        public int lobla_arbeitsort
        {
			get { return flobla_arbeitsort; }
			set { SetPropertyValue("lobla_arbeitsort", ref flobla_arbeitsort, value); }
        }

		/// <summary>
		/// Nullable, so a row where this was never written reads back as null rather than 0.
		/// </summary>
		private System.Nullable<System.Int32> fQstUpdateFinished;
        public System.Nullable<System.Int32> QstUpdateFinished
        {
			get { return fQstUpdateFinished; }
			set { SetPropertyValue("QstUpdateFinished", ref fQstUpdateFinished, value); }
        }

		/// <summary>
		/// Bool columns: new objects start false and, unlike the nullable ints, have no NULL state.
		/// </summary>
		private bool fLAperDef;
        public bool LAperDef
        {
			get { return fLAperDef; }
			set { SetPropertyValue("LAperDef", ref fLAperDef, value); }
        }

		private bool fLALinks;
        public bool LALinks
        {
			get { return fLALinks; }
			set { SetPropertyValue("LALinks", ref fLALinks, value); }
        }

		private bool fLANettolNichtAutoRechnen;
        public bool LANettolNichtAutoRechnen
        {
			get { return fLANettolNichtAutoRechnen; }
			set { SetPropertyValue("LANettolNichtAutoRechnen", ref fLANettolNichtAutoRechnen, value); }
        }

		private string fPersNrFormat;
        /// <summary>
        /// Size(-1) is XPO's unlimited size, which maps to the database's unbounded text type
        /// instead of the default length. The later strings marked Size(-1) use the same mapping.
        /// </summary>
        [Size(-1)]
        public string PersNrFormat
        {
			get { return fPersNrFormat.SecureTrim(); }
			set { SetPropertyValue("PersNrFormat", ref fPersNrFormat, value); }
        }

		/// <summary>
		/// Plain bool, so a new object starts false.
		/// </summary>
		private bool fTopalAktiv;
        public bool TopalAktiv
        {
			get { return fTopalAktiv; }
			set { SetPropertyValue("TopalAktiv", ref fTopalAktiv, value); }
        }

		/// <summary>
		/// Like each Size(-1) string here, the getter returns SecureTrim of the stored field, while
		/// the setter stores the value unchanged.
		/// </summary>
		private string fTopalIP;
        [Size(-1)]
        public string TopalIP
        {
			get { return fTopalIP.SecureTrim(); }
			set { SetPropertyValue("TopalIP", ref fTopalIP, value); }
        }

		private string fTopalLogin;
        [Size(-1)]
        public string TopalLogin
        {
			get { return fTopalLogin.SecureTrim(); }
			set { SetPropertyValue("TopalLogin", ref fTopalLogin, value); }
        }

		private string fTopalPW;
        [Size(-1)]
        public string TopalPW
        {
			get { return fTopalPW.SecureTrim(); }
			set { SetPropertyValue("TopalPW", ref fTopalPW, value); }
        }

		/// <summary>
		/// TopalClientID and TopalFiscalYearID are nullable, so either can be left unset as NULL
		/// independently of the other.
		/// </summary>
		private System.Nullable<System.Int32> fTopalClientID;
        public System.Nullable<System.Int32> TopalClientID
        {
			get { return fTopalClientID; }
			set { SetPropertyValue("TopalClientID", ref fTopalClientID, value); }
        }

		private System.Nullable<System.Int32> fTopalFiscalYearID;
        public System.Nullable<System.Int32> TopalFiscalYearID
        {
			get { return fTopalFiscalYearID; }
			set { SetPropertyValue("TopalFiscalYearID", ref fTopalFiscalYearID, value); }
        }

		private string fTopalName;
        [Size(-1)]
        public string TopalName
        {
			get { return fTopalName.SecureTrim(); }
			set { SetPropertyValue("TopalName", ref fTopalName, value); }
        }

		/// <summary>
		/// KuerzelEindeutig and KuerzelGrossKlein are plain bools that start false on a new object.
		/// </summary>
		private bool fKuerzelEindeutig;
        public bool KuerzelEindeutig
        {
			get { return fKuerzelEindeutig; }
			set { SetPropertyValue("KuerzelEindeutig", ref fKuerzelEindeutig, value); }
        }

		private bool fKuerzelGrossKlein;
        public bool KuerzelGrossKlein
        {
			get { return fKuerzelGrossKlein; }
			set { SetPropertyValue("KuerzelGrossKlein", ref fKuerzelGrossKlein, value); }
        }

		private string fInitialPW;
        [Size(-1)]
        public string InitialPW
        {
			get { return fInitialPW.SecureTrim(); }
			set { SetPropertyValue("InitialPW", ref fInitialPW, value); }
        }

		private bool fNettoLohnausgleichAktiv;
        public bool NettoLohnausgleichAktiv
        {
			get { return fNettoLohnausgleichAktiv; }
			set { SetPropertyValue("NettoLohnausgleichAktiv", ref fNettoLohnausgleichAktiv, value); }
        }

		/// <summary>
		/// Stored as a single unbounded string; the getter applies SecureTrim to the whole value.
		/// </summary>
		private string fLeistDrittLohnarten;
        [Size(-1)]
        public string LeistDrittLohnarten
        {
			get { return fLeistDrittLohnarten.SecureTrim(); }
			set { SetPropertyValue("LeistDrittLohnarten", ref fLeistDrittLohnarten, value); }
        }

		/// <summary>
		/// Plain int, so it starts at 0 on a new object.
		/// </summary>
		private int fLeistDrittAusgleichsLoa;
        public int LeistDrittAusgleichsLoa
        {
			get { return fLeistDrittAusgleichsLoa; }
			set { SetPropertyValue("LeistDrittAusgleichsLoa", ref fLeistDrittAusgleichsLoa, value); }
        }

		/// <summary>
		/// Plain int, unlike the nullable TopalClientID, so it always carries a number and starts
		/// at 0.
		/// </summary>
		private int fTopalNumKreisID;
        public int TopalNumKreisID
        {
			get { return fTopalNumKreisID; }
			set { SetPropertyValue("TopalNumKreisID", ref fTopalNumKreisID, value); }
        }

		private string fTopalBelegGrp;
        [Size(-1)]
        public string TopalBelegGrp
        {
			get { return fTopalBelegGrp.SecureTrim(); }
			set { SetPropertyValue("TopalBelegGrp", ref fTopalBelegGrp, value); }
        }

		/// <summary>
		/// The backing field name differs from the property. XPO names the column after the
		/// property, TopalMandantResolved, and SetPropertyValue receives that property name, so
		/// change notifications match it.
		/// </summary>
		private string fMandantResolved;
        [Size(-1)]
        public string TopalMandantResolved
        {
			get { return fMandantResolved.SecureTrim(); }
			set { SetPropertyValue("TopalMandantResolved", ref fMandantResolved, value); }
        }

		/// <summary>
		/// Same arrangement: fNumKreisResolved backs TopalNumKreisResolved, and the column and
		/// notifications use the property name.
		/// </summary>
		private string fNumKreisResolved;
        [Size(-1)]
        public string TopalNumKreisResolved
        {
			get { return fNumKreisResolved.SecureTrim(); }
            set { SetPropertyValue("TopalNumKreisResolved", ref fNumKreisResolved, value); }
        }

		private bool fTopalSSL;
        public bool TopalSSL
        {
			get { return fTopalSSL; }
            set { SetPropertyValue("TopalSSL", ref fTopalSSL, value); }
        }

        /// <summary>
        /// The backing field is fkReportSprache, but the persisted member and column are named
        /// ReportSprache; a NULL column reads back as null.
        /// </summary>
        private System.Nullable<int> fkReportSprache;
        public System.Nullable<int> ReportSprache
        {
            get { return fkReportSprache; }
            set { SetPropertyValue("ReportSprache", ref fkReportSprache, value); }
        }

        private string _guid;
        /// <summary>
        /// DbType fixes the column type to the literal nvarchar(MAX) used in schema generation,
        /// instead of the Size(-1) mapping the other long strings use.
        /// </summary>
        [DbType("nvarchar(MAX)")]
        public string TopalGUID
        {
            get { return _guid.SecureTrim(); }
            set { SetPropertyValue("TopalGUID", ref _guid, value); }
        }

        /// <summary>
        /// The field initialiser gives new objects 3000. For loaded objects XPO overwrites it with
        /// the stored column value, so the default matters only for rows created in code.
        /// </summary>
        private int _notifInfoDelay = 3000;
        public int NotifInfoDelay
        {
            get { return _notifInfoDelay; }
            set { SetPropertyValue("NotifInfoDelay", ref _notifInfoDelay, value); }
        }

        /// <summary>
        /// Same as NotifInfoDelay: new objects start at 3000 until a caller or a loaded row sets
        /// another value.
        /// </summary>
        private int _notifWarnDelay = 3000;
        public int NotifWarnDelay
        {
            get { return _notifWarnDelay; }
            set { SetPropertyValue("NotifWarnDelay", ref _notifWarnDelay, value); }
        }

        /// <summary>
        /// No initialiser, so a new object starts at 0, unlike the info and warning delays.
        /// </summary>
        private int _notifErrorDelay;
        public int NotifErrorDelay
        {
            get { return _notifErrorDelay; }
            set { SetPropertyValue("NotifErrorDelay", ref _notifErrorDelay, value); }
        }

        /// <summary>
        /// Plain int without an initialiser, so a new object starts at 0.
        /// </summary>
        private int _topalConnType;
        public int TopalConnType
        {
            get { return _topalConnType; }
            set { SetPropertyValue("TopalConnType", ref _topalConnType, value); }
        }

        /// <summary>
        /// XPO uses this constructor both for objects it loads and for objects created in the given
        /// Session.
        /// </summary>
        public sal_optionen(Session session)
			: base(session) { }
		/// <summary>
		/// Binds to the static Session.DefaultSession; fk_firma and fk_leitwaehrung must then come
		/// from that same Session.
		/// </summary>
		public sal_optionen() 
			: base(Session.DefaultSession) { }

		/// <summary>
		/// Runs only for newly created objects. The notification delay defaults come from field
		/// initialisers instead, which also run on loaded objects before XPO fills their stored
		/// values.
		/// </summary>
		public override void AfterConstruction()
		{
			base.AfterConstruction ();
		}
	}
}
