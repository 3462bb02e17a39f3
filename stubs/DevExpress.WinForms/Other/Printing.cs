// Stand-in for DevExpress.XtraPrinting and DevExpress.XtraReports: the export text mode and the report
// parameters that the callers fill and read.
using System.Collections.ObjectModel;

namespace DevExpress.XtraPrinting
{
    public enum TextExportMode { Value, Text }

    /// <summary>Base of the text export options (CSV, TXT).</summary>
    public class TextExportOptionsBase { }
}

namespace DevExpress.XtraReports.Parameters
{
    public class Parameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class ParameterCollection : Collection<Parameter> { }
}

namespace DevExpress.XtraReports.UI
{
    internal static class UINamespace { }
}
