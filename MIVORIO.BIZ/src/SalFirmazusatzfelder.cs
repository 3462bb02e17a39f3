/*
 * Persists one numbered extra field of a company as an XPO lite object keyed by the sal_firma and
 * the field number, both set by the caller. It carries four Bezeichnung and four Kommentar
 * variants behind the I18n interfaces, an optional numeric value, a validity range and insert
 * audit fields. Reads of the text properties pass through SecureTrim, and every write goes through
 * SetPropertyValue so XPO tracks the change.
 */
using System;
using Commons;
using Commons.API.i18n;
using DevExpress.Utils;
using DevExpress.Xpo;


namespace MIVORIO.BIZ
{
    public struct FirmazusatzfelderKey
    {
		[Persistent("fk_firma")]
		public sal_firma fk_firma;
		[Persistent("zusatzfeldnr")]
		public int zusatzfeldnr;

		/// <summary>
		/// Guard rejects a null company before either field is set. A key built through this
		/// constructor therefore always references a company, while the default struct value has
		/// none.
		/// </summary>
		public FirmazusatzfelderKey(sal_firma fk_firma, int zusatzfeldnr)
		{
			Guard.ArgumentNotNull(fk_firma, "fk_firma");

			this.fk_firma = fk_firma;
			this.zusatzfeldnr = zusatzfeldnr;
		}
    }

    public class sal_firmazusatzfelder : XPLiteObject, I18nBezeichnung, I18nKommentar
	{
		[Key(AutoGenerate = false)]
		[Persistent]
		public FirmazusatzfelderKey key;

		private string _bezeichnung0;
		/// <summary>
		/// The Bezeichnung variants use varchar(200) and the Kommentar variants varchar(500). Each
		/// column type is set explicitly through DbType, so neither falls back to XPO's default
		/// string size.
		/// </summary>
		[DbType("varchar(200)")]
		public string Bezeichnung0
		{
			get { return _bezeichnung0.SecureTrim(); }
			set { SetPropertyValue("Bezeichnung0", ref _bezeichnung0, value); }
		}

		private string _bezeichnung1;
		[DbType("varchar(200)")]
		public string Bezeichnung1
		{
			get { return _bezeichnung1.SecureTrim(); }
			set { SetPropertyValue("Bezeichnung1", ref _bezeichnung1, value); }
		}

		private string _bezeichnung2;
		[DbType("varchar(200)")]
		public string Bezeichnung2
		{
			get { return _bezeichnung2.SecureTrim(); }
			set { SetPropertyValue("Bezeichnung2", ref _bezeichnung2, value); }
		}

		private string _bezeichnung3;
		[DbType("varchar(200)")]
		public string Bezeichnung3
		{
			get { return _bezeichnung3.SecureTrim(); }
			set { SetPropertyValue("Bezeichnung3", ref _bezeichnung3, value); }
		}

		private string _kommentar0;
		[DbType("varchar(500)")]
		public string Kommentar0
		{
			get { return _kommentar0.SecureTrim(); }
			set { SetPropertyValue("Kommentar0", ref _kommentar0, value); }
		}

		private string _kommentar1;
		[DbType("varchar(500)")]
		public string Kommentar1
		{
			get { return _kommentar1.SecureTrim(); }
			set { SetPropertyValue("Kommentar1", ref _kommentar1, value); }
		}

		private string _kommentar2;
		[DbType("varchar(500)")]
		public string Kommentar2
		{
			get { return _kommentar2.SecureTrim(); }
			set { SetPropertyValue("Kommentar2", ref _kommentar2, value); }
		}

		private string _kommentar3;
		[DbType("varchar(500)")]
		public string Kommentar3
		{
			get { return _kommentar3.SecureTrim(); }
			set { SetPropertyValue("Kommentar3", ref _kommentar3, value); }
		}

		/// <summary>
		/// wert is nullable here, so a field without a numeric value stays null rather than 0.
		/// </summary>
		private double? fwert;
		public double? wert
		{
			get { return fwert; }
			set { SetPropertyValue("wert", ref fwert, value); }
		}

		private DateTime? ffromdate;
		public DateTime? fromdate
		{
			get { return ffromdate; }
			set { SetPropertyValue("fromdate", ref ffromdate, value); }
		}

		private DateTime? ftodate;
		public DateTime? todate
		{
			get { return ftodate; }
			set { SetPropertyValue("todate", ref ftodate, value); }
		}

		private DateTime? finsertdate;
		public DateTime? insertdate
		{
			get { return finsertdate; }
			set { SetPropertyValue("insertdate", ref finsertdate, value); }
		}

		/// <summary>
		/// Size(10) and Size(32) below fix the lengths of the audit user and machine columns. Their
		/// getters return the stored text passed through SecureTrim.
		/// </summary>
		[Size(10)]
		private string finsertuser;
		public string insertuser
		{
			get { return finsertuser.SecureTrim(); }
			set { SetPropertyValue("insertuser", ref finsertuser, value); }
		}

		[Size(32)]
		private string finsertmachine;
		public string insertmachine
		{
			get { return finsertmachine.SecureTrim(); }
			set { SetPropertyValue("insertmachine", ref finsertmachine, value); }
		}

		/// <summary>
		/// The session overload places the object in a given session; the parameterless constructor
		/// uses XPO's default session.
		/// </summary>
		public sal_firmazusatzfelder(Session session) : base(session) {}
        public sal_firmazusatzfelder() : base(DefaultSession) {}

        /// <summary>
        /// XPO calls this only when it creates a new object, not when it loads one. For now it only
        /// runs the base logic.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
