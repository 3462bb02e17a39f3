/*
 * Supplies sal_familienak records as a collection bound to the default session, and the next key
 * for a new record.
 */
using System.Linq;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ
{
	public class Fak : Basis
	{
		public XPCollection Data()
		{
			var objects = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_familienak)))
			{
				DeleteObjectOnRemove = true
			};
			objects.Reload();

			return objects;
		}

		public override int GetUniqueKey(Session session = null)
		{
			session = session ?? XpoDefault.Session;
			int result = -1;

			result = DBHelper.GetUNIQUEKey("sal_familienak");
			// If the helper returns -1, the key is the highest existing key_familienak plus one,
			// e.g. 41 gives 42.
			if (result == -1)
			{
				result = new XPQuery<sal_familienak>(session).Max(t => t.key_familienak) + 1;
			}
			return result;
		}
	}
}
