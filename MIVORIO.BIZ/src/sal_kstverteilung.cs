/*
 * Maps a sal_kstverteilung row to an XPO lite object that holds a stammkst number, a prozent
 * value, an optional fromdate/todate range and insert audit columns. The row's identity comes from
 * the KstverteilungKey field, not from a generated id. Every property setter goes through
 * SetPropertyValue, so the session sees the change.
 */
using DevExpress.Xpo;
using System;
using Commons;
using Commons.API.i18n;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ
{
	#region Table sal_kstverteilung
	public class sal_kstverteilung : XPLiteObject
	{
		[Key(false)]
		[Persistent()]
		public KstverteilungKey key;
		
		int fstammkst;
		public int stammkst
		{
			get { return fstammkst; }
			set { SetPropertyValue("stammkst", ref fstammkst, value); }
		}
		
		double fprozent;
		public double prozent
		{
			get { return fprozent; }
			set { SetPropertyValue("prozent", ref fprozent, value); }
		}
		
		/// <summary>
		/// A null fromdate or todate is stored as database NULL, and the order of the two dates is
		/// left to callers.
		/// </summary>
		DateTime? ffromdate = null;
		public DateTime? fromdate
		{
			get { return ffromdate; }
			set { SetPropertyValue("fromdate", ref ffromdate, value); }
		}
		
		DateTime? ftodate = null;
		public DateTime? todate
		{
			get { return ftodate; }
			set { SetPropertyValue("todate", ref ftodate, value); }
		}
		
		/// <summary>
		/// None of the three insert audit fields is filled here; whoever creates the row sets them.
		/// </summary>
		DateTime? finsertdate = null;
		public DateTime? insertdate
		{
			get { return finsertdate; }
			set { SetPropertyValue("insertdate", ref finsertdate, value); }
		}
		
		string finsertuser = null;
		public string insertuser
		{
			get { return finsertuser; }
			set { SetPropertyValue("insertuser", ref finsertuser, value); }
		}
		
		string finsertmachine = null;
		public string insertmachine
		{
			get { return finsertmachine; }
			set { SetPropertyValue("insertmachine", ref finsertmachine, value); }
		}
		
		public sal_kstverteilung(Session session) : base(session) { }
		public sal_kstverteilung() : base(Session.DefaultSession) { }
	}
	#endregion Table sal_kstverteilung
}
