/*
 * Stores one key/value setting row through DevExpress XPO. Its key sal_config_id is not generated,
 * so callers assign it themselves. The Id override from BaseMDO<int> reads and writes that same
 * field, so changing either name changes the stored key.
 */
using DevExpress.Xpo;
using Commons;
using Commons.API.i18n;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ
{
	#region Table sal_config
	public class sal_config : BaseMDO<int>
	{
		int fsal_config_id = Unassigned.Int;
		[Key(false)]
		[Persistent()]
		public int sal_config_id
		{
			get { return fsal_config_id; }
			set { SetPropertyValue("sal_config_id", ref fsal_config_id, value); }
		}
		
		public override int Id
		{
			get { return fsal_config_id; }
			set { sal_config_id = value; }
		}
		
		string fkey;
		public string Key
		{
			get { return fkey; }
			set { SetPropertyValue("key", ref fkey, value); }
		}
		
		string fValue;
		public string Value
		{
			get { return fValue; }
			set { SetPropertyValue("value", ref fValue, value); }
		}
		
		public sal_config(Session session) : base(session) { }
		public sal_config() : base(Session.DefaultSession) { }

		#region Custom generated code
		/// <summary>
		/// Gives text for logs and debugging: id 3, key "a" and value "b" give sal_config[id:'3',
		/// key:'a', value:'b'].
		/// </summary>
		public override string ToString()
		{
			return string.Format("sal_config[id:'{0}', key:'{1}', value:'{2}']", 
				sal_config_id, this.Key, this.Value);
		}
		#endregion
	}
	#endregion Table sal_config
}
