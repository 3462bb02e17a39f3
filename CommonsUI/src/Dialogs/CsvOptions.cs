using DevExpress.XtraPrinting;

namespace CommonsUI.Dialogs
{
    /// <summary>
    /// The settings of a CSV export, as CsvExportOptionsDialog shows and edits them.
    /// </summary>
    public class CsvOptions : IStoreableExportOptions
    {
        public string CsvFile { get; set; }
        public int EncodingCodePage { get; set; }
        public bool OhneHeader { get; set; }
        public bool OpenFile { get; set; }
        public bool QuoteStringsWithSeparators { get; set; }
        public string Separator { get; set; }
        public TextExportMode TextExportMode { get; set; }
    }
}
