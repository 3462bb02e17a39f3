/*
 * Manages function records (sal_funktionen). Active functions are listed, and deletion only sets
 * the inaktiv flag, so rows stay in the table. New keys come from DBHelper, or else from the
 * highest Key_Funktion plus one.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Summary description for Funktion.
    /// </summary>
    public class Funktion : Basis
    {
        public List<sal_funktionen> GetAllActive(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            // A null inaktiv counts as active, so only rows explicitly set to true are left out.
            var xPCollection = new XPCollection<sal_funktionen>(session)
            {
                Criteria = CriteriaOperator.Parse("inaktiv == false || IsNull(inaktiv)")
            };

            xPCollection.Reload();

            return xPCollection.ToList();
        }

        /// <summary>
        /// Returns null when no row has this key in the given session.
        /// </summary>
        public sal_funktionen ByPK(Session session, int key) => session.GetObjectByKey<sal_funktionen>(key);

        /// <summary>
        /// A null or unknown key does nothing; otherwise the row is flagged inaktiv and saved in a
        /// separate session that is disposed afterwards.
        /// </summary>
        public void MarkAsDeleted(int? key)
        {
            if (!key.HasValue)
            {
                return;
            }
            using (var session = new Session())
            {
                var funktion = ByPK(session, key.Value);
                if (funktion == null)
                {
                    return;
                }
                funktion.inaktiv = true;
                funktion.Save();
            }
        }

        public override int GetUniqueKey(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            var key = -1;

            // Only when DBHelper returns -1 is the key taken as the highest Key_Funktion plus one,
            // e.g. a maximum of 7 gives 8.
            key = DBHelper.GetUNIQUEKey("sal_funktionen");

            if (key == -1)
            {
                key = new XPQuery<sal_funktionen>(session).Max(t => t.Key_Funktion) + 1;
            }
            return key;
        }
    }
}
