/*
 * Persists one sal_lohnlaeufe row through XPO as an XPLiteObject, linked to a sal_firma, with a
 * bezeichnung, a lohnarten string, a date range and insert audit data. Setters notify only on a
 * real change. Getters return stored values as they are, with no SecureTrim, unlike sal_firma.
 */
using System;
using DevExpress.Xpo;
using Commons;

namespace MIVORIO.BIZ
{
	///<summary>
	/// Caption: sal_lohnlaeufe
	///</summary>
	public class sal_lohnlaeufe : XPLiteObject
	{
		#region Fields
		
		private int fkey_lohnlauf;
		private sal_firma ffk_firma;
		private string fbezeichnung;
		private string flohnarten;
		/// <summary>
		/// These dates are non-nullable, so unset ones read DateTime.MinValue, not null as in
		/// sal_firma.
		/// </summary>
		private DateTime ffromdate;
		private DateTime ftodate;
		private DateTime finsertdate;
		private string finsertuser;
		private string finsertmachine;
		#endregion Fields
		#region Properties
		/// <summary>
		/// A plain [Key] is not generated; callers must supply key_lohnlauf.
		/// </summary>
		[Key]public int key_lohnlauf
		{
			get { return fkey_lohnlauf; }
			set { SetPropertyValue("key_lohnlauf", ref fkey_lohnlauf, value); }
		}
		public sal_firma fk_firma
		{
			get { return ffk_firma; }
			set
			{
				sal_firma fk_firmaOld = ffk_firma;
				// Skipping an unchanged reference avoids a needless OnChanged and keeps the object
				// unmodified.
				if(fk_firmaOld == value)
					return;
				ffk_firma = value;
				OnChanged("fk_firma", fk_firmaOld, value);
			}
		}
		public string bezeichnung
		{
			get { return fbezeichnung; }
			set { SetPropertyValue("bezeichnung", ref fbezeichnung, value); }
		}
		/// <summary>
		/// Held as one string; nothing in this class splits or checks its content.
		/// </summary>
		public string lohnarten
		{
			get { return flohnarten; }
			set { SetPropertyValue("lohnarten", ref flohnarten, value); }
		}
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
		public DateTime insertdate
		{
			get { return finsertdate; }
			set { SetPropertyValue("insertdate", ref finsertdate, value); }
		}
		public string insertuser
		{
			get { return finsertuser; }
			set { SetPropertyValue("insertuser", ref finsertuser, value); }
		}
		public string insertmachine
		{
			get { return finsertmachine; }
			set { SetPropertyValue("insertmachine", ref finsertmachine, value); }
		}
		#endregion Properties
		public sal_lohnlaeufe(Session session) : base(session) {}
		public sal_lohnlaeufe() : base(Session.DefaultSession) {}
		/// <summary>
		/// XPO calls this only for new objects, and it only calls base, so no defaults are set
		/// here.
		/// </summary>
		public override void AfterConstruction() { base.AfterConstruction(); }
	}
}
