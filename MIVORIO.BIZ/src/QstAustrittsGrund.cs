/*
 * Static lookups for exit reasons on XPO's default session, either all of them or one by key with
 * an optional session.
 */
using System.Web;
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
    public class QstAustrittsGrund
    {
        /// <summary>
        /// Each call creates a new collection bound to XpoDefault.Session, which loads its objects
        /// when first accessed.
        /// </summary>
        public static XPCollection<sal_qstaustrittsgrund> Data()
        {
            return new XPCollection<sal_qstaustrittsgrund>(XpoDefault.Session);
        }

        public static sal_qstaustrittsgrund Data(int? key, Session session = null)
        {
            // A missing session falls back to XpoDefault.Session, so objects from another session
            // must pass that session explicitly.
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            return session.GetObjectByKey<sal_qstaustrittsgrund>(key);
        }
    }
}
