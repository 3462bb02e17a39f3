// Stand-in for DevExpress.XtraBars (BarManager, PopupMenu, BarButtonItem): a popup menu is shown as a
// Windows Forms ContextMenuStrip whose items raise the bar items' ItemClick.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Menu;

namespace DevExpress.XtraBars
{
    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link)
        {
            Item = item;
            Link = link;
        }

        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class BarItem : Component
    {
        public string Caption { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public BarManager Manager { get; set; }

        public event ItemClickEventHandler ItemClick;

        /// <summary>
        /// ItemClick gets a null Link in this stub, while in DevExpress the event arguments carry
        /// the link that was clicked.
        /// </summary>
        internal void PerformClick() => ItemClick?.Invoke(this, new ItemClickEventArgs(this, null));
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarItemLink
    {
        public BarItemLink(BarItem item) { Item = item; }
        public BarItem Item { get; }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) { Item = item; }

        public BarItem Item { get; }
    }

    public class LinksInfo : List<LinkPersistInfo> { }

    public class BarItems : List<BarItem> { }

    public class BarDockControls : List<BarDockControl> { }

    /// <summary>A docking area of a bar manager; this stand-in docks no bars, so it stays empty.</summary>
    public class BarDockControl : Control
    {
        public BarManager Manager { get; set; }
    }

    public class BarManager : Component, ISupportInitialize, IDXMenuManager
    {
        public BarManager() { }
        public BarManager(IContainer container) : this() { container?.Add(this); }

        public BarDockControls DockControls { get; } = new BarDockControls();
        public BarItems Items { get; } = new BarItems();
        public Control Form { get; set; }
        public int MaxItemId { get; set; }

        public void BeginInit() { }
        public void EndInit()
        {
            foreach (var item in Items) item.Manager = this;
        }
    }

    public class PopupMenu : Component, ISupportInitialize
    {
        public PopupMenu() { }
        public PopupMenu(IContainer container) : this() { container?.Add(this); }

        public LinksInfo LinksPersistInfo { get; } = new LinksInfo();
        public BarManager Manager { get; set; }
        public string Name { get; set; }

        /// <summary>Shows the linked items as a context menu at a point of the control.</summary>
        public void ShowPopup(Control control, Point location)
        {
            var strip = new ContextMenuStrip();
            foreach (var link in LinksPersistInfo)
            {
                var item = link.Item;
                var menuItem = new ToolStripMenuItem(item.Caption) { Name = item.Name };
                menuItem.Click += (s, e) => item.PerformClick();
                strip.Items.Add(menuItem);
            }
            strip.Closed += (s, e) => control.BeginInvoke(new Action(strip.Dispose));
            strip.Show(control, location);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
