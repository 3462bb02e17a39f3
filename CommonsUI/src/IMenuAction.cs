/*
 * Supplies a click handler and a callback taking T and a DevExpress menu item.
 */
using DevExpress.Utils.Menu;
using System;

namespace CommonsUI
{
    public interface IMenuAction<in T>
    {
        EventHandler ClickHandler { get; }
        Action<T, DXMenuItem> MenuProcessor { get; }
    }
}
