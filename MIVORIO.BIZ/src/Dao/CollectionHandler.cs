/*
 * Compares a stored list with a wanted one and hands the differences to the given actions:
 * items only in the wanted list are inserted, items in both are updated, items only in the
 * stored list are deleted. Models are matched on their Id, other items on their value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.Dao
{
    public class CollectionHandler<T>
    {
        private readonly List<T> _original;
        private readonly List<T> _current;
        private Action<List<T>> _insert;
        private Action<List<T>> _update;
        private Action<List<T>> _delete;

        public CollectionHandler(List<T> original, List<T> current)
        {
            _original = original;
            _current = current;
        }

        public CollectionHandler<T> InsertAction(Action<List<T>> action)
        {
            _insert = action;
            return this;
        }

        public CollectionHandler<T> UpdateAction(Action<List<T>> action)
        {
            _update = action;
            return this;
        }

        public CollectionHandler<T> DeleteAction(Action<List<T>> action)
        {
            _delete = action;
            return this;
        }

        public void Execute()
        {
            var originalKeys = new HashSet<object>(_original.Select(Key));
            var currentKeys = new HashSet<object>(_current.Select(Key));
            var toDelete = _original.Where(x => !currentKeys.Contains(Key(x))).ToList();
            var toUpdate = _current.Where(x => originalKeys.Contains(Key(x))).ToList();
            var toInsert = _current.Where(x => !originalKeys.Contains(Key(x))).ToList();
            if (toDelete.Any()) _delete?.Invoke(toDelete);
            if (toUpdate.Any()) _update?.Invoke(toUpdate);
            if (toInsert.Any()) _insert?.Invoke(toInsert);
        }

        private static object Key(T item)
        {
            return item is IModel<int> model ? model.Id : (object)item;
        }
    }
}
