/*
 * Maps a row of sal_stellestat, keyed by key_stellestat and linked by a plain int to
 * fk_Stelle_Key. It holds five nullable integer codes, nine boolean flags whose columns default to
 * 0 in the database, four numbered Bezeichnung strings and four numbered Profiling strings. The
 * class implements I18nBezeichnung and I18nProfiling from Commons.API.i18n. As in the other mapped
 * classes, every setter goes through SetPropertyValue so that the session tracks changes.
 */
namespace MIVORIO.BIZ.Mdo {
    using System;
    using DevExpress.Xpo;
    using MIVORIO.BIZ.Dao;
    using Commons.API.i18n;
    
    /// <summary>
    /// Implementing I18nBezeichnung and I18nProfiling lets code typed against those interfaces work
    /// with this class; renaming or removing the numbered properties can break compilation if the
    /// interfaces declare them.
    /// </summary>
    public class sal_stellestat : BaseMDO<int>, I18nBezeichnung, I18nProfiling {
        private int fKeyStellestat;
        private int fFkStelleKey;
        private System.Nullable<int> fLohnvereinbarung;
        private System.Nullable<int> fLohnart;
        private System.Nullable<int> fAusbildung;
        private System.Nullable<int> fBeruflichestellung;
        private System.Nullable<int> fVertragsart;
        private bool fMonatslohn;
        private bool fP_13Monatslohn;
        private bool fP_14Monatslohn;
        private bool fStdlohn;
        private bool fFeiertagsentsch;
        private bool fFerienvergütung;
        private bool fWeiterelohnbestandsteile;
        private bool fVerliehenespersonal;
        private bool fStammpersonal;
        private string fBezeichnung0;
        private string fBezeichnung1;
        private string fBezeichnung2;
        private string fBezeichnung3;
        private string fProfiling0;
        private string fProfiling1;
        private string fProfiling2;
        private string fProfiling3;
        public sal_stellestat(Session session) : 
                base(session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        /// <summary>
        /// Forwards Id to KeyStellestat, the key property for this table.
        /// </summary>
        public override int Id {
            get {
                return KeyStellestat;
            }
            set {
                KeyStellestat = value;
            }
        }
        
        /// <summary>
        /// Key(true) lets the database generate this value on first save.
        /// </summary>
        [Key(true)]
        [Persistent("key_stellestat")]
        public int KeyStellestat {
            get {
                return this.fKeyStellestat;
            }
            set {
                SetPropertyValue<int>("KeyStellestat", ref this.fKeyStellestat, value);
            }
        }
        
        /// <summary>
        /// A plain int column, not an XPO reference, so the related row is neither loaded nor
        /// checked.
        /// </summary>
        [Persistent("fk_Stelle_Key")]
        public int FkStelleKey {
            get {
                return this.fFkStelleKey;
            }
            set {
                SetPropertyValue<int>("FkStelleKey", ref this.fFkStelleKey, value);
            }
        }
        
        /// <summary>
        /// Lohnvereinbarung, Lohnart, Ausbildung and Vertragsart have no Persistent attribute and
        /// map to columns with the same names; these four codes and Beruflichestellung are
        /// nullable, so an unset code stays NULL rather than becoming 0.
        /// </summary>
        public System.Nullable<int> Lohnvereinbarung {
            get {
                return this.fLohnvereinbarung;
            }
            set {
                SetPropertyValue<System.Nullable<int>>("Lohnvereinbarung", ref this.fLohnvereinbarung, value);
            }
        }
        
        public System.Nullable<int> Lohnart {
            get {
                return this.fLohnart;
            }
            set {
                SetPropertyValue<System.Nullable<int>>("Lohnart", ref this.fLohnart, value);
            }
        }
        
        public System.Nullable<int> Ausbildung {
            get {
                return this.fAusbildung;
            }
            set {
                SetPropertyValue<System.Nullable<int>>("Ausbildung", ref this.fAusbildung, value);
            }
        }
        
        /// <summary>
        /// The column name BeruflicheStellung differs from the property only in letter case.
        /// </summary>
        [Persistent("BeruflicheStellung")]
        public System.Nullable<int> Beruflichestellung {
            get {
                return this.fBeruflichestellung;
            }
            set {
                SetPropertyValue<System.Nullable<int>>("Beruflichestellung", ref this.fBeruflichestellung, value);
            }
        }
        
        public System.Nullable<int> Vertragsart {
            get {
                return this.fVertragsart;
            }
            set {
                SetPropertyValue<System.Nullable<int>>("Vertragsart", ref this.fVertragsart, value);
            }
        }
        
        /// <summary>
        /// ColumnDbDefaultValue("((0))") sets a database default of 0 for the column when XPO
        /// creates it, while the C# field still starts false and is written on insert; all nine
        /// flags carry the same default.
        /// </summary>
        [ColumnDbDefaultValue("((0))")]
        public bool Monatslohn {
            get {
                return this.fMonatslohn;
            }
            set {
                SetPropertyValue<bool>("Monatslohn", ref this.fMonatslohn, value);
            }
        }
        
        /// <summary>
        /// A C# identifier cannot start with a digit, so the column 13Monatslohn maps to the
        /// property P_13Monatslohn; 14Monatslohn below follows the same pattern.
        /// </summary>
        [Persistent("13Monatslohn")]
        [ColumnDbDefaultValue("((0))")]
        public bool P_13Monatslohn {
            get {
                return this.fP_13Monatslohn;
            }
            set {
                SetPropertyValue<bool>("P_13Monatslohn", ref this.fP_13Monatslohn, value);
            }
        }
        
        [Persistent("14Monatslohn")]
        [ColumnDbDefaultValue("((0))")]
        public bool P_14Monatslohn {
            get {
                return this.fP_14Monatslohn;
            }
            set {
                SetPropertyValue<bool>("P_14Monatslohn", ref this.fP_14Monatslohn, value);
            }
        }
        
        [ColumnDbDefaultValue("((0))")]
        public bool Stdlohn {
            get {
                return this.fStdlohn;
            }
            set {
                SetPropertyValue<bool>("Stdlohn", ref this.fStdlohn, value);
            }
        }
        
        /// <summary>
        /// Column names such as FeiertagsEntsch differ from their properties only in letter case
        /// and must match the table exactly as written.
        /// </summary>
        [Persistent("FeiertagsEntsch")]
        [ColumnDbDefaultValue("((0))")]
        public bool Feiertagsentsch {
            get {
                return this.fFeiertagsentsch;
            }
            set {
                SetPropertyValue<bool>("Feiertagsentsch", ref this.fFeiertagsentsch, value);
            }
        }
        
        /// <summary>
        /// The column name contains the non-ASCII character ü, so the database and connection must
        /// keep it as written for the mapping to find the column.
        /// </summary>
        [Persistent("FerienVergütung")]
        [ColumnDbDefaultValue("((0))")]
        public bool Ferienvergütung {
            get {
                return this.fFerienvergütung;
            }
            set {
                SetPropertyValue<bool>("Ferienvergütung", ref this.fFerienvergütung, value);
            }
        }
        
        [Persistent("WeitereLohnbestandsteile")]
        [ColumnDbDefaultValue("((0))")]
        public bool Weiterelohnbestandsteile {
            get {
                return this.fWeiterelohnbestandsteile;
            }
            set {
                SetPropertyValue<bool>("Weiterelohnbestandsteile", ref this.fWeiterelohnbestandsteile, value);
            }
        }
        
        [Persistent("VerliehenesPersonal")]
        [ColumnDbDefaultValue("((0))")]
        public bool Verliehenespersonal {
            get {
                return this.fVerliehenespersonal;
            }
            set {
                SetPropertyValue<bool>("Verliehenespersonal", ref this.fVerliehenespersonal, value);
            }
        }
        
        [Persistent("StammPersonal")]
        [ColumnDbDefaultValue("((0))")]
        public bool Stammpersonal {
            get {
                return this.fStammpersonal;
            }
            set {
                SetPropertyValue<bool>("Stammpersonal", ref this.fStammpersonal, value);
            }
        }
        
        /// <summary>
        /// Bezeichnung0 to Bezeichnung3 have no Size attribute, so XPO gives them its default
        /// string size of 100 characters, shorter than the 250 of the Profiling strings.
        /// </summary>
        public string Bezeichnung0 {
            get {
                return this.fBezeichnung0;
            }
            set {
                SetPropertyValue<string>("Bezeichnung0", ref this.fBezeichnung0, value);
            }
        }
        
        public string Bezeichnung1 {
            get {
                return this.fBezeichnung1;
            }
            set {
                SetPropertyValue<string>("Bezeichnung1", ref this.fBezeichnung1, value);
            }
        }
        
        public string Bezeichnung2 {
            get {
                return this.fBezeichnung2;
            }
            set {
                SetPropertyValue<string>("Bezeichnung2", ref this.fBezeichnung2, value);
            }
        }
        
        public string Bezeichnung3 {
            get {
                return this.fBezeichnung3;
            }
            set {
                SetPropertyValue<string>("Bezeichnung3", ref this.fBezeichnung3, value);
            }
        }
        
        /// <summary>
        /// Size(250) caps each of Profiling0 to Profiling3 at 250 characters.
        /// </summary>
        [Size(250)]
        public string Profiling0 {
            get {
                return this.fProfiling0;
            }
            set {
                SetPropertyValue<string>("Profiling0", ref this.fProfiling0, value);
            }
        }
        
        [Size(250)]
        public string Profiling1 {
            get {
                return this.fProfiling1;
            }
            set {
                SetPropertyValue<string>("Profiling1", ref this.fProfiling1, value);
            }
        }
        
        [Size(250)]
        public string Profiling2 {
            get {
                return this.fProfiling2;
            }
            set {
                SetPropertyValue<string>("Profiling2", ref this.fProfiling2, value);
            }
        }
        
        [Size(250)]
        public string Profiling3 {
            get {
                return this.fProfiling3;
            }
            set {
                SetPropertyValue<string>("Profiling3", ref this.fProfiling3, value);
            }
        }
    }
}
