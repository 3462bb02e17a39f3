using System.Collections.Generic;

using DevExpress.XtraEditors;

namespace CommonsUI
{
    /// <summary>
    /// Carries the owning action, the form and named values between the stages of one UIAction run.
    /// </summary>
    public class UIActionArgs
    {
        private readonly Dictionary<string, object> _parameters = new ();
        public UIActionArgs(IUIAction action, XtraForm parent)
        {
            this.Action = action;
            this.Form = parent;
        }

        public IUIAction Action { get; }

        public XtraForm Form { get; }

        private string Key(System.Type clazz, string name) => clazz.FullName + name;

        public void AddParameter<T>(System.Type clazz, string name, T obj) => _parameters.Add(Key(clazz, name), obj);

        public T GetParameter<T>(string name) => _parameters.TryGetValue(Key(typeof(T), name), out var result) ? (T) result : default(T);
    }
}
