using Commons.Exceptions;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using StructureMap;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Registered as a singleton, so instances must hold no per-call state; every method takes or
    /// creates its own session.
    /// </summary>
    [Singleton]
    public class Abteilung : Model.Basis
    {
        /// <summary>
        /// Alle Abteilungen auslesen
        /// </summary>
        public List<sal_abteilungen> GetAll(Session session = null)
        {
            session = session ?? XpoDefault.Session;
            var col = new XPCollection<sal_abteilungen>(session);
            col.Reload();
            return col.ToList();
        }

        /// <summary>
        /// Alle aktiven Abteilungen auslesen
        /// </summary>
        public List<sal_abteilungen> GetAllActive(Session session = null)
        {
            session = session ?? XpoDefault.Session;
            var col = new XPCollection<sal_abteilungen>(session);
            // Rows whose inaktiv column is null count as active, so rows created before the flag
            // existed still appear.
            col.Criteria = DevExpress.Data.Filtering.CriteriaOperator.Parse("inaktiv == false || IsNull(inaktiv)");
            col.Reload();
            return col.ToList();
        }

        /// <summary>
        /// Eine Abteilung anhand des Primary Key (@parm id) holen
        /// </summary>
        public sal_abteilungen ByKey(Session session, int key)
        {
            // Returns null when no row has this key.
            return session.GetObjectByKey<sal_abteilungen>(key);
        }

        /// <summary>
        /// Deactivates the requested Abteilung
        /// </summary>
        /// <param name="key">Abteilung key</param>
        public void Deactivate(int key)
        {
            // A fresh session is opened here, so the change does not go through XpoDefault.Session
            // or any session the caller holds.
            using (var session = new Session())
            {
                var abteilung = session.GetObjectByKey<sal_abteilungen>(key);
                // Throws a NullReferenceException if the key does not exist.
                abteilung.inaktiv = true;
                abteilung.Save();
            }
        }


        public static sal_abteilungen Data(int? key, Session session = null)
        {
            session = session ?? XpoDefault.Session;
            return session.GetObjectByKey<sal_abteilungen>(key);
        }


        public override int GetUniqueKey(Session session = null)
        {
            session = session ?? XpoDefault.Session;

            int next_key = -1;
           
            // The key comes from DBHelper first; -1 means none was supplied, and then the highest
            // existing key plus one is used.
            next_key = DBHelper.GetUNIQUEKey("sal_abteilungen");
            if (next_key == -1)
            {
                // An empty table starts at 1, and two callers can compute the same value
                // before either saves.
                next_key = (new XPQuery<sal_abteilungen>(session).Max(t => (int?)t.key_abteilung) ?? 0) + 1;
            }

            return next_key;
        }
    }
}
