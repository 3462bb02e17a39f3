/*
 * Maps one sal_abteilungen row to an XPO persistent object. Each property wraps a backing field
 * and writes through SetPropertyValue, so the owning Session sees every change. String getters
 * return the field after SecureTrim, not the raw value. Besides the reference to the owning firm,
 * the row holds four description columns, a short code, an optional validity window, insert audit
 * data and an inaktiv flag.
 */
using System;
using DevExpress.Xpo;
using Commons.API.i18n;
using Commons;

namespace MIVORIO.BIZ
{
	public class sal_abteilungen : XPLiteObject, I18nBezeichnung
	{
        /// <summary>
        /// Reference to the owning sal_firma, stored as a foreign-key column; XPO rejects an
        /// assigned object that belongs to a different Session than this one.
        /// </summary>
        private sal_firma ffk_Firma;
        public sal_firma fk_Firma
        {
			get { return ffk_Firma; }
			set { SetPropertyValue("fk_Firma", ref ffk_Firma, value); }
        }

		private int fkey_abteilung;
		/// <summary>
		/// [Key] without AutoGenerate means XPO assigns no value, so callers must set key_abteilung
		/// before saving, and a reused value collides on the primary key.
		/// </summary>
		[Key]
        public int key_abteilung
        {
			get { return fkey_abteilung; }
			set { SetPropertyValue("key_abteilung", ref fkey_abteilung, value); }
        }

		private string fbezeichnung0;
        /// <summary>
        /// Persistent pins the column name to lower-case bezeichnung0 while the property keeps its
        /// capitalised name, and Bezeichnung1 to Bezeichnung3 follow the same pattern.
        /// </summary>
        [Persistent("bezeichnung0")]
        public string Bezeichnung0
        {
			get { return fbezeichnung0.SecureTrim(); }
			set { SetPropertyValue("Bezeichnung0", ref fbezeichnung0, value); }
        }

		private string fbezeichnung1;
        [Persistent("bezeichnung1")]
        public string Bezeichnung1
        {
			get { return fbezeichnung1.SecureTrim(); }
			set { SetPropertyValue("Bezeichnung1", ref fbezeichnung1, value); }
        }

		private string fbezeichnung2;
        [Persistent("bezeichnung2")]
        public string Bezeichnung2
        {
			get { return fbezeichnung2.SecureTrim(); }
			set { SetPropertyValue("Bezeichnung2", ref fbezeichnung2, value); }
        }

		private string fbezeichnung3;
        [Persistent("bezeichnung3")]
        public string Bezeichnung3
        {
			get { return fbezeichnung3.SecureTrim(); }
			set { SetPropertyValue("Bezeichnung3", ref fbezeichnung3, value); }
        }

		private string fkuerzel;
        public string kuerzel
        {
			get { return fkuerzel.SecureTrim(); }
			set { SetPropertyValue("kuerzel", ref fkuerzel, value); }
        }

		/// <summary>
		/// Both ends of the window are nullable, so an open start or end is stored as NULL rather
		/// than as a sentinel date.
		/// </summary>
		private System.Nullable<System.DateTime> ffromdate;
        public System.Nullable<System.DateTime> fromdate
        {
			get { return ffromdate; }
			set { SetPropertyValue("fromdate", ref ffromdate, value); }
        }

		private System.Nullable<System.DateTime> ftodate;
        public System.Nullable<System.DateTime> todate
        {
			get { return ftodate; }
			set { SetPropertyValue("todate", ref ftodate, value); }
        }

		private System.DateTime finsertdate;
        public System.DateTime insertdate
        {
			get { return finsertdate; }
			set { SetPropertyValue("insertdate", ref finsertdate, value); }
        }

		private string finsertuser;
        public string insertuser
        {
			get { return finsertuser.SecureTrim(); }
			set { SetPropertyValue("insertuser", ref finsertuser, value); }
        }

		private string finsertmachine;
        public string insertmachine
        {
			get { return finsertmachine.SecureTrim(); }
			set { SetPropertyValue("insertmachine", ref finsertmachine, value); }
        }

		private bool finaktiv;
        public bool inaktiv
        {
			get { return finaktiv; }
			set { SetPropertyValue("inaktiv", ref finaktiv, value); }
        }

        public sal_abteilungen(Session session)
			: base(session) { }
		/// <summary>
		/// Binds the object to the static Session.DefaultSession, so linking it to objects from
		/// another Session, such as through fk_Firma, fails in XPO.
		/// </summary>
		public sal_abteilungen() 
			: base(Session.DefaultSession) { }

		/// <summary>
		/// XPO calls this only for objects created in code, never for objects loaded from the
		/// database, so defaults placed here would not overwrite stored values.
		/// </summary>
		public override void AfterConstruction()
		{
			base.AfterConstruction ();
		}
	}
}
