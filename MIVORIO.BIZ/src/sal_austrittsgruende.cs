/*
 * Maps four database tables to DevExpress XPO persistent classes: exit reasons, company payroll
 * runs, payroll periods that each point to one run, and block reasons. Every setter goes through
 * XPO change tracking, either SetPropertyValue or, for the two object references, an explicit
 * OnChanged call, so the session sees the modified fields when it saves. String getters return the
 * stored field passed through SecureTrim, while the field itself keeps the value as it was set.
 * Each class can be built on a given Session or on Session.DefaultSession, and new instances pass
 * through AfterConstruction.
 */
namespace MIVORIO.BIZ
{
	using System;
	using DevExpress.Xpo;
	using Commons;
	using MIVORIO.BIZ.Dao;

	/// <summary>
	/// Lookup row for exit reasons with four numbered descriptions, a short code, a validity range
	/// and insert audit fields; as an XPLiteObject it carries no optimistic-locking or
	/// deferred-deletion columns.
	/// </summary>
	public class sal_austrittsgruende : XPLiteObject
	{
		int fkey_austrittsgrund;
		/// <summary>
		/// Key without AutoGenerate, so XPO does not generate the value and it must be assigned
		/// before the object is saved.
		/// </summary>
		[Key]
		public int key_austrittsgrund
		{
			get { return fkey_austrittsgrund; }
			// The name passed to SetPropertyValue must match the property name so XPO records the
			// change against the right member; the field keeps the raw value and only the getter
			// applies SecureTrim.
			set { SetPropertyValue("key_austrittsgrund", ref fkey_austrittsgrund, value); }
		}
		string fbezeichnung0;
		public string bezeichnung0
		{
			get { return fbezeichnung0.SecureTrim(); }
			set { SetPropertyValue("bezeichnung0", ref fbezeichnung0, value); }
		}
		string fbezeichnung1;
		public string bezeichnung1
		{
			get { return fbezeichnung1.SecureTrim(); }
			set { SetPropertyValue("bezeichnung1", ref fbezeichnung1, value); }
		}
		string fbezeichnung2;
		public string bezeichnung2
		{
			get { return fbezeichnung2.SecureTrim(); }
			set { SetPropertyValue("bezeichnung2", ref fbezeichnung2, value); }
		}
		string fbezeichnung3;
		public string bezeichnung3
		{
			get { return fbezeichnung3.SecureTrim(); }
			set { SetPropertyValue("bezeichnung3", ref fbezeichnung3, value); }
		}
		string fkuerzel;
		public string kuerzel
		{
			get { return fkuerzel.SecureTrim(); }
			set { SetPropertyValue("kuerzel", ref fkuerzel, value); }
		}
		/// <summary>
		/// Non-nullable, so a row with no start or end date holds DateTime.MinValue rather than
		/// null; todate follows the same rule.
		/// </summary>
		DateTime ffromdate;
		public DateTime fromdate
		{
			get { return ffromdate; }
			set { SetPropertyValue("fromdate", ref ffromdate, value); }
		}
		DateTime ftodate;
		public DateTime todate
		{
			get { return ftodate; }
			set { SetPropertyValue("todate", ref ftodate, value); }
		}
		DateTime finsertdate;
		public DateTime insertdate
		{
			get { return finsertdate; }
			set { SetPropertyValue("insertdate", ref finsertdate, value); }
		}
		string finsertuser;
		public string insertuser
		{
			get { return finsertuser.SecureTrim(); }
			set { SetPropertyValue("insertuser", ref finsertuser, value); }
		}
		string finsertmachine;
		public string insertmachine
		{
			get { return finsertmachine.SecureTrim(); }
			set { SetPropertyValue("insertmachine", ref finsertmachine, value); }
		}
		/// <summary>
		/// Kept as a plain column; nothing in this class filters rows by it.
		/// </summary>
		bool _deleted;
		public bool deleted
		{
			get { return _deleted; }
			set { SetPropertyValue("deleted", ref _deleted, value); }
		}

		public sal_austrittsgruende(Session session) : base(session) { }
		/// <summary>
		/// Binds the object to the shared Session.DefaultSession, so objects created this way are
		/// loaded and saved through that session rather than one chosen by the caller.
		/// </summary>
		public sal_austrittsgruende() : base(Session.DefaultSession) { }
		/// <summary>
		/// XPO calls this only for newly created objects, not for objects loaded from the database;
		/// here it adds nothing to the base behaviour.
		/// </summary>
		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}
	}
	/// <summary>
	/// Payroll run row with several dates, flags stored as ints, a lohncode, a link to its year
	/// object, four descriptions and four short codes; it derives from BaseMDO&lt;int&gt; instead
	/// of XPLiteObject and exposes its key through Id.
	/// </summary>
	public class sal_firmaLohnlaeufe : MIVORIO.BIZ.Dao.BaseMDO<int>, Commons.API.i18n.I18nKürzel, Commons.API.i18n.I18nBezeichnung
	{
		int fkey_Lohnlauf;
		[Key]
		public int key_Lohnlauf
		{
			get { return fkey_Lohnlauf; }
			set { SetPropertyValue("key_Lohnlauf", ref fkey_Lohnlauf, value); }
		}
		/// <summary>
		/// Id reads and writes the same field as key_Lohnlauf, but its setter assigns the field
		/// directly, so setting Id raises no change notification while setting key_Lohnlauf does.
		/// </summary>
		public override int Id { get { return fkey_Lohnlauf; } set { fkey_Lohnlauf = value; } }
		/// <summary>
		/// The template link and fk_eigenelohnlaeufe are nullable ints rather than object
		/// references, so XPO loads no object for them and null means no link.
		/// </summary>
		int? _fk_lohnlauf_template;
		public int? FK_lohnlauf_template
		{
			get { return _fk_lohnlauf_template; }
			set { SetPropertyValue("FK_lohnlauf_template", ref _fk_lohnlauf_template, value); }
		}
		DateTime fbetrifftdatum;
		public DateTime betrifftdatum
		{
			get { return fbetrifftdatum; }
			set { SetPropertyValue("betrifftdatum", ref fbetrifftdatum, value); }
		}
		DateTime fabrechnungsdatum;
		public DateTime abrechnungsdatum
		{
			get { return fabrechnungsdatum; }
			set { SetPropertyValue("abrechnungsdatum", ref fabrechnungsdatum, value); }
		}
		DateTime funterschriftsdatum;
		public DateTime unterschriftsdatum
		{
			get { return funterschriftsdatum; }
			set { SetPropertyValue("unterschriftsdatum", ref funterschriftsdatum, value); }
		}
		DateTime fvalutadatum;
		public DateTime valutadatum
		{
			get { return fvalutadatum; }
			set { SetPropertyValue("valutadatum", ref fvalutadatum, value); }
		}
		string fberechnet_von;
		public string berechnet_von
		{
			get { return fberechnet_von.SecureTrim(); }
			set { SetPropertyValue("berechnet_von", ref fberechnet_von, value); }
		}
		DateTime fberechnet_am;
		public DateTime berechnet_am
		{
			get { return fberechnet_am; }
			set { SetPropertyValue("berechnet_am", ref fberechnet_am, value); }
		}
		string ferfasstVon;
		public string erfasstVon
		{
			get { return ferfasstVon.SecureTrim(); }
			set { SetPropertyValue("erfasstVon", ref ferfasstVon, value); }
		}
		DateTime ferfasstAm;
		public DateTime erfasstAm
		{
			get { return ferfasstAm; }
			set { SetPropertyValue("erfasstAm", ref ferfasstAm, value); }
		}
		DateTime ffibudatum;
		public DateTime fibudatum
		{
			get { return ffibudatum; }
			set { SetPropertyValue("fibudatum", ref ffibudatum, value); }
		}
		/// <summary>
		/// aktiv, gesperrt and visible are int columns, not bool, so code reading them compares
		/// numbers.
		/// </summary>
		int faktiv;
		public int aktiv
		{
			get { return faktiv; }
			set { SetPropertyValue("aktiv", ref faktiv, value); }
		}
		int fgesperrt;
		public int gesperrt
		{
			get { return fgesperrt; }
			set { SetPropertyValue("gesperrt", ref fgesperrt, value); }
		}
		int fvisible;
		public int visible
		{
			get { return fvisible; }
			set { SetPropertyValue("visible", ref fvisible, value); }
		}
		int fsortkey;
		public int sortkey
		{
			get { return fsortkey; }
			set { SetPropertyValue("sortkey", ref fsortkey, value); }
		}
		int flohncode;
		public int lohncode
		{
			get { return flohncode; }
			set { SetPropertyValue("lohncode", ref flohncode, value); }
		}
		DateTime ffixdatum;
		public DateTime fixdatum
		{
			get { return ffixdatum; }
			set { SetPropertyValue("fixdatum", ref ffixdatum, value); }
		}
		/// <summary>
		/// Reference to the year object; XPO stores that object's key in the fk_jahr column and
		/// hands back the object when the property is read.
		/// </summary>
		sal_firmaLohnlaufjahr ffk_jahr;
		public sal_firmaLohnlaufjahr fk_jahr
		{
			get { return ffk_jahr; }
			set
			{
				// Assigning the same instance returns before OnChanged, so no change is recorded;
				// any other value, including null, replaces the field and passes old and new
				// values to OnChanged, which marks the member modified.
				sal_firmaLohnlaufjahr oldValue = ffk_jahr;
				if (ReferenceEquals(oldValue, value))
					return;
				ffk_jahr = value;
				OnChanged("fk_jahr", oldValue, value);
			}
		}
		int? ffk_eigenelohnlaeufe;
		public int? fk_eigenelohnlaeufe
		{
			get { return ffk_eigenelohnlaeufe; }
			set { SetPropertyValue("fk_eigenelohnlaeufe", ref ffk_eigenelohnlaeufe, value); }
		}
		int flohnlauftyp;
		public int lohnlauftyp
		{
			get { return flohnlauftyp; }
			set { SetPropertyValue("lohnlauftyp", ref flohnlauftyp, value); }
		}

		string _bezeichnung0;
		/// <summary>
		/// Maps to a varchar(50) column; the four Bezeichnung columns differ only in their numeric
		/// suffix.
		/// </summary>
		[DbType("varchar(50)")]
		public string Bezeichnung0
		{
			get { return _bezeichnung0.SecureTrim(); }
			set { SetPropertyValue("Bezeichnung0", ref _bezeichnung0, value); }
		}
		string _bezeichnung1;
		[DbType("varchar(50)")]
		public string Bezeichnung1
		{
			get { return _bezeichnung1.SecureTrim(); }
			set { SetPropertyValue("Bezeichnung1", ref _bezeichnung1, value); }
		}
		string _bezeichnung2;
		[DbType("varchar(50)")]
		public string Bezeichnung2
		{
			get { return _bezeichnung2.SecureTrim(); }
			set { SetPropertyValue("Bezeichnung2", ref _bezeichnung2, value); }
		}
		string _bezeichnung3;
		[DbType("varchar(50)")]
		public string Bezeichnung3
		{
			get { return _bezeichnung3.SecureTrim(); }
			set { SetPropertyValue("Bezeichnung3", ref _bezeichnung3, value); }
		}
		string _kuerzel0;
		/// <summary>
		/// Persistent gives the column the ASCII name kuerzel0 while the property keeps the umlaut;
		/// SetPropertyValue still uses the property name Kürzel0, not the column name, and
		/// varchar(10) bounds the stored code length.
		/// </summary>
		[Persistent("kuerzel0"), DbType("varchar(10)")]
		public string Kürzel0
		{
			get { return _kuerzel0.SecureTrim(); }
			set { SetPropertyValue("Kürzel0", ref _kuerzel0, value); }
		}
		string _kuerzel1;
		[Persistent("kuerzel1"), DbType("varchar(10)")]
		public string Kürzel1
		{
			get { return _kuerzel1.SecureTrim(); }
			set { SetPropertyValue("Kürzel1", ref _kuerzel1, value); }
		}
		string _kuerzel2;
		[Persistent("kuerzel2"), DbType("varchar(10)")]
		public string Kürzel2
		{
			get { return _kuerzel2.SecureTrim(); }
			set { SetPropertyValue("Kürzel2", ref _kuerzel2, value); }
		}
		string _kuerzel3;
		[Persistent("kuerzel3"), DbType("varchar(10)")]
		public string Kürzel3
		{
			get { return _kuerzel3.SecureTrim(); }
			set { SetPropertyValue("Kürzel3", ref _kuerzel3, value); }
		}
		public sal_firmaLohnlaeufe(Session session) : base(session) { }
		public sal_firmaLohnlaeufe() : base(Session.DefaultSession) { }
		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}
	}
	/// <summary>
	/// Payroll period row: a Von to Bis date span belonging to one run through fk_lohnlauf, with
	/// calculation and entry audit fields, a lohncodewert and a schedulefarbe integer; unlike the
	/// run class it implements only the description interface.
	/// </summary>
	public class sal_firmaLohnperioden : XPLiteObject, Commons.API.i18n.I18nBezeichnung
	{
		int fkey_Lohnperiode;
		[Key]
		public int key_Lohnperiode
		{
			get { return fkey_Lohnperiode; }
			set { SetPropertyValue("key_Lohnperiode", ref fkey_Lohnperiode, value); }
		}
		sal_firmaLohnlaeufe ffk_lohnlauf;
		public sal_firmaLohnlaeufe fk_lohnlauf
		{
			get { return ffk_lohnlauf; }
			set
			{
				// Same pattern as fk_jahr in the run class: the identical instance is ignored,
				// anything else is stored and reported through OnChanged.
				sal_firmaLohnlaeufe oldValue = ffk_lohnlauf;
				if (ReferenceEquals(oldValue, value))
					return;
				ffk_lohnlauf = value;
				OnChanged("fk_lohnlauf", oldValue, value);
			}
		}
		string fkuerzel;
		public string kuerzel
		{
			get { return fkuerzel.SecureTrim(); }
			set { SetPropertyValue("kuerzel", ref fkuerzel, value); }
		}
		/// <summary>
		/// Von and Bis have independent setters; nothing here checks that Von is not later than
		/// Bis.
		/// </summary>
		DateTime fVon;
		public DateTime Von
		{
			get { return fVon; }
			set { SetPropertyValue("Von", ref fVon, value); }
		}
		DateTime fBis;
		public DateTime Bis
		{
			get { return fBis; }
			set { SetPropertyValue("Bis", ref fBis, value); }
		}
		string fberechnet_von;
		public string berechnet_von
		{
			get { return fberechnet_von.SecureTrim(); }
			set { SetPropertyValue("berechnet_von", ref fberechnet_von, value); }
		}
		DateTime fberechnet_am;
		public DateTime berechnet_am
		{
			get { return fberechnet_am; }
			set { SetPropertyValue("berechnet_am", ref fberechnet_am, value); }
		}
		string ferfasstVon;
		public string erfasstVon
		{
			get { return ferfasstVon.SecureTrim(); }
			set { SetPropertyValue("erfasstVon", ref ferfasstVon, value); }
		}
		DateTime ferfasstAm;
		public DateTime erfasstAm
		{
			get { return ferfasstAm; }
			set { SetPropertyValue("erfasstAm", ref ferfasstAm, value); }
		}
		int fvisible;
		public int visible
		{
			get { return fvisible; }
			set { SetPropertyValue("visible", ref fvisible, value); }
		}
		int fsortkey;
		public int sortkey
		{
			get { return fsortkey; }
			set { SetPropertyValue("sortkey", ref fsortkey, value); }
		}
		int flohncodewert;
		public int lohncodewert
		{
			get { return flohncodewert; }
			set { SetPropertyValue("lohncodewert", ref flohncodewert, value); }
		}
		/// <summary>
		/// Stored as a plain int; no conversion to a colour type happens in this class.
		/// </summary>
		int fschedulefarbe;
		public int schedulefarbe
		{
			get { return fschedulefarbe; }
			set { SetPropertyValue("schedulefarbe", ref fschedulefarbe, value); }
		}

		string _bezeichnung0;
		[DbType("varchar(50)")]
		public string Bezeichnung0
		{
			get { return _bezeichnung0.SecureTrim(); }
			set { SetPropertyValue("Bezeichnung0", ref _bezeichnung0, value); }
		}
		string _bezeichnung1;
		[DbType("varchar(50)")]
		public string Bezeichnung1
		{
			get { return _bezeichnung1.SecureTrim(); }
			set { SetPropertyValue("Bezeichnung1", ref _bezeichnung1, value); }
		}
		string _bezeichnung2;
		[DbType("varchar(50)")]
		public string Bezeichnung2
		{
			get { return _bezeichnung2.SecureTrim(); }
			set { SetPropertyValue("Bezeichnung2", ref _bezeichnung2, value); }
		}
		string _bezeichnung3;
		[DbType("varchar(50)")]
		public string Bezeichnung3
		{
			get { return _bezeichnung3.SecureTrim(); }
			set { SetPropertyValue("Bezeichnung3", ref _bezeichnung3, value); }
		}
		public sal_firmaLohnperioden(Session session) : base(session) { }
		public sal_firmaLohnperioden() : base(Session.DefaultSession) { }
		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}
	}
	/// <summary>
	/// Lookup row for block reasons with a deleted flag, a short code and four descriptions; unlike
	/// the exit reasons it has no validity dates or insert audit fields.
	/// </summary>
	public class sal_gesperrtgruende : XPLiteObject
	{
		int fkey_gesperrtgrund;
		[Key]
		public int key_gesperrtgrund
		{
			get { return fkey_gesperrtgrund; }
			set { SetPropertyValue("key_gesperrtgrund", ref fkey_gesperrtgrund, value); }
		}
		bool _deleted;
		public bool deleted
		{
			get { return _deleted; }
			set { SetPropertyValue("deleted", ref _deleted, value); }
		}
		string fkuerzel;
		public string kuerzel
		{
			get { return fkuerzel.SecureTrim(); }
			set { SetPropertyValue("kuerzel", ref fkuerzel, value); }
		}
		string fbezeichnung0;
		public string bezeichnung0
		{
			get { return fbezeichnung0.SecureTrim(); }
			set { SetPropertyValue("bezeichnung0", ref fbezeichnung0, value); }
		}
		string fbezeichnung1;
		public string bezeichnung1
		{
			get { return fbezeichnung1.SecureTrim(); }
			set { SetPropertyValue("bezeichnung1", ref fbezeichnung1, value); }
		}
		string fbezeichnung2;
		public string bezeichnung2
		{
			get { return fbezeichnung2.SecureTrim(); }
			set { SetPropertyValue("bezeichnung2", ref fbezeichnung2, value); }
		}
		string fbezeichnung3;
		public string bezeichnung3
		{
			get { return fbezeichnung3.SecureTrim(); }
			set { SetPropertyValue("bezeichnung3", ref fbezeichnung3, value); }
		}

		public sal_gesperrtgruende(Session session) : base(session) { }
		public sal_gesperrtgruende() : base(Session.DefaultSession) { }
		/// <summary>
		/// Only forwards to the base, as in the other three classes.
		/// </summary>
		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}
	}
}
