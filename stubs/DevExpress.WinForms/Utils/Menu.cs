// Stand-in for DevExpress.Utils.Menu: menu items that become Windows Forms ToolStrip menu items when shown.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils.Menu
{
    /// <summary>Something that can show a context menu for an editor (the BarManager).</summary>
    public interface IDXMenuManager { }

    public class DXMenuItem : IDisposable
    {
        public DXMenuItem() { }
        public DXMenuItem(string caption) { Caption = caption; }
        public DXMenuItem(string caption, EventHandler click) : this(caption) { if (click != null) Click += click; }
        public DXMenuItem(string caption, EventHandler click, Image image) : this(caption, click) { Image = image; }

        public string Caption { get; set; }
        public Image Image { get; set; }
        public object Tag { get; set; }
        public event EventHandler Click;

        internal void GenerateClickEvent() => Click?.Invoke(this, EventArgs.Empty);

        internal virtual ToolStripItem ToToolStripItem()
        {
            var item = new ToolStripMenuItem(Caption, Image) { Tag = Tag };
            item.Click += (s, e) => GenerateClickEvent();
            return item;
        }

        public virtual void Dispose() { }
    }

    public class DXMenuItemCollection : List<DXMenuItem> { }

    public class DXSubMenuItem : DXMenuItem
    {
        public DXSubMenuItem() { }
        public DXSubMenuItem(string caption) : base(caption) { }

        public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();

        internal override ToolStripItem ToToolStripItem()
        {
            var item = (ToolStripMenuItem)base.ToToolStripItem();
            foreach (var sub in Items) item.DropDownItems.Add(sub.ToToolStripItem());
            return item;
        }
    }

    public class DXPopupMenu : DXSubMenuItem
    {
        /// <summary>Shows the items as a context menu at the given point of the control.</summary>
        public void ShowPopup(Control control, Point location)
        {
            if (Items.Count == 0) return;
            var strip = new ContextMenuStrip();
            foreach (var sub in Items)
            {
                strip.Items.Add(sub.ToToolStripItem());
            }
            strip.Closed += (s, e) => control.BeginInvoke(new Action(strip.Dispose));
            strip.Show(control, location);
        }
    }
}
