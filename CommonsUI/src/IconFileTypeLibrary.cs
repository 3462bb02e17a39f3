/*
 * Maps file extensions to a 16x16 bitmap and to a file kind, with a "default" entry that stands in
 * for any extension not listed. Both tables are static, built once and keyed by the same strings,
 * each including the leading dot, so callers must pass ".pdf" rather than "pdf". Lookups use the
 * dictionaries' default comparer, so they are exact and case-sensitive: ".PDF" gets the default
 * icon and kind.
 */
using System.Collections.Generic;
using System.Linq;
using CommonsUI.Properties;

namespace CommonsUI
{
    public class IconFileTypeLibrary
    {
        /// <summary>
        /// Keys must stay in step with _typeMapping. An extension added to only one table would get
        /// a real entry there and fall back to the default in the other.
        /// </summary>
        private static readonly Dictionary<string, System.Drawing.Bitmap> _iconLib    = new ()
                                                                                        {
                                                                                            { "default", Resources.listbox_16x16 },
                                                                                            { ".pdf", Resources.ExportToPDF_16x16 },
                                                                                            { ".rtf", Resources.ExportToRTF_16x16 },
                                                                                            { ".xls", Resources.ExportToXLS_16x16 },
                                                                                            { ".xlsx", Resources.ExportToXLSX_16x16 },
                                                                                            { ".txt", Resources.ExportToTXT_16x16 },
                                                                                            { ".doc", Resources.ExportToDOC_16x16 },
                                                                                            { ".docx", Resources.ExportToDOCX_16x16 },
                                                                                            { ".img", Resources.ExportToIMG_16x16 },
                                                                                            { ".odt", Resources.ExportToODT_16x16 },
                                                                                        };

        /// <summary>
        /// Parallel table to _iconLib, with the same ten keys. When adding an extension, add it to
        /// both tables and add a member to the Type enum below.
        /// </summary>
        private static readonly Dictionary<string, Type>                _typeMapping = new ()
                                                                                       {
                                                                                           { "default", Type.DEFAULT },
                                                                                           { ".pdf", Type.PDF },
                                                                                           { ".rtf", Type.RTF },
                                                                                           { ".xls", Type.XLS },
                                                                                           { ".xlsx", Type.XLSX },
                                                                                           { ".txt", Type.TXT },
                                                                                           { ".doc", Type.DOC },
                                                                                           { ".docx", Type.DOCX },
                                                                                           { ".img", Type.IMG },
                                                                                           { ".odt", Type.ODT }
                                                                                       };

        /// <summary>
        /// Builds a new list on each call, so callers may add to or remove from it without touching
        /// the table. The Bitmap objects themselves are the shared resource instances. The list
        /// holds all ten bitmaps, the default icon included.
        /// </summary>
        public static List<System.Drawing.Bitmap> GetIcons() => _iconLib.Values.ToList();

        public static Type GetType(string type)
        {
            // Unknown extensions fall back to DEFAULT, e.g. ".docx" gives DOCX while ".csv" gives
            // DEFAULT. A null argument makes TryGetValue throw ArgumentNullException instead of
            // falling back.
            return _typeMapping.TryGetValue(type, out var value) ? value : Type.DEFAULT;
        }

        public static System.Drawing.Bitmap GetIcon(string type)
        {
            // Any missing key returns the bitmap stored under "default", e.g. ".csv" yields the
            // listbox icon. As in GetType, null throws rather than falling back.
            return _iconLib.TryGetValue(type, out var image) ? image : _iconLib["default"];
        }

        /// <summary>
        /// DEFAULT is the first member, so it is also what default(Type) and an uninitialised field
        /// of this enum hold.
        /// </summary>
        public enum Type
        {
            DEFAULT,
            PDF,
            RTF,
            XLS,
            XLSX,
            TXT,
            DOC,
            DOCX,
            IMG,
            ODT
        }
    }
}
