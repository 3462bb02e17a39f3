/*
 * Base of the persistent classes that expose their key through a typed Id (an alias of the key
 * members, not a column of its own).
 */
using DevExpress.Xpo;

namespace MIVORIO.BIZ.Dao
{
    public abstract class BaseMDO<T> : XPLiteObject
    {
        protected BaseMDO(Session session) : base(session) { }

        [NonPersistent]
        public abstract T Id { get; set; }

        [NonPersistent]
        public bool IsNew { get; set; }
    }
}
