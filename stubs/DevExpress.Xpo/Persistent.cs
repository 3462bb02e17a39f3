// Stand-in for XPO's persistent base classes (PersistentBase, XPBaseObject, XPLiteObject, IXPObject): objects know
// their session, report changes to it, and save or delete themselves through it.
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    public interface IXPObject
    {
        void OnLoading();
        void OnLoaded();
    }

    public abstract class PersistentBase : IXPObject
    {
        readonly Dictionary<string, object> _delayed = new Dictionary<string, object>();
        readonly Dictionary<string, XPBaseCollection> _collections = new Dictionary<string, XPBaseCollection>();
        int _loading;

        protected PersistentBase() : this(XpoDefault.Session) { }

        protected PersistentBase(Session session) : this(session, null) { }

        protected PersistentBase(Session session, XPClassInfo classInfo)
        {
            Session = session;
            ClassInfo = classInfo ?? XPClassInfo.Of(GetType());
            if (session != null && session.TakeLoadingFlag())
            {
                _loading = 1;
                return;
            }
            IsNew = true;
            session?.RegisterNew(this);
            AfterConstruction();
        }

        /// <summary>The default session, for the parameterless constructors of persistent classes.</summary>
        public static Session DefaultSession => DevExpress.Xpo.Session.DefaultSession;

        public Session Session { get; }
        public XPClassInfo ClassInfo { get; }
        public bool IsLoading => _loading > 0;
        public bool IsDeleted { get; internal set; }
        public object This => this;
        internal bool IsNew { get; set; }
        internal bool IsChanged { get; set; }

        public virtual void AfterConstruction() { }

        protected virtual void OnSaving() { }

        protected virtual void OnSaved() { }

        protected virtual void OnDeleting() { }

        internal void RaiseSaving() => OnSaving();
        internal void RaiseSaved() => OnSaved();
        internal void RaiseDeleting() => OnDeleting();

        void IXPObject.OnLoading() => _loading++;

        void IXPObject.OnLoaded() => _loading--;

        internal void EndLoading() => _loading = 0;

        /// <summary>
        /// Only marks the object changed and tells its session, and no PropertyChanged event is
        /// raised, unlike XPO, whose persistent objects implement INotifyPropertyChanged and raise
        /// it when a property changes.
        /// </summary>
        protected virtual void OnChanged(string propertyName, object oldValue, object newValue)
        {
            if (IsLoading) return;
            IsChanged = true;
            Session?.RegisterChanged(this);
        }

        protected bool SetPropertyValue<T>(string propertyName, ref T propertyValueHolder, T newValue)
        {
            if (EqualityComparer<T>.Default.Equals(propertyValueHolder, newValue)) return false;
            var old = propertyValueHolder;
            propertyValueHolder = newValue;
            OnChanged(propertyName, old, newValue);
            return true;
        }

        protected T GetDelayedPropertyValue<T>(string propertyName) => (T)GetDelayed(propertyName);

        protected bool SetDelayedPropertyValue<T>(string propertyName, T value)
        {
            var old = GetDelayed(propertyName);
            if (Equals(old, value)) return false;
            SetDelayed(propertyName, value);
            OnChanged(propertyName, old, value);
            return true;
        }

        internal object GetDelayed(string name) => _delayed.TryGetValue(name, out var v) ? v : null;

        internal void SetDelayed(string name, object value) => _delayed[name] = value;

        /// <summary>The objects of T whose reference (joined by the association name) points at this object.</summary>
        protected XPCollection<T> GetCollection<T>(string propertyName)
        {
            if (_collections.TryGetValue(propertyName, out var existing)) return (XPCollection<T>)existing;
            var association = ClassInfo.Members.FirstOrDefault(m => m.Name == propertyName)?.AssociationName;
            var itemInfo = XPClassInfo.Of(typeof(T));
            var references = itemInfo.Members.Where(m => m.ReferenceType != null && m.MemberType.IsInstanceOfType(this)).ToList();
            var back = references.FirstOrDefault(m => association != null && m.AssociationName == association) ?? references.FirstOrDefault();
            if (back == null) throw new InvalidOperationException($"{typeof(T)} has no reference to {GetType()}");
            var collection = new XPCollection<T>(Session, new BinaryOperator(back.Name, this, BinaryOperatorType.Equal))
            {
                AssociationMember = back,
                AssociationOwner = this
            };
            _collections[propertyName] = collection;
            return collection;
        }

        public void Save() => Session.Save(this);

        public void Delete() => Session.Delete(this);

        public void Reload() => Session.Reload(this);
    }

    public abstract class XPBaseObject : PersistentBase
    {
        protected XPBaseObject() { }
        protected XPBaseObject(Session session) : base(session) { }
        protected XPBaseObject(Session session, XPClassInfo classInfo) : base(session, classInfo) { }

        public static bool AutoSaveOnEndEdit { get; set; } = true;

        /// <summary>Ends an edit (as a bound grid does when it leaves a row).</summary>
        public void EndEdit() => DoEndEditAction();

        /// <summary>Saves the object when auto-save on end edit is on and the class maps to a table.</summary>
        protected virtual void DoEndEditAction()
        {
            if (AutoSaveOnEndEdit && ClassInfo.IsPersistent) Save();
        }
    }

    public abstract class XPLiteObject : XPBaseObject
    {
        protected XPLiteObject() { }
        protected XPLiteObject(Session session) : base(session) { }
        protected XPLiteObject(Session session, XPClassInfo classInfo) : base(session, classInfo) { }
    }
}
