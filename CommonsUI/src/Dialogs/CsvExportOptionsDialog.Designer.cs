namespace CommonsUI.Dialogs
{
	partial class CsvExportOptionsDialog
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CsvExportOptionsDialog));
			this.labelControlEncoding = new DevExpress.XtraEditors.LabelControl();
			this.labelControlExportMode = new DevExpress.XtraEditors.LabelControl();
			this.comboBoxEditEncoding = new DevExpress.XtraEditors.ComboBoxEdit();
			this.comboBoxEditExportMode = new DevExpress.XtraEditors.ComboBoxEdit();
			this.textEditSeparator = new DevExpress.XtraEditors.TextEdit();
			this.simpleButtonCancel = new DevExpress.XtraEditors.SimpleButton();
			this.simpleButtonOk = new DevExpress.XtraEditors.SimpleButton();
			this.checkBoxQuoteStrings = new DevExpress.XtraEditors.CheckEdit();
			this.labelControlFile = new DevExpress.XtraEditors.LabelControl();
			this.groupControlCsvOptions = new DevExpress.XtraEditors.GroupControl();
			this.checkEditWithoutHeader = new DevExpress.XtraEditors.CheckEdit();
			this.groupControlSeparator = new DevExpress.XtraEditors.GroupControl();
			this.radioGroupTrennzeichen = new DevExpress.XtraEditors.RadioGroup();
			this.checkEditOpenFile = new DevExpress.XtraEditors.CheckEdit();
			this.fileBrowserControlNoLabel1 = new CommonsUI.UserControls.FileBrowserControlNoLabel();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxEditEncoding.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxEditExportMode.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textEditSeparator.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkBoxQuoteStrings.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControlCsvOptions)).BeginInit();
			this.groupControlCsvOptions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.checkEditWithoutHeader.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControlSeparator)).BeginInit();
			this.groupControlSeparator.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.radioGroupTrennzeichen.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditOpenFile.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// labelControlEncoding
			// 
			resources.ApplyResources(this.labelControlEncoding, "labelControlEncoding");
			this.labelControlEncoding.Name = "labelControlEncoding";
			// 
			// labelControlExportMode
			// 
			resources.ApplyResources(this.labelControlExportMode, "labelControlExportMode");
			this.labelControlExportMode.Name = "labelControlExportMode";
			// 
			// comboBoxEditEncoding
			// 
			resources.ApplyResources(this.comboBoxEditEncoding, "comboBoxEditEncoding");
			this.comboBoxEditEncoding.Name = "comboBoxEditEncoding";
			this.comboBoxEditEncoding.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEditEncoding.Properties.Buttons"))))});
			this.comboBoxEditEncoding.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.comboBoxEditEncoding.CustomDisplayText += new DevExpress.XtraEditors.Controls.CustomDisplayTextEventHandler(this.comboBoxEditEncoding_CustomDisplayText);
			// 
			// comboBoxEditExportMode
			// 
			resources.ApplyResources(this.comboBoxEditExportMode, "comboBoxEditExportMode");
			this.comboBoxEditExportMode.Name = "comboBoxEditExportMode";
			this.comboBoxEditExportMode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEditExportMode.Properties.Buttons"))))});
			this.comboBoxEditExportMode.Properties.DropDownRows = 2;
			this.comboBoxEditExportMode.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			// 
			// textEditSeparator
			// 
			resources.ApplyResources(this.textEditSeparator, "textEditSeparator");
			this.textEditSeparator.Name = "textEditSeparator";
			// 
			// simpleButtonCancel
			// 
			resources.ApplyResources(this.simpleButtonCancel, "simpleButtonCancel");
			this.simpleButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.simpleButtonCancel.Name = "simpleButtonCancel";
			this.simpleButtonCancel.Click += new System.EventHandler(this.simpleButtonCancel_Click);
			// 
			// simpleButtonOk
			// 
			resources.ApplyResources(this.simpleButtonOk, "simpleButtonOk");
			this.simpleButtonOk.Name = "simpleButtonOk";
			this.simpleButtonOk.Click += new System.EventHandler(this.simpleButtonOk_Click);
			// 
			// checkBoxQuoteStrings
			// 
			resources.ApplyResources(this.checkBoxQuoteStrings, "checkBoxQuoteStrings");
			this.checkBoxQuoteStrings.Name = "checkBoxQuoteStrings";
			this.checkBoxQuoteStrings.Properties.Caption = resources.GetString("checkBoxQuoteStrings.Properties.Caption");
			// 
			// labelControlFile
			// 
			resources.ApplyResources(this.labelControlFile, "labelControlFile");
			this.labelControlFile.Name = "labelControlFile";
			// 
			// groupControlCsvOptions
			// 
			this.groupControlCsvOptions.Controls.Add(this.checkEditWithoutHeader);
			this.groupControlCsvOptions.Controls.Add(this.groupControlSeparator);
			this.groupControlCsvOptions.Controls.Add(this.checkBoxQuoteStrings);
			this.groupControlCsvOptions.Controls.Add(this.labelControlEncoding);
			this.groupControlCsvOptions.Controls.Add(this.labelControlExportMode);
			this.groupControlCsvOptions.Controls.Add(this.comboBoxEditEncoding);
			this.groupControlCsvOptions.Controls.Add(this.comboBoxEditExportMode);
			resources.ApplyResources(this.groupControlCsvOptions, "groupControlCsvOptions");
			this.groupControlCsvOptions.Name = "groupControlCsvOptions";
			// 
			// checkEditWithoutHeader
			// 
			resources.ApplyResources(this.checkEditWithoutHeader, "checkEditWithoutHeader");
			this.checkEditWithoutHeader.Name = "checkEditWithoutHeader";
			this.checkEditWithoutHeader.Properties.Caption = resources.GetString("checkEditWithoutHeader.Properties.Caption");
			// 
			// groupControlSeparator
			// 
			this.groupControlSeparator.Controls.Add(this.radioGroupTrennzeichen);
			this.groupControlSeparator.Controls.Add(this.textEditSeparator);
			resources.ApplyResources(this.groupControlSeparator, "groupControlSeparator");
			this.groupControlSeparator.Name = "groupControlSeparator";
			// 
			// radioGroupTrennzeichen
			// 
			resources.ApplyResources(this.radioGroupTrennzeichen, "radioGroupTrennzeichen");
			this.radioGroupTrennzeichen.Name = "radioGroupTrennzeichen";
			this.radioGroupTrennzeichen.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.radioGroupTrennzeichen.Properties.Appearance.Options.UseBackColor = true;
			this.radioGroupTrennzeichen.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.radioGroupTrennzeichen.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
			new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("radioGroupTrennzeichen.Properties.Items"), resources.GetString("radioGroupTrennzeichen.Properties.Items1")),
			new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("radioGroupTrennzeichen.Properties.Items2"), resources.GetString("radioGroupTrennzeichen.Properties.Items3"))});
			this.radioGroupTrennzeichen.SelectedIndexChanged += new System.EventHandler(this.radioGroupTrennzeichen_SelectedIndexChanged);
			// 
			// checkEditOpenFile
			// 
			resources.ApplyResources(this.checkEditOpenFile, "checkEditOpenFile");
			this.checkEditOpenFile.Name = "checkEditOpenFile";
			this.checkEditOpenFile.Properties.Caption = resources.GetString("checkEditOpenFile.Properties.Caption");
			// 
			// fileBrowserControlNoLabel1
			// 
			this.fileBrowserControlNoLabel1.ErrorText = "";
			resources.ApplyResources(this.fileBrowserControlNoLabel1, "fileBrowserControlNoLabel1");
			this.fileBrowserControlNoLabel1.Name = "fileBrowserControlNoLabel1";
			// 
			// CsvExportOptionsDialog
			// 
			this.AcceptButton = this.simpleButtonOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.simpleButtonCancel;
			this.Controls.Add(this.checkEditOpenFile);
			this.Controls.Add(this.groupControlCsvOptions);
			this.Controls.Add(this.labelControlFile);
			this.Controls.Add(this.fileBrowserControlNoLabel1);
			this.Controls.Add(this.simpleButtonOk);
			this.Controls.Add(this.simpleButtonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.IconOptions.ShowIcon = false;
			this.Name = "CsvExportOptionsDialog";
			this.Load += new System.EventHandler(this.CsvExportOptions_Load);
			((System.ComponentModel.ISupportInitialize)(this.comboBoxEditEncoding.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxEditExportMode.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textEditSeparator.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkBoxQuoteStrings.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControlCsvOptions)).EndInit();
			this.groupControlCsvOptions.ResumeLayout(false);
			this.groupControlCsvOptions.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.checkEditWithoutHeader.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControlSeparator)).EndInit();
			this.groupControlSeparator.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.radioGroupTrennzeichen.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditOpenFile.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private DevExpress.XtraEditors.LabelControl labelControlEncoding;
		private DevExpress.XtraEditors.LabelControl labelControlExportMode;
		private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditEncoding;
		private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditExportMode;
		private DevExpress.XtraEditors.TextEdit textEditSeparator;
		private DevExpress.XtraEditors.SimpleButton simpleButtonCancel;
		private DevExpress.XtraEditors.SimpleButton simpleButtonOk;
		private DevExpress.XtraEditors.CheckEdit checkBoxQuoteStrings;
		private CommonsUI.UserControls.FileBrowserControlNoLabel fileBrowserControlNoLabel1;
		private DevExpress.XtraEditors.LabelControl labelControlFile;
		private DevExpress.XtraEditors.GroupControl groupControlCsvOptions;
		private DevExpress.XtraEditors.CheckEdit checkEditOpenFile;
		private DevExpress.XtraEditors.GroupControl groupControlSeparator;
		private DevExpress.XtraEditors.RadioGroup radioGroupTrennzeichen;
		private DevExpress.XtraEditors.CheckEdit checkEditWithoutHeader;
	}
}
