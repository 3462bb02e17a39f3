/*
 * Loads a title row of sal_Titel by its key.
 */
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
    public class Titel
    {
        public static sal_Titel Data(int? key, Session session = null)
        {
            if (session == null) session = XpoDefault.Session;
            return session.GetObjectByKey<sal_Titel>(key);
        }
    }
}
