/*
 * Fills the context menu of a group row. On each popup over a group row it clears the menu and
 * adds the export items when the view is a GridViewWithExport. Then, for each configured item, it
 * collects the data rows under the group and stores them in the item's Tag. It passes the rows and
 * the item to the item's action before adding the item to the menu.
 */
using System;
using System.Collections.Generic;
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid.Views.Grid;

namespace CommonsUI.Decorators
{
    /// <summary>
    /// Context menu for group rows; every action receives the distinct data rows under the clicked
    /// group, at every grouping level.
    /// </summary>
    public class GridViewContextGroupMenuDecorator<T> : GridViewContexMenuDecoratorBase<Dictionary<DXMenuItem, Action<List<T>, DXMenuItem>>>, IDisposable
    {
        /// <summary>
        /// Maps each menu item to an action that receives the group's rows and the item. A null
        /// action just adds the item unchanged.
        /// </summary>
        private Dictionary<DXMenuItem, Action<List<T>, DXMenuItem>> _menuGroupsItemsAndDecorators = new Dictionary<DXMenuItem, Action<List<T>, DXMenuItem>>();

        public GridViewContextGroupMenuDecorator(GridView view, bool enabled = true)
            : base(view, enabled)
        {
        }

        public override void Decorate(Dictionary<DXMenuItem, Action<List<T>, DXMenuItem>> menuItems)
        {
            // Replaces the whole map; items of the previous map are not disposed here.
            _menuGroupsItemsAndDecorators = menuItems;
        }

        public void Dispose()
        {
            // Because the class lists IDisposable again, disposing through that interface runs
            // this method. It disposes every current menu item before the base detaches the popup
            // handler.
            foreach (var grpM in _menuGroupsItemsAndDecorators.Keys)
                grpM.Dispose();
            
            base.Dispose();
        }

        protected override void ShowMenu(PopupMenuShowingEventArgs e)
        {
            if (e.MenuType != GridMenuType.Row)
                return;
            if (!_enabled)
                return;

            int rowHandle = e.HitInfo.RowHandle;
            // Menus over data rows are left as the grid built them.
            if (!_view.IsGroupRow(rowHandle))
                return;

            ((DXSubMenuItem)e.Menu).Items.Clear();
            if (_view is GridViewWithExport gridViewWithExport)
                foreach (var menuItem in gridViewWithExport.MenuItems())
                    ((DXSubMenuItem)e.Menu).Items.Add(menuItem);
            
            foreach (var pair in _menuGroupsItemsAndDecorators)
            {
                if (_view.IsGroupRow(rowHandle))
                {
                    // The rows are collected again for each item, so each item's Tag holds its own
                    // list.
                    var selectedGroup = GetChildRows(_view, rowHandle);
                    pair.Key.Tag = selectedGroup;
                    pair.Value?.Invoke(selectedGroup, pair.Key);
                }

                ((DXSubMenuItem)e.Menu).Items.Add(pair.Key);
            }
        }

        /// <summary>
        /// Returns the data rows under the group; with nested grouping, child group rows are walked
        /// down to their data rows.
        /// </summary>
        private static List<T> GetChildRows(GridView view, int groupRowHandle)
        {
            var results = new List<T>();
            if (!view.IsGroupRow(groupRowHandle))
                return results;

            var rowCount = view.GetChildRowCount(groupRowHandle);
            for (var i = 0; i < rowCount; i++)
            {
                int childRowHandle = view.GetChildRowHandle(groupRowHandle, i);
                if (view.IsGroupRow(childRowHandle))
                {
                    // Example: a group whose subgroups hold rows A,B and C gives [A,B,C]. A row
                    // equal by Equals to one already collected is skipped.
                    foreach (var childRow in GetChildRows(view, childRowHandle))
                        if (!results.Contains(childRow))
                            results.Add(childRow);
                    continue;
                }
                var row = (T) view.GetRow(childRowHandle);
                if (!results.Contains(row))
                    results.Add(row);
            }

            return results;
        }
    }
}
