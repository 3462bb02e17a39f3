/*
 * Loads a denomination by key and supplies the next key for a new denomination. The database
 * helper is tried first, with the highest stored key plus one as the fallback.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using MIVORIO.BIZ.Model;
using StructureMap;

namespace MIVORIO.BIZ
{
    public class Konfession : Basis
    {
        public static sal_konfessionen Data(int? key, Session session = null)
        {
            // A null key returns null without touching any session.
            if (key.HasValue == false) return null;

            if (session == null) session = XpoDefault.Session;

            return session.GetObjectByKey<sal_konfessionen>(key.Value);
        }


        public override int GetUniqueKey(Session session = null)
        {
            if (session == null) session = XpoDefault.Session;

            int ki = -1;

            ki = Connection.DBHelper.GetUNIQUEKey("sal_konfessionen");
            if (ki == -1)
            {
                object teki = new XPQuery<sal_konfessionen>(session).Max(t => t.key_konfession);
                // Unlike the other key lookups, a null maximum here throws instead of starting at
                // 1.
                if (teki == null)
                    throw new Exception("ERROR by GetUniqueKey() sal_konfessionen");

                ki = (int)teki + 1;
            }

            return ki;
        }
    }
}
