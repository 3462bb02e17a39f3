/*
 * Maps table rows to DevExpress XPO persistent objects and declares the structs that serve as
 * their composite keys. Each class derives from XPLiteObject and takes its identity from a struct
 * field marked Key(false), so XPO does not generate the key and the caller must supply it before
 * saving. Scalar setters go through SetPropertyValue, and reference setters call OnChanged by
 * hand, so the owning Session sees every change either way. String getters pass the stored text
 * through SecureTrim, and most of them first map null, and in some classes also empty, to null.
 */
using System;
using DevExpress.Xpo;
using Commons;
using Commons.API.i18n;

namespace MIVORIO.BIZ
{
	/// <summary>
	/// A row identified by the composite FibuKontoKey, with two object references (fk_firma,
	/// fk_waehrung) and nullable scalar columns; every nullable int, Guid or date reads null until
	/// it is assigned.
	/// </summary>
	public class sal_fibukonto : XPLiteObject, I18nBezeichnungLowerCase
	{
				

		/// <summary>
		/// Key(false) makes this struct the primary key without auto-generation; XPO stores each
		/// persistent member of the struct as its own key column, so the whole pair decides
		/// identity.
		/// </summary>
		[Key(false), Persistent]
		public FibuKontoKey key;

	
		sal_firma ffk_firma;
		public sal_firma fk_firma {
			get
			{
				return ffk_firma;
			}
			set
			{
				// The inequality test skips the notification when the same reference is assigned
				// again; the old value is captured before the field is overwritten, so OnChanged
				// can report both the old and the new value.
				if (ffk_firma != value) {
					sal_firma __oldValue = ffk_firma;
					ffk_firma = value;
					OnChanged("fk_firma", __oldValue, value);
				}
			}
		}
	
		[Size(20),]
		string ffibukontonr;
		public string fibukontonr {
			get
			{
				// Both a null and an empty stored string come back as null instead of being passed
				// on; any other value goes through SecureTrim before it is returned.
				if (!String.IsNullOrEmpty(ffibukontonr))
				{
					return ffibukontonr.SecureTrim();
				}
				
				return null;
			}
			set
			{
				// The setter stores the value exactly as given; trimming happens only on read, so
				// the field can hold text that differs from what the getter returns.
				SetPropertyValue("fibukontonr", ref ffibukontonr, value);
			}
		}
	
		[Size(50),]
		string fbezeichnung0;
		public string bezeichnung0 {
			get
			{
				if (!String.IsNullOrEmpty(fbezeichnung0))
				{
					return fbezeichnung0.SecureTrim();
				}
				
				return null;
			}
			set
			{
				SetPropertyValue("bezeichnung0", ref fbezeichnung0, value);
			}
		}
	
		[Size(50),]
		string fbezeichnung1;
		public string bezeichnung1 {
			get
			{
				if (!String.IsNullOrEmpty(fbezeichnung1))
				{
					return fbezeichnung1.SecureTrim();
				}
				
				return null;
			}
			set
			{
				SetPropertyValue("bezeichnung1", ref fbezeichnung1, value);
			}
		}
	
		[Size(50),]
		string fbezeichnung2;
		public string bezeichnung2 {
			get
			{
				if (!String.IsNullOrEmpty(fbezeichnung2))
				{
					return fbezeichnung2.SecureTrim();
				}
				
				return null;
			}
			set
			{
				SetPropertyValue("bezeichnung2", ref fbezeichnung2, value);
			}
		}
	
		[Size(50),]
		string fbezeichnung3;
		public string bezeichnung3 {
			get
			{
				if (!String.IsNullOrEmpty(fbezeichnung3))
				{
					return fbezeichnung3.SecureTrim();
				}
				
				return null;
			}
			set
			{
				SetPropertyValue("bezeichnung3", ref fbezeichnung3, value);
			}
		}
	
		int? ffk_parent;
		/// <summary>
		/// The parent is held as a plain nullable number rather than an object reference, so
		/// setting it loads or links no other object.
		/// </summary>
		public int? fk_parent {
			get
			{
				return ffk_parent;
			}
			set
			{
				SetPropertyValue("fk_parent", ref ffk_parent, value);
			}
		}
	
		int? fendstufe;
		public int? endstufe {
			get
			{
				return fendstufe;
			}
			set
			{
				SetPropertyValue("endstufe", ref fendstufe, value);
			}
		}
	
		int? fkontotyp;
		public int? kontotyp {
			get
			{
				return fkontotyp;
			}
			set
			{
				SetPropertyValue("kontotyp", ref fkontotyp, value);
			}
		}
	
		int? fkontoart;
		public int? kontoart {
			get
			{
				return fkontoart;
			}
			set
			{
				SetPropertyValue("kontoart", ref fkontoart, value);
			}
		}
	
		sal_waehrungen ffk_waehrung;
		public sal_waehrungen fk_waehrung {
			get
			{
				return ffk_waehrung;
			}
			set
			{
				if (ffk_waehrung != value) {
					sal_waehrungen __oldValue = ffk_waehrung;
					ffk_waehrung = value;
					OnChanged("fk_waehrung", __oldValue, value);
				}
			}
		}
	
		int? fkstaktiv;
		public int? kstaktiv {
			get
			{
				return fkstaktiv;
			}
			set
			{
				SetPropertyValue("kstaktiv", ref fkstaktiv, value);
			}
		}
	
		int? ffk_mwst;
		/// <summary>The VAT code of the account; carrying a run forward copies it.</summary>
		public int? fk_mwst {
			get
			{
				return ffk_mwst;
			}
			set
			{
				SetPropertyValue("fk_mwst", ref ffk_mwst, value);
			}
		}
	
		[Size(200),]
		string fbemerkung;
		/// <summary>
		/// Maps this property to the column named bemerkungen rather than to a column named after
		/// the property.
		/// </summary>
		[Persistent("bemerkungen")]
		public string bemerkung {
			get
			{
				if (!String.IsNullOrEmpty(fbemerkung))
				{
					return fbemerkung.SecureTrim();
				}
				
				return null;
			}
			set
			{
				SetPropertyValue("bemerkung", ref fbemerkung, value);
			}
		}
	
		int? fs3aktiv;
		public int? s3aktiv {
			get
			{
				return fs3aktiv;
			}
			set
			{
				SetPropertyValue("s3aktiv", ref fs3aktiv, value);
			}
		}
	
		int? fs4aktiv;
		public int? s4aktiv {
			get
			{
				return fs4aktiv;
			}
			set
			{
				SetPropertyValue("s4aktiv", ref fs4aktiv, value);
			}
		}
	
		int? fTopalID;
		public int? TopalID {
			get
			{
				return fTopalID;
			}
			set
			{
				SetPropertyValue("TopalID", ref fTopalID, value);
			}
		}
	
		Guid? fTopalGUID;
		public Guid? TopalGUID {
			get
			{
				return fTopalGUID;
			}
			set
			{
				SetPropertyValue("TopalGUID", ref fTopalGUID, value);
			}
		}
	
		DateTime? ffromdate;
		public DateTime? fromdate {
			get
			{
				return ffromdate;
			}
			set
			{
				SetPropertyValue("fromdate", ref ffromdate, value);
			}
		}
	
		DateTime? ftodate;
		public DateTime? todate {
			get
			{
				return ftodate;
			}
			set
			{
				SetPropertyValue("todate", ref ftodate, value);
			}
		}
	
		DateTime? finsertdate;
		public DateTime? insertdate {
			get
			{
				return finsertdate;
			}
			set
			{
				SetPropertyValue("insertdate", ref finsertdate, value);
			}
		}
	
		[Size(10),]
		string finsertuser;
		public string insertuser {
			get
			{
				// Unlike the getters above, this one has no null or empty check, so a null field
				// goes straight to SecureTrim and the result depends on how SecureTrim handles
				// null.
				return finsertuser.SecureTrim();
			}
			set
			{
				SetPropertyValue("insertuser", ref finsertuser, value);
			}
		}
	
		[Size(32),]
		string finsertmachine;
		public string insertmachine {
			get
			{
				return finsertmachine.SecureTrim();
			}
			set
			{
				SetPropertyValue("insertmachine", ref finsertmachine, value);
			}
		}

		/// <summary>
		/// Binds the new object to the given session, which then tracks its changes and saves it.
		/// </summary>
		public sal_fibukonto(DevExpress.Xpo.Session session)
			: base(session)
		{
		}
		/// <summary>
		/// Binds the new object to Session.DefaultSession instead of a caller-supplied session.
		/// </summary>
		public sal_fibukonto()
			: base(Session.DefaultSession)
		{
		}

		/// <summary>
		/// Only delegates to the base implementation, which XPO calls for newly created objects but
		/// not for objects loaded from the database, so defaults for new rows would belong here.
		/// </summary>
		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}

		public override string ToString()
		{
			// Shows both key parts; for example, key_konto 4000 and fk_lohnlauf 12 give
			// sal_fibukonto[key_konto:'4000', fk_lohnlauf:'12'].
			return $"sal_fibukonto[key_konto:'{key.key_konto}', fk_lohnlauf:'{key.fk_lohnlauf}']";
		}

	}

	/// <summary>
	/// Composite key of two plain ints whose Persistent attributes fix the column names fk_mastelle
	/// and fk_lohnlauf.
	/// </summary>
	public struct MitarbeiterorgcodesKey
	{

	[Persistent("fk_mastelle")]
		public int fk_mastelle;

	[Persistent("fk_lohnlauf")]
		public int fk_lohnlauf;

	public MitarbeiterorgcodesKey(int fk_mastelle, int fk_lohnlauf)
	{
		this.fk_mastelle = fk_mastelle;
		this.fk_lohnlauf = fk_lohnlauf;
	}

	}

	/// <summary>
	/// Holds one nullable fk_orgcode for each key pair of fk_mastelle and fk_lohnlauf; the code is
	/// stored as a number, not as a reference to another object.
	/// </summary>
	public class sal_mitarbeiterorgcodes : XPLiteObject
	{
				

		[Key(false), Persistent]
		public MitarbeiterorgcodesKey key;

	
		int? ffk_orgcode;
		public int? fk_orgcode {
			get
			{
				return ffk_orgcode;
			}
			set
			{
				SetPropertyValue("fk_orgcode", ref ffk_orgcode, value);
			}
		}

		public sal_mitarbeiterorgcodes(DevExpress.Xpo.Session session)
			: base(session)
		{
		}
		public sal_mitarbeiterorgcodes()
			: base(Session.DefaultSession)
		{
		}

		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}

	}

	/// <summary>
	/// Holds fk_mastelle as a plain int and carries no Persistent column names, unlike SalaerKey,
	/// whose first part is an object reference.
	/// </summary>
	public struct SalaerKey2
	{

	public int fk_mastelle;

	public int Sortkey;

	public SalaerKey2(int stelle, int sort)
	{
		fk_mastelle = stelle;
		Sortkey = sort;
	}

	}

	/// <summary>
	/// Composite key whose first part is an object reference; XPO persists it through the
	/// referenced object's key in column FK_MaStelle, so two entries with the same reference and
	/// the same Sortkey share one identity.
	/// </summary>
	public struct SalaerKey
	{

	[Persistent("FK_MaStelle")]
		public sal_xxmitarbeiterstelle fk_mastelle;

	[Persistent("Sortkey")]
		public int Sortkey;

	public SalaerKey(sal_xxmitarbeiterstelle stelle, int sort)
	{
		fk_mastelle = stelle;
		Sortkey = sort;
	}

	}

	public class sal_mitarbeitersalaer : XPLiteObject
	{
				

		[Key(false), Persistent]
		public SalaerKey key;

	
		double fWert;
		/// <summary>
		/// A non-nullable double, so a new object reads 0 until a value is assigned, and a missing
		/// value cannot be told apart from zero.
		/// </summary>
		public double Wert {
			get
			{
				return fWert;
			}
			set
			{
				SetPropertyValue("Wert", ref fWert, value);
			}
		}
	
		DateTime? ffromdate;
		public DateTime? fromdate {
			get
			{
				return ffromdate;
			}
			set
			{
				SetPropertyValue("fromdate", ref ffromdate, value);
			}
		}
	
		DateTime? ftodate;
		public DateTime? todate {
			get
			{
				return ftodate;
			}
			set
			{
				SetPropertyValue("todate", ref ftodate, value);
			}
		}
	
		DateTime? finsertdate;
		public DateTime? insertdate {
			get
			{
				return finsertdate;
			}
			set
			{
				SetPropertyValue("insertdate", ref finsertdate, value);
			}
		}
	
		string finsertuser;
		/// <summary>
		/// No Size attribute and no null check, unlike insertuser on sal_fibukonto; a null field is
		/// handed to SecureTrim as is.
		/// </summary>
		public string insertuser {
			get
			{
				return finsertuser.SecureTrim();
			}
			set
			{
				SetPropertyValue("insertuser", ref finsertuser, value);
			}
		}
	
		string finsertmachine;
		public string insertmachine {
			get
			{
				return finsertmachine.SecureTrim();
			}
			set
			{
				SetPropertyValue("insertmachine", ref finsertmachine, value);
			}
		}

		public sal_mitarbeitersalaer(DevExpress.Xpo.Session session)
			: base(session)
		{
		}
		public sal_mitarbeitersalaer()
			: base(Session.DefaultSession)
		{
		}

		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}

	}

	/// <summary>
	/// Used as the key of both sal_kostenstellen and sal_kstsichtweisen, so rows of either class
	/// are identified by the same pair of key_kst and fk_lohnlauf.
	/// </summary>
	public struct KstKey
	{
		[Persistent("key_kst")]
		public int key_kst;
		[Persistent("fk_lohnlauf")]
		public int fk_lohnlauf;

		public override string ToString()
		{
			// Joins both parts with a dash; for example, key_kst 7 and fk_lohnlauf 3 give
			// key[7-3].
			return $"key[{key_kst}-{fk_lohnlauf}]";
		}
	}

	public class sal_kostenstellen : XPLiteObject, I18nBezeichnungLowerCase
	{
				

		[Key(false), Persistent]
		public KstKey key;

		/// <summary>
		/// Has no setter and no backing field; it only mirrors key.key_kst, so the key itself has
		/// to be changed to change it.
		/// </summary>
		public int Id
		{
			get
			{
				return key.key_kst;
			}
		}
	
		sal_firma fFK_Firma;
		public sal_firma FK_Firma {
			get
			{
				return fFK_Firma;
			}
			set
			{
				if (fFK_Firma != value) {
					sal_firma __oldValue = fFK_Firma;
					fFK_Firma = value;
					OnChanged("FK_Firma", __oldValue, value);
				}
			}
		}
	
		string fkstnr;
		public string kstnr {
			get
			{
				// Only null maps to null here; an empty stored string is still passed to
				// SecureTrim, unlike the IsNullOrEmpty checks in sal_fibukonto and
				// sal_kstsichtweisen.
				if (fkstnr!=null)
					return fkstnr.SecureTrim();
				else
					return null;
			}
			set
			{
				SetPropertyValue("kstnr", ref fkstnr, value);
			}
		}
	
		string fbezeichnung0;
		public string bezeichnung0 {
			get
			{
				if (fbezeichnung0!=null)
					return fbezeichnung0.SecureTrim();
				else
					return null;
			}
			set
			{
				SetPropertyValue("bezeichnung0", ref fbezeichnung0, value);
			}
		}
	
		string fbezeichnung1;
		public string bezeichnung1 {
			get
			{
				if (fbezeichnung1!=null)
					return fbezeichnung1.SecureTrim();
				else
					return null;
			}
			set
			{
				SetPropertyValue("bezeichnung1", ref fbezeichnung1, value);
			}
		}
	
		string fbezeichnung2;
		public string bezeichnung2 {
			get
			{
				if (fbezeichnung2!=null)
					return fbezeichnung2.SecureTrim();
				else
					return null;
			}
			set
			{
				SetPropertyValue("bezeichnung2", ref fbezeichnung2, value);
			}
		}
	
		string fbezeichnung3;
		public string bezeichnung3 {
			get
			{
				if (fbezeichnung3!=null)
					return fbezeichnung3.SecureTrim();
				else
					return null;
			}
			set
			{
				SetPropertyValue("bezeichnung3", ref fbezeichnung3, value);
			}
		}
	
		int? fendstufe;
		public int? endstufe {
			get
			{
				return fendstufe;
			}
			set
			{
				SetPropertyValue("endstufe", ref fendstufe, value);
			}
		}
	
		int ffk_parent;
		/// <summary>
		/// Non-nullable, unlike fk_parent on the other classes, so a row without an assigned parent
		/// reads 0.
		/// </summary>
		public int fk_parent {
			get
			{
				return ffk_parent;
			}
			set
			{
				SetPropertyValue("fk_parent", ref ffk_parent, value);
			}
		}
	
		string fbemerkungen;
		public string bemerkungen {
			get
			{
				if (fbemerkungen!=null)
					return fbemerkungen.SecureTrim();
				else
					return null;
			}
			set
			{
				SetPropertyValue("bemerkungen", ref fbemerkungen, value);
			}
		}
	
		DateTime? ffromdate;
		public DateTime? fromdate {
			get
			{
				return ffromdate;
			}
			set
			{
				SetPropertyValue("fromdate", ref ffromdate, value);
			}
		}
	
		DateTime? ftodate;
		public DateTime? todate {
			get
			{
				return ftodate;
			}
			set
			{
				SetPropertyValue("todate", ref ftodate, value);
			}
		}
	
		DateTime? finsertdate;
		public DateTime? insertdate {
			get
			{
				return finsertdate;
			}
			set
			{
				SetPropertyValue("insertdate", ref finsertdate, value);
			}
		}
	
		string finsertuser;
		public string insertuser {
			get
			{
				return finsertuser.SecureTrim();
			}
			set
			{
				SetPropertyValue("insertuser", ref finsertuser, value);
			}
		}
	
		string finsertmachine;
		public string insertmachine {
			get
			{
				return finsertmachine.SecureTrim();
			}
			set
			{
				SetPropertyValue("insertmachine", ref finsertmachine, value);
			}
		}
	
		int? fTopalID;
		public int? TopalID {
			get
			{
				return fTopalID;
			}
			set
			{
				SetPropertyValue("TopalID", ref fTopalID, value);
			}
		}
	
		Guid? fTopalGUID;
		public Guid? TopalGUID {
			get
			{
				return fTopalGUID;
			}
			set
			{
				SetPropertyValue("TopalGUID", ref fTopalGUID, value);
			}
		}

		public sal_kostenstellen(DevExpress.Xpo.Session session)
			: base(session)
		{
		}
		public sal_kostenstellen() : base(Session.DefaultSession)
		{
		}

		public override string ToString()
		{
			// Formats the key through KstKey.ToString; for example, key 7/3, parent 2, kstnr 100
			// and bezeichnung0 Verwaltung give sal_kostenstellen[id:key[7-3],parent:2],
			// kstNr:100,bezeichnung:Verwaltung.
			return $"sal_kostenstellen[id:{key},parent:{fk_parent}], kstNr:{kstnr},bezeichnung:{bezeichnung0}";
		}
	}

	/// <summary>
	/// Shares its key type and most columns with sal_kostenstellen, but its fk_parent is nullable,
	/// and it adds the non-nullable sichtweise and the Startdatum and Enddatum dates alongside
	/// fromdate and todate.
	/// </summary>
	public class sal_kstsichtweisen : XPLiteObject, I18nBezeichnungLowerCase
	{
				

		[Key(false), Persistent]
		public KstKey key;

	
		sal_firma fFK_Firma;
		public sal_firma FK_Firma {
			get
			{
				return fFK_Firma;
			}
			set
			{
				if (fFK_Firma != value) {
					sal_firma __oldValue = fFK_Firma;
					fFK_Firma = value;
					OnChanged("FK_Firma", __oldValue, value);
				}
			}
		}
	
		string fkstnr;
		public string kstnr {
			get
			{
				// Null and empty stored values both return null here, while sal_kostenstellen maps
				// only null, so the two classes can differ for the same stored kstnr.
				if (!String.IsNullOrEmpty(fkstnr))
				{
					return fkstnr.SecureTrim();
				}
				
				return null;
			}
			set
			{
				SetPropertyValue("kstnr", ref fkstnr, value);
			}
		}
	
		string fbezeichnung0;
		public string bezeichnung0 {
			get
			{
				if (!String.IsNullOrEmpty(fbezeichnung0))
				{
					return fbezeichnung0.SecureTrim();
				}
				
				return null;
			}
			set
			{
				SetPropertyValue("bezeichnung0", ref fbezeichnung0, value);
			}
		}
	
		string fbezeichnung1;
		public string bezeichnung1 {
			get
			{
				if (!String.IsNullOrEmpty(fbezeichnung1))
				{
					return fbezeichnung1.SecureTrim();
				}
				
				return null;
			}
			set
			{
				SetPropertyValue("bezeichnung1", ref fbezeichnung1, value);
			}
		}
	
		string fbezeichnung2;
		public string bezeichnung2 {
			get
			{
				if (!String.IsNullOrEmpty(fbezeichnung2))
				{
					return fbezeichnung2.SecureTrim();
				}
				
				return null;
			}
			set
			{
				SetPropertyValue("bezeichnung2", ref fbezeichnung2, value);
			}
		}
	
		string fbezeichnung3;
		public string bezeichnung3 {
			get
			{
				if (!String.IsNullOrEmpty(fbezeichnung3))
				{
					return fbezeichnung3.SecureTrim();
				}
				
				return null;
			}
			set
			{
				SetPropertyValue("bezeichnung3", ref fbezeichnung3, value);
			}
		}
	
		int? fendstufe;
		public int? endstufe {
			get
			{
				return fendstufe;
			}
			set
			{
				SetPropertyValue("endstufe", ref fendstufe, value);
			}
		}
	
		int? ffk_parent;
		public int? fk_parent {
			get
			{
				return ffk_parent;
			}
			set
			{
				SetPropertyValue("fk_parent", ref ffk_parent, value);
			}
		}
	
		int fsichtweise;
		/// <summary>
		/// Non-nullable, so a new row reads 0 until it is assigned.
		/// </summary>
		public int sichtweise {
			get
			{
				return fsichtweise;
			}
			set
			{
				SetPropertyValue("sichtweise", ref fsichtweise, value);
			}
		}
	
		string fbemerkungen;
		public string bemerkungen {
			get
			{
				// This getter has no null check, unlike the other string getters in this class, so
				// a null field reaches SecureTrim directly.
				return fbemerkungen.SecureTrim();
			}
			set
			{
				SetPropertyValue("bemerkungen", ref fbemerkungen, value);
			}
		}
	
		DateTime? ffromdate;
		public DateTime? fromdate {
			get
			{
				return ffromdate;
			}
			set
			{
				SetPropertyValue("fromdate", ref ffromdate, value);
			}
		}
	
		DateTime? ftodate;
		public DateTime? todate {
			get
			{
				return ftodate;
			}
			set
			{
				SetPropertyValue("todate", ref ftodate, value);
			}
		}
	
		DateTime? finsertdate;
		public DateTime? insertdate {
			get
			{
				return finsertdate;
			}
			set
			{
				SetPropertyValue("insertdate", ref finsertdate, value);
			}
		}
	
		string finsertuser;
		public string insertuser {
			get
			{
				return finsertuser.SecureTrim();
			}
			set
			{
				SetPropertyValue("insertuser", ref finsertuser, value);
			}
		}
	
		string finsertmachine;
		public string insertmachine {
			get
			{
				return finsertmachine.SecureTrim();
			}
			set
			{
				SetPropertyValue("insertmachine", ref finsertmachine, value);
			}
		}
	
		DateTime? fStartdatum;
		public DateTime? Startdatum {
			get
			{
				return fStartdatum;
			}
			set
			{
				SetPropertyValue("Startdatum", ref fStartdatum, value);
			}
		}
	
		DateTime? fEnddatum;
		public DateTime? Enddatum {
			get
			{
				return fEnddatum;
			}
			set
			{
				SetPropertyValue("Enddatum", ref fEnddatum, value);
			}
		}
	
		int? fTopalID;
		public int? TopalID {
			get
			{
				return fTopalID;
			}
			set
			{
				SetPropertyValue("TopalID", ref fTopalID, value);
			}
		}
	
		Guid? fTopalGUID;
		public Guid? TopalGUID {
			get
			{
				return fTopalGUID;
			}
			set
			{
				SetPropertyValue("TopalGUID", ref fTopalGUID, value);
			}
		}

		public sal_kstsichtweisen(DevExpress.Xpo.Session session)
			: base(session)
		{
		}
		public sal_kstsichtweisen()
			: base(Session.DefaultSession)
		{
		}

		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}

	}

	/// <summary>
	/// Composite key of a number and a sal_firma reference, exposed as auto-properties whose
	/// Persistent attributes fix the column names Key_Lohnart and FK_Firma.
	/// </summary>
	public struct LohnartenKey
	{
		/// <summary>
		/// Fills both parts of the key; a default-constructed key instead has Key_Lohnart 0 and
		/// FK_Firma null.
		/// </summary>
		public LohnartenKey(int key, sal_firma firma)
		{
			Key_Lohnart = key;
			FK_Firma = firma;
		}

		[Persistent("Key_Lohnart")]
		public int Key_Lohnart { set; get; }

		[Persistent("FK_Firma")]
		public sal_firma FK_Firma { set; get; }
	}

}
