// Stand-in for DevExpress.XtraEditors.Repository: the settings ("Properties") of each editor; an editor
// applies them to the Windows Forms control it wraps whenever one changes.
using System;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        private bool _readOnly, _autoHeight = true;
        private BorderStyles _borderStyle;

        public RepositoryItem()
        {
            Appearance.Changed += (s, e) => OnPropertiesChanged();
        }

        /// <summary>Raised when a setting changes so the owning editor can apply it.</summary>
        internal event EventHandler PropertiesChanged;

        public string Name { get; set; }
        public bool ReadOnly { get => _readOnly; set { _readOnly = value; OnPropertiesChanged(); } }
        public bool AutoHeight { get => _autoHeight; set { _autoHeight = value; OnPropertiesChanged(); } }
        public BorderStyles BorderStyle { get => _borderStyle; set { _borderStyle = value; OnPropertiesChanged(); } }
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;

        internal void RaiseEditValueChanged(object editor) => EditValueChanged?.Invoke(editor, EventArgs.Empty);
        internal void RaiseEditValueChanging(object editor, ChangingEventArgs e) => EditValueChanging?.Invoke(editor, e);

        /// <summary>The painter and view info that draw the editor's text area.</summary>
        public virtual TextEditPainter CreatePainter() => new TextEditPainter();
        /// <summary>
        /// No item class in this file overrides these two methods, so check boxes, radio groups and
        /// progress bars also get the text-edit painter and view info here; in DevExpress each
        /// editor type creates a painter and view info of its own.
        /// </summary>
        public virtual TextEditViewInfo CreateViewInfo() => new TextEditViewInfo(this);

        protected void OnPropertiesChanged() => PropertiesChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// BeginInit does nothing in this stub, so every setter called during initialization still
        /// raises PropertiesChanged at once; DevExpress holds those notifications back until
        /// EndInit.
        /// </summary>
        public virtual void BeginInit() { }
        public virtual void EndInit() => OnPropertiesChanged();
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private string _caption;
        public string Caption { get => _caption; set { _caption = value; OnPropertiesChanged(); } }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private int _maxLength;
        private bool _useSystemPasswordChar;
        private string _nullText;

        public int MaxLength { get => _maxLength; set { _maxLength = value; OnPropertiesChanged(); } }
        public bool UseSystemPasswordChar { get => _useSystemPasswordChar; set { _useSystemPasswordChar = value; OnPropertiesChanged(); } }
        public string NullText { get => _nullText; set { _nullText = value; OnPropertiesChanged(); } }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit { }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        private TextEditStyles _textEditStyle;

        public RepositoryItemButtonEdit()
        {
            Buttons.Changed += (s, e) => OnPropertiesChanged();
        }

        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public TextEditStyles TextEditStyle { get => _textEditStyle; set { _textEditStyle = value; OnPropertiesChanged(); } }
    }

    public class RepositoryItemPopupBase : RepositoryItemButtonEdit { }

    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        private int _dropDownRows = 7;

        private readonly ComboBoxItemCollection _items = new ComboBoxItemCollection();

        public RepositoryItemComboBox()
        {
            _items.Changed += (s, e) => OnPropertiesChanged();
        }

        public ComboBoxItemCollection Items => ItemsCore;
        internal virtual ComboBoxItemCollection ItemsCore => _items;
        public int DropDownRows { get => _dropDownRows; set { _dropDownRows = value; OnPropertiesChanged(); } }
    }

    public class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
        private readonly ImageComboBoxItemCollection _items = new ImageComboBoxItemCollection();

        public RepositoryItemImageComboBox()
        {
            _items.Changed += (s, e) => OnPropertiesChanged();
        }

        public new ImageComboBoxItemCollection Items => _items;
        internal override ComboBoxItemCollection ItemsCore => _items;
        // Only holds its value: the combo box shows captions, no images.
        public object SmallImages { get; set; }
    }

    public class RepositoryItemDateEdit : RepositoryItemPopupBase
    {
        private DateTime _minValue = DateTime.MinValue;
        public DateTime MinValue { get => _minValue; set { _minValue = value; OnPropertiesChanged(); } }
    }

    public class RepositoryItemLookUpEditBase : RepositoryItemPopupBase
    {
        private object _dataSource;
        private string _displayMember = string.Empty, _valueMember = string.Empty;

        public object DataSource { get => _dataSource; set { _dataSource = value; OnPropertiesChanged(); } }
        public string DisplayMember { get => _displayMember; set { _displayMember = value; OnPropertiesChanged(); } }
        public string ValueMember { get => _valueMember; set { _valueMember = value; OnPropertiesChanged(); } }
    }

    public class RepositoryItemGridLookUpEdit : RepositoryItemLookUpEditBase
    {
        public XtraGrid.Views.Grid.GridView PopupView { get; set; } = new XtraGrid.Views.Grid.GridView();
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        public RepositoryItemRadioGroup()
        {
            Items.Changed += (s, e) => OnPropertiesChanged();
        }

        public RadioGroupItemCollection Items { get; } = new RadioGroupItemCollection();
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        private int _minimum, _maximum = 100, _step = 10;
        public int Minimum { get => _minimum; set { _minimum = value; OnPropertiesChanged(); } }
        public int Maximum { get => _maximum; set { _maximum = value; OnPropertiesChanged(); } }
        public int Step { get => _step; set { _step = value; OnPropertiesChanged(); } }
    }

    public class RepositoryItemCollection : System.Collections.ObjectModel.Collection<RepositoryItem>
    {
        public void AddRange(RepositoryItem[] items)
        {
            foreach (var i in items) Add(i);
        }
    }
}
