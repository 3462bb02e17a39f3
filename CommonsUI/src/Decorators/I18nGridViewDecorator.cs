/*
 * Adapts I18nViewDecoratorBase to DevExpress column views. Each override maps one of the base's
 * generic column operations onto the ColumnView and GridColumn API. These operations list columns,
 * find a column by field name, set its caption, visibility and presence in the customization form,
 * batch updates and best-fit widths. The one-argument constructor takes the culture from
 * CultureInfoProvider.GetCurrent().
 */
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using NLog;

namespace CommonsUI.Decorators
{
    public class I18nGridViewDecorator : I18nViewDecoratorBase<ColumnView, GridColumn>
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public I18nGridViewDecorator(ColumnView view) : this(view, CultureInfoProvider.GetCurrent())
        {
        }

        public I18nGridViewDecorator(ColumnView view, ISupportedIndexedCulture ci) : base(view, ci)
        {
        }

        public override List<GridColumn> GetColumns(ColumnView view)
        {
            // ToList returns a new list, so changing it does not add or remove columns in the
            // view.
            return view.Columns.ToList();
        }

        public override bool IsVisible(GridColumn column)
        {
            return column.Visible;
        }

        public override GridColumn ColumnByFieldName(ColumnView view, string fieldName)
        {
            return view.Columns.ColumnByFieldName(fieldName);
        }

        public override string GetName(ColumnView view)
        {
            return view.Name;
        }

        public override void SetCaption(GridColumn column, string caption)
        {
            column.Caption = caption;
        }

        public override void BeginUpdate(ColumnView view)
        {
            view.BeginUpdate();
        }

        public override void EndUpdate(ColumnView view)
        {
            view.EndUpdate();
        }

        public override void BestFitColumns(ColumnView view)
        {
            // Only GridView offers BestFitColumns; other ColumnView kinds keep their column widths
            // unchanged.
            if (view is GridView gridView)
                gridView.BestFitColumns();
        }

        public override void SetVisible(GridColumn column, bool visible)
        {
            column.Visible = visible;
        }

        public override void ShowInCustomizationMenu(GridColumn column, bool show)
        {
            // The base's customization menu setting maps to the grid's column customization form.
            column.OptionsColumn.ShowInCustomizationForm = show;
        }
    }
}
