/*
 * Writes the wanted rows of a persistent class against the stored ones: rows only in the stored
 * list are deleted, the wanted rows are saved (inserted or updated).
 */
using System.Collections.Generic;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ
{
    public class PersistCollectionHandler<T> : CollectionHandler<T> where T : XPBaseObject
    {
        public PersistCollectionHandler(List<T> original, List<T> current) : base(original, current)
        {
            InsertAction(list => list.ForEach(x => x.Save()));
            UpdateAction(list => list.ForEach(x => x.Save()));
            DeleteAction(list => list.ForEach(x => x.Delete()));
        }
    }
}
