/*
 * Generic data access over one persistent class: lookups by key, lists, saves and deletes,
 * either in the caller's session or in the default session. Rows that are ISoftDeleteable are
 * flagged Deleted and saved instead of removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Commons.API.DAL;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

namespace MIVORIO.BIZ.Dao
{
    public abstract class BaseDao<MDO, T> : IDao<MDO, T> where MDO : BaseMDO<T>
    {
        /// <summary>
        /// Each overload without a session argument works in XpoDefault.Session.
        /// </summary>
        public virtual MDO ByPk(T pk)
        {
            return ByPk(XpoDefault.Session, pk);
        }

        public virtual MDO ByPk(Session session, T pk)
        {
            // GetObjectByKey gives null when no row has the key; Delete(session, key) relies on
            // that.
            return session.GetObjectByKey<MDO>(pk);
        }

        public virtual List<MDO> ByPKs(List<T> pks)
        {
            return ByPKs(XpoDefault.Session, pks);
        }

        public virtual List<MDO> ByPKs(Session session, List<T> pks)
        {
            // The null filter drops keys with no row, so the list can be shorter than pks and its
            // positions need not match them.
            return session.GetObjectsByKey(session.GetClassInfo<MDO>(), pks, false).Cast<MDO>().Where(m => m != null).ToList();
        }

        public virtual List<MDO> GetList(CriteriaOperator criteria = null)
        {
            return new XPCollection<MDO>(XpoDefault.Session, criteria).ToList();
        }

        public virtual List<MDO> GetList(Session session)
        {
            return new XPCollection<MDO>(session).ToList();
        }

        public virtual List<MDO> GetList(Session session, Expression<Func<MDO, bool>> filter)
        {
            // A null filter reads every row of the class.
            return filter == null ? GetList(session) : new XPQuery<MDO>(session).Where(filter).ToList();
        }

        public virtual XPCollection<MDO> GridData(CriteriaOperator criteria = null, string sortByField = null, bool deleteObjectOnRemove = true)
        {
            // With deleteObjectOnRemove true, removing an item from the returned collection
            // deletes its row; with false, removing only takes it out of the collection.
            var collection = new XPCollection<MDO>(XpoDefault.Session, criteria) { DeleteObjectOnRemove = deleteObjectOnRemove };
            if (sortByField != null)
            {
                collection.Sorting.Add(new SortProperty(sortByField, SortingDirection.Ascending));
            }
            return collection;
        }

        public virtual void Save(MDO mdo, object args = null)
        {
            // args is not read here; overriding DAOs get it through both Save overloads.
            mdo.Save();
        }

        public virtual void Save(List<MDO> mdos, object args = null)
        {
            mdos.ForEach(m => Save(m, args));
        }

        public virtual void Delete(MDO mdo)
        {
            // Uses the row's own session, so the delete happens where the row was loaded.
            Delete(mdo.Session, mdo);
        }

        public virtual void Delete(Session session, MDO mdo)
        {
            // A soft-deleteable row is only flagged and saved, so ByPk and GetList still return it
            // afterwards.
            if (mdo is ISoftDeleteable deleteable)
            {
                deleteable.Deleted = true;
                session.Save(mdo);
                return;
            }
            session.Delete(mdo);
        }

        public virtual void Delete(List<MDO> mdos)
        {
            mdos.ForEach(Delete);
        }

        public virtual void Delete(T key)
        {
            Delete(XpoDefault.Session, key);
        }

        public virtual void Delete(Session session, T key)
        {
            // An unknown key does nothing.
            var mdo = ByPk(session, key);
            if (mdo != null)
            {
                Delete(session, mdo);
            }
        }

        public virtual void Delete(List<T> keys)
        {
            keys.ForEach(Delete);
        }

        public abstract T GetNextKey(object arg = null);

        public virtual bool HasToGetKey()
        {
            // Overriding this to return false makes BaseModelDao.Save never ask GetNextKey for a
            // key.
            return true;
        }
    }
}
