/*
 * Exercises the export-option dialogs and the per-user option storage. Two users under a temporary
 * root get different folders. Options confirmed in the CSV and XLSX dialogs survive a JSON round
 * trip and a second confirmation, and DeleteAll empties one user's folder. The CSV dialog refuses
 * a missing file and accepts the tab separator. Confirm shows a dialog, clicks OK and reads the
 * result, so every value read back has passed through the dialog's own OK handling.
 */
using System.IO;
using System.Text;
using CommonsUI.Dialogs;
using CommonsUI.Service;
using DevExpress.XtraEditors;
using DevExpress.XtraPrinting;
using Newtonsoft.Json;
using Xunit;

namespace CommonsUI.Tests
{
    public class OptionsTests
    {
        /// <summary>The per-user storage under a temporary root instead of AppData.</summary>
        private class Storage : ExportOptionsStorageService
        {
            private readonly string _root;
            /// <summary>
            /// Passes the user on to the base class and replaces only the root folder.
            /// </summary>
            public Storage(string root, string user) : base(user) { _root = root; }
            protected override string GetRoot() => _root;
        }

        /// <summary>
        /// The read delegate runs after the click, so it sees the options as the dialog left them
        /// after OK.
        /// </summary>
        private static T Confirm<T>(XtraForm dialog, System.Func<T> read)
        {
            dialog.Show();
            Find.Named<SimpleButton>(dialog, "simpleButtonOk").PerformClick();
            return read();
        }

        [Fact]
        public void ExportOptionDialogs_StoreAndReloadTheirOptionsPerUser()
        {
            var root = Path.Combine(Path.GetTempPath(), "ui-options-" + System.Guid.NewGuid());
            var anna = new Storage(root, "anna");
            var ben = new Storage(root, "ben");
            try
            {
                // Separate paths per user are what the later check relies on when it finds no
                // csv.json for the second user.
                Assert.NotEqual(anna.GetStoragePath(), ben.GetStoragePath());

                var csv = new CsvOptions { CsvFile = "/tmp/lohn.csv", EncodingCodePage = Encoding.UTF8.CodePage, Separator = "|", TextExportMode = TextExportMode.Value, OpenFile = true, OhneHeader = true };
                using (var dialog = new CsvExportOptionsDialog { CsvOptions = csv })
                    csv = Confirm(dialog, () => dialog.CsvOptions);
                var xlsx = new XslxOptions { File = "/tmp/lohn.xlsx", TextExportMode = TextExportMode.Text };
                using (var dialog = new XslxExportOptionsDialog { XslxOptions = xlsx })
                    xlsx = Confirm(dialog, () => dialog.XslxOptions);
                File.WriteAllText(Path.Combine(anna.GetStoragePath(), "csv.json"), JsonConvert.SerializeObject(csv));
                File.WriteAllText(Path.Combine(anna.GetStoragePath(), "xlsx.json"), JsonConvert.SerializeObject(xlsx));

                Assert.False(File.Exists(Path.Combine(ben.GetStoragePath(), "csv.json")));
                var storedCsv = JsonConvert.DeserializeObject<CsvOptions>(File.ReadAllText(Path.Combine(anna.GetStoragePath(), "csv.json")));
                using (var dialog = new CsvExportOptionsDialog { CsvOptions = storedCsv })
                    storedCsv = Confirm(dialog, () => dialog.CsvOptions);
                // Comparing the serialized JSON checks every option property in one step,
                // including the separator, the code page and the flags.
                Assert.Equal(JsonConvert.SerializeObject(csv), JsonConvert.SerializeObject(storedCsv));
                var storedXlsx = JsonConvert.DeserializeObject<XslxOptions>(File.ReadAllText(Path.Combine(anna.GetStoragePath(), "xlsx.json")));
                using (var dialog = new XslxExportOptionsDialog { XslxOptions = storedXlsx })
                    storedXlsx = Confirm(dialog, () => dialog.XslxOptions);
                Assert.Equal("/tmp/lohn.xlsx", storedXlsx.File);
                Assert.Equal(TextExportMode.Text, storedXlsx.TextExportMode);

                anna.DeleteAll();
                Assert.Empty(Directory.GetFiles(anna.GetStoragePath()));
            }
            finally
            {
                // Deletes the grandparent folder of the first user's storage path, together with
                // everything in it.
                Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(anna.GetStoragePath())), true);
            }
        }

        [Fact]
        public void CsvDialog_RefusesOptionsWithoutAFile()
        {
            using (var dialog = new CsvExportOptionsDialog { CsvOptions = new CsvOptions { Separator = ";", EncodingCodePage = Encoding.UTF8.CodePage } })
            {
                dialog.Show();
                Find.Named<SimpleButton>(dialog, "simpleButtonOk").PerformClick();
                // Without a file, OK does not produce an OK result, and the file field shows the
                // required-field text.
                Assert.NotEqual(System.Windows.Forms.DialogResult.OK, dialog.DialogResult);
                Assert.Equal("Bitte ausfüllen", Find.Named<CommonsUI.UserControls.FileBrowserControlNoLabel>(dialog, "fileBrowserControlNoLabel1").ErrorText);
            }
        }

        [Fact]
        public void CsvDialog_AcceptsTheTabSeparatorWithAnEmptyCustomText()
        {
            using (var dialog = new CsvExportOptionsDialog { CsvOptions = new CsvOptions { CsvFile = "/tmp/lohn.csv", EncodingCodePage = Encoding.UTF8.CodePage, Separator = "" } })
            {
                // The tab choice is index 1 of the separator radio group. Even with an empty
                // custom text, confirming yields "\t".
                Find.Named<RadioGroup>(dialog, "radioGroupTrennzeichen").SelectedIndex = 1;
                Assert.Equal("\t", Confirm(dialog, () => dialog.CsvOptions.Separator));
            }
        }
    }
}
