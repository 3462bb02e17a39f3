// Stand-in for the DevExpress.XtraEditors editors: each one wraps the matching Windows Forms control
// (TextBox, CheckBox, ComboBox, DateTimePicker, RadioButtons, ProgressBar) and keeps EditValue in step with it.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class BaseControl : Control
    {
        private static readonly System.Windows.Forms.ToolTip SharedToolTip = new System.Windows.Forms.ToolTip();
        private string _toolTip;

        public string ToolTip
        {
            get => _toolTip;
            set { _toolTip = value; SharedToolTip.SetToolTip(this, value); }
        }
    }

    /// <summary>An editor: hosts one Windows Forms control and exposes its value as EditValue.</summary>
    public class BaseEdit : BaseControl, ISupportInitialize
    {
        private object _editValue;
        private int _syncing;
        private string _errorText;
        private ErrorProvider _errorProvider;

        public BaseEdit()
        {
            Properties = CreateRepositoryItem();
            Properties.PropertiesChanged += (s, e) =>
            {
                _syncing++;
                try { ApplyProperties(); }
                finally { _syncing--; }
            };
            Editor = CreateEditor();
            Editor.Dock = DockStyle.Fill;
            Editor.KeyDown += (s, e) => OnKeyDown(e);
            Editor.KeyUp += (s, e) => OnKeyUp(e);
            Editor.KeyPress += (s, e) => OnKeyPress(e);
            Controls.Add(Editor);
            _syncing++;
            try { ApplyProperties(); }
            finally { _syncing--; }
        }

        /// <summary>The Windows Forms control that does the editing.</summary>
        protected internal Control Editor { get; }

        public RepositoryItem Properties { get; }

        /// <summary>
        /// MenuManager is stored but never used, so the hosted Windows Forms control keeps its own
        /// context menu, unlike DevExpress, where the menu manager supplies the editor's menus.
        /// </summary>
        public IDXMenuManager MenuManager { get; set; }

        public bool ReadOnly { get => Properties.ReadOnly; set => Properties.ReadOnly = value; }

        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        /// <summary>Raised when the user changes the value.</summary>
        public event EventHandler Modified;

        public virtual object EditValue
        {
            get => _editValue;
            set => SetEditValue(value, false);
        }

        public string ErrorText
        {
            get => _errorText;
            set
            {
                _errorText = value;
                if (_errorProvider == null && string.IsNullOrEmpty(value)) return;
                // Errors appear through a Windows Forms ErrorProvider beside the control, unlike
                // DevExpress, which draws the error icon inside the editor.
                if (_errorProvider == null) _errorProvider = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };
                _errorProvider.SetError(this, value ?? string.Empty);
            }
        }

        protected virtual RepositoryItem CreateRepositoryItem() => new RepositoryItem();

        protected virtual Control CreateEditor() => new Panel();

        protected bool Syncing => _syncing > 0;

        /// <summary>Called by the hosted control when the user changed its value.</summary>
        protected void SetEditValueByUser(object value)
        {
            if (Syncing) return;
            SetEditValue(value, true);
        }

        private void SetEditValue(object value, bool byUser)
        {
            if (Equals(_editValue, value)) return;
            var args = new ChangingEventArgs(_editValue, value);
            Properties.RaiseEditValueChanging(this, args);
            EditValueChanging?.Invoke(this, args);
            if (args.Cancel)
            {
                UpdateEditorFromValue();
                return;
            }
            _editValue = args.NewValue;
            if (!byUser || !Equals(args.NewValue, value)) UpdateEditorFromValue();
            if (byUser)
            {
                Modified?.Invoke(this, EventArgs.Empty);
            }
            OnEditValueChanged();
        }

        protected virtual void OnEditValueChanged()
        {
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            Properties.RaiseEditValueChanged(this);
        }

        private void UpdateEditorFromValue()
        {
            _syncing++;
            try { UpdateEditor(); }
            finally { _syncing--; }
        }

        /// <summary>Shows the current EditValue in the hosted control.</summary>
        protected virtual void UpdateEditor() { }

        /// <summary>Applies the settings of <see cref="Properties"/> to the hosted control.</summary>
        protected virtual void ApplyProperties()
        {
            var app = Properties.Appearance;
            if (app.Options.UseBackColor && !app.BackColor.IsEmpty) Editor.BackColor = app.BackColor;
            if (app.Options.UseFont && app.Font != null) Editor.Font = app.Font;
        }

        public void BeginInit() => Properties.BeginInit();
        public void EndInit() => Properties.EndInit();
    }

    public class TextEdit : BaseEdit
    {
        public TextEdit()
        {
            Editor.TextChanged += (s, e) =>
            {
                SetEditValueByUser(ValueFromText(Editor.Text));
                Invalidate();
            };
            Size = new Size(100, 20);
        }

        public new RepositoryItemTextEdit Properties => (RepositoryItemTextEdit)base.Properties;

        public event CustomDisplayTextEventHandler CustomDisplayText;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemTextEdit();

        protected override Control CreateEditor() => new TextBox();

        public override string Text
        {
            get => Editor?.Text ?? string.Empty;
            set => EditValue = value;
        }

        protected virtual object ValueFromText(string text) => text;

        protected virtual string DisplayTextCore(object value) => value?.ToString() ?? string.Empty;

        protected string DisplayText(object value)
        {
            var args = new CustomDisplayTextEventArgs(value, DisplayTextCore(value));
            CustomDisplayText?.Invoke(this, args);
            return args.DisplayText;
        }

        protected override void UpdateEditor() => Editor.Text = DisplayText(EditValue);

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            if (Editor is TextBox box)
            {
                box.ReadOnly = Properties.ReadOnly;
                // A MaxLength of zero or less becomes a cap of 32767 characters here, while
                // DevExpress treats zero as no limit.
                box.MaxLength = Properties.MaxLength > 0 ? Properties.MaxLength : 32767;
                box.UseSystemPasswordChar = Properties.UseSystemPasswordChar;
                box.BorderStyle = Properties.BorderStyle == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.Fixed3D;
            }
            // A painter of its own draws a strip under the text box; leave room for it.
            Padding = Properties.CreatePainter().GetType() == typeof(TextEditPainter) ? Padding.Empty : new Padding(0, 0, 0, 3);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var viewInfo = Properties.CreateViewInfo();
            viewInfo.ClientRect = ClientRectangle;
            viewInfo.EditValue = EditValue;
            Properties.CreatePainter().Draw(new ControlGraphicsInfoArgs(viewInfo, e.Graphics));
        }
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit()
        {
            var box = (TextBox)Editor;
            box.Multiline = true;
            box.ScrollBars = ScrollBars.Vertical;
            box.AcceptsReturn = true;
        }

        public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)base.Properties;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemMemoEdit();
    }

    /// <summary>A text editor with buttons at its right end.</summary>
    public class ButtonEdit : TextEdit
    {
        private readonly FlowLayoutPanel _buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, WrapContents = false, Margin = Padding.Empty, Padding = Padding.Empty };

        public ButtonEdit()
        {
            Controls.Add(_buttonPanel);
        }

        public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)base.Properties;

        public event ButtonPressedEventHandler ButtonClick;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemButtonEdit();

        protected void OnButtonClick(EditorButton button) => ButtonClick?.Invoke(this, new ButtonPressedEventArgs(button));

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            _buttonPanel.Controls.Clear();
            foreach (var button in Properties.Buttons.Where(b => b.Visible && ShowsButton(b)))
            {
                var b = new Button { Text = button.DisplayText(), Width = 22, Height = Math.Max(18, Height), Margin = Padding.Empty, Tag = button };
                b.Click += (s, e) => OnButtonClick(button);
                _buttonPanel.Controls.Add(b);
            }
            _buttonPanel.Visible = _buttonPanel.Controls.Count > 0;
        }

        /// <summary>Combo-type buttons are shown by the drop-down control itself.</summary>
        protected virtual bool ShowsButton(EditorButton button) => true;
    }

    public class PopupBaseEdit : ButtonEdit
    {
        protected override bool ShowsButton(EditorButton button) => button.Kind != ButtonPredefines.Combo && button.Kind != ButtonPredefines.Down;
    }

    public class ComboBoxEdit : PopupBaseEdit
    {
        public ComboBoxEdit()
        {
            Combo.SelectedIndexChanged += (s, e) =>
            {
                if (Combo.SelectedIndex >= 0) SetEditValueByUser(ValueOfItem(Combo.SelectedItem));
            };
        }

        public new RepositoryItemComboBox Properties => (RepositoryItemComboBox)base.Properties;

        protected ComboBox Combo => (ComboBox)Editor;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemComboBox();

        protected override Control CreateEditor() => new ComboBox();

        protected virtual object ValueOfItem(object item) => item;

        protected override object ValueFromText(string text) => Combo.SelectedIndex >= 0 && Combo.Text == Combo.SelectedItem?.ToString() ? ValueOfItem(Combo.SelectedItem) : text;

        protected override void UpdateEditor()
        {
            int index = -1;
            for (int i = 0; i < Properties.Items.Count; i++)
                if (Equals(ValueOfItem(Properties.Items[i]), EditValue)) { index = i; break; }
            Combo.SelectedIndex = index;
            if (index < 0) Combo.Text = DisplayText(EditValue);
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            Combo.DropDownStyle = Properties.TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
            Combo.MaxDropDownItems = Math.Max(1, Properties.DropDownRows);
            // ReadOnly disables the whole combo box, so it greys out and cannot take focus, unlike
            // DevExpress, where a read-only editor stays enabled and only refuses edits; DateEdit
            // and LookUpEditBase do the same below.
            Combo.Enabled = !Properties.ReadOnly;
            if (!Combo.Items.Cast<object>().SequenceEqual(Properties.Items))
            {
                Combo.BeginUpdate();
                Combo.Items.Clear();
                Combo.Items.AddRange(Properties.Items.ToArray());
                Combo.EndUpdate();
                UpdateEditorFromProperties();
            }
        }

        private void UpdateEditorFromProperties()
        {
            if (EditValue != null) UpdateEditor();
        }
    }

    public class ImageComboBoxEdit : ComboBoxEdit
    {
        public new RepositoryItemImageComboBox Properties => (RepositoryItemImageComboBox)base.Properties;

        public ImageComboBoxItem SelectedItem
        {
            get => Combo.SelectedItem as ImageComboBoxItem;
            set => EditValue = value?.Value;
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemImageComboBox();

        protected override object ValueOfItem(object item) => item is ImageComboBoxItem i ? i.Value : item;
    }

    public class DateEdit : PopupBaseEdit
    {
        public DateEdit()
        {
            Picker.ValueChanged += (s, e) => SetEditValueByUser(Picker.Value);
        }

        public new RepositoryItemDateEdit Properties => (RepositoryItemDateEdit)base.Properties;

        private DateTimePicker Picker => (DateTimePicker)Editor;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemDateEdit();

        protected override Control CreateEditor() => new DateTimePicker { Format = DateTimePickerFormat.Short };

        protected override void UpdateEditor()
        {
            // A null or non-date EditValue leaves the picker showing its previous date here,
            // unlike DevExpress, which shows an empty box for null.
            if (EditValue is DateTime d && d >= Picker.MinDate && d <= Picker.MaxDate) Picker.Value = d;
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            Picker.MinDate = Properties.MinValue < DateTimePicker.MinimumDateTime ? DateTimePicker.MinimumDateTime : Properties.MinValue;
            Picker.Enabled = !Properties.ReadOnly;
        }
    }

    /// <summary>A drop-down that lists the rows of Properties.DataSource and takes the ValueMember of the chosen row.</summary>
    public class LookUpEditBase : PopupBaseEdit
    {
        public LookUpEditBase()
        {
            Combo.DropDownStyle = ComboBoxStyle.DropDownList;
            Combo.SelectionChangeCommitted += (s, e) => SetEditValueByUser(ValueOfRow(Combo.SelectedItem));
            Combo.Format += (s, e) => e.Value = DisplayText(ValueOfRow(e.ListItem));
        }

        public new RepositoryItemLookUpEditBase Properties => (RepositoryItemLookUpEditBase)base.Properties;

        protected ComboBox Combo => (ComboBox)Editor;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemLookUpEditBase();

        protected override Control CreateEditor() => new ComboBox { FormattingEnabled = true };

        protected override object ValueFromText(string text) => EditValue;

        private object Member(object row, string member) =>
            row == null || string.IsNullOrEmpty(member) ? row : TypeDescriptor.GetProperties(row).Find(member, true)?.GetValue(row);

        protected object ValueOfRow(object row) => Member(row, Properties.ValueMember);

        private object TextOfRow(object row) => Member(row, Properties.DisplayMember);

        /// <summary>The row whose ValueMember equals EditValue.</summary>
        public object GetSelectedDataRow() => Rows().FirstOrDefault(r => Equals(ValueOfRow(r), EditValue));

        private System.Collections.Generic.IEnumerable<object> Rows() =>
            (Properties.DataSource as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>();

        protected override void UpdateEditor()
        {
            var row = GetSelectedDataRow();
            Combo.SelectedIndex = row == null ? -1 : Combo.Items.IndexOf(row);
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            Combo.Enabled = !Properties.ReadOnly;
            var rows = Rows().ToArray();
            if (!Combo.Items.Cast<object>().SequenceEqual(rows))
            {
                Combo.BeginUpdate();
                Combo.Items.Clear();
                Combo.Items.AddRange(rows);
                Combo.EndUpdate();
                UpdateEditor();
            }
        }

        protected override string DisplayTextCore(object value)
        {
            var row = Rows().FirstOrDefault(r => Equals(ValueOfRow(r), value));
            return row == null ? Properties.NullText ?? string.Empty : TextOfRow(row)?.ToString() ?? string.Empty;
        }
    }

    public class GridLookUpEdit : LookUpEditBase
    {
        public new RepositoryItemGridLookUpEdit Properties => (RepositoryItemGridLookUpEdit)base.Properties;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemGridLookUpEdit();
    }

    public class CheckEdit : BaseEdit
    {
        public CheckEdit()
        {
            Box.CheckedChanged += (s, e) =>
            {
                SetEditValueByUser(Box.Checked);
            };
            base.EditValue = false;
        }

        public new RepositoryItemCheckEdit Properties => (RepositoryItemCheckEdit)base.Properties;

        public event EventHandler CheckedChanged;

        public bool Checked
        {
            get => EditValue is bool b && b;
            set => EditValue = value;
        }

        private CheckBox Box => (CheckBox)Editor;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemCheckEdit();

        protected override Control CreateEditor() => new CheckBox();

        protected override void UpdateEditor() => Box.Checked = Checked;

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            CheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            Box.Text = Properties.Caption;
            Box.AutoCheck = !Properties.ReadOnly;
        }
    }

    /// <summary>Radio buttons, one per item of Properties.Items; EditValue is the chosen item's value.</summary>
    public class RadioGroup : BaseEdit
    {
        public new RepositoryItemRadioGroup Properties => (RepositoryItemRadioGroup)base.Properties;

        public event EventHandler SelectedIndexChanged;

        public int SelectedIndex
        {
            get
            {
                for (int i = 0; i < Properties.Items.Count; i++)
                    if (Equals(Properties.Items[i].Value, EditValue)) return i;
                return -1;
            }
            set => EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value].Value : null;
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemRadioGroup();

        protected override Control CreateEditor() => new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false };

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void UpdateEditor()
        {
            int index = SelectedIndex;
            for (int i = 0; i < Editor.Controls.Count; i++) ((RadioButton)Editor.Controls[i]).Checked = i == index;
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            Editor.Controls.Clear();
            foreach (var item in Properties.Items)
            {
                var button = new RadioButton { Text = item.Description, AutoSize = true, Enabled = item.Enabled && !Properties.ReadOnly };
                button.CheckedChanged += (s, e) => { if (button.Checked) SetEditValueByUser(item.Value); };
                Editor.Controls.Add(button);
            }
            UpdateEditor();
        }
    }

    public class ProgressBarControl : BaseEdit
    {
        public ProgressBarControl()
        {
            base.EditValue = 0;
        }

        public new RepositoryItemProgressBar Properties => (RepositoryItemProgressBar)base.Properties;

        private ProgressBar Bar => (ProgressBar)Editor;

        private int Position
        {
            get => Convert.ToInt32(EditValue ?? 0);
            set => EditValue = value;
        }

        public void PerformStep() => Position = Math.Min(Properties.Maximum, Position + Properties.Step);

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemProgressBar();

        protected override Control CreateEditor() => new ProgressBar();

        protected override void UpdateEditor() => Bar.Value = Math.Max(Bar.Minimum, Math.Min(Bar.Maximum, Position));

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            Bar.Minimum = Properties.Minimum;
            Bar.Maximum = Math.Max(Properties.Minimum, Properties.Maximum);
            Bar.Step = Properties.Step;
            UpdateEditor();
        }
    }
}
