/*
 * Persists a title record through XPO with an integer key, a soft-delete flag, four name columns
 * and an abbreviation. Each setter goes through SetPropertyValue so the session tracks the change,
 * and each string getter returns its field passed through SecureTrim.
 */
using DevExpress.Xpo;
using Commons;

namespace MIVORIO.BIZ
{
	///<summary>
	/// Caption: sal_Titel
	///</summary>
	public class sal_Titel : XPLiteObject
	{
		#region Fields
		
		/// <summary>
		/// Set by the caller: a plain Key without auto-generation means XPO does not assign it, so
		/// new titles left at 0 would all share key 0.
		/// </summary>
		private int fKey_Titel;
		/// <summary>
		/// Soft-delete flag; the setter reports the change under the property name
		/// Deleted.
		/// </summary>
		private bool _deleted;
		private string fBezeichnung0;
		private string fBezeichnung1;
		private string fBezeichnung2;
		private string fBezeichnung3;
		private string fkuerzel;
		#endregion Fields
		#region Properties
		[Key]public int Key_Titel
		{
			get { return fKey_Titel; }
			set { SetPropertyValue("Key_Titel", ref fKey_Titel, value); }
		}
		///<summary> 
		/// Provide BackingField
		///</summary> 
		public bool Deleted
		{
			get { return _deleted; }
			set { SetPropertyValue("Deleted", ref _deleted, value); }
		}
		/// <summary>
		/// Title name in four languages, indexed 0 to 3.
		/// </summary>
		public string Bezeichnung0
		{
			// The setter stores the value as given and only the getter applies SecureTrim, so the
			// field can hold text that the property never returns.
			get { return fBezeichnung0.SecureTrim(); }
			set { SetPropertyValue("Bezeichnung0", ref fBezeichnung0, value); }
		}
		public string Bezeichnung1
		{
			get { return fBezeichnung1.SecureTrim(); }
			set { SetPropertyValue("Bezeichnung1", ref fBezeichnung1, value); }
		}
		public string Bezeichnung2
		{
			get { return fBezeichnung2.SecureTrim(); }
			set { SetPropertyValue("Bezeichnung2", ref fBezeichnung2, value); }
		}
		public string Bezeichnung3
		{
			get { return fBezeichnung3.SecureTrim(); }
			set { SetPropertyValue("Bezeichnung3", ref fBezeichnung3, value); }
		}
		public string kuerzel
		{
			get { return fkuerzel.SecureTrim(); }
			set { SetPropertyValue("kuerzel", ref fkuerzel, value); }
		}
		#endregion Properties
		public sal_Titel(Session session) : base(session) {}
		public sal_Titel() : base(Session.DefaultSession) {}
		public override void AfterConstruction() { base.AfterConstruction(); }
	}
}
