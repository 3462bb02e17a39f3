using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
	///<summary>
	/// Caption: sal_Filters. Saved filters as a tree: fk_parent is the folder a row stands in, endstufe 1 marks a
	/// filter (a leaf), filterproperty holds the filter text, Deleted is the soft-delete flag.
	///</summary>
	public class sal_Filters : XPLiteObject
	{
		#region Fields
		private int fkey_filter;
		private string ffilternr;
		private string ffiltername;
		private sal_Filters ffk_parent;
		private int? fendstufe;
		private string ffilterproperty;
		private bool _deleted;
		#endregion Fields
		#region Properties
		[Key]public int key_filter
		{
			get { return fkey_filter; }
			set { SetPropertyValue("key_filter", ref fkey_filter, value); }
		}
		public string filternr
		{
			get { return ffilternr; }
			set { SetPropertyValue("filternr", ref ffilternr, value); }
		}
		public string filtername
		{
			get { return ffiltername; }
			set { SetPropertyValue("filtername", ref ffiltername, value); }
		}
		public sal_Filters fk_parent
		{
			get { return ffk_parent; }
			set { SetPropertyValue("fk_parent", ref ffk_parent, value); }
		}
		public int? endstufe
		{
			get { return fendstufe; }
			set { SetPropertyValue("endstufe", ref fendstufe, value); }
		}
		[Size(SizeAttribute.Unlimited)]
		public string filterproperty
		{
			get { return ffilterproperty; }
			set { SetPropertyValue("filterproperty", ref ffilterproperty, value); }
		}
		public bool Deleted
		{
			get { return _deleted; }
			set { SetPropertyValue("Deleted", ref _deleted, value); }
		}
		#endregion Properties
		public sal_Filters(Session session) : base(session) { }
		public sal_Filters() : base(Session.DefaultSession) { }
		public override void AfterConstruction() { base.AfterConstruction(); }
	}
}
