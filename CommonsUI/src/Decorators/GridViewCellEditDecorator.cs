/*
 * Controls per-cell editing in a grid view through three view events. A per-column predicate,
 * registered with ColumnEditable, decides whether a cell of a given row can be edited. A separate
 * map from column to row handles marks cells as disabled outright. OnShowingEditor refuses to open
 * the editor in either case, OnRowCellStyle draws non-editable cells in italics and disabled cells
 * in grey, and OnCustomDisplaytext blanks the text of disabled cells. Dispose detaches the three
 * handlers and disposes the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using NLog;

namespace CommonsUI.Decorators
{
    public class GridViewCellEditDecorator<TW> : IDisposable
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly GridView _view;
        private readonly Dictionary<GridColumn, Func<TW, int, bool>> _functionMappings = new Dictionary<GridColumn, Func<TW, int, bool>>();
        private Action<TW, RowCellStyleEventArgs> _rowStyleAction;
        /// <summary>
        /// Keys are columns and values are row handles, not data source indexes. DisableCells
        /// replaces the whole map.
        /// </summary>
        private Dictionary<GridColumn, List<int>> _disabledCells = new Dictionary<GridColumn, List<int>>();

        public GridViewCellEditDecorator(GridView view)
        {
            _view = view;
            _view.ShowingEditor += OnShowingEditor;                       
            _view.RowCellStyle += OnRowCellStyle; 
            _view.CustomColumnDisplayText += OnCustomDisplaytext;
        }

        private void OnCustomDisplaytext(object sender, CustomColumnDisplayTextEventArgs e)
        {
            // The event reports a data source index, so it is converted to a row handle to match
            // the handles stored in _disabledCells.
            var rowHandle = _view.GetRowHandle(e.ListSourceRowIndex);
            if (IsCellDisabled(e.Column, rowHandle))
                e.DisplayText = string.Empty;
        }

        private void OnRowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            if (!_view.IsValidRowHandle(e.RowHandle))
                return;
            
            var data = (TW)_view.GetRow(e.RowHandle);
            
            // The caller's style action runs first, so the italic font and grey background below
            // override what it sets for those properties.
            _rowStyleAction?.Invoke(data, e);
            
            // Formate kursiv darstellen für Felder die in gelock-ten Eintraegen nicht geändert werden dürfen
            var f = e.Appearance.Font;
            if (!IsCellEditable(e.Column, data, e.RowHandle))
                e.Appearance.Font = UIHelper.SetStyle(f,FontStyle.Italic);


            // Formate einfärben für Felder die explizit gesperrt werden sollen (auch ohne fokus)
            if (IsCellDisabled(e.Column, e.RowHandle))
                if (e.RowHandle != _view.FocusedRowHandle)
                    e.Appearance.BackColor = UIHelper.TranslateFromSkin(Color.LightGray);
        }

        private void OnShowingEditor(object sender, CancelEventArgs e)
        {
            if (!_view.IsValidRowHandle(_view.FocusedRowHandle))
                return;
            
            var data = (TW)_view.GetFocusedRow();
            var editable = IsCellEditable(_view.FocusedColumn, data, _view.FocusedRowHandle);
            var disabled = IsCellDisabled(_view.FocusedColumn, _view.FocusedRowHandle);
            // Example: a column without a predicate, on a row with data, is not editable. The
            // editor is cancelled even though the cell is not in _disabledCells.
            e.Cancel = !editable || disabled;
        }

        public GridViewCellEditDecorator<TW> RowCellStyle(Action<TW, RowCellStyleEventArgs> rowStyleAction)
        {
            _rowStyleAction = rowStyleAction;
            return this;
        }

        public GridViewCellEditDecorator<TW> DisableCells(Dictionary<GridColumn, List<int>> disabledCells)
        {
            // The decorator keeps a reference to the caller's dictionary, so later changes to it
            // take effect at the next event that reads it.
            _disabledCells = disabledCells;
            return this;
        }

        public GridViewCellEditDecorator<TW> ColumnEditable(GridColumn col, Func<TW, int, bool> isEditable)
        {
            // Both checks throw at configuration time: the column must belong to this view and may
            // be registered only once.
            if (!_view.Columns.Contains(col))
                throw new Exception($"Configuration error, column {col.Caption}{col.FieldName} does not belong to {_view}");
            
            if (_functionMappings.ContainsKey(col))
                throw new Exception($"Configuration error, column {col.Caption}{col.FieldName} was already added to {_view}");

            _functionMappings.Add(col, isEditable);
            return this;
        }

        public bool IsCellEditable(GridColumn column, TW data, int rowHandle)
        {
            var hasFunctionMapping = _functionMappings.TryGetValue(column, out Func<TW, int, bool> function);
            // Columns without a predicate are read-only for rows with data, while a null row is
            // always editable. Example: an unregistered column gives false, and any column with
            // null data gives true.
            var editable = false;
            if (hasFunctionMapping && data != null)
                editable = function.Invoke(data, rowHandle);

            if (data == null)
                editable = true;

            return editable;
        }

        private bool IsCellDisabled(GridColumn col, int rowHandle)
        {
            return _disabledCells.TryGetValue(col, out List<int> list) && list.Contains(rowHandle);
        }

        public virtual void Dispose()
        {
            _view.ShowingEditor -= OnShowingEditor;
            _view.RowCellStyle -= OnRowCellStyle;
            _view.CustomColumnDisplayText -= OnCustomDisplaytext; 
            _view?.Dispose();
        }
    }
}
