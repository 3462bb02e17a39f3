/*
 * Holds the per-run state of a UIAsyncAction: the action, its parent form and a bag of named
 * values. Keys join a type's full name with the given name, so one name can hold one value per
 * type.
 */
using System.Collections.Generic;

using DevExpress.XtraEditors;

namespace CommonsUI
{
    public class UIAsyncActionArgs
    {
        private readonly Dictionary<string, object> _parameters = new ();
        public UIAsyncActionArgs(IUIAsyncAction action, DevExpress.XtraEditors.XtraForm parent)
        {
            this.Action = action;
            this.Form = parent;
        }

        public IUIAsyncAction Action { get; }

        public XtraForm Form { get; }

        private string Key(System.Type clazz, string name) => clazz.FullName + name;

        /// <summary>
        /// Uses Dictionary.Add, so storing the same type and name twice in one run throws
        /// ArgumentException.
        /// </summary>
        public void AddParameter<T>(System.Type clazz, string name, T obj) => _parameters.Add(Key(clazz, name), obj);

        /// <summary>
        /// Lookup is keyed by T's full name. A value added with typeof(int) and "n" is found by
        /// GetParameter&lt;int&gt;("n"). A missing key returns default(T), e.g. 0 or null.
        /// </summary>
        public T GetParameter<T>(string name) => _parameters.TryGetValue(Key(typeof(T), name), out var result) ? (T) result : default(T);
    }
}
