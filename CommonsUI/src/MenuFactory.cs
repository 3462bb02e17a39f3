/*
 * Builds two DevExpress menu items, one to archive and one to unarchive. Each item carries a click
 * handler and a processor of type Action<T, DXMenuItem> taken from an IMenuAction. UnArchiveMenus
 * sets up a fluent MenuActionItem for each action and returns a dictionary keyed by the built
 * DXMenuItem, with that item's processor as the value. MenuAction is a plain holder that pairs a
 * handler with a processor.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using CommonsUI.Properties;

namespace CommonsUI
{
    public class MenuFactory
    {
        public static Dictionary<DXMenuItem, System.Action<T, DXMenuItem>> UnArchiveMenus<T>(IMenuAction<T> archive,
            IMenuAction<T> unarchive)
        {
            var archiveMenu = CreateArchiverenMenuItem(archive);
            var unarchiveMenu = CreateDearchiverenMenuItem(unarchive);
            return new Dictionary<DXMenuItem, System.Action<T, DXMenuItem>>
            {
                {archiveMenu.GetMenu(), archiveMenu.GetProcessor()},
                {unarchiveMenu.GetMenu(), unarchiveMenu.GetProcessor()}
            };
        }

        private static MenuActionItem<T> CreateArchiverenMenuItem<T>(IMenuAction<T> archivieren)
        {
            return new MenuActionItem<T>(archivieren).Caption(Resources.MenuFactory_Archivieren).Image(Resources.Delete_16x16);
        }

        private static MenuActionItem<T> CreateDearchiverenMenuItem<T>(IMenuAction<T> dearchivieren)
        {
            return new MenuActionItem<T>(dearchivieren).Caption(Resources.MenuFactory_Dearchivieren).Image(Resources.Undo_16x16);
        }

        /// <summary>
        /// Fluent builder where Caption and Image only store values. The DXMenuItem is created on
        /// the first GetMenu call, so Caption and Image must be set before that call.
        /// </summary>
        private class MenuActionItem<T>
        {
            private string _caption;
            private System.Drawing.Image _image;
            private DXMenuItem _menuItem;
            private readonly IMenuAction<T> _menuAction;

            public MenuActionItem(IMenuAction<T> menuAction)
            {
                _menuAction = menuAction;
            }

            public MenuActionItem<T> Caption(string caption)
            {
                _caption = caption;
                return this;
            }

            public MenuActionItem<T> Image(System.Drawing.Image image)
            {
                _image = image;
                return this;
            }

            public DXMenuItem GetMenu()
            {
                // The item is cached after it is first built, so later Caption or Image calls do
                // not change it, and repeated GetMenu calls return the same instance.
                return _menuItem ?? (_menuItem = UIHelper.CreateMenuItem(_caption, _image, _menuAction.ClickHandler));
            }

            public System.Action<T, DXMenuItem> GetProcessor()
            {
                return _menuAction.MenuProcessor;
            }
        }
    }

    /// <summary>
    /// Immutable pair, set once in the constructor, so a menu item's click handler and processor
    /// cannot be swapped later.
    /// </summary>
    public class MenuAction<T> : IMenuAction<T>
    {
        public MenuAction(System.EventHandler handler, System.Action<T, DXMenuItem> processor)
        {
            ClickHandler = handler;
            MenuProcessor = processor;
        }

        public System.EventHandler ClickHandler { get; }

        public System.Action<T, DXMenuItem> MenuProcessor { get; }
    }
}
