using System;

using DevExpress.XtraEditors;

namespace CommonsUI
{
    /// <summary>
    /// User control that raises OnModify when one of its editors reports a change through OnModified.
    /// </summary>
    public class UserControlBase : XtraUserControl, INotifyModified
    {
        public event EventHandler OnModify;

        public bool NotifyEnabled { get; set; } = true;

        protected void OnModified(object sender, EventArgs e)
        {
            if (NotifyEnabled) OnModify?.Invoke(this, e);
        }
    }
}
