/*
 * Lets the user pick a text export mode, a target xlsx file and whether to open it afterwards,
 * editing an XslxOptions object in place. The caller assigns XslxOptions before showing the
 * dialog, and the setter copies its values into the controls. On OK the inputs are validated, then
 * written back into that same instance, and the dialog result becomes OK; on Cancel the property
 * is set to null. The combo box shows localized labels, and a label-to-mode dictionary turns the
 * chosen label back into a TextExportMode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using CommonsUI.Properties;
using CommonsUI.UserControls;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraPrinting;

namespace CommonsUI.Dialogs
{
    public class XslxExportOptionsDialog : XtraForm
    {
        /// <summary>
        /// Keys are the displayed combo items, so the selected text doubles as the lookup key when
        /// the form is read back.
        /// </summary>
        private readonly Dictionary<string, TextExportMode> _exportMode =
            new Dictionary<string, TextExportMode>();

        private XslxOptions _xslxExportOptions;

        private IContainer components;
        private LabelControl labelControlExportMode;
        private ComboBoxEdit comboBoxEditExportMode;
        private SimpleButton simpleButtonCancel;
        private SimpleButton simpleButtonOk;
        private FileBrowserControlNoLabel fileBrowserControlNoLabel1;
        private LabelControl labelControlFile;
        private GroupControl groupControlCsvOptions;
        private CheckEdit checkEditOpenFile;

        public XslxExportOptionsDialog()
        {
            InitializeComponent();

            _exportMode.Add(Resources.CsvExportOptionsDialog_CsvExportOptionsDialog_Text,
                TextExportMode.Text);
            _exportMode.Add(
                Resources.CsvExportOptionsDialog_CsvExportOptionsDialog_Value,
                TextExportMode.Value);

            fileBrowserControlNoLabel1.Filters(
                Resources.XslxExportOptionsDialog_XslxExportOptionsDialog_xlsx_files____xlsx____xlsx);

            fileBrowserControlNoLabel1.DisableCheckFileExists();

            comboBoxEditExportMode.Properties.Items.Clear();
            // The items are exactly the dictionary keys, which keeps every selectable value
            // resolvable in FromUI.
            comboBoxEditExportMode.Properties.Items.AddRange(_exportMode.Keys);
        }

        public XslxOptions XslxOptions
        {
            get => _xslxExportOptions;
            set
            {
                _xslxExportOptions = value;
                ToUI(_xslxExportOptions);
            }
        }

        private void ToUI(XslxOptions options)
        {
            if (options == null)
            {
                return;
            }

            // KeyValuePair is a struct, so a mode with no entry yields a default pair whose null
            // Key leaves the combo empty, and validation then flags it.
            comboBoxEditExportMode.EditValue = _exportMode.FirstOrDefault(x => x.Value == options?.TextExportMode)
                .Key;
            fileBrowserControlNoLabel1.InitialPath(options.File);
            checkEditOpenFile.Checked = options.OpenFile;
        }

        private XslxOptions FromUI()
        {
            // Writes into the instance assigned through XslxOptions rather than a new one, so that
            // object must be set before OK is pressed.
            _xslxExportOptions.OpenFile = checkEditOpenFile.Checked;
            _xslxExportOptions.File = fileBrowserControlNoLabel1.GetPath();
            _xslxExportOptions.TextExportMode = _exportMode[(string) comboBoxEditExportMode.EditValue];
            return _xslxExportOptions;
        }

        private bool ValidateUI()
        {
            // Errors are cleared first, so a field fixed since the last attempt no longer shows
            // its message.
            comboBoxEditExportMode.ErrorText = null;
            fileBrowserControlNoLabel1.ErrorText = null;

            var valid = true;
            if (comboBoxEditExportMode.EditValue == null)
            {
                comboBoxEditExportMode.ErrorText = Resources.Bitte_ausfüllen;
                valid = false;
            }

            if (string.IsNullOrWhiteSpace(fileBrowserControlNoLabel1.GetPath()))
            {
                fileBrowserControlNoLabel1.ErrorText = Resources.Bitte_ausfüllen;
                valid = false;
            }

            return valid;
        }


        private void simpleButtonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            // Clearing the options lets callers read a null XslxOptions as a cancelled dialog.
            _xslxExportOptions = null;
            Close();
        }

        private void simpleButtonOk_Click(object sender, EventArgs e)
        {
            if (!ValidateUI())
            {
                return;
            }

            // There is no Close call here: setting DialogResult on a modally shown form ends the
            // dialog, while an early return on failed validation keeps it open.
            DialogResult = DialogResult.OK;
            _xslxExportOptions = FromUI();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(XslxExportOptionsDialog));
            labelControlExportMode = new LabelControl();
            comboBoxEditExportMode = new ComboBoxEdit();
            simpleButtonCancel = new SimpleButton();
            simpleButtonOk = new SimpleButton();
            labelControlFile = new LabelControl();
            groupControlCsvOptions = new GroupControl();
            checkEditOpenFile = new CheckEdit();
            fileBrowserControlNoLabel1 = new FileBrowserControlNoLabel();
            ((ISupportInitialize) comboBoxEditExportMode.Properties).BeginInit();
            ((ISupportInitialize) groupControlCsvOptions).BeginInit();
            groupControlCsvOptions.SuspendLayout();
            ((ISupportInitialize) checkEditOpenFile.Properties).BeginInit();
            SuspendLayout();
            //
            // labelControlExportMode
            //
            resources.ApplyResources(labelControlExportMode, "labelControlExportMode");
            labelControlExportMode.Name = "labelControlExportMode";
            //
            // comboBoxEditExportMode
            //
            resources.ApplyResources(comboBoxEditExportMode, "comboBoxEditExportMode");
            comboBoxEditExportMode.Name = "comboBoxEditExportMode";
            comboBoxEditExportMode.Properties.Buttons.AddRange(new[]
            {
                new EditorButton(
                    (ButtonPredefines) resources.GetObject("comboBoxEditExportMode.Properties.Buttons"))
            });
            comboBoxEditExportMode.Properties.DropDownRows = 2;
            comboBoxEditExportMode.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
            //
            // simpleButtonCancel
            //
            resources.ApplyResources(simpleButtonCancel, "simpleButtonCancel");
            simpleButtonCancel.DialogResult = DialogResult.Cancel;
            simpleButtonCancel.Name = "simpleButtonCancel";
            simpleButtonCancel.Click += simpleButtonCancel_Click;
            //
            // simpleButtonOk
            //
            resources.ApplyResources(simpleButtonOk, "simpleButtonOk");
            simpleButtonOk.Name = "simpleButtonOk";
            simpleButtonOk.Click += simpleButtonOk_Click;
            //
            // labelControlFile
            //
            resources.ApplyResources(labelControlFile, "labelControlFile");
            labelControlFile.Name = "labelControlFile";
            //
            // groupControlCsvOptions
            //
            groupControlCsvOptions.Controls.Add(labelControlExportMode);
            groupControlCsvOptions.Controls.Add(comboBoxEditExportMode);
            resources.ApplyResources(groupControlCsvOptions, "groupControlCsvOptions");
            groupControlCsvOptions.Name = "groupControlCsvOptions";
            //
            // checkEditOpenFile
            //
            resources.ApplyResources(checkEditOpenFile, "checkEditOpenFile");
            checkEditOpenFile.Name = "checkEditOpenFile";
            checkEditOpenFile.Properties.Caption = resources.GetString("checkEditOpenFile.Properties.Caption");
            //
            // fileBrowserControlNoLabel1
            //
            fileBrowserControlNoLabel1.ErrorText = "";
            resources.ApplyResources(fileBrowserControlNoLabel1, "fileBrowserControlNoLabel1");
            fileBrowserControlNoLabel1.Name = "fileBrowserControlNoLabel1";
            //
            // XslxExportOptionsDialog
            //
            AcceptButton = simpleButtonOk;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = simpleButtonCancel;
            Controls.Add(checkEditOpenFile);
            Controls.Add(groupControlCsvOptions);
            Controls.Add(labelControlFile);
            Controls.Add(fileBrowserControlNoLabel1);
            Controls.Add(simpleButtonOk);
            Controls.Add(simpleButtonCancel);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            IconOptions.ShowIcon = false;
            Name = "XslxExportOptionsDialog";
            ((ISupportInitialize) comboBoxEditExportMode.Properties).EndInit();
            ((ISupportInitialize) groupControlCsvOptions).EndInit();
            groupControlCsvOptions.ResumeLayout(false);
            groupControlCsvOptions.PerformLayout();
            ((ISupportInitialize) checkEditOpenFile.Properties).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
