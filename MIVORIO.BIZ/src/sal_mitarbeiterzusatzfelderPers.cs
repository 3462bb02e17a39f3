/*
 * Persists an additional-field value tied directly to a sal_mitarbeiter, whereas
 * sal_mitarbeiterzusatzfelder keys the same layout by sal_xxmitarbeiterstelle. Each row holds
 * numeric, text, date and hidden value slots, a validity range and insert audit values. All of
 * them are set through SetPropertyValue and read back unchanged, with no trimming.
 */
using System;
using DevExpress.Xpo;
using Commons;

namespace MIVORIO.BIZ
{
	/// <summary>
	/// Employee reference plus field number; the constructor copies both parts in unchecked, so a
	/// null employee is accepted here.
	/// </summary>
	public struct MitarbeiterzusatzfelderPersKey
	{
		[Persistent( "fk_mitarbeiter" )]
		public sal_mitarbeiter fk_mitarbeiter;
		[Persistent( "perszusatzfeldnr" )]
		public int perszusatzfeldnr;

		public MitarbeiterzusatzfelderPersKey(sal_mitarbeiter ma, int feldnr)
		{
			fk_mitarbeiter = ma;
			perszusatzfeldnr = feldnr;
		}
	}

    
	public class sal_mitarbeiterzusatzfelderPers : XPLiteObject
	{
		/// <summary>
		/// Key(false) leaves key generation to the caller, who must fill in key before the object
		/// is saved.
		/// </summary>
		[Key( false )]
		[Persistent()]
		public MitarbeiterzusatzfelderPersKey key;
		/// <summary>
		/// All value slots start as null, and setting one does not clear the others.
		/// </summary>
		private System.Nullable<double> fwertnumerisch = default;
		private string fwerttext = default;
		private System.Nullable<System.DateTime> fwertdatum = default;
		private System.Nullable<double> fwerthidden = default;
		/// <summary>
		/// fromdate and todate are stored independently; no check keeps fromdate before todate.
		/// </summary>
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
		/// Attaches the object to the caller's session; the parameterless constructor uses
		/// Session.DefaultSession.
		/// </summary>
		public sal_mitarbeiterzusatzfelderPers( Session session ) : base( session ) { }

		
		public sal_mitarbeiterzusatzfelderPers() : base( DevExpress.Xpo.Session.DefaultSession ) { }

		/// <summary>
		/// XPO calls this for new objects, not for loaded ones; it adds nothing to the base
		/// behaviour.
		/// </summary>
		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}
	}
}
