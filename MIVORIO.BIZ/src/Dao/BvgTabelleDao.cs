/*
 * Loads one sal_bvgtabellen row by its int key in the caller's session.
 */
using DevExpress.Xpo;

namespace MIVORIO.BIZ.Dao
{
    public class BvgTabelleDao
    {
        public sal_bvgtabellen ByPK(Session session, int key) => session.GetObjectByKey<sal_bvgtabellen>(key);
    }
}
