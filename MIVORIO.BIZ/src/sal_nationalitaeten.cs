/*
 * Maps a nationality lookup row for XPO: a caller-assigned key, names in four indexed columns, an
 * abbreviation, an ISO code, a validity range, insert audit fields and a soft-delete flag. Setters
 * report changes through SetPropertyValue under the string names given. String getters return
 * their field passed through SecureTrim, so reading a property back may not give exactly what was
 * written.
 */
using System;
using DevExpress.Xpo;
using Commons;
using Commons.API.i18n;

namespace MIVORIO.BIZ
{
	///<summary>
	/// Caption: sal_nationalitaeten
	///</summary>
	public class sal_nationalitaeten : XPLiteObject, I18nBezeichnungLowerCase
	{
		#region Fields
		
		private int fkey_nationalitaet;
		private string fbezeichnung0;
		private string fbezeichnung1;
		private string fbezeichnung2;
		private string fbezeichnung3;
		private string fkuerzel;
		/// <summary>
		/// Dates here are non-nullable, so a missing value reads as DateTime.MinValue rather than
		/// null.
		/// </summary>
		private DateTime ffromdate;
		private DateTime ftodate;
		private DateTime finsertdate;
		private string finsertuser;
		private string finsertmachine;
		private string fisoCode;
		private bool fdeleted;
		#endregion Fields
		#region Properties
		/// <summary>
		/// A plain Key without auto-generation: the caller picks the value before saving, and an
		/// insert that reuses a stored key fails.
		/// </summary>
		[Key]public int key_nationalitaet
		{
			get { return fkey_nationalitaet; }
			set { SetPropertyValue("key_nationalitaet", ref fkey_nationalitaet, value); }
		}
		public string bezeichnung0
		{
			get { return fbezeichnung0.SecureTrim(); }
			set { SetPropertyValue("bezeichnung0", ref fbezeichnung0, value); }
		}
		public string bezeichnung1
		{
			get { return fbezeichnung1.SecureTrim(); }
			set { SetPropertyValue("bezeichnung1", ref fbezeichnung1, value); }
		}
		public string bezeichnung2
		{
			get { return fbezeichnung2.SecureTrim(); }
			set { SetPropertyValue("bezeichnung2", ref fbezeichnung2, value); }
		}
		public string bezeichnung3
		{
			get { return fbezeichnung3.SecureTrim(); }
			set { SetPropertyValue("bezeichnung3", ref fbezeichnung3, value); }
		}
		public string kuerzel
		{
			get { return fkuerzel.SecureTrim(); }
			set { SetPropertyValue("kuerzel", ref fkuerzel, value); }
		}
		/// <summary>
		/// Together with todate, marks the period in which the row applies; the setters accept any
		/// pair of dates without comparing them.
		/// </summary>
		public DateTime fromdate
		{
			get { return ffromdate; }
			set { SetPropertyValue("fromdate", ref ffromdate, value); }
		}
		public DateTime todate
		{
			get { return ftodate; }
			set { SetPropertyValue("todate", ref ftodate, value); }
		}
		/// <summary>
		/// Audit fields keep whatever the caller sets; the class fills none of insertdate,
		/// insertuser or insertmachine itself.
		/// </summary>
		public DateTime insertdate
		{
			get { return finsertdate; }
			set { SetPropertyValue("insertdate", ref finsertdate, value); }
		}
		public string insertuser
		{
			get { return finsertuser.SecureTrim(); }
			set { SetPropertyValue("insertuser", ref finsertuser, value); }
		}
		public string insertmachine
		{
			get { return finsertmachine.SecureTrim(); }
			set { SetPropertyValue("insertmachine", ref finsertmachine, value); }
		}
		/// <summary>
		/// The property is named isocode, and the setter reports the change as "isocode"; change
		/// notifications carry that name.
		/// </summary>
		public string isocode
		{
			get { return fisoCode.SecureTrim(); }
			set { SetPropertyValue("isocode", ref fisoCode, value); }
		}
		/// <summary>
		/// Soft-delete flag; the row stays in the table when set.
		/// </summary>
		public bool deleted
		{
			get { return fdeleted; }
			set { SetPropertyValue("deleted", ref fdeleted, value); }
		}
		#endregion Properties
		public sal_nationalitaeten(Session session) : base(session) {}
		/// <summary>
		/// Binds to Session.DefaultSession, so objects made this way join that shared session
		/// rather than one the caller chooses.
		/// </summary>
		public sal_nationalitaeten() : base(Session.DefaultSession) {}
		/// <summary>
		/// Adds no defaults, so new rows start with null strings, a zero key and minimum dates.
		/// </summary>
		public override void AfterConstruction() { base.AfterConstruction(); }
	}
}
