#pragma warning disable 1591


namespace MIVORIO.BIZ {
	using System;
	using DevExpress.Xpo;
    using Commons;
    using Commons.API.i18n;
    using Payroll.Model;
    using Payroll.DataAccess;

	/// <summary>
	/// XPO persistent class for one wage type. It derives from XPLiteObject, so it has no automatic
	/// OID or optimistic-lock column, and identity comes only from the composite key below.
	/// </summary>
	public class sal_lohnarten : XPLiteObject, I18nBezeichnungLowerCase {
        /// <summary>
        /// Private backing fields are not mapped on their own. XPO persists the public read-write
        /// properties, so each column takes its name from the property, and renaming a property
        /// renames its column.
        /// </summary>
        private bool _oncePerMonth;
        private bool _considerCHTageJahr;
		private bool fStandard;
		private bool jahresabschluss;
		private string fLoa_Nr;
        private string fSTDBezeichnung;
		private string fbezeichnung0;
		private string fbezeichnung1;
		private string fbezeichnung2;
		private string fbezeichnung3;
		/// <summary>
		/// The Nullable&lt;int&gt; fields start as null on a new object and keep null until a
		/// setter is called. For any reader that tests HasValue, null is not the same as 0.
		/// </summary>
		private Nullable<int> floastatus;
		private Nullable<int> fb_mehrfacheingabe;
		private Nullable<int> flc_verbuchen_pers;
		private Nullable<int> fb_pflichtahv;
		private Nullable<int> fb_pflichtalv;
		private Nullable<int> fb_pflichtsuva;
		private Nullable<int> fb_pflichtuvgz;
		private Nullable<int> fb_pflichtsteuer;
		private Nullable<int> fb_pflichtktg;
		private Nullable<int> fb_pflichtkk;
		private Nullable<int> fb_pflichtbvg;
		private Nullable<int> fb_pflichtpk;
		private Nullable<int> frundung;
		private Nullable<double> faufabrundungsdelta;
		private Nullable<int> fb_betrag;
		private Nullable<int> fb_abzug;
		private Nullable<int> fb_kumulativ;
		private Nullable<int> fb_nichtrechnen;
		private Nullable<int> fb_hilfslohnart;
		private Nullable<int> fb_unsichtbar;
		private Nullable<int> fb_immersichtbar;
		private Nullable<int> fb_vorgabe;
		private Nullable<int> fb_netto;
		private Nullable<int> ffk_aufrechloa;
		private Nullable<double> fd_genauigkeit;
		private Nullable<int> fd_anzrep;
		private Nullable<int> fb_einheitenable;
		private Nullable<int> fb_ansatzenable;
		private string fmemo;
        private string _memo0;
        private string _memo1;
        private string _memo2;
        private string _memo3;
        private string fmemoIntern;
        private string _memoIntern0;
        private string _memoIntern1;
        private string _memoIntern2;
        private string _memoIntern3;
        private string fverbuchungsformel;
		private string feinheit;
		private string fansatz;
		private string flc_individuell;
		private Nullable<int> flc_feld1;
		private Nullable<int> flc_operator1;
		private Nullable<int> flc_sollwert1;
		private Nullable<int> flcverknuepfung1u2;
		private Nullable<int> flc_feld2;
		private Nullable<int> flc_operator2;
		private Nullable<int> flc_sollwert2;
		private Nullable<int> flc_feld3;
		private Nullable<int> flc_operator3;
		private Nullable<int> flc_sollwert3;
		private Nullable<int> flcverknuepfung3u4;
		private Nullable<int> flc_feld4;
		private Nullable<int> flc_operator4;
        private Nullable<int> flc_sollwert4;
		private Nullable<int> flcverknuepfungstelle;
		private Nullable<int> flcverknuepfungindividuell;
		/// <summary>
		/// floblasummierung and the other plain int, double and bool fields start as 0 or false and
		/// can never hold null in memory.
		/// </summary>
		private int floblasummierung;
		private string floblaeinheitbezeichnung0;
		private string floblaansatzbezeichnung0;
		private Nullable<int> fb_leistdritter;
		private Nullable<int> fb_basislohnart;
		private Nullable<int> ffk_loaklasse;
		private Nullable<int> ffk_dritterloa;
		private string fStatistikKuerzel;
		private string floblaeinheitbezeichnung1;
		private string floblaeinheitbezeichnung2;
		private string floblaeinheitbezeichnung3;
		private string floblaansatzbezeichnung1;
		private string floblaansatzbezeichnung2;
		private string floblaansatzbezeichnung3;
		private string floblabetragbezeichnung0;
		private string floblabetragbezeichnung1;
		private string floblabetragbezeichnung2;
		private string floblabetragbezeichnung3;
		private int floblaeinheitblank;
		private double floblaeinheitfaktor;
		private int floblaeinheitanzkomma;
		private int floblaansatzblank;
		private double floblaansatzfaktor;
		private int floblaansatzanzkomma;
		private int floblabetragblank;
		private double floblabetragfaktor;
		private int floblabetraganzkomma;
		/// <summary>
		/// Both validity dates and the insert date start as null, and this class never fills or
		/// compares them.
		/// </summary>
		private Nullable<DateTime> ffromdate;
		private Nullable<DateTime> ftodate;
		private Nullable<DateTime> finsertdate;
		/// <summary>
		/// insertuser and insertmachine are never assigned inside this class, so whoever creates
		/// the object must set them for anything to be stored.
		/// </summary>
		private string finsertuser;
		private string finsertmachine;
		private int fverbuch_beimspeichern;
		/// <summary>
		/// fCheck backs a NonPersistent property, so whatever it holds is never written to the
		/// database.
		/// </summary>
		private bool fCheck;
		private int fb_BVGRueck;
		private int fFaktorBVG;
		private string fQSTDetail;
		private string fLohnausweis;
		private int fQSTKorr;
		private Nullable<int> fTypJahresAuswertung;
		private Nullable<int> _qstTyp;
		private bool _deleted;

        /// <summary>
        /// Composite key; Key(false) means XPO never generates it, so callers must fill every key
        /// member before saving, or the insert collides or fails.
        /// </summary>
        [Key(false)]
		[Persistent]
		public LohnartenKey key { get; set; }

        /// <summary>
        /// SetPropertyValue compares the new value with the field. Assigning a value equal to the
        /// current one does not count as a change and raises no notification.
        /// </summary>
        public bool OncePerMonth {
			get {
				return _oncePerMonth;
			}
			set {
				// Every setter goes through SetPropertyValue, so XPO marks the object as modified
				// and raises change notification. Assigning the backing field directly would skip
				// both, and the change would not be saved.
				SetPropertyValue("OncePerMonth", ref _oncePerMonth, value);
			}
		}

		/// <summary>
		/// The string passed to SetPropertyValue must match the property name. If a rename changes
		/// one but not the other, listeners receive notifications under a name that no longer
		/// exists.
		/// </summary>
		public bool ConsiderCHTageJahr {
			get {
				return _considerCHTageJahr;
			}
			set {
				SetPropertyValue("ConsiderCHTageJahr", ref _considerCHTageJahr, value);
			}
		}

		/// <summary>
		/// Standard, like the other bool properties, can only be true or false, unlike the nullable
		/// int flags further down, which also allow null.
		/// </summary>
		public bool Standard {
			get {
				return fStandard;
			}
			set {
				SetPropertyValue("Standard", ref fStandard, value);
			}
		}

		public bool Jahresabschluss {
			get {
				return jahresabschluss;
			}
			set {
				SetPropertyValue("Jahresabschluss", ref jahresabschluss, value);
			}
		}

        /// <summary>
        /// Reads straight from the key struct, so the value is only meaningful once the key has
        /// been set. It is read-only and therefore not mapped as a separate column.
        /// </summary>
        public int LoaKey {
			get {
				// The key is read on every call, so LoaKey follows any later assignment to key
				// rather than capturing a value at construction.
				return key.Key_Lohnart;
			}
		}


		/// <summary>
		/// Getters on string properties return the trimmed value while the setter stores the raw
		/// one. A padded value written here reads back trimmed, but stays padded in the field until
		/// it is reassigned.
		/// </summary>
		[DbType("varchar(MAX)")]
		public string Loa_Nr {
			get {
				// The comparison inside SetPropertyValue uses the raw field, not the trimmed read.
				// For example, if the field holds "A1 ", the getter returns "A1", yet assigning
				// "A1" still counts as a change, because "A1 " and "A1" differ.
				return fLoa_Nr.SecureTrim();
			}
			set {
				SetPropertyValue("Loa_Nr", ref fLoa_Nr, value);
			}
		}

        [DbType("varchar(MAX)")]
        public string STDBezeichnung
        {
            // Same pattern in expression-bodied form: the read is trimmed, and the raw value is
            // written through SetPropertyValue.
            get =>
                   fSTDBezeichnung.SecureTrim();
            set => SetPropertyValue("STDBezeichnung", ref fSTDBezeichnung, value);
        }

        /// <summary>
        /// The four suffixed labels 0 to 3 belong together as one set per language. Add or remove a
        /// language in all the numbered families at the same time: labels, memos, memoIntern, and
        /// the payslip unit, rate and amount captions.
        /// </summary>
        [DbType("varchar(MAX)")]
		public string bezeichnung0 {
			// Each numbered label is its own varchar(MAX) column, and this getter returns only its
			// own field. Nothing here falls back to another suffix when one is empty.
			get {
				return fbezeichnung0.SecureTrim();
			}
			set {
				SetPropertyValue("bezeichnung0", ref fbezeichnung0, value);
			}
		}

		[DbType("varchar(MAX)")]
		public string bezeichnung1 {
			get {
				return fbezeichnung1.SecureTrim();
			}
			set {
				SetPropertyValue("bezeichnung1", ref fbezeichnung1, value);
			}
		}


		[DbType("varchar(MAX)")]
		public string bezeichnung2 {
			get {
				return fbezeichnung2.SecureTrim();
			}
			set {
				SetPropertyValue("bezeichnung2", ref fbezeichnung2, value);
			}
		}

		[DbType("varchar(MAX)")]
		public string bezeichnung3 {
			get {
				return fbezeichnung3.SecureTrim();
			}
			set {
				SetPropertyValue("bezeichnung3", ref fbezeichnung3, value);
			}
		}


		/// <summary>
		/// loastatus is a nullable int passed through unchanged. This class gives no meaning to its
		/// values and checks no range.
		/// </summary>
		public Nullable<int> loastatus {
			get {
				return floastatus;
			}
			set {
				SetPropertyValue("loastatus", ref floastatus, value);
			}
		}


		public Nullable<int> b_mehrfacheingabe {
			get {
				return fb_mehrfacheingabe;
			}
			set {
				SetPropertyValue("b_mehrfacheingabe", ref fb_mehrfacheingabe, value);
			}
		}


		public Nullable<int> lc_verbuchen_pers {
			get {
				return flc_verbuchen_pers;
			}
			set {
				SetPropertyValue("lc_verbuchen_pers", ref flc_verbuchen_pers, value);
			}
		}


		/// <summary>
		/// The insurance and tax liability flags are nullable ints rather than bools, so null, zero
		/// and nonzero are three separate states. Code reading them must handle null explicitly.
		/// </summary>
		public Nullable<int> b_pflichtahv {
			// The nine liability flags from b_pflichtahv to b_pflichtpk share one shape. A new
			// flag needs a backing field, a property and a matching SetPropertyValue name.
			get {
				return fb_pflichtahv;
			}
			set {
				SetPropertyValue("b_pflichtahv", ref fb_pflichtahv, value);
			}
		}


		public Nullable<int> b_pflichtalv {
			get {
				return fb_pflichtalv;
			}
			set {
				SetPropertyValue("b_pflichtalv", ref fb_pflichtalv, value);
			}
		}


		public Nullable<int> b_pflichtsuva {
			get {
				return fb_pflichtsuva;
			}
			set {
				SetPropertyValue("b_pflichtsuva", ref fb_pflichtsuva, value);
			}
		}


		public Nullable<int> b_pflichtuvgz {
			get {
				return fb_pflichtuvgz;
			}
			set {
				SetPropertyValue("b_pflichtuvgz", ref fb_pflichtuvgz, value);
			}
		}


		public Nullable<int> b_pflichtsteuer {
			get {
				return fb_pflichtsteuer;
			}
			set {
				SetPropertyValue("b_pflichtsteuer", ref fb_pflichtsteuer, value);
			}
		}


		public Nullable<int> b_pflichtktg {
			get {
				return fb_pflichtktg;
			}
			set {
				SetPropertyValue("b_pflichtktg", ref fb_pflichtktg, value);
			}
		}


		public Nullable<int> b_pflichtkk {
			get {
				return fb_pflichtkk;
			}
			set {
				SetPropertyValue("b_pflichtkk", ref fb_pflichtkk, value);
			}
		}


		public Nullable<int> b_pflichtbvg {
			get {
				return fb_pflichtbvg;
			}
			set {
				SetPropertyValue("b_pflichtbvg", ref fb_pflichtbvg, value);
			}
		}


		public Nullable<int> b_pflichtpk {
			get {
				return fb_pflichtpk;
			}
			set {
				SetPropertyValue("b_pflichtpk", ref fb_pflichtpk, value);
			}
		}


		/// <summary>
		/// rundung and aufabrundungsdelta are stored side by side, but nothing in this class
		/// relates them or applies them to any amount.
		/// </summary>
		public Nullable<int> rundung {
			get {
				return frundung;
			}
			set {
				SetPropertyValue("rundung", ref frundung, value);
			}
		}


		/// <summary>
		/// Nullable double column; null means no value has been stored, which is different from a
		/// delta of zero.
		/// </summary>
		public Nullable<double> aufabrundungsdelta {
			get {
				return faufabrundungsdelta;
			}
			set {
				SetPropertyValue("aufabrundungsdelta", ref faufabrundungsdelta, value);
			}
		}


		/// <summary>
		/// b_betrag and b_abzug are independent columns, and this class sets no rule between them.
		/// </summary>
		public Nullable<int> b_betrag {
			get {
				return fb_betrag;
			}
			set {
				SetPropertyValue("b_betrag", ref fb_betrag, value);
			}
		}


		public Nullable<int> b_abzug {
			get {
				return fb_abzug;
			}
			set {
				SetPropertyValue("b_abzug", ref fb_abzug, value);
			}
		}


		public Nullable<int> b_kumulativ {
			get {
				return fb_kumulativ;
			}
			set {
				SetPropertyValue("b_kumulativ", ref fb_kumulativ, value);
			}
		}


		public Nullable<int> b_nichtrechnen {
			get {
				return fb_nichtrechnen;
			}
			set {
				SetPropertyValue("b_nichtrechnen", ref fb_nichtrechnen, value);
			}
		}


		public Nullable<int> b_hilfslohnart {
			get {
				return fb_hilfslohnart;
			}
			set {
				SetPropertyValue("b_hilfslohnart", ref fb_hilfslohnart, value);
			}
		}


		public Nullable<int> b_unsichtbar {
			get {
				return fb_unsichtbar;
			}
			set {
				SetPropertyValue("b_unsichtbar", ref fb_unsichtbar, value);
			}
		}


		public Nullable<int> b_immersichtbar {
			get {
				return fb_immersichtbar;
			}
			set {
				SetPropertyValue("b_immersichtbar", ref fb_immersichtbar, value);
			}
		}


		public Nullable<int> b_vorgabe {
			get {
				return fb_vorgabe;
			}
			set {
				SetPropertyValue("b_vorgabe", ref fb_vorgabe, value);
			}
		}


		public Nullable<int> b_netto {
			get {
				return fb_netto;
			}
			set {
				SetPropertyValue("b_netto", ref fb_netto, value);
			}
		}


		/// <summary>
		/// fk_aufrechloa is a plain nullable int, not an XPO reference. No related object is loaded
		/// or checked when it is set, and the same holds for fk_loaklasse and fk_dritterloa.
		/// </summary>
		public Nullable<int> fk_aufrechloa {
			get {
				return ffk_aufrechloa;
			}
			set {
				SetPropertyValue("fk_aufrechloa", ref ffk_aufrechloa, value);
			}
		}


		/// <summary>
		/// d_genauigkeit is a nullable double and d_anzrep a nullable int. Both are stored as
		/// given, with no rounding or range check here.
		/// </summary>
		public Nullable<double> d_genauigkeit {
			get {
				return fd_genauigkeit;
			}
			set {
				SetPropertyValue("d_genauigkeit", ref fd_genauigkeit, value);
			}
		}


		public Nullable<int> d_anzrep {
			get {
				return fd_anzrep;
			}
			set {
				SetPropertyValue("d_anzrep", ref fd_anzrep, value);
			}
		}


		public Nullable<int> b_einheitenable {
			get {
				return fb_einheitenable;
			}
			set {
				SetPropertyValue("b_einheitenable", ref fb_einheitenable, value);
			}
		}


		public Nullable<int> b_ansatzenable {
			get {
				return fb_ansatzenable;
			}
			set {
				SetPropertyValue("b_ansatzenable", ref fb_ansatzenable, value);
			}
		}


		/// <summary>
		/// NonPersistent, so this value lives only in memory and is lost on reload. Only the
		/// numbered memo0 to memo3 fields are stored.
		/// </summary>
		[NonPersistent]
		public string memo {
			// The getter trims just like the persisted strings do, so memo behaves like memo0
			// while in memory even though it is never saved.
			get {
				return fmemo.SecureTrim();
			}
			set {
				SetPropertyValue("memo", ref fmemo, value);
			}
		}


		[DbType("varchar(MAX)")]
		public string memo0 {
			// memo0 to memo3 are the saved memo texts. Writing memo does not copy anything into
			// them, and writing them does not update memo.
			get {
				return _memo0.SecureTrim();
			}
			set {
				SetPropertyValue("memo0", ref _memo0, value);
			}
		}


		[DbType("varchar(MAX)")]
		public string memo1 {
			get {
				return _memo1.SecureTrim();
			}
			set {
				SetPropertyValue("memo1", ref _memo1, value);
			}
		}


		[DbType("varchar(MAX)")]
		public string memo2 {
			get {
				return _memo2.SecureTrim();
			}
			set {
				SetPropertyValue("memo2", ref _memo2, value);
			}
		}


		[DbType("varchar(MAX)")]
		public string memo3 {
			get {
				return _memo3.SecureTrim();
			}
			set {
				SetPropertyValue("memo3", ref _memo3, value);
			}
		}


		/// <summary>
		/// Not stored, like memo; the persisted internal notes are memoIntern0 to memoIntern3.
		/// </summary>
		[NonPersistent]
		public string memoIntern {
			get {
				return fmemoIntern.SecureTrim();
			}
			set {
				SetPropertyValue("memoIntern", ref fmemoIntern, value);
			}
		}


		[DbType("varchar(MAX)")]
		public string memoIntern0 {
			// memoIntern0 to memoIntern3 are separate columns from memo0 to memo3. Nothing here
			// copies text between the two families or between memoIntern and its numbered fields.
			get {
				return _memoIntern0.SecureTrim();
			}
			set {
				SetPropertyValue("memoIntern0", ref _memoIntern0, value);
			}
		}


		[DbType("varchar(MAX)")]
		public string memoIntern1 {
			get {
				return _memoIntern1.SecureTrim();
			}
			set {
				SetPropertyValue("memoIntern1", ref _memoIntern1, value);
			}
		}


		[DbType("varchar(MAX)")]
		public string memoIntern2 {
			get {
				return _memoIntern2.SecureTrim();
			}
			set {
				SetPropertyValue("memoIntern2", ref _memoIntern2, value);
			}
		}


		[DbType("varchar(MAX)")]
		public string memoIntern3 {
			get {
				return _memoIntern3.SecureTrim();
			}
			set {
				SetPropertyValue("memoIntern3", ref _memoIntern3, value);
			}
		}


		/// <summary>
		/// Stored as varchar(MAX) text and returned trimmed, so leading or trailing whitespace in
		/// the formula does not survive a read.
		/// </summary>
		[DbType("varchar(MAX)")]
		public string verbuchungsformel {
			get {
				return fverbuchungsformel.SecureTrim();
			}
			set {
				SetPropertyValue("verbuchungsformel", ref fverbuchungsformel, value);
			}
		}


		[DbType("varchar(MAX)")]
		public string einheit {
			get {
				// einheit and ansatz are free-text columns. In this class they are not tied to the
				// b_einheitenable and b_ansatzenable flags.
				return feinheit.SecureTrim();
			}
			set {
				SetPropertyValue("einheit", ref feinheit, value);
			}
		}


		[DbType("varchar(MAX)")]
		public string ansatz {
			get {
				return fansatz.SecureTrim();
			}
			set {
				SetPropertyValue("ansatz", ref fansatz, value);
			}
		}


		[DbType("varchar(MAX)")]
		public string lc_individuell {
			get {
				return flc_individuell.SecureTrim();
			}
			set {
				SetPropertyValue("lc_individuell", ref flc_individuell, value);
			}
		}


		/// <summary>
		/// The condition fields come in numbered groups of field, operator and target value, from 1
		/// to 4. Pairs 1/2 and 3/4 are joined by the lcverknuepfung fields, so the groups are only
		/// meaningful together.
		/// </summary>
		public Nullable<int> lc_feld1 {
			// Each lc_ value is set independently, and nothing here checks that a group's field,
			// operator and target value are filled together, so partly filled groups can be
			// stored.
			get {
				return flc_feld1;
			}
			set {
				SetPropertyValue("lc_feld1", ref flc_feld1, value);
			}
		}


		public Nullable<int> lc_operator1 {
			get {
				return flc_operator1;
			}
			set {
				SetPropertyValue("lc_operator1", ref flc_operator1, value);
			}
		}


		public Nullable<int> lc_sollwert1 {
			get {
				return flc_sollwert1;
			}
			set {
				SetPropertyValue("lc_sollwert1", ref flc_sollwert1, value);
			}
		}


		public Nullable<int> lcverknuepfung1u2 {
			get {
				return flcverknuepfung1u2;
			}
			set {
				SetPropertyValue("lcverknuepfung1u2", ref flcverknuepfung1u2, value);
			}
		}


		public Nullable<int> lc_feld2 {
			get {
				return flc_feld2;
			}
			set {
				SetPropertyValue("lc_feld2", ref flc_feld2, value);
			}
		}


		public Nullable<int> lc_operator2 {
			get {
				return flc_operator2;
			}
			set {
				SetPropertyValue("lc_operator2", ref flc_operator2, value);
			}
		}


		public Nullable<int> lc_sollwert2 {
			get {
				return flc_sollwert2;
			}
			set {
				SetPropertyValue("lc_sollwert2", ref flc_sollwert2, value);
			}
		}


		public Nullable<int> lc_feld3 {
			get {
				return flc_feld3;
			}
			set {
				SetPropertyValue("lc_feld3", ref flc_feld3, value);
			}
		}


		public Nullable<int> lc_operator3 {
			get {
				return flc_operator3;
			}
			set {
				SetPropertyValue("lc_operator3", ref flc_operator3, value);
			}
		}


		public Nullable<int> lc_sollwert3 {
			get {
				return flc_sollwert3;
			}
			set {
				SetPropertyValue("lc_sollwert3", ref flc_sollwert3, value);
			}
		}


		public Nullable<int> lcverknuepfung3u4 {
			get {
				return flcverknuepfung3u4;
			}
			set {
				SetPropertyValue("lcverknuepfung3u4", ref flcverknuepfung3u4, value);
			}
		}


		public Nullable<int> lc_feld4 {
			get {
				return flc_feld4;
			}
			set {
				SetPropertyValue("lc_feld4", ref flc_feld4, value);
			}
		}


		public Nullable<int> lc_operator4 {
			get {
				return flc_operator4;
			}
			set {
				SetPropertyValue("lc_operator4", ref flc_operator4, value);
			}
		}


		public Nullable<int> lc_sollwert4 {
			get {
				return flc_sollwert4;
			}
			set {
				SetPropertyValue("lc_sollwert4", ref flc_sollwert4, value);
			}
		}


		/// <summary>
		/// lcverknuepfungstelle and lcverknuepfungindividuell are further nullable ints stored
		/// beside the four groups. The class does not combine them with the groups itself.
		/// </summary>
		public Nullable<int> lcverknuepfungstelle {
			get {
				return flcverknuepfungstelle;
			}
			set {
				SetPropertyValue("lcverknuepfungstelle", ref flcverknuepfungstelle, value);
			}
		}


		public Nullable<int> lcverknuepfungindividuell {
			get {
				return flcverknuepfungindividuell;
			}
			set {
				SetPropertyValue("lcverknuepfungindividuell", ref flcverknuepfungindividuell, value);
			}
		}


		/// <summary>
		/// Non-nullable int, so a missing database value loads as 0.
		/// </summary>
		public int loblasummierung {
			get {
				return floblasummierung;
			}
			set {
				SetPropertyValue("loblasummierung", ref floblasummierung, value);
			}
		}


		/// <summary>
		/// The suffix-0 unit and rate captions sit here, while their suffixes 1 to 3 come further
		/// down, so check both places when changing one family.
		/// </summary>
		[DbType("varchar(MAX)")]
		public string loblaeinheitbezeichnung0 {
			get {
				return floblaeinheitbezeichnung0.SecureTrim();
			}
			set {
				SetPropertyValue("loblaeinheitbezeichnung0", ref floblaeinheitbezeichnung0, value);
			}
		}


		[DbType("varchar(MAX)")]
		public string loblaansatzbezeichnung0 {
			get {
				return floblaansatzbezeichnung0.SecureTrim();
			}
			set {
				SetPropertyValue("loblaansatzbezeichnung0", ref floblaansatzbezeichnung0, value);
			}
		}


		public Nullable<int> b_leistdritter {
			get {
				return fb_leistdritter;
			}
			set {
				SetPropertyValue("b_leistdritter", ref fb_leistdritter, value);
			}
		}


		public Nullable<int> b_basislohnart {
			get {
				return fb_basislohnart;
			}
			set {
				SetPropertyValue("b_basislohnart", ref fb_basislohnart, value);
			}
		}


		public Nullable<int> fk_loaklasse {
			get {
				return ffk_loaklasse;
			}
			set {
				SetPropertyValue("fk_loaklasse", ref ffk_loaklasse, value);
			}
		}


		/// <summary>
		/// Like fk_aufrechloa, this is a plain nullable int with no reference mapping.
		/// </summary>
		public Nullable<int> fk_dritterloa {
			get {
				return ffk_dritterloa;
			}
			set {
				SetPropertyValue("fk_dritterloa", ref ffk_dritterloa, value);
			}
		}


		[DbType("varchar(MAX)")]
		public string StatistikKuerzel {
			get {
				return fStatistikKuerzel.SecureTrim();
			}
			set {
				SetPropertyValue("StatistikKuerzel", ref fStatistikKuerzel, value);
			}
		}


		[DbType("varchar(MAX)")]
		public string loblaeinheitbezeichnung1 {
			get {
				return floblaeinheitbezeichnung1.SecureTrim();
			}
			set {
				SetPropertyValue("loblaeinheitbezeichnung1", ref floblaeinheitbezeichnung1, value);
			}
		}


		[DbType("varchar(MAX)")]
		public string loblaeinheitbezeichnung2 {
			get {
				return floblaeinheitbezeichnung2.SecureTrim();
			}
			set {
				SetPropertyValue("loblaeinheitbezeichnung2", ref floblaeinheitbezeichnung2, value);
			}
		}


		[DbType("varchar(MAX)")]
		public string loblaeinheitbezeichnung3 {
			get {
				return floblaeinheitbezeichnung3.SecureTrim();
			}
			set {
				SetPropertyValue("loblaeinheitbezeichnung3", ref floblaeinheitbezeichnung3, value);
			}
		}

		[DbType("varchar(MAX)")]
		public string loblaansatzbezeichnung1 {
			get {
				return floblaansatzbezeichnung1.SecureTrim();
			}
			set {
				SetPropertyValue("loblaansatzbezeichnung1", ref floblaansatzbezeichnung1, value);
			}
		}

		[DbType("varchar(MAX)")]
		public string loblaansatzbezeichnung2 {
			get {
				return floblaansatzbezeichnung2.SecureTrim();
			}
			set {
				SetPropertyValue("loblaansatzbezeichnung2", ref floblaansatzbezeichnung2, value);
			}
		}

		[DbType("varchar(MAX)")]
		public string loblaansatzbezeichnung3 {
			get {
				return floblaansatzbezeichnung3.SecureTrim();
			}
			set {
				SetPropertyValue("loblaansatzbezeichnung3", ref floblaansatzbezeichnung3, value);
			}
		}

		[DbType("varchar(MAX)")]
		public string loblabetragbezeichnung0 {
			get {
				return floblabetragbezeichnung0.SecureTrim();
			}
			set {
				SetPropertyValue("loblabetragbezeichnung0", ref floblabetragbezeichnung0, value);
			}
		}

		[DbType("varchar(MAX)")]
		public string loblabetragbezeichnung1 {
			get {
				return floblabetragbezeichnung1.SecureTrim();
			}
			set {
				SetPropertyValue("loblabetragbezeichnung1", ref floblabetragbezeichnung1, value);
			}
		}

		[DbType("varchar(MAX)")]
		public string loblabetragbezeichnung2 {
			get {
				return floblabetragbezeichnung2.SecureTrim();
			}
			set {
				SetPropertyValue("loblabetragbezeichnung2", ref floblabetragbezeichnung2, value);
			}
		}

		[DbType("varchar(MAX)")]
		public string loblabetragbezeichnung3 {
			get {
				return floblabetragbezeichnung3.SecureTrim();
			}
			set {
				SetPropertyValue("loblabetragbezeichnung3", ref floblabetragbezeichnung3, value);
			}
		}

		/// <summary>
		/// The payslip display settings for unit, rate and amount each come as blank, factor and
		/// decimal-count triples. They are plain value types, so a new object starts with 0 for
		/// each, including a factor of 0.
		/// </summary>
		public int loblaeinheitblank {
			get {
				return floblaeinheitblank;
			}
			set {
				SetPropertyValue("loblaeinheitblank", ref floblaeinheitblank, value);
			}
		}

		public double loblaeinheitfaktor {
			// A factor of 0 is stored and returned as it is. Nothing here replaces it with 1
			// before use.
			get {
				return floblaeinheitfaktor;
			}
			set {
				SetPropertyValue("loblaeinheitfaktor", ref floblaeinheitfaktor, value);
			}
		}

		public int loblaeinheitanzkomma {
			// The decimal-count properties accept any int, including negative values, because no
			// range is enforced in the setters.
			get {
				return floblaeinheitanzkomma;
			}
			set {
				SetPropertyValue("loblaeinheitanzkomma", ref floblaeinheitanzkomma, value);
			}
		}

		public int loblaansatzblank {
			get {
				return floblaansatzblank;
			}
			set {
				SetPropertyValue("loblaansatzblank", ref floblaansatzblank, value);
			}
		}

		public double loblaansatzfaktor {
			get {
				return floblaansatzfaktor;
			}
			set {
				SetPropertyValue("loblaansatzfaktor", ref floblaansatzfaktor, value);
			}
		}

		public int loblaansatzanzkomma {
			get {
				return floblaansatzanzkomma;
			}
			set {
				SetPropertyValue("loblaansatzanzkomma", ref floblaansatzanzkomma, value);
			}
		}

		public int loblabetragblank {
			get {
				return floblabetragblank;
			}
			set {
				SetPropertyValue("loblabetragblank", ref floblabetragblank, value);
			}
		}

		public double loblabetragfaktor {
			get {
				return floblabetragfaktor;
			}
			set {
				SetPropertyValue("loblabetragfaktor", ref floblabetragfaktor, value);
			}
		}

		public int loblabetraganzkomma {
			get {
				return floblabetraganzkomma;
			}
			set {
				SetPropertyValue("loblabetraganzkomma", ref floblabetraganzkomma, value);
			}
		}

		/// <summary>
		/// Validity range; both ends are nullable, so a null date leaves that side of the range
		/// without a stored value.
		/// </summary>
		public Nullable<DateTime> fromdate {
			get {
				// No check keeps fromdate at or before todate. Either setter accepts any value, so
				// a reversed range can be stored.
				return ffromdate;
			}
			set {
				SetPropertyValue("fromdate", ref ffromdate, value);
			}
		}

		public Nullable<DateTime> todate {
			get {
				return ftodate;
			}
			set {
				SetPropertyValue("todate", ref ftodate, value);
			}
		}

		public Nullable<DateTime> insertdate {
			// insertdate is an ordinary settable column. It is not filled on construction, so it
			// stays null until assigned.
			get {
				return finsertdate;
			}
			set {
				SetPropertyValue("insertdate", ref finsertdate, value);
			}
		}

		public string insertuser {
			get {
				return finsertuser.SecureTrim();
			}
			set {
				SetPropertyValue("insertuser", ref finsertuser, value);
			}
		}

		public string insertmachine {
			get {
				return finsertmachine.SecureTrim();
			}
			set {
				SetPropertyValue("insertmachine", ref finsertmachine, value);
			}
		}

		public int verbuch_beimspeichern {
			// Stored as an int rather than a bool, so values other than 0 and 1 are kept as
			// written.
			get {
				return fverbuch_beimspeichern;
			}
			set {
				SetPropertyValue("verbuch_beimspeichern", ref fverbuch_beimspeichern, value);
			}
		}

		/// <summary>
		/// Not persisted, so this flag is for in-memory use only and resets to false on every load.
		/// </summary>
		[NonPersistent]
		public bool Check {
			// The getter returns whatever was last set in this instance. A freshly loaded object
			// starts at false because the value is never read from storage.
			get {
				return fCheck;
			}
			set {
				SetPropertyValue("Check", ref fCheck, value);
			}
		}


		public int b_BVGRueck {
			// Unlike the nullable b_ flags above, b_BVGRueck is a plain int, so it cannot express
			// null and a new object holds 0.
			get {
				return fb_BVGRueck;
			}
			set {
				SetPropertyValue("b_BVGRueck", ref fb_BVGRueck, value);
			}
		}


		public int FaktorBVG {
			// FaktorBVG is an int, so fractional factors cannot be held here, unlike the double
			// payslip factors.
			get {
				return fFaktorBVG;
			}
			set {
				SetPropertyValue("FaktorBVG", ref fFaktorBVG, value);
			}
		}


		public string QSTDetail {
			// QSTDetail has no DbType or Size attribute, so XPO uses its default string column
			// size, unlike the varchar(MAX) strings. The same holds for insertuser and
			// insertmachine.
			get {
				return fQSTDetail.SecureTrim();
			}
			set {
				SetPropertyValue("QSTDetail", ref fQSTDetail, value);
			}
		}


		/// <summary>
		/// Not persisted, unlike QSTDetail directly above.
		/// </summary>
		[NonPersistent]
		public string Lohnausweis {
			get {
				return fLohnausweis.SecureTrim();
			}
			set {
				SetPropertyValue("Lohnausweis", ref fLohnausweis, value);
			}
		}

		/// <summary>
		/// QSTKorr is a plain int and reads 0 on a new object.
		/// </summary>
		public int QSTKorr {
			get {
				return fQSTKorr;
			}
			set {
				SetPropertyValue("QSTKorr", ref fQSTKorr, value);
			}
		}

		/// <summary>
		/// TypJahresAuswertung and QSTTyp are nullable, so unlike QSTKorr they can tell an unset
		/// value apart from 0.
		/// </summary>
		public Nullable<int> TypJahresAuswertung {
			get {
				return fTypJahresAuswertung;
			}
			set {
				SetPropertyValue("TypJahresAuswertung", ref fTypJahresAuswertung, value);
			}
		}

		public Nullable<int> QSTTyp {
			get {
				return _qstTyp;
			}
			set {
				SetPropertyValue("QSTTyp", ref _qstTyp, value);
			}
		}

		/// <summary>
		/// Flag stored as an ordinary column; the record stays in the table whatever its value.
		/// </summary>
		public bool deleted {
			get {
				// XPLiteObject has no deferred-deletion column, so this flag is the only deletion
				// marker stored here. Queries return rows with either value unless they filter on
				// it.
				return _deleted;
			}
			set {
				SetPropertyValue("deleted", ref _deleted, value);
			}
		}

		/// <summary>
		/// Use this constructor with an explicit session. The parameterless one binds to
		/// Session.DefaultSession, which ties the object to that global session.
		/// </summary>
		public sal_lohnarten(Session session) : base(session) { }
		/// <summary>
		/// Objects built this way belong to Session.DefaultSession and must be saved through that
		/// session.
		/// </summary>
		public sal_lohnarten() : base(Session.DefaultSession) { }
		/// <summary>
		/// Nothing is initialised here beyond the base call, so fields keep the language defaults
		/// of null, 0 and false.
		/// </summary>
		public override void AfterConstruction() {
			// XPO calls AfterConstruction only for objects created in code, not for those loaded
			// from the database. Defaults placed after the base call would therefore apply to new
			// records only.
			base.AfterConstruction();
		}
	}
}

#pragma warning restore 1591
