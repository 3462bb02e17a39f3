// Stand-in for DevExpress.XtraEditors.Controls: editor buttons, item types, event args and enums of the editors.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph, Ellipsis, Delete, Close, Right, Left, Up, Down, OK, Plus, Minus, Redo, Undo, Combo, Search, Clear }

    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }

    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public class EditorButton
    {
        private bool _visible = true;
        internal event EventHandler Changed;

        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }

        public ButtonPredefines Kind { get; set; }
        public string Caption { get; set; }
        public object Tag { get; set; }
        public bool Visible { get => _visible; set { _visible = value; Changed?.Invoke(this, EventArgs.Empty); } }

        /// <summary>
        /// Buttons show a text character as their caption here, unlike DevExpress, which draws a
        /// glyph image for each ButtonPredefines kind.
        /// </summary>
        internal string DisplayText()
        {
            if (!string.IsNullOrEmpty(Caption)) return Caption;
            switch (Kind)
            {
                case ButtonPredefines.Delete: case ButtonPredefines.Close: case ButtonPredefines.Clear: return "×";
                case ButtonPredefines.Combo: case ButtonPredefines.Down: return "▾";
                case ButtonPredefines.Plus: return "+";
                case ButtonPredefines.Minus: return "-";
                default: return "…";
            }
        }
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
        internal event EventHandler Changed;

        public void AddRange(EditorButton[] buttons)
        {
            foreach (var b in buttons) Add(b);
        }

        protected override void InsertItem(int index, EditorButton item)
        {
            base.InsertItem(index, item);
            item.Changed += OnChanged;
            OnChanged(this, EventArgs.Empty);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Changed -= OnChanged;
            base.RemoveItem(index);
            OnChanged(this, EventArgs.Empty);
        }

        protected override void ClearItems()
        {
            foreach (var b in this) b.Changed -= OnChanged;
            base.ClearItems();
            OnChanged(this, EventArgs.Empty);
        }

        private void OnChanged(object sender, EventArgs e) => Changed?.Invoke(this, EventArgs.Empty);
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class CustomDisplayTextEventArgs : EventArgs
    {
        public CustomDisplayTextEventArgs(object value, string displayText)
        {
            Value = value;
            DisplayText = displayText;
        }

        public object Value { get; }
        public string DisplayText { get; set; }
    }

    public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);

    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }
        public object NewValue { get; set; }
    }

    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

    /// <summary>An item of a combo box: the value and the text shown for it.</summary>
    public class ComboBoxItemCollection : Collection<object>
    {
        private int _updates;
        internal event EventHandler Changed;

        public void AddRange(System.Collections.ICollection items)
        {
            BeginUpdate();
            foreach (var i in items) Add(i);
            EndUpdate();
        }

        public void BeginUpdate() => _updates++;

        public void EndUpdate()
        {
            if (--_updates <= 0) { _updates = 0; Changed?.Invoke(this, EventArgs.Empty); }
        }

        protected override void InsertItem(int index, object item) { base.InsertItem(index, item); Notify(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Notify(); }
        protected override void ClearItems() { base.ClearItems(); Notify(); }
        protected override void SetItem(int index, object item) { base.SetItem(index, item); Notify(); }

        private void Notify()
        {
            if (_updates == 0) Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ImageComboBoxItem
    {
        public ImageComboBoxItem(string description, object value, int imageIndex)
        {
            Description = description;
            Value = value;
            ImageIndex = imageIndex;
        }

        public string Description { get; set; }
        public object Value { get; set; }
        public int ImageIndex { get; set; } = -1;

        public override string ToString() => Description ?? Value?.ToString() ?? string.Empty;
    }

    public class ImageComboBoxItemCollection : ComboBoxItemCollection
    {
        public ImageComboBoxItem GetItem(object value)
        {
            foreach (var o in this)
                if (o is ImageComboBoxItem item && Equals(item.Value, value)) return item;
            return null;
        }
    }

    public class RadioGroupItem
    {
        public RadioGroupItem() { }
        public RadioGroupItem(object value, string description)
        {
            Value = value;
            Description = description;
        }

        public object Value { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; } = true;
    }

    public class RadioGroupItemCollection : Collection<RadioGroupItem>
    {
        internal event EventHandler Changed;

        public void AddRange(RadioGroupItem[] items)
        {
            foreach (var i in items) Add(i);
        }

        protected override void InsertItem(int index, RadioGroupItem item) { base.InsertItem(index, item); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }
    }

    public class CheckedListBoxItem
    {
        /// <summary>
        /// Holds only Value here, while the DevExpress item also carries a description and a check
        /// state.
        /// </summary>
        public object Value { get; set; }
    }

    public class CheckedListBoxItemCollection : Collection<CheckedListBoxItem> { }
}
