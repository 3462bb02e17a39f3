/*
 * A WinForms user control that holds a directory path in a DevExpress button editor and checks it.
 * The user can type a path, or press the editor's button to pick a folder in a folder browser
 * dialog. The text starts as the Desktop folder. InitialPath and ValidAction are chainable setters
 * meant to run before the control loads, because Load reports the first validity result to the
 * callback. One shared check feeds the editor's error text and the callback, and SelectionChanged
 * fires once the check passes.
 */
using Commons;
using System;
using System.Windows.Forms;
using System.ComponentModel;
using CommonsUI.Properties;
using DevExpress.XtraEditors.Controls;
using System.IO;

namespace CommonsUI.UserControls {
    public partial class DirectoryBrowserControl1 : UserControl {
        /// <summary>
        /// Gets true or false each time the path is checked, on load and on validating; it may stay
        /// null.
        /// </summary>
        private Action<bool> _validAction;
        /// <summary>
        /// Raised with the new path only after validation passes, since a failed check cancels the
        /// Validated step.
        /// </summary>
        public EventHandler<GenericEventArgs<string>> SelectionChanged;
        public DirectoryBrowserControl1() {
            InitializeComponent();
            buttonEditPath.Text = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        }

        public DirectoryBrowserControl1 ValidAction(Action<bool> validAction) {
            _validAction = validAction;
            return this;
        }

        /// <summary>
        /// Blank or whitespace input keeps the current text, so the Desktop default stays in place.
        /// </summary>
        public DirectoryBrowserControl1 InitialPath(string currentPath) {
            if (string.IsNullOrWhiteSpace(currentPath) == false) {
                buttonEditPath.Text = currentPath;
            }
            return this;
        }

        public string GetPath() {
            return buttonEditPath.Text;
        }

        public DevExpress.XtraEditors.BaseEdit GetEditControl() {
            return buttonEditPath;
        }

        /// <summary>
        /// Sets the error text on failure but does not clear an earlier error when the path is
        /// valid.
        /// </summary>
        public bool IsValid() {
            string errorString = ValidatePath(buttonEditPath.Text);
            bool isValid = string.IsNullOrWhiteSpace(errorString) ? true : false;
            if (isValid == false) {
                buttonEditPath.ErrorText = errorString;
            }
            return isValid;
        }

        /// <summary>
        /// The checks run in order: blank, invalid characters, then existence. An empty result
        /// means valid. For example, a well-formed path to a missing folder passes the first two
        /// checks and gets the not-existing message.
        /// </summary>
        private static string ValidatePath(string path) {
            string errorString;
            if (string.IsNullOrWhiteSpace(path)) {
                errorString = string.Format(Resources.DirectoryBrowserControl1_InvalidPath, path);
            } else if (path.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0) {
                errorString = string.Format(Resources.DirectoryBrowserControl1_InvalidCharInPath, path);
            } else if (!Directory.Exists(path)) {
                errorString = string.Format(Resources.DirectoryBrowserControl1_PathNotExisting, path);
            } else
                errorString = string.Empty;
            return errorString;
        }

        private void DirectoryBrowserControl1_Load_1(object sender, EventArgs e) {
            _validAction?.Invoke(IsValid());
        }

        private void buttonEditPath_ButtonClick(object sender, ButtonPressedEventArgs e) {
            using (var folderBrowserDialog = new DevExpress.XtraEditors.XtraFolderBrowserDialog() {
                RootFolder = Environment.SpecialFolder.Desktop,
                Description = Resources.DirectoryBrowserControl1_SelectFolder,
                SelectedPath = buttonEditPath.Text
            }) {
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK) {
                    // Setting the text does not run the checks itself; Validating runs when focus
                    // leaves the editor.
                    buttonEditPath.Text = folderBrowserDialog.SelectedPath;
                }
            }
        }

        private void buttonEditPath_Validated(object sender, EventArgs e) {
            var newPath = buttonEditPath.Text;
            this.SelectionChanged?.Invoke(this, new GenericEventArgs<string>(newPath));
        }

        private void buttonEditPath_Validating(object sender, CancelEventArgs e) {
            string errText = ValidatePath(buttonEditPath.Text);
            bool hasError = (string.IsNullOrWhiteSpace(errText) == false);
            buttonEditPath.ErrorText = hasError ? errText : null;
            _validAction?.Invoke(!hasError);
            // Cancelling keeps focus in the editor, so Validated and SelectionChanged do not run
            // for an invalid path.
            e.Cancel = hasError;
            return;
        }
    }
}
