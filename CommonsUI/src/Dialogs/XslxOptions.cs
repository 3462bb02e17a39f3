using DevExpress.XtraPrinting;

namespace CommonsUI.Dialogs
{
    /// <summary>
    /// The settings of an XLSX export, as XslxExportOptionsDialog shows and edits them.
    /// </summary>
    public class XslxOptions : IStoreableExportOptions
    {
        public string File { get; set; }
        public bool OpenFile { get; set; }
        public TextExportMode TextExportMode { get; set; }
    }
}
