// Stand-in for the DevExpress.Data types that the grid uses (selection events, unbound column types).
using System;
using System.ComponentModel;

namespace DevExpress.Data
{
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs() : this(CollectionChangeAction.Refresh, int.MinValue) { }
        public SelectionChangedEventArgs(CollectionChangeAction action, int controllerRow)
        {
            Action = action;
            ControllerRow = controllerRow;
        }

        public CollectionChangeAction Action { get; }
        public int ControllerRow { get; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

// Namespaces that the callers import without using a type from them.
namespace DevExpress.Data.Mask
{
    internal static class MaskNamespace { }
}

namespace DevExpress.Data.XtraReports.Wizard
{
    internal static class WizardNamespace { }
}

namespace DevExpress.Data.Linq.Helpers
{
    internal static class LinqHelpersNamespace { }
}
