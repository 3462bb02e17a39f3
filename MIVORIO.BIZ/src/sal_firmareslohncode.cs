/*
 * Persists a company-specific wage code row with DevExpress XPO. A row has a key of wage code
 * number and company, four varchar(50) label columns, a validity range and insert audit values.
 * Text getters pass the stored field through SecureTrim, so a read can differ from what was
 * written, while setters store the raw value through SetPropertyValue.
 */
using System;
using DevExpress.Xpo;
using Commons;
using Commons.API.i18n;

namespace MIVORIO.BIZ
{
	/// <summary>
	/// Compound key shared with sal_firmareslohncodepers; the constructor assigns both members as
	/// given, with no checks on key or Firma.
	/// </summary>
	public struct FirmareslohncodeKey
	{
		[Persistent( "lohncodenr" )]
		public int lohncodenr;
		[Persistent( "fk_firma" )]
		public sal_firma fk_firma;

		public FirmareslohncodeKey(int key, sal_firma Firma)
		{
			lohncodenr = key;
			fk_firma = Firma;
		}
	}

	public class sal_firmareslohncode : XPLiteObject, I18nBezeichnung
	{
		/// <summary>
		/// XPO does not generate this key, so the caller supplies the full key before the first
		/// save.
		/// </summary>
		[Key( false )]
		[Persistent()]
		public FirmareslohncodeKey key;

		private string _bezeichnung0 = default;
		private string _bezeichnung1 = default;
		private string _bezeichnung2 = default;
		private string _bezeichnung3 = default;

		private System.Nullable<System.DateTime> ffromdate = default;
		private System.Nullable<System.DateTime> ftodate = default;
		private System.Nullable<DateTime> finsertdate = default;
		private string finsertuser = default;
		private string finsertmachine = default;

		/// <summary>
		/// DbType fixes the column as varchar(50), but nothing in the setter shortens a longer
		/// value before it is stored.
		/// </summary>
		[DbType( "varchar(50)" )]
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

		[DbType( "varchar(50)" )]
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

		[DbType( "varchar(50)" )]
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

		[DbType( "varchar(50)" )]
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
				return finsertuser.SecureTrim();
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
				return finsertmachine.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("insertmachine", ref finsertmachine, value);
			}
		}

		public sal_firmareslohncode( Session session ) : base( session ) { }

		/// <summary>
		/// Falls back to Session.DefaultSession, tying the object to the process-wide default
		/// session rather than one owned by the caller.
		/// </summary>
		public sal_firmareslohncode() : base( DevExpress.Xpo.Session.DefaultSession ) { }

		/// <summary>
		/// XPO calls this only for newly created objects, not for ones loaded from storage; it does
		/// nothing beyond the base call, so defaults for new rows would belong here.
		/// </summary>
		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}
	}
}
