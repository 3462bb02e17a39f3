/*
 * Draws one wizard menu entry as a top-docked panel with a title and a lock mark. Each state
 * property stores its flag and redraws through UpdateLook. Clicks on the title are passed on as
 * MenuClick only while the entry is enabled; clicks on the lock are passed on as LockClick. The
 * event-argument classes carry the entry concerned to handlers of selection, selection-changing
 * and unlock events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommonsUI.Stepper
{
    /// <summary>
    /// One entry of the wizard's side menu: the page title, a lock mark and its state colours.
    /// </summary>
    public class StepperMenu : Panel
    {
        private readonly Label _label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
        private readonly Label _lock = new Label { Dock = DockStyle.Right, Width = 24, Text = "🔒", Visible = false, Cursor = Cursors.Hand };
        /// <summary>
        /// All flags start false except _valid, so a new entry is drawn disabled but not invalid.
        /// </summary>
        private bool _enabled, _selected, _dirty, _locked, _stored, _valid = true;

        public StepperMenu()
        {
            Dock = DockStyle.Top;
            Height = 32;
            Controls.Add(_label);
            Controls.Add(_lock);
            _label.Click += (s, e) => { if (MenuEnabled) MenuClick?.Invoke(this, EventArgs.Empty); };
            _lock.Click += (s, e) => LockClick?.Invoke(this, EventArgs.Empty);
            UpdateLook();
        }

        internal event EventHandler MenuClick;
        internal event EventHandler LockClick;

        public object StepperItem { get; set; }

        /// <summary>
        /// Setting DisableLock does not redraw; it takes effect at the next change of a state
        /// property.
        /// </summary>
        public bool DisableLock { get; set; }

        public string MenuLabel
        {
            get => _label.Text;
            set => _label.Text = value;
        }

        public bool MenuEnabled { get => _enabled; set { _enabled = value; UpdateLook(); } }
        public bool MenuSelected { get => _selected; set { _selected = value; UpdateLook(); } }
        public bool MenuDirty { get => _dirty; set { _dirty = value; UpdateLook(); } }
        public bool Locked { get => _locked; set { _locked = value; UpdateLook(); } }
        public bool Stored { get => _stored; set { _stored = value; UpdateLook(); } }
        internal bool Valid { get => _valid; set { _valid = value; UpdateLook(); } }

        private void UpdateLook()
        {
            _lock.Visible = _locked && !DisableLock;
            // Disabled wins over invalid, so an entry that is both is grey, not red.
            _label.ForeColor = !_enabled ? SystemColors.GrayText : !_valid ? Color.Red : SystemColors.ControlText;
            // Selected gives bold and dirty gives italic; an entry that is both is drawn in bold
            // italic.
            _label.Font = new Font(Control.DefaultFont, (_selected ? FontStyle.Bold : FontStyle.Regular) | (_dirty ? FontStyle.Italic : FontStyle.Regular));
            BackColor = _selected ? SystemColors.Highlight : _stored ? SystemColors.ControlLight : SystemColors.Control;
            // A selected entry sits on the highlight colour, so its text switches to the highlight
            // text colour, or stays red when invalid. Being selected also overrides the stored
            // background.
            if (_selected) _label.ForeColor = _valid ? SystemColors.HighlightText : Color.Red;
        }
    }

    public class MenuSelectionEvent : EventArgs
    {
        public MenuSelectionEvent(StepperMenu selected) { Selected = selected; }
        public StepperMenu Selected { get; }
    }

    public class SelectionChangingEventArg : EventArgs
    {
        public SelectionChangingEventArg(StepperMenu item) { Item = item; }
        public StepperMenu Item { get; }
        /// <summary>
        /// A handler that sets Cancel to true keeps the current selection.
        /// </summary>
        public bool Cancel { get; set; }
    }

    public class MenuUnlockEventArg : EventArgs
    {
        public MenuUnlockEventArg(StepperMenu source, bool unlock)
        {
            Source = source;
            Unlock = unlock;
        }

        public StepperMenu Source { get; }
        public bool Unlock { get; }
    }
}
