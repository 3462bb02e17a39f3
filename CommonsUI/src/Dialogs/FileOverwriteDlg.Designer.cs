namespace CommonsUI.Dialogs
{
	partial class FileOverwriteDlg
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileOverwriteDlg));
			this.radioGroupSelectOption = new DevExpress.XtraEditors.RadioGroup();
			this.textEditName = new DevExpress.XtraEditors.TextEdit();
			this.simpleButtonOK = new DevExpress.XtraEditors.SimpleButton();
			this.simpleButtonAbbrechen = new DevExpress.XtraEditors.SimpleButton();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			((System.ComponentModel.ISupportInitialize)(this.radioGroupSelectOption.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textEditName.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// radioGroupSelectOption
			// 
			resources.ApplyResources(this.radioGroupSelectOption, "radioGroupSelectOption");
			this.radioGroupSelectOption.Name = "radioGroupSelectOption";
			this.radioGroupSelectOption.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.radioGroupSelectOption.Properties.Appearance.Options.UseBackColor = true;
			this.radioGroupSelectOption.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.radioGroupSelectOption.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
			new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("radioGroupSelectOption.Properties.Items"), resources.GetString("radioGroupSelectOption.Properties.Items1")),
			new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("radioGroupSelectOption.Properties.Items2"), resources.GetString("radioGroupSelectOption.Properties.Items3"))});
			this.radioGroupSelectOption.SelectedIndexChanged += new System.EventHandler(this.radioGroupSelectOption_SelectedIndexChanged);
			// 
			// textEditName
			// 
			resources.ApplyResources(this.textEditName, "textEditName");
			this.textEditName.Name = "textEditName";
			// 
			// simpleButtonOK
			// 
			resources.ApplyResources(this.simpleButtonOK, "simpleButtonOK");
			this.simpleButtonOK.Name = "simpleButtonOK";
			this.simpleButtonOK.Click += new System.EventHandler(this.simpleButtonOK_Click);
			// 
			// simpleButtonAbbrechen
			// 
			resources.ApplyResources(this.simpleButtonAbbrechen, "simpleButtonAbbrechen");
			this.simpleButtonAbbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.simpleButtonAbbrechen.Name = "simpleButtonAbbrechen";
			this.simpleButtonAbbrechen.Click += new System.EventHandler(this.simpleButtonAbbrechen_Click);
			// 
			// labelControl1
			// 
			resources.ApplyResources(this.labelControl1, "labelControl1");
			this.labelControl1.Name = "labelControl1";
			// 
			// FileOverwriteDlg
			// 
			this.AcceptButton = this.simpleButtonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.simpleButtonAbbrechen;
			this.Controls.Add(this.labelControl1);
			this.Controls.Add(this.simpleButtonAbbrechen);
			this.Controls.Add(this.simpleButtonOK);
			this.Controls.Add(this.textEditName);
			this.Controls.Add(this.radioGroupSelectOption);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "FileOverwriteDlg";
			this.ShowIcon = false;
			this.Load += new System.EventHandler(this.FileOverwriteDlg_Load);
			((System.ComponentModel.ISupportInitialize)(this.radioGroupSelectOption.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textEditName.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private DevExpress.XtraEditors.RadioGroup radioGroupSelectOption;
		private DevExpress.XtraEditors.TextEdit textEditName;
		private DevExpress.XtraEditors.SimpleButton simpleButtonOK;
		private DevExpress.XtraEditors.SimpleButton simpleButtonAbbrechen;
		private DevExpress.XtraEditors.LabelControl labelControl1;
	}
}
