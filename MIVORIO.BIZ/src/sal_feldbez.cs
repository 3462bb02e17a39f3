/*
 * Maps one persisted row of per-company field labels through DevExpress XPO. A row has a two-part
 * key of field number and company, four numbered label strings, GUI field and help ids, a validity
 * range and insert audit values. Every setter goes through SetPropertyValue, which records a
 * change and raises notification only when the value differs. Getters return the stored value
 * untouched.
 */
using System;
using DevExpress.Xpo;
using Commons;
using Commons.API.i18n;

namespace MIVORIO.BIZ
{
	/// <summary>
	/// Value-type compound key: assigning it copies both members, so changing one part of a stored
	/// key means assigning a whole new struct.
	/// </summary>
	public struct FeldbezKey
	{
		[Persistent( "key_feld" )]
		public int key_feld;
		[Persistent( "fk_firma" )]
		public sal_firma fk_firma;

		/// <summary>
		/// Feld is nullable only at the call site, because the cast to int throws
		/// InvalidOperationException when it has no value. For example, FeldbezKey(null, f) fails,
		/// while FeldbezKey(7, f) yields key_feld 7.
		/// </summary>
		public FeldbezKey(Nullable<int> Feld, sal_firma Firma)
		{
			key_feld = (int)Feld;
			fk_firma = Firma;
		}
	}

	public class sal_feldbez : XPLiteObject, I18nBezeichnung
	{
		/// <summary>
		/// Key(false) means XPO generates no key, so key must be filled in before the object is
		/// first saved.
		/// </summary>
		[Key( false )]
		[Persistent()]
		public FeldbezKey key;
		private string fbezeichnung0 = default;
		private string fbezeichnung1 = default;
		private string fbezeichnung2 = default;
		private string fbezeichnung3 = default;

		private int fGuiFeldID = 0;
		private Nullable<int> fGuiHelpID = default;
		private System.Nullable<System.DateTime> ffromdate = default;
		private System.Nullable<System.DateTime> ftodate = default;
		private System.Nullable<DateTime> finsertdate = default;
		private string finsertuser = default;
		private string finsertmachine = default;

		/// <summary>
		/// Only a session constructor exists, so every instance is bound to a caller-supplied
		/// session.
		/// </summary>
		public sal_feldbez( Session session ) : base( session ) { }

		[Persistent( "bezeichnung0" )]
		public string Bezeichnung0
		{
			get
			{
				return fbezeichnung0;
			}
			set
			{
				SetPropertyValue<string>("bezeichnung0", ref fbezeichnung0, value);
			}
		}

		[Persistent( "bezeichnung1" )]
		public string Bezeichnung1
		{
			get
			{
				return fbezeichnung1;
			}
			set
			{
				SetPropertyValue<string>("bezeichnung1", ref fbezeichnung1, value);
			}
		}

		[Persistent( "bezeichnung2" )]
		public string Bezeichnung2
		{
			get
			{
				return fbezeichnung2;
			}
			set
			{
				SetPropertyValue<string>("bezeichnung2", ref fbezeichnung2, value);
			}
		}

		[Persistent( "bezeichnung3" )]
		public string Bezeichnung3
		{
			get
			{
				return fbezeichnung3;
			}
			set
			{
				SetPropertyValue<string>("bezeichnung3", ref fbezeichnung3, value);
			}
		}

		public int GuiFeldID
		{
			get
			{
				return fGuiFeldID;
			}
			set
			{
				SetPropertyValue<int>("GuiFeldID", ref fGuiFeldID, value);
			}
		}

		public Nullable<int> GuiHelpID
		{
			get
			{
				return fGuiHelpID;
			}
			set
			{
				SetPropertyValue<Nullable<int>>("GuiHelpID", ref fGuiHelpID, value);
			}
		}

		public System.Nullable<System.DateTime> fromdate
		{
			get
			{
				return ffromdate;
			}
			set
			{
				SetPropertyValue<System.Nullable<System.DateTime>>("fromdate", ref ffromdate, value);
			}
		}

		public System.Nullable<System.DateTime> todate
		{
			get
			{
				return ftodate;
			}
			set
			{
				SetPropertyValue<System.Nullable<System.DateTime>>("todate", ref ftodate, value);
			}
		}

		public System.Nullable<DateTime> insertdate
		{
			get
			{
				return finsertdate;
			}
			set
			{
				SetPropertyValue<System.Nullable<DateTime>>("insertdate", ref finsertdate, value);
			}
		}

		public string insertuser
		{
			get
			{
				return finsertuser;
			}
			set
			{
				SetPropertyValue<string>("insertuser", ref finsertuser, value);
			}
		}

		public string insertmachine
		{
			get
			{
				return finsertmachine;
			}
			set
			{
				SetPropertyValue<string>("insertmachine", ref finsertmachine, value);
			}
		}
	}
}
