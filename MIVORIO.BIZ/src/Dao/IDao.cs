/*
 * Generic data access contract for persistent objects of type MDO keyed by T. It covers lookup by
 * one or many keys, listing by an optional DevExpress criteria, a bindable XPCollection for grids,
 * saving, and deletion by object or by key, with or without a caller-supplied Session.
 */
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace MIVORIO.BIZ.Dao {

    /// <summary>
    /// Data Access Interface for Manipulating DataObjects.
    /// </summary>
    /// <typeparam name="MDO"></typeparam>
    /// <typeparam name="T"></typeparam>
    public interface IDao<MDO, T> where MDO : BaseMDO<T> {
        MDO ByPk(T pk);
        List<MDO> ByPKs(List<T> pks);
        
        List<MDO> GetList(CriteriaOperator criteria = null);
        /// <summary>
        /// The deleteObjectOnRemove flag defaults to true and shares its name with the XPCollection
        /// property that deletes an object when it is removed from the collection.
        /// </summary>
        XPCollection<MDO> GridData(CriteriaOperator criteria = null, string sortByField = null,
            bool deleteObjectOnRemove = true);

        void Save(MDO mdo, object args = null);
        void Save(List<MDO> mdos, object args = null);
        void Delete(MDO mdo);
        void Delete(Session session, MDO mdo);

        void Delete(List<MDO> mdos);
        void Delete(T key);
        void Delete(Session session, T key);
        void Delete(List<T> keys);

        /// <summary>
        /// Key generation takes an untyped argument whose meaning is left to each implementation;
        /// VersicherungDao ignores it.
        /// </summary>
        T GetNextKey(object arg);
    }
}
