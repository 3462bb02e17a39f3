// Stand-in for DevExpress.XtraGrid.GridControl: a Windows Forms control that holds a DataGridView, binds a
// list (DataSource) and shows it through its MainView; ExportToXlsx writes the shown columns and rows to a
// real .xlsx file (ClosedXML).
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraEditors
{
    public class NavigatorButton
    {
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public string Hint { get; set; }
    }

    public class NavigatorButtons
    {
        public NavigatorButton Append { get; } = new NavigatorButton();
        public NavigatorButton CancelEdit { get; } = new NavigatorButton();
        public NavigatorButton Edit { get; } = new NavigatorButton();
        public NavigatorButton EndEdit { get; } = new NavigatorButton();
        public NavigatorButton Remove { get; } = new NavigatorButton();
    }

    public class ControlNavigator
    {
        public NavigatorButtons Buttons { get; } = new NavigatorButtons();
    }
}

namespace DevExpress.XtraGrid
{
    public class ViewRepositoryCollection : Collection<BaseView>
    {
        public void AddRange(BaseView[] views)
        {
            foreach (var v in views) Add(v);
        }
    }

    public class GridControl : UserControl, ISupportInitialize
    {
        private readonly Views.Grid.GridDataView _grid = new Views.Grid.GridDataView
        {
            Dock = DockStyle.Fill,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            AllowUserToResizeRows = false,
            BackgroundColor = System.Drawing.SystemColors.Window
        };
        private object _dataSource;
        private BaseView _mainView;
        private int _updates;

        public GridControl()
        {
            Controls.Add(_grid);
            RegisterAvailableViewsCore(AvailableViews);
            MainView = CreateDefaultView();
        }

        /// <summary>The registrators of the views this grid can create, by view name.</summary>
        protected InfoCollection AvailableViews { get; } = new InfoCollection();

        /// <summary>
        /// The navigator is never shown in this stub: it is not a control, and nothing reads its
        /// buttons, which only hold their settings; DevExpress draws it at the bottom of the grid
        /// when UseEmbeddedNavigator is set.
        /// </summary>
        public ControlNavigator EmbeddedNavigator { get; } = new ControlNavigator();
        /// <summary>
        /// Items added here are only held; no column in this stub can take one as its editor,
        /// whereas DevExpress columns use them through ColumnEdit.
        /// </summary>
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public ViewRepositoryCollection ViewCollection { get; } = new ViewRepositoryCollection();

        internal IList DataList { get; private set; }

        public object DataSource
        {
            get => _dataSource;
            set
            {
                _dataSource = value;
                DataList = value is IList list ? list : value is IListSource source ? source.GetList() : value is IEnumerable e && !(value is string) ? e.Cast<object>().ToList() : null;
                RefreshViews();
            }
        }

        public BaseView MainView
        {
            get => _mainView;
            set
            {
                if (_mainView == value) return;
                _mainView?.Detach(_grid);
                _mainView = value;
                if (value == null) return;
                if (value.GridControl != this) value.GridControl = this;
                if (!ViewCollection.Contains(value)) ViewCollection.Add(value);
                var registrator = AvailableViews[value.RegisteredName];
                value.ViewInfo = registrator?.CreateViewInfo(value);
                value.Handler = registrator?.CreateHandler(value);
                value.Attach(_grid);
            }
        }

        protected virtual void RegisterAvailableViewsCore(InfoCollection collection) => collection.Add(new GridInfoRegistrator());

        protected virtual BaseView CreateDefaultView() => CreateView("GridView");

        /// <summary>Creates a view through the registrator registered under the name.</summary>
        public BaseView CreateView(string name) => AvailableViews[name]?.CreateView(this);

        public void ForceInitialize() => RefreshViews();

        public void BeginUpdate() => _updates++;

        public void EndUpdate()
        {
            if (_updates > 0) _updates--;
            RefreshViews();
        }

        private void RefreshViews()
        {
            if (_updates == 0) MainView?.RefreshData();
        }

        /// <summary>Writes the main view's visible columns (header row) and rows to an .xlsx file.</summary>
        public void ExportToXlsx(string filePath)
        {
            var view = MainView as ColumnView ?? throw new InvalidOperationException("The grid has no column view.");
            var columns = view.Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
            using (var workbook = new XLWorkbook())
            {
                var sheet = workbook.Worksheets.Add("Sheet");
                for (int c = 0; c < columns.Count; c++)
                {
                    sheet.Cell(1, c + 1).Value = columns[c].GetCaption();
                    sheet.Cell(1, c + 1).Style.Font.Bold = true;
                }
                for (int r = 0; r < view.RowCount; r++)
                {
                    for (int c = 0; c < columns.Count; c++)
                    {
                        var cell = sheet.Cell(r + 2, c + 1);
                        var value = view.GetRowCellValue(r, columns[c]);
                        if (value == null) continue;
                        if (value is DateTime || value is bool || value is int || value is long || value is short || value is decimal || value is double || value is float)
                            cell.Value = value;
                        else
                            cell.SetValue(view.GetRowCellDisplayText(r, columns[c]));
                    }
                }
                sheet.Columns().AdjustToContents();
                workbook.SaveAs(filePath);
            }
        }

        public void BeginInit() => BeginUpdate();
        public void EndInit() => EndUpdate();
    }
}
