/*
 * Reads sal_anreden rows and issues keys for new ones. GetAnrede opens its own session, filters on
 * key_anrede and copies the trimmed text columns into an AnredeStruct, returning null when no row
 * matches; ByPk looks a row up in the caller's session; GetUniqueKey takes the key from DBHelper
 * and falls back to the table's highest key.
 */
using Commons.Exceptions;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using StructureMap;
using System.Linq;
using Commons;

namespace MIVORIO.BIZ
{
    [Singleton]
    public class Anrede : Model.Basis
    {
        public static Model.AnredeStruct GetAnrede(int key)
        {
            using (var session = new Session())
            {
                var col = new XPCollection<sal_anreden>(session);
                col.Criteria = DevExpress.Data.Filtering.CriteriaOperator.Parse($"key_anrede =={key}");
                col.Reload();
                var anrede = col.FirstOrDefault();

                if (anrede == null)
                    return null;

                return new Model.AnredeStruct()
                {
                    Geschlecht = anrede.geschlecht.SecureTrim(),
                    Bezeichnung0 = anrede.bezeichnung0.SecureTrim(),
                    Bezeichnung1 = anrede.bezeichnung1.SecureTrim(),
                    Bezeichnung2 = anrede.bezeichnung2.SecureTrim(),
                    Bezeichnung3 = anrede.bezeichnung3.SecureTrim(),
                    Key_anrede = anrede.key_anrede,
                    Kuerzel = anrede.kuerzel.SecureTrim(),
                };
            }
        }

        public sal_anreden ByPk(Session session, int? pk)
        {
            // A null pk returns null without querying the session.
            if (pk.HasValue)
                return session.GetObjectByKey<sal_anreden>(pk.Value);

            return null;
        }

        public override int GetUniqueKey(Session session = null)
        {
            session = session ?? XpoDefault.Session;

            int next_key = -1;

            next_key = DBHelper.GetUNIQUEKey("sal_anreden");
            // -1 means DBHelper supplied no key; the next key is then the highest key_anrede plus
            // one, so a highest key of 7 gives 8.
            if (next_key == -1)
            {
                next_key = new XPQuery<sal_anreden>(session).Max(t => t.key_anrede) + 1;
            }

            return next_key;
        }
    }
}
