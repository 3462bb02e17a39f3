/*
 * Maps payroll reference tables to DevExpress XPO objects, one class per table. Each class derives
 * from XPLiteObject, so rows are plain records with no deferred-deletion or optimistic-locking
 * columns added by XPO. Every property reads a private backing field and writes either through
 * SetPropertyValue or, for references to sal_firma and sal_versicherungen, through a hand-written
 * setter that compares the values and then calls OnChanged. Either way the owning Session learns
 * of each change and persists it on commit. Most string getters pass the stored value through
 * SecureTrim, but some return it raw, so the same kind of column can read padded in one class and
 * trimmed in another. Objects are created either in a supplied Session or in
 * Session.DefaultSession, and XPO calls AfterConstruction only for objects created in code, not
 * for loaded ones.
 */
namespace MIVORIO.BIZ
{
    using Commons;
    using DevExpress.Xpo;
    using System;
    #region Payroll\MIVORIO.BIZ\sal_bankenstamm.cs
    
    
    /// <summary>
    /// Columns map by property name because no Persistent attributes are set, so renaming a
    /// property renames its column. The older lowercase columns use f-prefixed fields. The later
    /// PascalCase columns (deletion flag, entry type, validity, IID and payment-system flags,
    /// building number) use underscore fields.
    /// </summary>
    public class sal_bankenstamm : XPLiteObject
    {
        private int fkey_bank;
        
        private string fbcnummer;
        
        private string ffilialid;
        
        private string fbankengruppe;
        
        private string fsicnummer;
        
        private string fhauptsitz;
        
        private string fbcart;
        
        private string fsicteilnahme;
        
        private string feurosicteilnahme;
        
        private string fsprachcode;
        
        private string fkurzbezeichnung;
        
        private string fBank_Institut;
        
        private string fDomizil_Quartier;
        
        private string fPostadresse;
        
        private string fplz;
        
        private string fort;
        
        /// <summary>
        /// The column is named after the property ISOCode, not after this field, because XPO maps
        /// properties; renaming only the field leaves the table untouched.
        /// </summary>
        private string fisoCode;
        
        private string fSwift;
        
        private DateTime ffromdate;
        
        private DateTime ftodate;
        
        private DateTime finsertdate;
        
        private string finsertuser;
        
        private string finsertmachine;

        /// <summary>
        /// KeyAttribute without arguments leaves AutoGenerate off, so XPO never assigns key_bank.
        /// Code that creates a bank must set a value not yet in the table before commit, otherwise
        /// the default 0 is saved as the key.
        /// </summary>
        [KeyAttribute()]
        public int key_bank {
            get {
                return this.fkey_bank;
            }
            set {
                SetPropertyValue<int>("key_bank", ref this.fkey_bank, value);
            }
        }
        
        public string bcnummer {
            get {
                // The explicit null check keeps a null column null; TrimStart is an instance
                // method and would throw on a null field, unlike the SecureTrim extension used
                // elsewhere.
                if (fbcnummer == null) return null;
                // Zeros are stripped before trimming, and the order matters. A stored "00761 "
                // reads as "761", but " 0761" reads as "0761" because the leading space stops
                // TrimStart before the trim removes it. A stored "000" reads as an empty string
                // rather than null.
                return fbcnummer.TrimStart('0').SecureTrim();
            }
            set {
                // Leading zeros are removed on write as well, so assigning "00761" stores "761". A
                // null value passes through as null thanks to the null-conditional operator.
                // Trailing spaces stay in the field and are removed only by the getter.
                SetPropertyValue<string>("bcnummer", ref this.fbcnummer, value?.TrimStart('0'));
            }
        }
        
        public string filialid {
            get {
                // Unlike most text columns of this class, returned exactly as stored with no
                // trimming, so padded values keep their spaces.
                return this.ffilialid;
            }
            set {
                SetPropertyValue<string>("filialid", ref this.ffilialid, value);
            }
        }
        
        public string bankengruppe {
            get {
                // SecureTrim is an extension method, so calling it on a null field does not throw
                // by itself; what a null column reads as depends on SecureTrim.
                return this.fbankengruppe.SecureTrim();
            }
            set {
                // SetPropertyValue compares against the raw field, not the trimmed getter value.
                // If the field holds "ABC  " and a caller writes back the "ABC" it read, the
                // values differ, the object is marked modified and the trimmed text is saved on
                // commit.
                SetPropertyValue<string>("bankengruppe", ref this.fbankengruppe, value);
            }
        }
        
        public string sicnummer {
            get {
                return this.fsicnummer.SecureTrim();
            }
            set {
                SetPropertyValue<string>("sicnummer", ref this.fsicnummer, value);
            }
        }
        
        public string hauptsitz {
            get {
                return this.fhauptsitz.SecureTrim();
            }
            set {
                SetPropertyValue<string>("hauptsitz", ref this.fhauptsitz, value);
            }
        }
        
        public string bcart {
            get {
                return this.fbcart.SecureTrim();
            }
            set {
                SetPropertyValue<string>("bcart", ref this.fbcart, value);
            }
        }
        
        public string sicteilnahme {
            get {
                return this.fsicteilnahme.SecureTrim();
            }
            set {
                SetPropertyValue<string>("sicteilnahme", ref this.fsicteilnahme, value);
            }
        }
        
        public string eurosicteilnahme {
            get {
                return this.feurosicteilnahme.SecureTrim();
            }
            set {
                SetPropertyValue<string>("eurosicteilnahme", ref this.feurosicteilnahme, value);
            }
        }
        
        public string sprachcode {
            get {
                return this.fsprachcode.SecureTrim();
            }
            set {
                SetPropertyValue<string>("sprachcode", ref this.fsprachcode, value);
            }
        }
        
        public string kurzbezeichnung {
            get {
                return this.fkurzbezeichnung.SecureTrim();
            }
            set {
                SetPropertyValue<string>("kurzbezeichnung", ref this.fkurzbezeichnung, value);
            }
        }
        
        public string Bank_Institut {
            get {
                return this.fBank_Institut.SecureTrim();
            }
            set {
                SetPropertyValue<string>("Bank_Institut", ref this.fBank_Institut, value);
            }
        }
        
        public string Domizil_Quartier {
            get {
                return this.fDomizil_Quartier.SecureTrim();
            }
            set {
                SetPropertyValue<string>("Domizil_Quartier", ref this.fDomizil_Quartier, value);
            }
        }
        
        public string Postadresse {
            get {
                return this.fPostadresse.SecureTrim();
            }
            set {
                SetPropertyValue<string>("Postadresse", ref this.fPostadresse, value);
            }
        }
        
        public string plz {
            get {
                return this.fplz.SecureTrim();
            }
            set {
                SetPropertyValue<string>("plz", ref this.fplz, value);
            }
        }
        
        public string ort {
            get {
                // Returned untrimmed, unlike plz and the other address columns, so comparisons on
                // ort must allow for stored padding.
                return this.fort;
            }
            set {
                SetPropertyValue<string>("ort", ref this.fort, value);
            }
        }
        
        public string ISOCode {
            get {
                return this.fisoCode.SecureTrim();
            }
            set {
                SetPropertyValue<string>("ISOCode", ref this.fisoCode, value);
            }
        }
        
        public string Swift {
            get {
                return this.fSwift.SecureTrim();
            }
            set {
                SetPropertyValue<string>("Swift", ref this.fSwift, value);
            }
        }
        
        /// <summary>
        /// DateTime is non-nullable here, so a record that never set fromdate or todate holds
        /// DateTime.MinValue in memory. Code comparing validity ranges sees that value, not null.
        /// </summary>
        public DateTime fromdate {
            get {
                return this.ffromdate;
            }
            set {
                SetPropertyValue<DateTime>("fromdate", ref this.ffromdate, value);
            }
        }
        
        public DateTime todate {
            get {
                return this.ftodate;
            }
            set {
                SetPropertyValue<DateTime>("todate", ref this.ftodate, value);
            }
        }
        
        public DateTime insertdate {
            get {
                return this.finsertdate;
            }
            set {
                SetPropertyValue<DateTime>("insertdate", ref this.finsertdate, value);
            }
        }
        
        /// <summary>
        /// Nothing in this class fills insertdate, insertuser or insertmachine, not even
        /// AfterConstruction, so they keep their defaults unless the creating code assigns them.
        /// </summary>
        public string insertuser {
            get {
                return this.finsertuser.SecureTrim();
            }
            set {
                SetPropertyValue<string>("insertuser", ref this.finsertuser, value);
            }
        }
        
        public string insertmachine {
            get {
                return this.finsertmachine.SecureTrim();
            }
            set {
                SetPropertyValue<string>("insertmachine", ref this.finsertmachine, value);
            }
        }

                /// <summary>
                /// An ordinary persisted column. XPLiteObject has no deferred deletion, so XPO
                /// neither sets nor filters on this flag. Queries return flagged rows unless they
                /// test isdeleted themselves, and Session.Delete removes the row outright
                /// regardless of the flag.
                /// </summary>
                bool _isDeleted;
        public bool isdeleted
        {
            get
            {
                return _isDeleted;
            }
            set
            {
                SetPropertyValue<bool>("isdeleted", ref _isDeleted, value);
            }
        }

                /// <summary>
                /// Stored and returned as given, without the trimming applied to the older text
                /// columns.
                /// </summary>
                string _entryType;
        public string EntryType
        {
            get
            {
                return _entryType;
            }
            set
            {
                SetPropertyValue<string>("EntryType", ref _entryType, value);
            }
        }

                /// <summary>
                /// Non-nullable like fromdate, so an unset ValidOn reads DateTime.MinValue rather
                /// than null.
                /// </summary>
                DateTime _validOn;
        public DateTime ValidOn
        {
            get
            {
                return _validOn;
            }
            set
            {
                SetPropertyValue<DateTime>("ValidOn", ref _validOn, value);
            }
        }

                string _sicIid;
        public string SicIid
        {
            get
            {
                return _sicIid;
            }
            set
            {
                SetPropertyValue<string>("SicIid", ref _sicIid, value);
            }
        }

                /// <summary>
                /// Nullable, so an absent value stays distinct from 0; readers must handle null
                /// before comparing or switching on it.
                /// </summary>
                int? _iidType;
        public int? IidType
        {
            get
            {
                return _iidType;
            }
            set
            {
                SetPropertyValue<int?>("IidType", ref _iidType, value);
            }
        }

                /// <summary>
                /// Also nullable int and stored as given; this class sets no relation between it
                /// and IidType or SicIid.
                /// </summary>
                int? _qrIidBelongsTo;
        public int? QrIidBelongsTo
        {
            get
            {
                return _qrIidBelongsTo;
            }
            set
            {
                SetPropertyValue<int?>("QrIidBelongsTo", ref _qrIidBelongsTo, value);
            }
        }

                /// <summary>
                /// Kept separately from the text column sicteilnahme. Nothing in this class keeps
                /// the two in step, so setting one leaves the other as it was.
                /// </summary>
                bool _sicParticipation;
        public bool SicParticipation
        {
            get
            {
                return _sicParticipation;
            }
            set
            {
                SetPropertyValue<bool>("SicParticipation", ref _sicParticipation, value);
            }
        }

                /// <summary>
                /// These payment-system flags are plain bool columns. A new object starts with all
                /// of them false until code sets them, and XPO attaches no behaviour to their
                /// values.
                /// </summary>
                bool _rtgsCustomerPaymentsChf;
        public bool RtgsCustomerPaymentsChf
        {
            get
            {
                return _rtgsCustomerPaymentsChf;
            }
            set
            {
                SetPropertyValue<bool>("RtgsCustomerPaymentsChf", ref _rtgsCustomerPaymentsChf, value);
            }
        }

                bool _ipCustomerPaymentsChf;
        public bool IpCustomerPaymentsChf
        {
            get
            {
                return _ipCustomerPaymentsChf;
            }
            set
            {
                SetPropertyValue<bool>("IpCustomerPaymentsChf", ref _ipCustomerPaymentsChf, value);
            }
        }

                bool _lsvBddChfParticipation;
        public bool LsvBddChfParticipation
        {
            get
            {
                return _lsvBddChfParticipation;
            }
            set
            {
                SetPropertyValue<bool>("LsvBddChfParticipation", ref _lsvBddChfParticipation, value);
            }
        }

                bool _lsvBddEurParticipation;
        public bool LsvBddEurParticipation
        {
            get
            {
                return _lsvBddEurParticipation;
            }
            set
            {
                SetPropertyValue<bool>("LsvBddEurParticipation", ref _lsvBddEurParticipation, value);
            }
        }

                /// <summary>
                /// Returned untrimmed, unlike the address columns Postadresse and plz.
                /// </summary>
                string _buildingNumber;
        public string BuildingNumber
        {
            get
            {
                return _buildingNumber;
            }
            set
            {
                SetPropertyValue<string>("BuildingNumber", ref _buildingNumber, value);
            }
        }

                /// <summary>
                /// Used when loading or creating inside a specific Session or UnitOfWork, and the
                /// object then belongs to that session. Reference properties in other classes of
                /// this file must receive objects from the same session, because XPO does not allow
                /// objects from different sessions to be mixed.
                /// </summary>
                public sal_bankenstamm(Session session) : 
                        base(session)
        {
        }
        
        /// <summary>
        /// Binds the object to Session.DefaultSession, so it is loaded and saved through that
        /// process-wide session and not through any UnitOfWork the caller holds.
        /// </summary>
        public sal_bankenstamm() : 
                base(DevExpress.Xpo.Session.DefaultSession)
        {
        }
        
        /// <summary>
        /// XPO calls AfterConstruction only when a new object is created in code, never when one is
        /// loaded, so defaults placed here cannot overwrite stored values. As written it adds
        /// nothing beyond the base behaviour.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
    
    #endregion
    #region Payroll\MIVORIO.BIZ\sal_funktionen.cs
    
    
    /// <summary>
    /// Job function tied to a company through FK_Firma, with four Bezeichnung texts and an inaktiv
    /// flag. No member is implemented explicitly, so I18nBezeichnung is satisfied by the class's
    /// public members; renaming or removing a Bezeichnung property can break that contract.
    /// </summary>
    public class sal_funktionen : XPLiteObject, Commons.API.i18n.I18nBezeichnung
    {
        private int fKey_Funktion;
        
        private sal_firma fFK_Firma;
        
        private string fBezeichnung0;
        
        private string fBezeichnung1;
        
        private string fBezeichnung2;
        
        private string fBezeichnung3;
        
        private string fkuerzel;
        
        private DateTime ffromdate;
        
        private DateTime ftodate;
        
        private DateTime finsertdate;
        
        private string finsertuser;
        
        private string finsertmachine;
        
        private bool finaktiv;

        [KeyAttribute()]
        public int Key_Funktion {
            get {
                return this.fKey_Funktion;
            }
            set {
                SetPropertyValue<int>("Key_Funktion", ref this.fKey_Funktion, value);
            }
        }
        
        public sal_firma FK_Firma {
            get {
                return this.fFK_Firma;
            }
            set {
                sal_firma oldValue;
                oldValue = this.fFK_Firma;
                // Assigning the same firm again returns without notification. Otherwise OnChanged,
                // given the old and new values, lets XPO mark the object modified and save the new
                // reference. No Association attribute is set, so the link is one-way and not
                // paired with any collection.
                if ((oldValue == value)) {
                    return;
                }
                this.fFK_Firma = value;
                this.OnChanged("FK_Firma", oldValue, value);
            }
        }
        
        /// <summary>
        /// Size -1 is XPO's unlimited size, so a schema created by XPO gets an unbounded text
        /// column. Persistent pins the column name to lowercase bezeichnung0, so renaming the
        /// property does not rename the column. The getter returns the text untrimmed.
        /// </summary>
        [SizeAttribute(-1)]
        [PersistentAttribute("bezeichnung0")]
        public string Bezeichnung0 {
            get {
                return this.fBezeichnung0;
            }
            set {
                SetPropertyValue<string>("Bezeichnung0", ref this.fBezeichnung0, value);
            }
        }
        
        [SizeAttribute(-1)]
        [PersistentAttribute("bezeichnung1")]
        public string Bezeichnung1 {
            get {
                return this.fBezeichnung1;
            }
            set {
                SetPropertyValue<string>("Bezeichnung1", ref this.fBezeichnung1, value);
            }
        }
        
        [SizeAttribute(-1)]
        [PersistentAttribute("bezeichnung2")]
        public string Bezeichnung2 {
            get {
                return this.fBezeichnung2;
            }
            set {
                SetPropertyValue<string>("Bezeichnung2", ref this.fBezeichnung2, value);
            }
        }
        
        [SizeAttribute(-1)]
        [PersistentAttribute("bezeichnung3")]
        public string Bezeichnung3 {
            get {
                return this.fBezeichnung3;
            }
            set {
                SetPropertyValue<string>("Bezeichnung3", ref this.fBezeichnung3, value);
            }
        }
        
        public string kuerzel {
            get {
                return this.fkuerzel.SecureTrim();
            }
            set {
                SetPropertyValue<string>("kuerzel", ref this.fkuerzel, value);
            }
        }
        
        public DateTime fromdate {
            get {
                return this.ffromdate;
            }
            set {
                SetPropertyValue<DateTime>("fromdate", ref this.ffromdate, value);
            }
        }
        
        public DateTime todate {
            get {
                return this.ftodate;
            }
            set {
                SetPropertyValue<DateTime>("todate", ref this.ftodate, value);
            }
        }
        
        public DateTime insertdate {
            get {
                return this.finsertdate;
            }
            set {
                SetPropertyValue<DateTime>("insertdate", ref this.finsertdate, value);
            }
        }
        
        public string insertuser {
            get {
                return this.finsertuser.SecureTrim();
            }
            set {
                SetPropertyValue<string>("insertuser", ref this.finsertuser, value);
            }
        }
        
        public string insertmachine {
            get {
                return this.finsertmachine.SecureTrim();
            }
            set {
                SetPropertyValue<string>("insertmachine", ref this.finsertmachine, value);
            }
        }
        
        /// <summary>
        /// A plain bool column with no meaning to XPO; lists of active functions must filter on it
        /// themselves.
        /// </summary>
        public bool inaktiv {
            get {
                return this.finaktiv;
            }
            set {
                SetPropertyValue<bool>("inaktiv", ref this.finaktiv, value);
            }
        }
        
        public sal_funktionen(Session session) : 
                base(session)
        {
        }
        
        public sal_funktionen() : 
                base(DevExpress.Xpo.Session.DefaultSession)
        {
        }
        
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            _ = IsLoading;
        }
    }
    
    #endregion
    #region Payroll\MIVORIO.BIZ\sal_familienak.cs
    
    
    /// <summary>
    /// Family allowance type holding a name, several int columns and an insurance reference, with a
    /// one-to-many association to sal_dynfak. None of its text getters trim, including the audit
    /// columns that other classes trim.
    /// </summary>
    public class sal_familienak : XPLiteObject
    {
        private int fkey_familienak;
        
        private string fbezeichnung;
        
        private int ftabellenorientiert;
        
        private int fprivate_tabelle;
        
        private int fqst_prozenttabellen;
        
        private int fqst_frankentabellen;
        
        private int fqst_keinekirchsteuer;
        
        private int fqst_nurkirchsteuer;
        
        private int fqst_berechnungstur;
        
        private sal_versicherungen ffk_versicherung;
        
        private DateTime ffromdate;
        
        private DateTime ftodate;
        
        private DateTime finsertdate;
        
        private string finsertuser;
        
        private string finsertmachine;

        [KeyAttribute()]
        public int key_familienak {
            get {
                return this.fkey_familienak;
            }
            set {
                SetPropertyValue<int>("key_familienak", ref this.fkey_familienak, value);
            }
        }
        
        /// <summary>
        /// XPO pairs this collection with the reference in sal_dynfak that carries the same
        /// association name, so the string must match on both sides; changing it on one side alone
        /// breaks the link.
        /// </summary>
        [AssociationAttribute("sal_familienak-sal_dynfak")]
        public XPCollection<sal_dynfak> sal_dynfak
        {
            get
            {
                // GetCollection creates the collection on first access and loads its members from
                // this object's session. Adding a sal_dynfak to it sets that object's reference
                // back to this record.
                return GetCollection<sal_dynfak>("sal_dynfak");
            }
        }
        
        public string bezeichnung {
            get {
                return this.fbezeichnung;
            }
            set {
                SetPropertyValue<string>("bezeichnung", ref this.fbezeichnung, value);
            }
        }
        
        /// <summary>
        /// Stored as int rather than bool, and this class checks no range, so any number a caller
        /// assigns is saved as given.
        /// </summary>
        public int tabellenorientiert {
            get {
                return this.ftabellenorientiert;
            }
            set {
                SetPropertyValue<int>("tabellenorientiert", ref this.ftabellenorientiert, value);
            }
        }
        
        public int private_tabelle {
            get {
                return this.fprivate_tabelle;
            }
            set {
                SetPropertyValue<int>("private_tabelle", ref this.fprivate_tabelle, value);
            }
        }
        
        /// <summary>
        /// The qst_ columns follow the same pattern: plain ints with no validation here. A value
        /// such as 2 is saved just like 0 or 1, and interpreting it is left to the reading code.
        /// </summary>
        public int qst_prozenttabellen {
            get {
                return this.fqst_prozenttabellen;
            }
            set {
                SetPropertyValue<int>("qst_prozenttabellen", ref this.fqst_prozenttabellen, value);
            }
        }
        
        public int qst_frankentabellen {
            get {
                return this.fqst_frankentabellen;
            }
            set {
                SetPropertyValue<int>("qst_frankentabellen", ref this.fqst_frankentabellen, value);
            }
        }
        
        public int qst_keinekirchsteuer {
            get {
                return this.fqst_keinekirchsteuer;
            }
            set {
                SetPropertyValue<int>("qst_keinekirchsteuer", ref this.fqst_keinekirchsteuer, value);
            }
        }
        
        public int qst_nurkirchsteuer {
            get {
                return this.fqst_nurkirchsteuer;
            }
            set {
                SetPropertyValue<int>("qst_nurkirchsteuer", ref this.fqst_nurkirchsteuer, value);
            }
        }
        
        public int qst_berechnungstur {
            get {
                return this.fqst_berechnungstur;
            }
            set {
                SetPropertyValue<int>("qst_berechnungstur", ref this.fqst_berechnungstur, value);
            }
        }
        
        public sal_versicherungen fk_versicherung {
            get {
                return this.ffk_versicherung;
            }
            set {
                sal_versicherungen oldValue;
                oldValue = this.ffk_versicherung;
                // Skips notification when the same insurance object is assigned again. Like
                // FK_Firma elsewhere, this reference has no Association attribute and is a one-way
                // link.
                if ((oldValue == value)) {
                    return;
                }
                this.ffk_versicherung = value;
                this.OnChanged("fk_versicherung", oldValue, value);
            }
        }
        
        public DateTime fromdate {
            get {
                return this.ffromdate;
            }
            set {
                SetPropertyValue<DateTime>("fromdate", ref this.ffromdate, value);
            }
        }
        
        public DateTime todate {
            get {
                return this.ftodate;
            }
            set {
                SetPropertyValue<DateTime>("todate", ref this.ftodate, value);
            }
        }
        
        public DateTime insertdate {
            get {
                return this.finsertdate;
            }
            set {
                SetPropertyValue<DateTime>("insertdate", ref this.finsertdate, value);
            }
        }
        
        /// <summary>
        /// Returned untrimmed here, while sal_bankenstamm and sal_funktionen trim the same audit
        /// column.
        /// </summary>
        public string insertuser {
            get {
                return this.finsertuser;
            }
            set {
                SetPropertyValue<string>("insertuser", ref this.finsertuser, value);
            }
        }
        
        public string insertmachine {
            get {
                return this.finsertmachine;
            }
            set {
                SetPropertyValue<string>("insertmachine", ref this.finsertmachine, value);
            }
        }
        
        public sal_familienak(Session session) : 
                base(session)
        {
        }
        
        public sal_familienak() : 
                base(DevExpress.Xpo.Session.DefaultSession)
        {
        }
        
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
    
    #endregion
    #region Payroll\MIVORIO.BIZ\sal_version.cs
    
    
    /// <summary>
    /// Version record holding floating-point schema versions and text app, layout and hash values.
    /// Every member is read and written as given, without trimming.
    /// </summary>
    public class sal_version : XPLiteObject
    {
        private double fVersion;
        
        private double? fReportVersion;
        
        private double? fLohnartVersion;
        
        private double? fDBVersion;

        /// <summary>
        /// NonPersistent keeps this property out of the table, so XPO neither saves nor loads it.
        /// After a load it reads 0, and a value set in code is lost once the object is reloaded.
        /// </summary>
        [NonPersistentAttribute()]
        public double key_version {
            get {
                return this.fVersion;
            }
            set {
                SetPropertyValue<double>("key_version", ref this.fVersion, value);
            }
        }
        
        /// <summary>
        /// Nullable doubles, so a row without a report version reads null rather than 0. They
        /// compare numerically, so 1.10 and 1.1 are the same value, which text version strings such
        /// as AppVersion would not be.
        /// </summary>
        public double? ReportVersion {
            get {
                return this.fReportVersion;
            }
            set {
                SetPropertyValue<double?>("ReportVersion", ref this.fReportVersion, value);
            }
        }
        
        public double? LohnartVersion {
            get {
                return this.fLohnartVersion;
            }
            set {
                SetPropertyValue<double?>("LohnartVersion", ref this.fLohnartVersion, value);
            }
        }
        
        public double? DBVersion {
            get {
                return this.fDBVersion;
            }
            set {
                SetPropertyValue<double?>("DBVersion", ref this.fDBVersion, value);
            }
        }

                string _appversion;
        /// <summary>
        /// DbType only shapes the column XPO creates when it builds the schema. It does not cut
        /// longer strings in memory, so values over 50 characters meet the database limit only when
        /// saved.
        /// </summary>
        [DbType("varchar(50)")]
        public string AppVersion
        {
            get
            {
                return _appversion;
            }
            set
            {
                SetPropertyValue<string>("AppVersion", ref _appversion, value);
            }
        }

                string _layoutVersion;
        [DbType("varchar(50)")]
        public string LayoutVersion
        {
            get
            {
                return _layoutVersion;
            }
            set
            {
                SetPropertyValue<string>("LayoutVersion", ref _layoutVersion, value);
            }
        }

                string _hashid;
        /// <summary>
        /// varchar(max) leaves the hash text unbounded in a created schema; it is stored and
        /// returned untrimmed.
        /// </summary>
        [DbType("varchar(max)")]
        public string HashId
        {
            get
            {
                return _hashid;
            }
            set
            {
                SetPropertyValue<string>("HashId", ref _hashid, value);
            }
        }

                public sal_version(Session session) : 
                        base(session)
        {
        }
        
        public sal_version() : 
                base(DevExpress.Xpo.Session.DefaultSession)
        {
        }
        
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
    
    #endregion
    #region Payroll\MIVORIO.BIZ\sal_Stellen.cs
    
    
    /// <summary>
    /// Position tied to a company, the same shape as sal_funktionen but with a deleted flag instead
    /// of inaktiv. It also implements I18nBezeichnung through its public Bezeichnung members.
    /// </summary>
    public class sal_Stellen : XPLiteObject, Commons.API.i18n.I18nBezeichnung
    {
        private int fKey_Stelle;
        bool _deleted;

        private sal_firma fFK_Firma;
        
        private string fBezeichnung0;
        
        private string fBezeichnung1;
        
        private string fBezeichnung2;
        
        private string fBezeichnung3;
        
        private string fkuerzel;
        
        private DateTime ffromdate;
        
        private DateTime ftodate;
        
        private DateTime finsertdate;
        
        private string finsertuser;
        
        private string finsertmachine;

        [KeyAttribute()]
        public int Key_Stelle {
            get {
                return this.fKey_Stelle;
            }
            set {
                SetPropertyValue<int>("Key_Stelle", ref this.fKey_Stelle, value);
            }
        }

        
        /// <summary>
        /// Persisted as column deleted. As with isdeleted on the bank record, XPO does not act on
        /// it, so queries must exclude flagged positions themselves.
        /// </summary>
        public bool deleted
        {
            get => _deleted; 
            set => SetPropertyValue<bool>("deleted", ref _deleted, value);
        }

        public sal_firma FK_Firma {
            get {
                return this.fFK_Firma;
            }
            set {
                sal_firma oldValue;
                oldValue = this.fFK_Firma;
                // Returns early when the same firm is assigned again; otherwise OnChanged records
                // the new reference for the next commit.
                if ((oldValue == value)) {
                    return;
                }
                this.fFK_Firma = value;
                this.OnChanged("FK_Firma", oldValue, value);
            }
        }
        
        /// <summary>
        /// Same mapping as in sal_funktionen: unlimited size, a fixed lowercase column name and an
        /// untrimmed getter.
        /// </summary>
        [SizeAttribute(-1)]
        [PersistentAttribute("bezeichnung0")]
        public string Bezeichnung0 {
            get {
                return this.fBezeichnung0;
            }
            set {
                SetPropertyValue<string>("Bezeichnung0", ref this.fBezeichnung0, value);
            }
        }
        
        [SizeAttribute(-1)]
        [PersistentAttribute("bezeichnung1")]
        public string Bezeichnung1 {
            get {
                return this.fBezeichnung1;
            }
            set {
                SetPropertyValue<string>("Bezeichnung1", ref this.fBezeichnung1, value);
            }
        }
        
        [SizeAttribute(-1)]
        [PersistentAttribute("bezeichnung2")]
        public string Bezeichnung2 {
            get {
                return this.fBezeichnung2;
            }
            set {
                SetPropertyValue<string>("Bezeichnung2", ref this.fBezeichnung2, value);
            }
        }
        
        [SizeAttribute(-1)]
        [PersistentAttribute("bezeichnung3")]
        public string Bezeichnung3 {
            get {
                return this.fBezeichnung3;
            }
            set {
                SetPropertyValue<string>("Bezeichnung3", ref this.fBezeichnung3, value);
            }
        }
        
        public string kuerzel {
            get {
                return this.fkuerzel.SecureTrim();
            }
            set {
                SetPropertyValue<string>("kuerzel", ref this.fkuerzel, value);
            }
        }
        
        public DateTime fromdate {
            get {
                return this.ffromdate;
            }
            set {
                SetPropertyValue<DateTime>("fromdate", ref this.ffromdate, value);
            }
        }
        
        public DateTime todate {
            get {
                return this.ftodate;
            }
            set {
                SetPropertyValue<DateTime>("todate", ref this.ftodate, value);
            }
        }
        
        public DateTime insertdate {
            get {
                return this.finsertdate;
            }
            set {
                SetPropertyValue<DateTime>("insertdate", ref this.finsertdate, value);
            }
        }
        
        public string insertuser {
            get {
                return this.finsertuser.SecureTrim();
            }
            set {
                SetPropertyValue<string>("insertuser", ref this.finsertuser, value);
            }
        }
        
        public string insertmachine {
            get {
                return this.finsertmachine.SecureTrim();
            }
            set {
                SetPropertyValue<string>("insertmachine", ref this.finsertmachine, value);
            }
        }
        
        public sal_Stellen(Session session) : 
                base(session)
        {
        }
        
        public sal_Stellen() : 
                base(DevExpress.Xpo.Session.DefaultSession)
        {
        }
        
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
    
    #endregion
    #region Payroll\MIVORIO.BIZ\sal_lohnausweis.cs
    
    
    /// <summary>
    /// Wage statement line for a company. The feld, bezeichnung and formel columns are kept as
    /// plain text, and this class neither trims, parses nor checks them.
    /// </summary>
    public class sal_lohnausweis : XPLiteObject
    {
        private int fkey_lohnausweis;
        
        private sal_firma ffk_firma;
        
        private string ffeld;
        
        private string fbezeichnung;
        
        private string fformel;
        
        private DateTime ffromdate;
        
        private DateTime ftodate;
        
        private DateTime finsertdate;
        
        private string finsertuser;
        
        private string finsertmachine;

        [KeyAttribute()]
        public int key_lohnausweis {
            get {
                return this.fkey_lohnausweis;
            }
            set {
                SetPropertyValue<int>("key_lohnausweis", ref this.fkey_lohnausweis, value);
            }
        }
        
        public sal_firma fk_firma {
            get {
                return this.ffk_firma;
            }
            set {
                sal_firma oldValue;
                oldValue = this.ffk_firma;
                // Reassigning the same firm is a no-op. Any other value, including null, raises
                // OnChanged so the change is saved.
                if ((oldValue == value)) {
                    return;
                }
                this.ffk_firma = value;
                this.OnChanged("fk_firma", oldValue, value);
            }
        }
        
        public string feld {
            get {
                return this.ffeld;
            }
            set {
                SetPropertyValue<string>("feld", ref this.ffeld, value);
            }
        }
        
        public string bezeichnung {
            get {
                return this.fbezeichnung;
            }
            set {
                SetPropertyValue<string>("bezeichnung", ref this.fbezeichnung, value);
            }
        }
        
        /// <summary>
        /// Returned exactly as stored, so any leading or trailing spaces remain part of the formula
        /// text handed to callers.
        /// </summary>
        public string formel {
            get {
                return this.fformel;
            }
            set {
                SetPropertyValue<string>("formel", ref this.fformel, value);
            }
        }
        
        public DateTime fromdate {
            get {
                return this.ffromdate;
            }
            set {
                SetPropertyValue<DateTime>("fromdate", ref this.ffromdate, value);
            }
        }
        
        public DateTime todate {
            get {
                return this.ftodate;
            }
            set {
                SetPropertyValue<DateTime>("todate", ref this.ftodate, value);
            }
        }
        
        public DateTime insertdate {
            get {
                return this.finsertdate;
            }
            set {
                SetPropertyValue<DateTime>("insertdate", ref this.finsertdate, value);
            }
        }
        
        /// <summary>
        /// Untrimmed audit columns, in line with sal_familienak but unlike the bank, function and
        /// position classes.
        /// </summary>
        public string insertuser {
            get {
                return this.finsertuser;
            }
            set {
                SetPropertyValue<string>("insertuser", ref this.finsertuser, value);
            }
        }
        
        public string insertmachine {
            get {
                return this.finsertmachine;
            }
            set {
                SetPropertyValue<string>("insertmachine", ref this.finsertmachine, value);
            }
        }
        
        public sal_lohnausweis(Session session) : 
                base(session)
        {
        }
        
        public sal_lohnausweis() : 
                base(DevExpress.Xpo.Session.DefaultSession)
        {
        }
        
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
    
    #endregion
    #region Payroll\MIVORIO.BIZ\sal_firmaLohnlaufjahr.cs
    
    
    /// <summary>
    /// Payroll year per company: the year as trimmed text, an int fixiert column, and who/when
    /// columns for fixing the year and the last month. It implements I18nBezeichnung through four
    /// varchar(50) Bezeichnung properties whose columns are named after the properties.
    /// </summary>
    public class sal_firmaLohnlaufjahr : XPLiteObject, Commons.API.i18n.I18nBezeichnung
    {
        private int fkey_jahr;
        
        private sal_firma ffk_firma;
        
        private string fjahr;
        
        private string fkuerzel;
        
        private int ffixiert;
        
        private string fjahrfixiert_von;
        
        private DateTime fjahrfixiert_am;
        
        private string fletztermonatfixiert_von;
        
        private DateTime fletztermonatfixiert_am;

        [KeyAttribute()]
        public int key_jahr {
            get {
                return this.fkey_jahr;
            }
            set {
                SetPropertyValue<int>("key_jahr", ref this.fkey_jahr, value);
            }
        }
        
        public sal_firma fk_firma {
            get {
                return this.ffk_firma;
            }
            set {
                sal_firma oldValue;
                oldValue = this.ffk_firma;
                if ((oldValue == value)) {
                    return;
                }
                this.ffk_firma = value;
                this.OnChanged("fk_firma", oldValue, value);
            }
        }
        
        /// <summary>
        /// Held as text, so sorting and comparing are textual: "9" sorts after "10", matching
        /// numeric order only while all values have the same number of digits. The getter trims, so
        /// a padded stored year reads without its spaces.
        /// </summary>
        public string jahr {
            get {
                return this.fjahr.SecureTrim();
            }
            set {
                SetPropertyValue<string>("jahr", ref this.fjahr, value);
            }
        }
        
        public string kuerzel {
            get {
                return this.fkuerzel.SecureTrim();
            }
            set {
                SetPropertyValue<string>("kuerzel", ref this.fkuerzel, value);
            }
        }
        
        /// <summary>
        /// A plain int with no range check. Setting it does not touch jahrfixiert_von or
        /// jahrfixiert_am, so callers keep these columns consistent themselves.
        /// </summary>
        public int fixiert {
            get {
                return this.ffixiert;
            }
            set {
                SetPropertyValue<int>("fixiert", ref this.ffixiert, value);
            }
        }
        
        public string jahrfixiert_von {
            get {
                return this.fjahrfixiert_von.SecureTrim();
            }
            set {
                SetPropertyValue<string>("jahrfixiert_von", ref this.fjahrfixiert_von, value);
            }
        }
        
        /// <summary>
        /// Non-nullable, so a year never fixed still holds DateTime.MinValue in memory rather than
        /// null.
        /// </summary>
        public DateTime jahrfixiert_am {
            get {
                return this.fjahrfixiert_am;
            }
            set {
                SetPropertyValue<DateTime>("jahrfixiert_am", ref this.fjahrfixiert_am, value);
            }
        }
        
        public string letztermonatfixiert_von {
            get {
                return this.fletztermonatfixiert_von.SecureTrim();
            }
            set {
                SetPropertyValue<string>("letztermonatfixiert_von", ref this.fletztermonatfixiert_von, value);
            }
        }
        
        /// <summary>
        /// Filled independently of fixiert and jahrfixiert_am; nothing in this class derives one
        /// from another.
        /// </summary>
        public DateTime letztermonatfixiert_am {
            get {
                return this.fletztermonatfixiert_am;
            }
            set {
                SetPropertyValue<DateTime>("letztermonatfixiert_am", ref this.fletztermonatfixiert_am, value);
            }
        }

                string _bezeichnung0;
        /// <summary>
        /// No Persistent attribute here, so the column is named Bezeichnung0 after the property,
        /// and a created schema caps it at varchar(50), unlike the unbounded Bezeichnung columns of
        /// sal_funktionen and sal_Stellen.
        /// </summary>
        [DbType("varchar(50)")]
        public string Bezeichnung0
        {
            get
            {
                return _bezeichnung0.SecureTrim();
            }
            set
            {
                SetPropertyValue<string>("Bezeichnung0", ref _bezeichnung0, value);
            }
        }

                string _bezeichnung1;
        [DbType("varchar(50)")]
        public string Bezeichnung1
        {
            get
            {
                return _bezeichnung1.SecureTrim();
            }
            set
            {
                SetPropertyValue<string>("Bezeichnung1", ref _bezeichnung1, value);
            }
        }

                string _bezeichnung2;
        [DbType("varchar(50)")]
        public string Bezeichnung2
        {
            get
            {
                return _bezeichnung2.SecureTrim();
            }
            set
            {
                SetPropertyValue<string>("Bezeichnung2", ref _bezeichnung2, value);
            }
        }

                string _bezeichnung3;
        [DbType("varchar(50)")]
        public string Bezeichnung3
        {
            get
            {
                return _bezeichnung3.SecureTrim();
            }
            set
            {
                SetPropertyValue<string>("Bezeichnung3", ref _bezeichnung3, value);
            }
        }

                public sal_firmaLohnlaufjahr(Session session) : 
                        base(session)
        {
        }
        
        public sal_firmaLohnlaufjahr() : 
                base(DevExpress.Xpo.Session.DefaultSession)
        {
        }
        
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
    
    #endregion
    #region Payroll\MIVORIO.BIZ\sal_anreden.cs
    
    
    /// <summary>
    /// Salutation with four trimmed texts, a short code and geschlecht; it does not implement
    /// I18nBezeichnung. C# names are case-sensitive, so code written against Bezeichnung0 in the
    /// other classes cannot read bezeichnung0 here unchanged.
    /// </summary>
    public class sal_anreden : XPLiteObject
    {
        private int fkey_anrede;
        
        private string fbezeichnung0;
        
        private string fbezeichnung1;
        
        private string fbezeichnung2;
        
        private string fbezeichnung3;
        
        private string fkuerzel;
        
        private string fgeschlecht;

        [KeyAttribute()]
        public int key_anrede {
            get {
                return this.fkey_anrede;
            }
            set {
                SetPropertyValue<int>("key_anrede", ref this.fkey_anrede, value);
            }
        }
        
        public string bezeichnung0 {
            get {
                return this.fbezeichnung0.SecureTrim();
            }
            set {
                SetPropertyValue<string>("bezeichnung0", ref this.fbezeichnung0, value);
            }
        }
        
        public string bezeichnung1 {
            get {
                return this.fbezeichnung1.SecureTrim();
            }
            set {
                SetPropertyValue<string>("bezeichnung1", ref this.fbezeichnung1, value);
            }
        }
        
        public string bezeichnung2 {
            get {
                return this.fbezeichnung2.SecureTrim();
            }
            set {
                SetPropertyValue<string>("bezeichnung2", ref this.fbezeichnung2, value);
            }
        }
        
        public string bezeichnung3 {
            get {
                return this.fbezeichnung3.SecureTrim();
            }
            set {
                SetPropertyValue<string>("bezeichnung3", ref this.fbezeichnung3, value);
            }
        }
        
        public string kuerzel {
            get {
                return this.fkuerzel.SecureTrim();
            }
            set {
                SetPropertyValue<string>("kuerzel", ref this.fkuerzel, value);
            }
        }
        
        /// <summary>
        /// Trimmed on read like every text column of this class, so comparisons against the
        /// returned value ignore stored padding; the accepted values are not restricted here.
        /// </summary>
        public string geschlecht {
            get {
                return this.fgeschlecht.SecureTrim();
            }
            set {
                SetPropertyValue<string>("geschlecht", ref this.fgeschlecht, value);
            }
        }
        
        public sal_anreden(Session session) : 
                base(session)
        {
        }
        
        public sal_anreden() : 
                base(DevExpress.Xpo.Session.DefaultSession)
        {
        }
        
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
    
    #endregion
}
