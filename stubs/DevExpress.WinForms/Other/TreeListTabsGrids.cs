// Stand-in for DevExpress.XtraTreeList, DevExpress.XtraTab, DevExpress.XtraVerticalGrid,
// DevExpress.XtraBars.Navigation and DevExpress.XtraEditors.DXErrorProvider: the Windows Forms TreeView,
// TabControl and ErrorProvider with the members the callers use.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNode : TreeNode
    {
        public TreeListNode() { }
        public TreeListNode(string text) : base(text) { }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListColumnOptions
    {
        public bool ShowInCustomizationForm { get; set; } = true;
    }

    public class TreeListColumn
    {
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public bool Visible { get; set; } = true;
        public TreeListColumnOptions OptionsColumn { get; } = new TreeListColumnOptions();
    }

    public class TreeListColumnCollection : Collection<TreeListColumn>
    {
        public TreeListColumn ColumnByFieldName(string fieldName) => this.FirstOrDefault(c => c.FieldName == fieldName);
    }
}

namespace DevExpress.XtraTreeList
{
    using DevExpress.XtraTreeList.Columns;
    using DevExpress.XtraTreeList.Nodes;

    /// <summary>A tree of TreeListNodes (a Windows Forms TreeView) with the column captions the callers set.</summary>
    public class TreeList : TreeView
    {
        public TreeListColumnCollection Columns { get; } = new TreeListColumnCollection();

        public void BestFitColumns(bool applyAutoWidth) => Refresh();

        /// <summary>The first node, depth first, that matches.</summary>
        public TreeListNode FindNode(Predicate<TreeListNode> match) => Find(Nodes, match);

        private static TreeListNode Find(TreeNodeCollection nodes, Predicate<TreeListNode> match)
        {
            foreach (TreeNode node in nodes)
            {
                if (node is TreeListNode n && match(n)) return n;
                var found = Find(node.Nodes, match);
                if (found != null) return found;
            }
            return null;
        }
    }
}

namespace DevExpress.XtraTab
{
    public class XtraTabPage : TabPage
    {
        public Image Image { get; set; }
    }

    public class XtraTabControl : TabControl { }
}

namespace DevExpress.XtraVerticalGrid
{
    /// <summary>A property grid; the callers only look for it among a form's controls.</summary>
    public class VGridControl : PropertyGrid { }
}

namespace DevExpress.XtraVerticalGrid.Rows
{
    internal static class RowsNamespace { }
}

namespace DevExpress.XtraVerticalGrid.ViewInfo
{
    internal static class ViewInfoNamespace { }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    public class DXErrorProvider : ErrorProvider
    {
        public DXErrorProvider() { }
        public DXErrorProvider(ContainerControl parentControl) : base(parentControl) { }
    }
}

namespace DevExpress.XtraBars.Navigation
{
    public class AccordionControlElement
    {
        internal TreeNode Node { get; } = new TreeNode();

        public AccordionControlElement() { Node.Tag = this; }

        public string Text { get => Node.Text; set => Node.Text = value; }
        public string Name { get; set; }
        public object Tag { get; set; }
        public List<AccordionControlElement> Elements { get; } = new List<AccordionControlElement>();

        public bool Expanded
        {
            get => Node.IsExpanded;
            set { if (value) Node.Expand(); else Node.Collapse(); }
        }
    }

    public class AccordionControlElementEventArgs : EventArgs
    {
        public AccordionControlElementEventArgs(AccordionControlElement element) { Element = element; }
        public AccordionControlElement Element { get; }
    }

    /// <summary>Collapsible groups of elements, shown as a Windows Forms TreeView.</summary>
    public class AccordionControl : Control
    {
        private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill };
        private int _updates;

        public AccordionControl()
        {
            Controls.Add(_tree);
            _tree.AfterExpand += (s, e) => OnExpandStateChanged(e.Node);
            _tree.AfterCollapse += (s, e) => OnExpandStateChanged(e.Node);
        }

        public List<AccordionControlElement> Elements { get; } = new List<AccordionControlElement>();

        public event EventHandler ExpandStateChanged;

        public void BeginUpdate()
        {
            _updates++;
            _tree.BeginUpdate();
        }

        public void EndUpdate()
        {
            if (_updates > 0) _updates--;
            _tree.EndUpdate();
            if (_updates == 0) Build();
        }

        /// <summary>Calls the action for every element, depth first.</summary>
        public void ForEachElement(Action<AccordionControlElement> action)
        {
            void Visit(IEnumerable<AccordionControlElement> elements)
            {
                foreach (var e in elements)
                {
                    action(e);
                    Visit(e.Elements);
                }
            }
            Visit(Elements);
        }

        private void Build()
        {
            void Add(TreeNodeCollection nodes, IEnumerable<AccordionControlElement> elements)
            {
                foreach (var e in elements)
                {
                    if (e.Node.TreeView == null) nodes.Add(e.Node);
                    Add(e.Node.Nodes, e.Elements);
                }
            }
            Add(_tree.Nodes, Elements);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Build();
        }

        private void OnExpandStateChanged(TreeNode node)
        {
            if (_updates == 0 && node.Tag is AccordionControlElement element)
                ExpandStateChanged?.Invoke(this, new AccordionControlElementEventArgs(element));
        }
    }
}
