/*
 * Fills the row context menu with items bound to the clicked row. Each row-menu popup clears the
 * menu and adds export items when the view is a GridViewWithExport. Then, for every configured
 * item, it sets the item's Tag to the row under the cursor and lets the item's action adjust it
 * before adding it.
 */
using System;
using System.Collections.Generic;
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace CommonsUI.Decorators
{
    public class GridViewContextMenuDecorator<T> : GridViewContexMenuDecoratorBase<Dictionary<DXMenuItem, Action<T, DXMenuItem>>>, IDisposable
    {
        private Dictionary<DXMenuItem,Action<T, DXMenuItem>> _menuItemsAndDecorators = new Dictionary<DXMenuItem, Action<T, DXMenuItem>>();

        public GridViewContextMenuDecorator(GridView view, bool enabled = true)
            : base(view, enabled)
        {
        }

        public override void Decorate(Dictionary<DXMenuItem, Action<T, DXMenuItem>> menuItems)
        {
            _menuItemsAndDecorators = menuItems;
        }

        protected override void ShowMenu(PopupMenuShowingEventArgs e)
        {
            if (e.MenuType != GridMenuType.Row)
                return;
            if (!_enabled)
                return;

            var rowHandle = e.HitInfo.RowHandle;
            ((DXSubMenuItem) e.Menu).Items.Clear();
            if (_view is GridViewWithExport gridViewWithExport)
                foreach (var menuItem in gridViewWithExport.MenuItems())
                    ((DXSubMenuItem) e.Menu).Items.Add(menuItem);

            foreach (var pair in _menuItemsAndDecorators)
            {
                // No group-row check is made here, so the items are added for whatever row handle
                // the menu opened over.
                var row = (T) _view.GetRow(rowHandle);
                pair.Key.Tag = row;
                pair.Value?.Invoke(row, pair.Key);
                ((DXSubMenuItem) e.Menu).Items.Add(pair.Key);
            }
        }

        public void Dispose()
        {
            // Because the class lists IDisposable again, disposing through that interface runs
            // this method. It disposes the items before the base unhooks the popup handler.
            foreach (var m in _menuItemsAndDecorators.Keys)
                m.Dispose();

            base.Dispose();
        }
    }
}
