/*
 * Reads and creates salary grade rows (sal_einstufungen). Lookups by key return an untyped object
 * that the static helpers cast to read the description, the end-grade flag and the annual pay. A
 * missing grade gives false or 0 rather than an error. NewData derives a child grade from an
 * existing one, and GetUniqueKey asks Connection.DBHelper for a key first, falling back to the
 * highest stored key plus one.
 */
namespace MIVORIO.BIZ
{
    using System;
    using System.Linq;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;

    public class Einstufung : Basis
    {
        public XPCollection Data()
        {
            var cl = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_einstufungen)))
            {
                DeleteObjectOnRemove = true
            };
            return cl;
        }

        /// <summary>
        /// The session defaults to XpoDefault.Session; the result is null when no row has this key.
        /// </summary>
        public static object Data(int? key, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            return session.GetObjectByKey<sal_einstufungen>(key);
        }

        /// <summary>
        /// Creates and saves a child of the grade found by oldkey, with the same fk_firma, a
        /// placeholder kuerzel from the resources, and the current login and machine. Returns null
        /// when oldkey matches no row.
        /// </summary>
        public object NewData(int? oldkey)
        {
            var obj = XpoDefault.Session.GetObjectByKey<sal_einstufungen>(oldkey);
            if (obj != null)
            {
                var oldEins = (sal_einstufungen)obj;
                // A single timestamp makes insertdate, fromdate and todate identical.
                var now = DateTime.Now;
                var neweins = new sal_einstufungen
                {
                    key_einstufung = GetUniqueKey(),
                    kuerzel = Properties.Resources.Einstufung_neu,
                    fk_firma = oldEins.fk_firma,
                    fk_parent = oldEins,
                    insertdate = now,
                    fromdate = now,
                    todate = now,
                    insertuser = SessionManager.Current.LoggedInUser.Loginname,
                    insertmachine = Environment.MachineName
                };
                neweins.Save();
                return neweins;
            }
            return null;
        }

        public static string Bezeichnung(int? key)
        {
            var obj = Data(key);
            return Commons.DBFieldTranslator.Get(obj);
        }

        public static bool IsEndStufe(int? key)
        {
            var obj = Data(key);
            if (obj == null)
            {
                return false;
            }

            // Any nonzero endstufe counts as an end grade.
            return ((sal_einstufungen)obj).endstufe != 0;
        }

        public static double JahresLohn(int? key)
        {
            var obj = Data(key);
            if (obj == null)
            {
                // A missing grade returns 0, which looks the same as a grade whose annual pay is
                // 0.
                return 0;
            }

            return ((sal_einstufungen)obj).jahreslohn;
        }

        public override int GetUniqueKey(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            var uniqueId = -1;
            // DBHelper signals with -1 that it has no key, and only then is the table maximum
            // used; for example, a maximum of 17 gives 18.
            uniqueId = Connection.DBHelper.GetUNIQUEKey("sal_einstufungen", null);

            if (uniqueId == -1)
            {
                uniqueId = new XPQuery<sal_einstufungen>(session).Max(t => t.key_einstufung) + 1;
            }

            return uniqueId;
        }
    }
}
