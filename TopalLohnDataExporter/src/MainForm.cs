/*
 * Lets the user enter database connection data, test it, read person records into a grid, and
 * export the chosen rows. The controls unlock in a fixed order: server text enables the check
 * button, a successful check enables reading, and a finished read enables the XLSX table export.
 * Selecting rows enables the JSON/XML export menu. The check copies the UI fields into the shared
 * _dbConnectionData, which the later read and the default export file names use. Errors from the
 * read are kept in _readingErrors, which the grid's unbound error column and row colouring draw
 * on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Commons;
using Commons.Exceptions;
using CommonsUI;
using DevExpress.Utils.VisualEffects;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using ImportExportService.API.Definitions;
using ImportExportService.API.Model;
using ImportExportService.API.Service;
using ImportExportService.PersonenData;
using TopalLohnDataExporter.Connections;
using TopalLohnDataExporter.Properties;
using TopalLohnDataExporter.Reader;

namespace TopalLohnDataExporter
{
    public partial class MainForm : XtraForm
    {
        /// <summary>
        /// Created once in the constructor and filled only by FromUI during a connection check. A
        /// read therefore uses the values from the last check, not what the text boxes show now.
        /// </summary>
        private readonly DbConnection _dbConnectionData;
        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();
        private List<ImportExportDataItem> _selectedPersonen;

        /// <summary>
        /// Starts as an empty list so the unbound column handler works before any read. Each read
        /// replaces it with the reader's errors, whose Source values GetErrors matches against a
        /// per-person key.
        /// </summary>
        private List<IErrorLog> _readingErrors = new List<IErrorLog>();
        private List<ImportExportDataItem> _datasource;
        /// <summary>
        /// All log lines since the last read started; AddLog and the read's PostProcess both
        /// rewrite the memo from the whole list.
        /// </summary>
        private readonly List<string> _log = new List<string>();
        /// <summary>
        /// Given to the data provider during a read and forwards to the wait form that UIAction
        /// shows. Text is only sent when non-empty, so the previous caption stays; current and max
        /// are always sent as progress value and range.
        /// </summary>
        private readonly Action<string, int, int> ProgressAction = (text, current, max) =>
        {
            if (text.IsNotNullOrEmpty()) SplashScreenManager.Default.SendCommand(WaitFormWithProgBar.WaitFormCommand.Text, text);
            SplashScreenManager.Default.SendCommand(WaitFormWithProgBar.WaitFormCommand.Progress, current);
            SplashScreenManager.Default.SendCommand(WaitFormWithProgBar.WaitFormCommand.RangeProgress, max);
        };

        /// <summary>
        /// Every action button starts disabled and is enabled later by the connection check, the
        /// read, the selection or the server text.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            simpleButtonRead.Enabled = false;
            dropDownButtonExport.Enabled = false;
            simpleButtonCheck.Enabled = false;
            simpleButtonTableExport.Enabled = false;
            _dbConnectionData = new DbConnection();
        }

        /// <summary>
        /// Builds the reader with a provider on the stored connection data, wires its log and
        /// progress callbacks and a person validator, then binds the result to the grid inside a
        /// wait form.
        /// </summary>
        private void simpleButtonRead_Click(object sender, EventArgs e)
        {
            new UIAction(this, "Reading data", args =>
                 {
                     _log.Clear();
                     memoEditLog.Text = null;
                     memoEditLog.Update();
                     var reader = new TopalLohnDataReader().DataProvider(new TopalLohnDataProvider(new ConnectionService(_dbConnectionData)).LogAction(AddLog).ProgressAction(ProgressAction))
                         .ModelValidator(new PersonDataValidator());
                     // Read returns the items and reports validation problems through errors;
                     // these feed the error column and the red row tint.
                     _datasource = reader.Read(null, out List<IErrorLog> errors);
                     _readingErrors = errors;
                     // Clearing DataSource before assigning the new list, inside
                     // BeginUpdate/EndUpdate, makes the grid drop the old rows and repaint once.
                     gridControlPers.BeginUpdate();
                     gridControlPers.DataSource = null;
                     gridControlPers.DataSource = _datasource;
                     gridControlPers.EndUpdate();
                 }).WaitForm(typeof(WaitFormWithProgBar))
                 .PostProcess(args =>
                 {
                     // AddLog collects lines in _log and shows them in the memo. The memo is
                     // refreshed here once more, after the read has finished.
                     memoEditLog.Text = string.Join(Environment.NewLine, _log);
                     memoEditLog.Update();
                     // The XLSX export needs grid content, so it is enabled only once a read has
                     // finished.
                     simpleButtonTableExport.Enabled = true;
                 })
                 .Execute();
        }

        /// <summary>
        /// Stops if a required field is empty, then copies the fields into _dbConnectionData and
        /// tries to connect. The icon and the read button follow the result, so a failed check
        /// disables reading again.
        /// </summary>
        private void simpleButtonCheck_Click(object sender, EventArgs e)
        {
            Logger.Debug("Check connection");
            if (!ValidateUI()) return;
            FromUI();
            using (new WaitCursor())
            {
                AddLog("Verbindung zu " + _dbConnectionData.Catalog + "@" + _dbConnectionData.ServerName + " wird überprüft");
                var res = ConnectionService.VerifyConnection(_dbConnectionData, out string msg);
                simpleButtonCheck.Image = res ? Resources.conn_ok_16x16 : Resources.conn_nok_16x16;
                simpleButtonRead.Enabled = res;
                AddLog(res ? "Verbindung OK" : "Verbindungsfehler: " + msg);
            }
        }

        private void barButtonItemExportJson_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // If the dialog is cancelled, filename stays empty and the handler returns before any
            // export or message.
            string filename = string.Empty;
            using (XtraSaveFileDialog saveFileDialog = new XtraSaveFileDialog())
            {
                saveFileDialog.ShowHelp = true;
                saveFileDialog.OverwritePrompt = true;
                saveFileDialog.Filter = Resources.MainForm_barButtonItemExportJson_ItemClick_JSON_Datei___json____json;
                saveFileDialog.FilterIndex = 1;
                saveFileDialog.RestoreDirectory = true;
                // The resource string is a format with the database name as placeholder {0},
                // giving a default file name per database.
                saveFileDialog.FileName = string.Format(Resources.MainForm_barButtonItemExportJson_ItemClick_TopalLohn__0__PersonData_Export_json, _dbConnectionData.Catalog);

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    filename = saveFileDialog.FileName;
            }

            if (string.IsNullOrEmpty(filename)) return;
            AddLog("Daten werden als JSON exportiert in " + filename);
            // The export runs inside the UIAction lambda, so its errors are copied into this outer
            // list to be read after Execute returns.
            var exportService = ImpExpServiceProvider.GetPersonenDataExportService(Format.Json);
            var errors = new List<IErrorLog>();
            new UIAction(this, Resources.MainForm_barButtonItemExportXml_ItemClick_Daten_werden_exportiert, args =>
                     {
                         // The selected rows are fetched when the action runs, not when the menu
                         // item was clicked.
                         exportService.Export(new WriterOptions { File = filename }, GetSelectedMitarbeiter(), out List<IErrorLog> exErrors);
                         errors.AddRange(exErrors);
                     })
                .Validate(args => filename.IsNotNullOrEmpty())
                .WaitForm(typeof(WaitFormWithProgBar))
                .Execute();
            // Any export error produces an error notification and a log entry listing each message
            // on its own line; otherwise success is reported.
            if (errors.IsNotNullOrEmpty())
            {
                NotificationHandler.ShowError(this, string.Join(Environment.NewLine, errors.Select(x => x.Error)));
                AddLog("Fehler: Daten wurden nicht  exportiert" + Environment.NewLine + string.Join(Environment.NewLine, errors.Select(x => x.Error)));
            }
            else
            {
                NotificationHandler.ShowInfo(this, Resources.MainForm_barButtonItemExportJson_ItemClick_Daten_wurden_erfolgreich_exportiert);
                AddLog("Daten wurden erfolgreich exportiert");
            }
        }

        /// <summary>
        /// Same steps as the JSON export, but with the XML export service, filter and default file
        /// name; the success message reuses the JSON resource.
        /// </summary>
        private void barButtonItemExportXml_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            var filename = string.Empty;
            using (XtraSaveFileDialog saveFileDialog = new XtraSaveFileDialog())
            {
                saveFileDialog.ShowHelp = true;
                saveFileDialog.OverwritePrompt = true;
                saveFileDialog.Filter = Resources.MainForm_barButtonItemExportXml_ItemClick_XML_Datei___xml____xml;
                saveFileDialog.FilterIndex = 1;
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.FileName = string.Format(Resources.MainForm_barButtonItemExportXml_ItemClick_TopalLohn__0__PersonData_Export_xml, _dbConnectionData.Catalog);

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    filename = saveFileDialog.FileName;
            }
            if (string.IsNullOrEmpty(filename)) return;
            AddLog("Daten werden als XML exportiert in " + filename);
            var exportService = ImpExpServiceProvider.GetPersonenDataExportService(Format.Xml);
            var errors = new List<IErrorLog>();
            new UIAction(this, Resources.MainForm_barButtonItemExportXml_ItemClick_Daten_werden_exportiert, args =>
                     {
                         exportService.Export(new WriterOptions { File = filename }, GetSelectedMitarbeiter(), out var exErrors);
                         errors.AddRange(exErrors);
                     })
                .Validate(args => filename.IsNotNullOrEmpty())
                .WaitForm(typeof(WaitFormWithProgBar))
                .Execute();
            if (errors.IsNotNullOrEmpty())
            {
                NotificationHandler.ShowError(this, string.Join(Environment.NewLine, errors.Select(x => x.Error)));
                AddLog("Fehler: Daten wurden nicht exportiert" + Environment.NewLine + string.Join(Environment.NewLine, errors.Select(x => x.Error)));
            }
            else
            {
                NotificationHandler.ShowInfo(this, Resources.MainForm_barButtonItemExportJson_ItemClick_Daten_wurden_erfolgreich_exportiert);
                AddLog("Daten wurden erfolgreich exportiert");
            }
        }

        /// <summary>
        /// Only emptiness is tested here; ValidateUI later also rejects server text that is
        /// whitespace only.
        /// </summary>
        private void textEditServer_EditValueChanged(object sender, EventArgs e)
        {
            simpleButtonCheck.Enabled = !String.IsNullOrEmpty(textEditServer.Text);
        }

        /// <summary>
        /// Resets all three hints to Indeterminate first, so marks from an earlier failed check
        /// vanish. All fields are then tested without stopping early, so every missing one is
        /// flagged at once. Login is required only without integrated security. Example: server
        /// filled, database empty, integrated security checked, login empty: only the database hint
        /// turns invalid and false is returned.
        /// </summary>
        private bool ValidateUI()
        {
            var isValid = true;
            validationHintDbServer.Properties.State = ValidationHintState.Indeterminate;
            validationHintDatabase.Properties.State = ValidationHintState.Indeterminate;
            validationHintUser.Properties.State = ValidationHintState.Indeterminate;
            if (String.IsNullOrWhiteSpace(textEditServer.Text))
            {
                validationHintDbServer.Properties.State = ValidationHintState.Invalid;
                validationHintDbServer.Properties.InvalidState.Text = Resources.MainForm_ValidateUI_Bitte_ausfüllen;
                isValid = false;
            }
            if (String.IsNullOrWhiteSpace(textEditDatenbank.Text))
            {
                validationHintDatabase.Properties.State = ValidationHintState.Invalid;
                validationHintDatabase.Properties.InvalidState.Text = Resources.MainForm_ValidateUI_Bitte_ausfüllen;
                isValid = false;
            }
            if (!checkEditIS.Checked && String.IsNullOrWhiteSpace(textEditUserDB.Text))
            {
                validationHintUser.Properties.State = ValidationHintState.Invalid;
                validationHintUser.Properties.InvalidState.Text = Resources.MainForm_ValidateUI_Bitte_ausfüllen;
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Copies all five fields every time, including login and password when integrated security
        /// is checked; the connection service decides what to use.
        /// </summary>
        private void FromUI()
        {
            Logger.Debug("FromUI..");
            _dbConnectionData.DBUser = textEditUserDB.Text;
            _dbConnectionData.DBPassword = textEditPassword.Text;
            _dbConnectionData.IntegratedSecurity = checkEditIS.Checked;
            _dbConnectionData.ServerName = textEditServer.Text;
            _dbConnectionData.Catalog = textEditDatenbank.Text;
        }

        /// <summary>
        /// With integrated security the login fields are not needed, so they are disabled and any
        /// login hint is cleared.
        /// </summary>
        private void checkEditIS_CheckedChanged(object sender, EventArgs e)
        {
            textEditUserDB.Enabled = !checkEditIS.Checked;
            textEditPassword.Enabled = !checkEditIS.Checked;
            validationHintUser.Properties.State = ValidationHintState.Indeterminate;
        }

        /// <summary>
        /// Fills colErrors only for rows holding an ImportExportDataItem, and only when the last
        /// read reported errors; otherwise the column stays empty.
        /// </summary>
        private void gridViewPers_CustomUnboundColumnData(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDataEventArgs e)
        {
            if (!(e.Row is ImportExportDataItem person)) return;
            if (e.Column == colErrors && e.IsGetData && _readingErrors.IsNotNullOrEmpty()) e.Value = GetErrors(person.Person);
        }

        /// <summary>
        /// The key is the personnel number, or when that is empty Name_Vorname_birthdate in
        /// dd.MM.yyyy. Example: no PersNr, Name "X", Vorname "Y", born 5 March 1990 gives
        /// "X_Y_05.03.1990". It must match the Source the reader wrote. All matching errors are
        /// joined one per line.
        /// </summary>
        private string GetErrors(Person person)
        {
            string key = person.PersNr.IsNotNullOrEmpty() ? person.PersNr : string.Format("{0}_{1}_{2:dd.MM.yyyy}", person.Name, person.Vorname, person.Geburtsdatum);
            var errorLogs = _readingErrors.Where(x => x.Source.Equals(key)).Select(x => x.Error);
            return string.Join(Environment.NewLine, errorLogs);
        }

        /// <summary>
        /// The export menu is usable only while at least one row is ticked.
        /// </summary>
        private void gridViewPers_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            _selectedPersonen = GetSelectedMitarbeiter();
            dropDownButtonExport.Enabled = _selectedPersonen.Count > 0;
        }

        private bool HasSelectionErrors()
        {
            foreach (var handle in gridViewPers.GetSelectedRows().ToList())
            {
                if (gridViewPers.GetRowCellValue(handle, colErrors) is string errors && errors.IsNotNullOrEmpty())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Maps the checkbox-selected row handles to their items, sizing the list to the selection
        /// count. Grouping is turned off in the grid, so each handle is a data row.
        /// </summary>
        private List<ImportExportDataItem> GetSelectedMitarbeiter()
        {
            var handles = gridViewPers.GetSelectedRows();
            var mitarbeiters = new List<ImportExportDataItem>(handles.Length);
            mitarbeiters.AddRange(handles.Select(handle => (ImportExportDataItem)gridViewPers.GetRow(handle)));
            return mitarbeiters;
        }

        /// <summary>
        /// Any row with non-empty error text gets a faint red background, alpha 20 out of 255.
        /// </summary>
        private void gridViewWPers_RowStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowStyleEventArgs e)
        {
            if (gridViewPers.GetRowCellValue(e.RowHandle, colErrors) is string errors && errors.IsNotNullOrEmpty())
            {
                e.Appearance.BackColor = Color.FromArgb(20, Color.Red);
            }
        }

        /// <summary>
        /// Rewrites the memo from the whole list on each call, so it always shows every line since
        /// the last clear.
        /// </summary>
        private void AddLog(string log)
        {
            _log.Add(log);
            memoEditLog.Text = string.Join(Environment.NewLine, _log);
        }

        /// <summary>
        /// Writes the grid as currently shown to an XLSX file and then opens it with the system's
        /// registered application. Cancelling the dialog returns without writing.
        /// </summary>
        private void simpleButtonTableExport_Click(object sender, EventArgs e)
        {
            using (XtraSaveFileDialog saveFileDialog = new XtraSaveFileDialog { Filter = @"XLSX Datei (*.xlsx)|*.xlsx" })
            {
                if (saveFileDialog.ShowDialog(this) == DialogResult.Cancel) return;
                string fileName = saveFileDialog.FileName;
                try
                {
                    gridControlPers.ExportToXlsx(fileName);
                    Process.Start(fileName); //open it after export 
                }
                catch (Exception ex)
                {
                    // Write or open failures are rethrown as ManagedException carrying the file
                    // name, with the original exception kept as inner exception.
                    throw new ManagedException($"Fehler beim Schreiben der Datei {fileName}", ex);
                }
            }
        }
    }

}
