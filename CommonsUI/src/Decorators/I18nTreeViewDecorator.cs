/*
 * Does the same adaptation as the grid version for a TreeList and its TreeListColumns. This lets
 * the shared base apply culture-specific captions and visibility to tree views too. Each override
 * forwards directly to the matching TreeList or column member. The one-argument constructor uses
 * the current culture from CultureInfoProvider.
 */
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using NLog;

namespace CommonsUI.Decorators
{
    public class I18nTreeViewDecorator : I18nViewDecoratorBase<TreeList, TreeListColumn>
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public I18nTreeViewDecorator(TreeList view) : this(view, CultureInfoProvider.GetCurrent())
        {
        }

        public I18nTreeViewDecorator(TreeList view, ISupportedIndexedCulture ci) : base(view, ci)
        {
        }

        public override void BestFitColumns(TreeList view)
        {
            // TreeList has its own BestFitColumns, so no type check is needed here, unlike the
            // grid version.
            view.BestFitColumns(true);
        }

        public override List<TreeListColumn> GetColumns(TreeList view)
        {
            // ToList copies the collection, so callers can change the returned list without
            // touching the tree's columns.
            return view.Columns.ToList();
        }

        public override bool IsVisible(TreeListColumn column)
        {
            return column.Visible;
        }

        public override TreeListColumn ColumnByFieldName(TreeList view, string fieldName)
        {
            return view.Columns.ColumnByFieldName(fieldName);
        }

        public override string GetName(TreeList view)
        {
            return view.Name;
        }

        public override void SetCaption(TreeListColumn column, string caption)
        {
            column.Caption = caption;
        }

        public override void BeginUpdate(TreeList view)
        {
            view.BeginUpdate();
        }

        public override void EndUpdate(TreeList view)
        {
            view.EndUpdate();
        }

        public override void SetVisible(TreeListColumn column, bool visible)
        {
            column.Visible = visible;
        }

        public override void ShowInCustomizationMenu(TreeListColumn column, bool show)
        {
            column.OptionsColumn.ShowInCustomizationForm = show;
        }
    }
}
