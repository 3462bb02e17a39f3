/*
 * Wraps one ButtonEdit that fills the control. Clicking its button opens an OpenFileDialog seeded
 * from the current text, and a confirmed choice replaces that text. Filters and
 * DisableCheckFileExists only store settings, which are read when the next dialog is built, so
 * they can be called at any time before a click. InitialPath and GetPath write and read the editor
 * text directly, so GetPath returns typed text exactly as entered, whether or not the file exists.
 */
using System.IO;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace CommonsUI.UserControls
{
    /// <summary>
    /// A path editor whose button opens a file dialog; by default the chosen file must exist.
    /// </summary>
    public class FileBrowserControlNoLabel : XtraUserControl
    {
        /// <summary>
        /// Dock Fill lets the editor take the whole control, so resizing the control resizes the
        /// path box.
        /// </summary>
        private readonly ButtonEdit _buttonEditPath = new ButtonEdit { Dock = DockStyle.Fill, Name = "buttonEditPath" };
        private string _filters;
        private bool _checkFileExists = true;

        public FileBrowserControlNoLabel()
        {
            // One default button is added; ButtonClick fires for it and opens the dialog.
            _buttonEditPath.Properties.Buttons.AddRange(new[] { new EditorButton() });
            _buttonEditPath.ButtonClick += ButtonEditPath_ButtonClick;
            Controls.Add(_buttonEditPath);
            Size = new System.Drawing.Size(300, 22);
        }

        public string ErrorText
        {
            get => _buttonEditPath.ErrorText;
            set => _buttonEditPath.ErrorText = value;
        }

        public void Filters(string filters) => _filters = filters;

        /// <summary>
        /// There is no way to turn the check back on, so every later dialog accepts names of files
        /// that do not exist.
        /// </summary>
        public void DisableCheckFileExists() => _checkFileExists = false;

        public void InitialPath(string path) => _buttonEditPath.Text = path;

        public string GetPath() => _buttonEditPath.Text;

        private void ButtonEditPath_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // Only the file name part of the current text is put into the dialog; the directory is
            // applied separately below.
            using (var dialog = new OpenFileDialog { Filter = _filters, CheckFileExists = _checkFileExists, FileName = Path.GetFileName(GetPath() ?? string.Empty) })
            {
                var path = GetPath();
                // The initial directory is set only when the directory part of the text exists.
                // Example: "C:\data\a.txt" with an existing C:\data opens there; otherwise the
                // dialog picks its own folder.
                if (!string.IsNullOrWhiteSpace(path) && Directory.Exists(Path.GetDirectoryName(path) ?? string.Empty))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(path);
                }
                // Cancelling leaves the text unchanged.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    _buttonEditPath.Text = dialog.FileName;
                }
            }
        }
    }
}
