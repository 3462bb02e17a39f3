// Stand-in for DevExpress.XtraGrid.Views.Grid.GridView: shows the rows in a DataGridView, one column per
// visible GridColumn (ordered by VisibleIndex), with row styles, multi-select (optionally through a check-box
// column), a row context menu and the row indicator.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum GridMultiSelectMode { RowSelect, CellSelect, CheckBoxRowSelect }

    public enum NewItemRowPosition { None, Top, Bottom }

    public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }

    public enum GridMenuType { User, Column, Group, Row, Summary, Footer }

    public enum GridState { Normal, Editing, ColumnDown, Selection }

    /// <summary>
    /// RefreshData reads only ShowIndicator, ShowColumnHeaders and the two line settings of these
    /// options; the others only hold their values here, so, for example, no group panel appears and
    /// columns keep their own widths rather than being stretched to fit, as DevExpress does with
    /// ColumnAutoWidth.
    /// </summary>
    public class GridOptionsView
    {
        public bool ShowGroupPanel { get; set; } = true;
        public DefaultBoolean ShowHorizontalLines { get; set; } = DefaultBoolean.Default;
        public DefaultBoolean ShowVerticalLines { get; set; } = DefaultBoolean.Default;
        public bool ShowIndicator { get; set; } = true;
        public bool ShowColumnHeaders { get; set; } = true;
        public bool ColumnAutoWidth { get; set; } = true;
        public bool RowAutoHeight { get; set; }
        public bool ShowDetailButtons { get; set; } = true;
        public bool ShowGroupExpandCollapseButtons { get; set; } = true;
        public NewItemRowPosition NewItemRowPosition { get; set; }
    }

    /// <summary>
    /// MultiSelect and the CheckBoxRowSelect mode are read by RefreshData;
    /// EnableAppearanceFocusedCell and UseIndicatorForSelection only hold their values, and
    /// CellSelect still selects whole rows because the DataGridView is always set to full-row
    /// selection, unlike DevExpress, which selects single cells in that mode.
    /// </summary>
    public class GridOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public GridMultiSelectMode MultiSelectMode { get; set; }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool UseIndicatorForSelection { get; set; } = true;
    }

    public class GridOptionsDetail
    {
        public bool EnableMasterViewMode { get; set; } = true;
    }

    /// <summary>
    /// These options are only held: this stub raises no column, footer or group-panel menu for them
    /// to govern, and it likewise shows no detail rows for OptionsDetail.
    /// </summary>
    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
        public bool EnableGroupPanelMenu { get; set; } = true;
        public bool ShowAutoFilterRowItem { get; set; } = true;
        public bool ShowGroupSortSummaryItems { get; set; } = true;
    }

    public class RowStyleEventArgs : EventArgs
    {
        public RowStyleEventArgs(int rowHandle, AppearanceObject appearance)
        {
            RowHandle = rowHandle;
            Appearance = appearance;
        }

        public int RowHandle { get; }
        public AppearanceObject Appearance { get; }
    }

    public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);

    public class RowCellStyleEventArgs : EventArgs
    {
        public RowCellStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance)
        {
            RowHandle = rowHandle;
            Column = column;
            Appearance = appearance;
        }

        public int RowHandle { get; }
        public GridColumn Column { get; }
        public AppearanceObject Appearance { get; }
    }

    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

    public class IndicatorInfo
    {
        public string DisplayText { get; set; }
    }

    public class RowIndicatorCustomDrawEventArgs : EventArgs
    {
        public RowIndicatorCustomDrawEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; }
        public IndicatorInfo Info { get; } = new IndicatorInfo();
        public bool Handled { get; set; }
    }

    public delegate void RowIndicatorCustomDrawEventHandler(object sender, RowIndicatorCustomDrawEventArgs e);

    public class GridHitInfo
    {
        public int RowHandle { get; internal set; } = int.MinValue;
        public GridColumn Column { get; internal set; }
        public bool InRow => RowHandle >= 0;
    }

    public class GridViewMenu : DXPopupMenu
    {
        public GridViewMenu(GridView view) { View = view; }
        public GridView View { get; }
    }

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(GridMenuType menuType, GridViewMenu menu, GridHitInfo hitInfo)
        {
            MenuType = menuType;
            Menu = menu;
            HitInfo = hitInfo;
        }

        public GridMenuType MenuType { get; }
        public GridViewMenu Menu { get; set; }
        public GridHitInfo HitInfo { get; }
        public bool Allow { get; set; } = true;
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    /// <summary>The DataGridView of a grid; in check-box selection its first column toggles the row's selection.</summary>
    internal class GridDataView : DataGridView
    {
        internal bool CheckColumn { get; set; }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            var hit = HitTest(e.X, e.Y);
            if (!CheckColumn || hit.Type != DataGridViewHitTestType.Cell || e.Button != MouseButtons.Left)
            {
                base.OnMouseDown(e);
                return;
            }
            // The check box toggles the row; Ctrl+click on a cell adds or removes the row as the DataGridView does; any
            // other click only moves the focus. The DataGridView selects while it handles the press, so the selection
            // it had is put back afterwards.
            var selected = SelectedRows.Cast<DataGridViewRow>().ToList();
            base.OnMouseDown(e);
            if (hit.ColumnIndex != 0 && (ModifierKeys & Keys.Control) != 0) return;
            ClearSelection();
            foreach (var row in selected) row.Selected = true;
            if (hit.ColumnIndex == 0) Rows[hit.RowIndex].Selected = !selected.Contains(Rows[hit.RowIndex]);
        }

        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            // The header of the check box column selects all rows, or none when all are selected.
            if (CheckColumn && e.ColumnIndex == 0)
            {
                if (SelectedRows.Count == Rows.Count) ClearSelection();
                else SelectAll();
                return;
            }
            base.OnColumnHeaderMouseClick(e);
        }
    }

    public class GridView : ColumnView
    {
        private GridDataView _grid;
        private List<GridColumn> _shown = new List<GridColumn>();
        private bool _filling;
        private int _focused = int.MinValue;

        public GridView() { }
        public GridView(GridControl gridControl) { GridControl = gridControl; }

        protected override string ViewName => "GridView";

        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public int RowHeight { get; set; } = -1;
        public int ColumnPanelRowHeight { get; set; } = -1;
        public DrawFocusRectStyle FocusRectStyle { get; set; } = DrawFocusRectStyle.CellFocus;
        /// <summary>
        /// Only Normal or Editing is ever reported; the other states that DevExpress reports while
        /// a column header is pressed or rows are being selected never occur here.
        /// </summary>
        public GridState State => _grid?.IsCurrentCellInEditMode == true ? GridState.Editing : GridState.Normal;

        public event RowStyleEventHandler RowStyle;
        public event RowCellStyleEventHandler RowCellStyle;
        public event RowIndicatorCustomDrawEventHandler CustomDrawRowIndicator;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event CancelEventHandler ShowingEditor;

        public override int FocusedRowHandle
        {
            get => _focused;
            set
            {
                if (_grid != null && IsValidRowHandle(value) && _grid.Rows.Count > value && _grid.ColumnCount > 0)
                    _grid.CurrentCell = _grid.Rows[value].Cells[Math.Max(0, _grid.CurrentCell?.ColumnIndex ?? FirstDataColumn)];
                else SetFocused(value);
            }
        }

        public override GridColumn FocusedColumn
        {
            get
            {
                int index = (_grid?.CurrentCell?.ColumnIndex ?? -1) - FirstDataColumn;
                return index >= 0 && index < _shown.Count ? _shown[index] : null;
            }
            set
            {
                int index = _shown.IndexOf(value);
                if (_grid != null && index >= 0 && IsValidRowHandle(_focused)) _grid.CurrentCell = _grid.Rows[_focused].Cells[index + FirstDataColumn];
            }
        }

        private int FirstDataColumn => _grid?.CheckColumn == true ? 1 : 0;

        private bool CheckBoxSelection => OptionsSelection.MultiSelect && OptionsSelection.MultiSelectMode == GridMultiSelectMode.CheckBoxRowSelect;

        public override int[] GetSelectedRows()
        {
            if (_grid == null || !OptionsSelection.MultiSelect) return base.GetSelectedRows();
            return _grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).OrderBy(i => i).ToArray();
        }

        public void SelectRow(int rowHandle)
        {
            if (_grid != null && IsValidRowHandle(rowHandle)) _grid.Rows[rowHandle].Selected = true;
        }

        /// <summary>
        /// No grouping exists in this stub, so a group row has no children: the count is always 0
        /// and any child handle is int.MinValue, where DevExpress gives the rows of the group.
        /// </summary>
        public int GetChildRowCount(int groupRowHandle) => 0;

        public int GetChildRowHandle(int groupRowHandle, int childIndex) => int.MinValue;

        public void BestFitColumns()
        {
            if (_grid == null) return;
            _grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
            for (int i = 0; i < _shown.Count; i++) _shown[i].Width = _grid.Columns[i + FirstDataColumn].Width;
        }

        internal override void Attach(DataGridView grid)
        {
            _grid = (GridDataView)grid;
            _grid.SelectionChanged += OnGridSelectionChanged;
            _grid.CurrentCellChanged += OnGridCurrentCellChanged;
            _grid.CellMouseClick += OnGridCellMouseClick;
            _grid.CellBeginEdit += OnGridCellBeginEdit;
            _grid.CellValueChanged += OnGridCellValueChanged;
            _grid.CellFormatting += OnGridCellFormatting;
            _grid.RowPostPaint += OnGridRowPostPaint;
            _grid.DataError += OnGridDataError;
            _grid.KeyDown += OnGridKeyDown;
            RefreshData();
        }

        internal override void Detach(DataGridView grid)
        {
            grid.SelectionChanged -= OnGridSelectionChanged;
            grid.CurrentCellChanged -= OnGridCurrentCellChanged;
            grid.CellMouseClick -= OnGridCellMouseClick;
            grid.CellBeginEdit -= OnGridCellBeginEdit;
            grid.CellValueChanged -= OnGridCellValueChanged;
            grid.CellFormatting -= OnGridCellFormatting;
            grid.RowPostPaint -= OnGridRowPostPaint;
            grid.DataError -= OnGridDataError;
            grid.KeyDown -= OnGridKeyDown;
            _grid = null;
        }

        protected override void OnColumnsChanged() => RefreshData();

        /// <summary>Builds the DataGridView's columns and rows from the columns and the data source.</summary>
        public override void RefreshData()
        {
            if (_grid == null || IsUpdateLocked || _filling) return;
            _filling = true;
            try
            {
                var rows = Rows;
                if (Columns.Count == 0 && rows.Count > 0) PopulateColumns();
                _shown = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
                _grid.SuspendLayout();
                _grid.Rows.Clear();
                _grid.Columns.Clear();
                _grid.CheckColumn = CheckBoxSelection;
                _grid.MultiSelect = OptionsSelection.MultiSelect;
                _grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                _grid.ReadOnly = !OptionsBehavior.Editable || OptionsBehavior.ReadOnly;
                _grid.RowHeadersVisible = OptionsView.ShowIndicator;
                _grid.ColumnHeadersVisible = OptionsView.ShowColumnHeaders;
                _grid.CellBorderStyle = OptionsView.ShowHorizontalLines == DefaultBoolean.False
                    ? (OptionsView.ShowVerticalLines == DefaultBoolean.False ? DataGridViewCellBorderStyle.None : DataGridViewCellBorderStyle.SingleVertical)
                    : (OptionsView.ShowVerticalLines == DefaultBoolean.False ? DataGridViewCellBorderStyle.SingleHorizontal : DataGridViewCellBorderStyle.Single);
                _grid.AllowUserToAddRows = false;
                _grid.AllowUserToDeleteRows = false;
                if (RowHeight > 0) _grid.RowTemplate.Height = RowHeight;
                if (ColumnPanelRowHeight > 0)
                {
                    _grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
                    _grid.ColumnHeadersHeight = ColumnPanelRowHeight;
                }
                if (ViewInfo is GridViewInfo info && OptionsView.ShowIndicator) _grid.RowHeadersWidth = Math.Max(25, info.IndicatorWidth() + 8);

                if (_grid.CheckColumn)
                    _grid.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = string.Empty, Width = 30, ReadOnly = true, Frozen = true });
                object first = rows.Count > 0 ? rows[0] : null;
                foreach (var c in _shown)
                {
                    var valueType = c.UnboundType == Data.UnboundColumnType.Bound ? PathType(first, c.FieldName) : null;
                    bool isBool = valueType == typeof(bool) || valueType == typeof(bool?);
                    DataGridViewColumn column = isBool ? new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
                    column.HeaderText = c.GetCaption();
                    column.Name = c.Name ?? c.FieldName;
                    column.Width = Math.Max(c.MinWidth, c.Width);
                    column.ValueType = valueType;
                    // Both branches give NotSortable, so clicking a header never sorts here,
                    // whatever AllowSort says; DevExpress sorts by a header click when sorting is
                    // allowed.
                    column.SortMode = OptionsCustomization.AllowSort ? DataGridViewColumnSortMode.NotSortable : DataGridViewColumnSortMode.NotSortable;
                    column.ReadOnly = !c.OptionsColumn.AllowEdit || c.OptionsColumn.ReadOnly || c.UnboundType != Data.UnboundColumnType.Bound && !OptionsBehavior.Editable;
                    _grid.Columns.Add(column);
                }
                if (_shown.Count > 0)
                {
                    for (int r = 0; r < rows.Count; r++)
                    {
                        var values = new List<object>();
                        if (_grid.CheckColumn) values.Add(false);
                        values.AddRange(_shown.Select(c => GetRowCellValue(r, c)));
                        int index = _grid.Rows.Add(values.ToArray());
                        // RowStyle and RowCellStyle are raised here once per row while the rows
                        // are built, not on each paint as in DevExpress, so a style that depends
                        // on focus, selection or later edits stays as it was until the next
                        // RefreshData.
                        ApplyRowStyle(_grid.Rows[index]);
                    }
                }
                _grid.ResumeLayout();
                if (_grid.CheckColumn) _grid.ClearSelection();
            }
            finally
            {
                _filling = false;
            }
            OnGridCurrentCellChanged(_grid, EventArgs.Empty);
            OnGridSelectionChanged(_grid, EventArgs.Empty);
        }

        private void ApplyRowStyle(DataGridViewRow row)
        {
            var rowStyle = CellAppearance();
            RowStyle?.Invoke(this, new RowStyleEventArgs(row.Index, rowStyle));
            Apply(rowStyle, row.DefaultCellStyle);
            if (RowCellStyle == null) return;
            for (int i = 0; i < _shown.Count; i++)
            {
                var cellStyle = CellAppearance();
                RowCellStyle(this, new RowCellStyleEventArgs(row.Index, _shown[i], cellStyle));
                Apply(cellStyle, row.Cells[i + FirstDataColumn].Style);
            }
        }

        /// <summary>An appearance that starts with the grid's colours and font, none of them marked as set.</summary>
        private AppearanceObject CellAppearance()
        {
            var appearance = new AppearanceObject { Font = _grid.DefaultCellStyle.Font ?? _grid.Font, BackColor = _grid.DefaultCellStyle.BackColor, ForeColor = _grid.DefaultCellStyle.ForeColor };
            appearance.Options.UseFont = appearance.Options.UseBackColor = appearance.Options.UseForeColor = false;
            return appearance;
        }

        private void Apply(AppearanceObject appearance, DataGridViewCellStyle style)
        {
            if (appearance.Options.UseBackColor && !appearance.BackColor.IsEmpty) style.BackColor = Opaque(appearance.BackColor);
            if (appearance.Options.UseForeColor && !appearance.ForeColor.IsEmpty) style.ForeColor = appearance.ForeColor;
            if (appearance.Options.UseFont && appearance.Font != null) style.Font = appearance.Font;
        }

        /// <summary>A translucent colour blended over the grid's background, as the DataGridView paints opaque cells.</summary>
        private Color Opaque(Color color)
        {
            if (color.A == 255) return color;
            var back = _grid.DefaultCellStyle.BackColor.IsEmpty ? SystemColors.Window : _grid.DefaultCellStyle.BackColor;
            int Mix(int f, int b) => (f * color.A + b * (255 - color.A)) / 255;
            return Color.FromArgb(Mix(color.R, back.R), Mix(color.G, back.G), Mix(color.B, back.B));
        }

        private void SetFocused(int value)
        {
            if (_focused == value) return;
            int previous = _focused;
            _focused = value;
            RaiseFocusedRowChanged(previous, value);
        }

        private void OnGridCurrentCellChanged(object sender, EventArgs e)
        {
            if (_filling) return;
            SetFocused(_grid?.CurrentCell?.RowIndex ?? int.MinValue);
        }

        private void OnGridSelectionChanged(object sender, EventArgs e)
        {
            if (_filling || _grid == null) return;
            if (_grid.CheckColumn)
                foreach (DataGridViewRow row in _grid.Rows)
                    row.Cells[0].Value = row.Selected;
            RaiseSelectionChanged();
        }

        private void OnGridCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            int index = e.ColumnIndex - FirstDataColumn;
            if (_filling || e.RowIndex < 0 || index < 0 || index >= _shown.Count || _grid.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn) return;
            e.Value = GetRowCellDisplayText(e.RowIndex, _shown[index]);
            e.FormattingApplied = true;
        }

        private void OnGridCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            var args = new CancelEventArgs();
            ShowingEditor?.Invoke(this, args);
            e.Cancel = args.Cancel;
        }

        private void OnGridCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            int index = e.ColumnIndex - FirstDataColumn;
            if (_filling || e.RowIndex < 0 || index < 0 || index >= _shown.Count) return;
            SetRowCellValue(e.RowIndex, _shown[index], _grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
        }

        private void OnGridDataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            var text = GridLocalizer.Active.GetLocalizedString(GridStringId.ColumnViewExceptionMessage);
            if (MessageBox.Show(_grid, e.Exception?.Message + Environment.NewLine + text, GridControl?.FindForm()?.Text ?? string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Error) != DialogResult.Yes)
                _grid.CancelEdit();
            e.ThrowException = false;
        }

        private void OnGridCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only a right click on a data row raises PopupMenuShowing, and always with
            // GridMenuType.Row; DevExpress also raises it for column headers and other parts of
            // the view, with the matching menu type.
            if (e.Button != MouseButtons.Right || e.RowIndex < 0) return;
            int index = e.ColumnIndex - FirstDataColumn;
            var hitInfo = new GridHitInfo { RowHandle = e.RowIndex, Column = index >= 0 && index < _shown.Count ? _shown[index] : null };
            var args = new PopupMenuShowingEventArgs(GridMenuType.Row, new GridViewMenu(this), hitInfo);
            PopupMenuShowing?.Invoke(this, args);
            if (!args.Allow || args.Menu == null) return;
            var cell = _grid.GetCellDisplayRectangle(Math.Max(0, e.ColumnIndex), e.RowIndex, false);
            args.Menu.ShowPopup(_grid, new Point(cell.X + e.X, cell.Y + e.Y));
        }

        private void OnGridRowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            // Handled is ignored: the DataGridView has already painted the row header, and only
            // Info.DisplayText is drawn over it, right-aligned; in DevExpress, setting Handled
            // skips the default indicator drawing.
            if (!_grid.RowHeadersVisible || CustomDrawRowIndicator == null) return;
            var args = new RowIndicatorCustomDrawEventArgs(e.RowIndex);
            CustomDrawRowIndicator(this, args);
            if (string.IsNullOrEmpty(args.Info.DisplayText)) return;
            var bounds = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, _grid.RowHeadersWidth - 4, e.RowBounds.Height);
            TextRenderer.DrawText(e.Graphics, args.Info.DisplayText, _grid.RowHeadersDefaultCellStyle.Font ?? _grid.Font, bounds,
                _grid.RowHeadersDefaultCellStyle.ForeColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
        }

        private void OnGridKeyDown(object sender, KeyEventArgs e) => Handler?.KeyDown(e);
    }
}
