/*
 * Persists one additional-field value through XPO, keyed by a sal_xxmitarbeiterstelle reference
 * and a field number. A row offers four typed value slots (numeric, text, date and a hidden
 * double), plus a validity range and insert audit values. Nothing here forces only one slot to be
 * filled. Getters return stored values as they are, with no trimming.
 */
using System;
using DevExpress.Xpo;
using Commons;

namespace MIVORIO.BIZ
{
	/// <summary>
	/// Compound key of the owning sal_xxmitarbeiterstelle and a field number; the same field number
	/// under two different owners gives two distinct rows.
	/// </summary>
	public struct MitarbeiterzusatzfelderKey
	{
		[Persistent( "fk_Mastelle" )]
		public sal_xxmitarbeiterstelle fk_Mastelle;
		[Persistent( "perszusatzfeldnr" )]
		public int perszusatzfeldnr;

		public MitarbeiterzusatzfelderKey(sal_xxmitarbeiterstelle ma, int feldnr)
		{
			fk_Mastelle = ma;
			perszusatzfeldnr = feldnr;
		}
	}

    
	public class sal_mitarbeiterzusatzfelder : XPLiteObject
	{
		/// <summary>
		/// XPO does not generate this key, so the caller sets both key parts before saving.
		/// </summary>
		[Key( false )]
		[Persistent()]
		public MitarbeiterzusatzfelderKey key;
		/// <summary>
		/// Value slots default to null, so an unset numeric value can be told apart from 0.
		/// </summary>
		private System.Nullable<double> fwertnumerisch = default;
		private string fwerttext = default;
		private System.Nullable<System.DateTime> fwertdatum = default;
		private System.Nullable<double> fwerthidden = default;
		private System.Nullable<System.DateTime> ffromdate = default;
		private System.Nullable<System.DateTime> ftodate = default;
		private System.Nullable<System.DateTime> finsertdate = default;
		private string finsertuser = default;
		private string finsertmachine = default;

		
		public System.Nullable<double> wertnumerisch
		{
			get
			{
				return fwertnumerisch;
			}
			set
			{
				SetPropertyValue<System.Nullable<double>>("wertnumerisch", ref fwertnumerisch, value);
			}
		}
		
		public string werttext
		{
			get
			{
				return fwerttext;
			}
			set
			{
				SetPropertyValue<string>("werttext", ref fwerttext, value);
			}
		}
		
		public System.Nullable<System.DateTime> wertdatum
		{
			get
			{
				return fwertdatum;
			}
			set
			{
				SetPropertyValue<System.Nullable<System.DateTime>>("wertdatum", ref fwertdatum, value);
			}
		}
		
		/// <summary>
		/// Typed as double? like wertnumerisch, so it holds only numbers.
		/// </summary>
		public System.Nullable<double> werthidden
		{
			get
			{
				return fwerthidden;
			}
			set
			{
				SetPropertyValue<System.Nullable<double>>("werthidden", ref fwerthidden, value);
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
		
		public System.Nullable<System.DateTime> insertdate
		{
			get
			{
				return finsertdate;
			}
			set
			{
				SetPropertyValue<System.Nullable<System.DateTime>>("insertdate", ref finsertdate, value);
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

		
		/// <summary>
		/// Binds the row to the given session.
		/// </summary>
		public sal_mitarbeiterzusatzfelder( Session session ) : base( session ) { }

		
		public sal_mitarbeiterzusatzfelder() : base( DevExpress.Xpo.Session.DefaultSession ) { }

		/// <summary>
		/// Runs only for newly created objects and adds nothing beyond the base call.
		/// </summary>
		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}
	}
}
