/*
 * Offers an XLSX entry for the grid's menu. Choosing it asks for export options in a dialog,
 * writes the grid control's rows to the chosen file, and starts that file when the options ask for
 * it.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using CommonsUI.Dialogs;

using DevExpress.Utils.Menu;
using DevExpress.XtraGrid.Views.Grid;

namespace CommonsUI
{
    /// <summary>
    /// Grid view whose context menu offers to export its rows to an .xlsx file.
    /// </summary>
    public class GridViewWithExport : GridView
    {
        public IEnumerable<DXMenuItem> MenuItems()
        {
            yield return new DXMenuItem("XLSX", (s, e) => ExportToXlsx(), Properties.Resources.ExportToXLSX_16x16);
        }

        private void ExportToXlsx()
        {
            using (var dialog = new XslxExportOptionsDialog { XslxOptions = new XslxOptions() })
            {
                // Stops unless the dialog ends with OK and still holds options.
                if (dialog.ShowDialog(GridControl?.FindForm()) != DialogResult.OK || dialog.XslxOptions == null) return;
                GridControl.ExportToXlsx(dialog.XslxOptions.File);
                if (dialog.XslxOptions.OpenFile) Process.Start(dialog.XslxOptions.File);
            }
        }
    }
}
