// Stand-in for DevExpress.XtraGrid.Views (.Base, .Grid, their ViewInfo/Handler/Drawing parts): a view reads
// the rows of its grid's data source and shows them in the grid's Windows Forms DataGridView; row handles
// are the indexes of the rows in the list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace DevExpress.XtraGrid.Views.Base
{
    public class CustomColumnDataEventArgs : EventArgs
    {
        public CustomColumnDataEventArgs(GridColumn column, int listSourceRowIndex, object row, object value, bool isGetData)
        {
            Column = column;
            ListSourceRowIndex = listSourceRowIndex;
            Row = row;
            Value = value;
            IsGetData = isGetData;
        }

        public GridColumn Column { get; }
        public int ListSourceRowIndex { get; }
        public object Row { get; }
        public bool IsGetData { get; }
        public object Value { get; set; }
    }

    public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);

    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        public CustomColumnDisplayTextEventArgs(GridColumn column, int listSourceRowIndex, object value, string displayText)
        {
            Column = column;
            ListSourceRowIndex = listSourceRowIndex;
            Value = value;
            DisplayText = displayText;
        }

        public GridColumn Column { get; }
        public int ListSourceRowIndex { get; }
        public object Value { get; }
        public string DisplayText { get; set; }
    }

    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle)
        {
            PrevFocusedRowHandle = prevFocusedRowHandle;
            FocusedRowHandle = focusedRowHandle;
        }

        public int PrevFocusedRowHandle { get; }
        public int FocusedRowHandle { get; }
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class BaseView : Component, ISupportInitialize
    {
        private GridControl _gridControl;
        private int _updates;

        public string Name { get; set; }

        /// <summary>The name under which the view's registrator is registered with the grid.</summary>
        protected virtual string ViewName => "BaseView";

        internal string RegisteredName => ViewName;

        public GridControl GridControl
        {
            get => _gridControl;
            set
            {
                if (_gridControl == value) return;
                _gridControl = value;
                if (value != null && value.MainView == null) value.MainView = this;
            }
        }

        internal BaseViewInfo ViewInfo { get; set; }
        internal BaseViewHandler Handler { get; set; }

        protected bool IsUpdateLocked => _updates > 0;

        public virtual void BeginUpdate() => _updates++;

        public virtual void EndUpdate()
        {
            if (_updates > 0) _updates--;
            if (_updates == 0) RefreshData();
        }

        /// <summary>Shows the current rows of the data source again.</summary>
        public virtual void RefreshData() { }

        internal virtual void Attach(DataGridView grid) { }
        internal virtual void Detach(DataGridView grid) { }

        public void SaveLayoutToXml(string xmlFile) => SaveLayout().Save(xmlFile);
        public void SaveLayoutToStream(Stream stream) => SaveLayout().Save(stream);
        public void RestoreLayoutFromXml(string xmlFile) => RestoreLayout(XDocument.Load(xmlFile));
        public void RestoreLayoutFromStream(Stream stream) => RestoreLayout(XDocument.Load(stream));

        protected virtual XDocument SaveLayout() => new XDocument(new XElement("View", new XAttribute("Name", Name ?? string.Empty)));
        protected virtual void RestoreLayout(XDocument layout) { }

        public virtual void BeginInit() => BeginUpdate();
        public virtual void EndInit() => EndUpdate();
    }

    public class ColumnViewOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
    }

    public class ColumnViewOptionsCustomization
    {
        public bool AllowFilter { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowQuickHideColumns { get; set; } = true;
    }

    public class OptionsLayoutGrid
    {
        public bool StoreAllOptions { get; set; }
        public bool StoreAppearance { get; set; }
        public bool StoreDataSettings { get; set; } = true;
        public bool StoreFormatRules { get; set; }
        public bool StoreVisualOptions { get; set; } = true;
    }

    /// <summary>A view with columns: reads cell values of the rows by column.</summary>
    public class ColumnView : BaseView
    {
        public ColumnView()
        {
            Columns = new GridColumnCollection(this);
            Columns.Changed += (s, e) => OnColumnsChanged();
        }

        public GridColumnCollection Columns { get; }
        public ColumnViewOptionsBehavior OptionsBehavior { get; } = new ColumnViewOptionsBehavior();
        public ColumnViewOptionsCustomization OptionsCustomization { get; } = new ColumnViewOptionsCustomization();
        public OptionsLayoutGrid OptionsLayout { get; } = new OptionsLayoutGrid();

        public event CustomColumnDataEventHandler CustomUnboundColumnData;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event SelectionChangedEventHandler SelectionChanged;

        internal IList Rows => GridControl?.DataList ?? Array.Empty<object>();

        public int RowCount => Rows.Count;

        public virtual int FocusedRowHandle { get; set; } = int.MinValue;

        public virtual GridColumn FocusedColumn { get; set; }

        public bool IsValidRowHandle(int rowHandle) => rowHandle >= 0 && rowHandle < Rows.Count;

        /// <summary>
        /// This stub has no grouping, so this is false for every handle; in DevExpress, group rows
        /// get negative handles, and those give true here.
        /// </summary>
        public bool IsGroupRow(int rowHandle) => false;

        /// <summary>
        /// This stub returns the list index itself as the handle, whereas in DevExpress the handle
        /// follows the sorted, filtered or grouped row order, so the two can differ.
        /// </summary>
        public int GetRowHandle(int listSourceRowIndex) => IsValidRowHandle(listSourceRowIndex) ? listSourceRowIndex : int.MinValue;

        public object GetRow(int rowHandle) => IsValidRowHandle(rowHandle) ? Rows[rowHandle] : null;

        public object GetFocusedRow() => GetRow(FocusedRowHandle);

        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            var column = Columns.ColumnByFieldName(fieldName);
            return column != null ? GetRowCellValue(rowHandle, column) : ReadPath(GetRow(rowHandle), fieldName);
        }

        public object GetRowCellValue(int rowHandle, GridColumn column)
        {
            var row = GetRow(rowHandle);
            if (row == null || column == null) return null;
            if (column.UnboundType == UnboundColumnType.Bound) return ReadPath(row, column.FieldName);
            var args = new CustomColumnDataEventArgs(column, rowHandle, row, null, true);
            CustomUnboundColumnData?.Invoke(this, args);
            return args.Value;
        }

        internal void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            var row = GetRow(rowHandle);
            if (row == null || column == null) return;
            if (column.UnboundType == UnboundColumnType.Bound) WritePath(row, column.FieldName, value);
            else CustomUnboundColumnData?.Invoke(this, new CustomColumnDataEventArgs(column, rowHandle, row, value, false));
        }

        internal string GetRowCellDisplayText(int rowHandle, GridColumn column)
        {
            var value = GetRowCellValue(rowHandle, column);
            var args = new CustomColumnDisplayTextEventArgs(column, rowHandle, value, column.DisplayFormat.Format(value) ?? string.Empty);
            CustomColumnDisplayText?.Invoke(this, args);
            return args.DisplayText;
        }

        /// <summary>
        /// This stub gives at most the focused row, whereas DevExpress returns every selected row
        /// when multiple selection is on.
        /// </summary>
        public virtual int[] GetSelectedRows() => IsValidRowHandle(FocusedRowHandle) ? new[] { FocusedRowHandle } : new int[0];

        public void DeleteRow(int rowHandle)
        {
            if (IsValidRowHandle(rowHandle) && !Rows.IsFixedSize && !Rows.IsReadOnly)
            {
                Rows.RemoveAt(rowHandle);
                RefreshData();
            }
        }

        /// <summary>Adds a visible column for each public property of the rows.</summary>
        internal void PopulateColumns()
        {
            foreach (PropertyDescriptor p in ItemProperties())
                if (p.IsBrowsable && Columns.ColumnByFieldName(p.Name) == null) Columns.AddVisible(p.Name);
        }

        private PropertyDescriptorCollection ItemProperties()
        {
            var source = GridControl?.DataSource;
            if (source is ITypedList typed) return typed.GetItemProperties(null);
            if (Rows.Count > 0 && Rows[0] != null) return TypeDescriptor.GetProperties(Rows[0]);
            var type = source as Type ?? ListItemType(source);
            return type != null ? TypeDescriptor.GetProperties(type) : PropertyDescriptorCollection.Empty;
        }

        private static Type ListItemType(object source)
        {
            var listType = source?.GetType();
            var generic = listType?.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>));
            return generic?.GetGenericArguments()[0];
        }

        protected virtual void OnColumnsChanged() { }

        protected void RaiseFocusedRowChanged(int previous, int current) => FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(previous, current));

        protected void RaiseSelectionChanged() => SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());

        internal static object ReadPath(object row, string path)
        {
            object value = row;
            foreach (var part in (path ?? string.Empty).Split('.'))
            {
                if (value == null || part.Length == 0) return null;
                var property = TypeDescriptor.GetProperties(value).Find(part, false);
                if (property == null) return null;
                value = property.GetValue(value);
            }
            return value;
        }

        internal static void WritePath(object row, string path, object value)
        {
            var parts = (path ?? string.Empty).Split('.');
            var owner = parts.Length == 1 ? row : ReadPath(row, string.Join(".", parts.Take(parts.Length - 1)));
            var property = owner == null ? null : TypeDescriptor.GetProperties(owner).Find(parts.Last(), false);
            if (property != null && !property.IsReadOnly) property.SetValue(owner, value);
        }

        internal static Type PathType(object row, string path)
        {
            object owner = row;
            PropertyDescriptor property = null;
            foreach (var part in (path ?? string.Empty).Split('.'))
            {
                if (owner == null) return null;
                property = TypeDescriptor.GetProperties(owner).Find(part, false);
                if (property == null) return null;
                owner = property.GetValue(owner);
            }
            return property?.PropertyType;
        }

        /// <summary>
        /// This stub writes only each column's name, field name, visible index and width, and it
        /// ignores the OptionsLayout flags, whereas DevExpress saves the parts of the layout that
        /// OptionsLayout selects.
        /// </summary>
        protected override XDocument SaveLayout()
        {
            var doc = base.SaveLayout();
            foreach (var c in Columns)
                doc.Root.Add(new XElement("Column", new XAttribute("Name", c.Name ?? string.Empty), new XAttribute("FieldName", c.FieldName),
                    new XAttribute("VisibleIndex", c.VisibleIndex), new XAttribute("Width", c.Width)));
            return doc;
        }

        protected override void RestoreLayout(XDocument layout)
        {
            BeginUpdate();
            foreach (var e in layout.Root?.Elements("Column") ?? Enumerable.Empty<XElement>())
            {
                var column = Columns.ColumnByName((string)e.Attribute("Name")) ?? Columns.ColumnByFieldName((string)e.Attribute("FieldName"));
                if (column == null) continue;
                column.VisibleIndex = (int)e.Attribute("VisibleIndex");
                column.Width = (int)e.Attribute("Width");
            }
            EndUpdate();
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base.ViewInfo
{
    public class BaseViewInfo
    {
        public BaseViewInfo(BaseView view) { View = view; }
        public BaseView View { get; }
    }
}

namespace DevExpress.XtraGrid.Views.Base.Handler
{
    public class BaseViewHandler
    {
        public BaseViewHandler(BaseView view) { BaseView = view; }
        public BaseView BaseView { get; }

        internal void KeyDown(KeyEventArgs e) => OnKeyDown(e);

        protected virtual void OnKeyDown(KeyEventArgs e) { }
    }
}
