/*
 * Resolves the localized label of an address type by key, and supplies the next key for a new
 * address type. The database helper is asked first, and the table's highest key plus one is the
 * fallback.
 */
using System.Linq;
using Commons.API.i18n;
using DevExpress.Xpo;
using MIVORIO.BIZ.Model;
using StructureMap;

namespace MIVORIO.BIZ
{
    [Singleton]
    public class AdressTyp : Basis
    {
        public static string Bezeichnung(int? key)
        {
            // A null key returns an empty string without opening a session.
            if (key == null) return string.Empty;

            using (var session = new Session())
            {
                return I18nUtils.GetBezeichnung(session.GetObjectByKey<sal_adresstypen>(key.Value));
            }
        }

        public override int GetUniqueKey(Session session = null)
        {
            if (session == null) session = XpoDefault.Session;

            int ki = -1;

            ki = Connection.DBHelper.GetUNIQUEKey("sal_adresstypen");
            if (ki == -1)
            {
                // Casting to int? lets an empty table give null, so the first key becomes 1.
                ki = ((int?) new XPQuery<sal_adresstypen>(session).Max(t => t.key_adresstyp) ?? 0) + 1;
            }
            return ki;
        }
    }
}
