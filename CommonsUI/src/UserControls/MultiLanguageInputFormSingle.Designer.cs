namespace CommonsUI.UserControls
{
    partial class MultiLanguageInputFormSingle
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiLanguageInputFormSingle));
            this.labelDE = new System.Windows.Forms.Label();
            this.labelFR = new System.Windows.Forms.Label();
            this.labelIT = new System.Windows.Forms.Label();
            this.labelEN = new System.Windows.Forms.Label();
            this.simpleButtonOK = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonCancel = new DevExpress.XtraEditors.SimpleButton();
            this.textEditDE = new DevExpress.XtraEditors.TextEdit();
            this.textEditFR = new DevExpress.XtraEditors.TextEdit();
            this.textEditIT = new DevExpress.XtraEditors.TextEdit();
            this.textEditEN = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditDE.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditFR.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditIT.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditEN.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelDE
            // 
            resources.ApplyResources(this.labelDE, "labelDE");
            this.labelDE.Name = "labelDE";
            // 
            // labelFR
            // 
            resources.ApplyResources(this.labelFR, "labelFR");
            this.labelFR.Name = "labelFR";
            // 
            // labelIT
            // 
            resources.ApplyResources(this.labelIT, "labelIT");
            this.labelIT.Name = "labelIT";
            // 
            // labelEN
            // 
            resources.ApplyResources(this.labelEN, "labelEN");
            this.labelEN.Name = "labelEN";
            // 
            // simpleButtonOK
            // 
            resources.ApplyResources(this.simpleButtonOK, "simpleButtonOK");
            this.simpleButtonOK.Name = "simpleButtonOK";
            this.simpleButtonOK.Click += new System.EventHandler(this.simpleButtonOK_Click);
            // 
            // simpleButtonCancel
            // 
            resources.ApplyResources(this.simpleButtonCancel, "simpleButtonCancel");
            this.simpleButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.simpleButtonCancel.Name = "simpleButtonCancel";
            this.simpleButtonCancel.Click += new System.EventHandler(this.simpleButtonCancel_Click);
            // 
            // textEditDE
            // 
            resources.ApplyResources(this.textEditDE, "textEditDE");
            this.textEditDE.Name = "textEditDE";
            // 
            // textEditFR
            // 
            resources.ApplyResources(this.textEditFR, "textEditFR");
            this.textEditFR.Name = "textEditFR";
            // 
            // textEditIT
            // 
            resources.ApplyResources(this.textEditIT, "textEditIT");
            this.textEditIT.Name = "textEditIT";
            // 
            // textEditEN
            // 
            resources.ApplyResources(this.textEditEN, "textEditEN");
            this.textEditEN.Name = "textEditEN";
            // 
            // MultiLanguageInputFormSingle
            // 
            this.AcceptButton = this.simpleButtonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.simpleButtonCancel;
            this.Controls.Add(this.textEditEN);
            this.Controls.Add(this.textEditIT);
            this.Controls.Add(this.textEditFR);
            this.Controls.Add(this.textEditDE);
            this.Controls.Add(this.simpleButtonCancel);
            this.Controls.Add(this.simpleButtonOK);
            this.Controls.Add(this.labelEN);
            this.Controls.Add(this.labelIT);
            this.Controls.Add(this.labelFR);
            this.Controls.Add(this.labelDE);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.IconOptions.ShowIcon = false;
            this.Name = "MultiLanguageInputFormSingle";
            ((System.ComponentModel.ISupportInitialize)(this.textEditDE.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditFR.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditIT.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditEN.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labelDE;
        private System.Windows.Forms.Label labelFR;
        private System.Windows.Forms.Label labelIT;
        private System.Windows.Forms.Label labelEN;
        private DevExpress.XtraEditors.SimpleButton simpleButtonOK;
        private DevExpress.XtraEditors.SimpleButton simpleButtonCancel;
        private DevExpress.XtraEditors.TextEdit textEditDE;
        private DevExpress.XtraEditors.TextEdit textEditFR;
        private DevExpress.XtraEditors.TextEdit textEditIT;
        private DevExpress.XtraEditors.TextEdit textEditEN;
    }
}
