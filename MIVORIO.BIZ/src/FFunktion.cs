/*
 * Reads, deactivates and allocates keys for sal_fuehrungsfunktionen records. GetAllActive and
 * GetUniqueKey run on the session passed in, or on XpoDefault.Session when none is given.
 * MarkAsDeleted opens its own session and deactivates a row by setting its inaktiv flag instead of
 * deleting it. GetAllActive then leaves such rows out.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ
{
    public class FFunktion : Basis
    {
        public List<sal_fuehrungsfunktionen> GetAllActive(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            var collection = new XPCollection<sal_fuehrungsfunktionen>(session);
            // A null inaktiv counts as active, so rows where the flag was never set are still
            // returned.
            collection.Criteria = CriteriaOperator.Parse("inaktiv == false || IsNull(inaktiv)");
            collection.Reload();
            return collection.ToList();
        }

        public sal_fuehrungsfunktionen ByKey(Session session, int key) => session.GetObjectByKey<sal_fuehrungsfunktionen>(key);

        public void MarkAsDeleted(int? key)
        {
            if (!key.HasValue)
                return;

            // The lookup and save run in a new Session of their own, apart from any session the
            // caller uses.
            using (var session = new Session())
            {
                var ff = ByKey(session, key.Value);
                if (ff != null)
                {
                    ff.inaktiv = true;
                    ff.Save();
                }
            }
        }

        public override int GetUniqueKey(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            var key = -1;
            key = DBHelper.GetUNIQUEKey("sal_fuehrungsfunktionen", null);
            // A result of -1 from DBHelper means no key was handed out, so the key falls back to
            // the highest Key_FFunktion plus one.
            if (key == -1)
            {
                key = new XPQuery<sal_fuehrungsfunktionen>(session).Max(t => t.Key_FFunktion) + 1;
            }
            return key;
        }
    }
}
