// Stand-in for DevExpress.XtraGrid.Columns: a grid column shows the value at FieldName (a property path
// such as "Person.Lohnblattadresse.Strasse") or, when unbound, the value that CustomUnboundColumnData gives.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Data;
using DevExpress.Utils;

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool AllowShowHide { get; set; } = true;
        public bool ShowInCustomizationForm { get; set; } = true;
    }

    public class GridColumn
    {
        private string _caption, _fieldName = string.Empty;
        private bool _visible;
        private int _visibleIndex = -1, _width = 75;

        internal event EventHandler Changed;

        public string Name { get; set; }
        public string Caption { get => _caption; set { _caption = value; OnChanged(); } }
        public string FieldName { get => _fieldName; set { _fieldName = value ?? string.Empty; OnChanged(); } }
        public UnboundColumnType UnboundType { get; set; }
        public int Width { get => _width; set { _width = value; OnChanged(); } }
        public int MinWidth { get; set; } = 20;
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public Views.Base.ColumnView View { get; internal set; }

        /// <summary>The header text: the caption, else the field name.</summary>
        public string GetCaption() => string.IsNullOrEmpty(_caption) ? _fieldName : _caption;

        public bool Visible
        {
            get => _visible;
            set
            {
                if (_visible == value) return;
                _visible = value;
                if (value && _visibleIndex < 0) _visibleIndex = View?.Columns.Where(c => c.Visible && c != this).Select(c => c.VisibleIndex).DefaultIfEmpty(-1).Max() + 1 ?? 0;
                // Hiding sets only this column's index to -1, and the VisibleIndex setter changes
                // only the one column it is called on, so the visible indices can have gaps or
                // repeats; DevExpress keeps the visible columns' indices consecutive from 0.
                if (!value) _visibleIndex = -1;
                OnChanged();
            }
        }

        public int VisibleIndex
        {
            get => _visibleIndex;
            set
            {
                _visibleIndex = value;
                _visible = value >= 0;
                OnChanged();
            }
        }

        private void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        public override string ToString() => GetCaption();
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        private readonly Views.Base.ColumnView _view;

        public GridColumnCollection(Views.Base.ColumnView view) { _view = view; }

        internal event EventHandler Changed;

        public void AddRange(GridColumn[] columns)
        {
            foreach (var c in columns) Add(c);
        }

        internal GridColumn AddVisible(string fieldName)
        {
            var column = new GridColumn { FieldName = fieldName, Caption = fieldName, Name = "col" + fieldName.Replace(".", string.Empty) };
            Add(column);
            column.Visible = true;
            return column;
        }

        public GridColumn ColumnByFieldName(string fieldName) => this.FirstOrDefault(c => c.FieldName == fieldName);

        internal GridColumn ColumnByName(string name) => this.FirstOrDefault(c => c.Name == name);

        protected override void InsertItem(int index, GridColumn item)
        {
            base.InsertItem(index, item);
            item.View = _view;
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
            foreach (var c in this) c.Changed -= OnChanged;
            base.ClearItems();
            OnChanged(this, EventArgs.Empty);
        }

        private void OnChanged(object sender, EventArgs e) => Changed?.Invoke(this, EventArgs.Empty);
    }
}
