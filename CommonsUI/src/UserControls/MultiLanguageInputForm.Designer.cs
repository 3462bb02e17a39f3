namespace CommonsUI.UserControls
{
    partial class MultiLanguageInputForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiLanguageInputForm));
            this.memoEditDE = new DevExpress.XtraEditors.MemoEdit();
            this.memoEditFR = new DevExpress.XtraEditors.MemoEdit();
            this.memoEditIT = new DevExpress.XtraEditors.MemoEdit();
            this.memoEditEN = new DevExpress.XtraEditors.MemoEdit();
            this.labelDE = new System.Windows.Forms.Label();
            this.labelFR = new System.Windows.Forms.Label();
            this.labelIT = new System.Windows.Forms.Label();
            this.labelEN = new System.Windows.Forms.Label();
            this.simpleButtonOK = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditDE.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditFR.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditIT.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditEN.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // memoEditDE
            // 
            resources.ApplyResources(this.memoEditDE, "memoEditDE");
            this.memoEditDE.Name = "memoEditDE";
            // 
            // memoEditFR
            // 
            resources.ApplyResources(this.memoEditFR, "memoEditFR");
            this.memoEditFR.Name = "memoEditFR";
            // 
            // memoEditIT
            // 
            resources.ApplyResources(this.memoEditIT, "memoEditIT");
            this.memoEditIT.Name = "memoEditIT";
            // 
            // memoEditEN
            // 
            resources.ApplyResources(this.memoEditEN, "memoEditEN");
            this.memoEditEN.Name = "memoEditEN";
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
            // MultiLanguageInput
            // 
            this.AcceptButton = this.simpleButtonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.simpleButtonCancel;
            this.Controls.Add(this.simpleButtonCancel);
            this.Controls.Add(this.simpleButtonOK);
            this.Controls.Add(this.labelEN);
            this.Controls.Add(this.labelIT);
            this.Controls.Add(this.labelFR);
            this.Controls.Add(this.labelDE);
            this.Controls.Add(this.memoEditEN);
            this.Controls.Add(this.memoEditIT);
            this.Controls.Add(this.memoEditFR);
            this.Controls.Add(this.memoEditDE);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "MultiLanguageInput";
            this.ShowIcon = false;
            ((System.ComponentModel.ISupportInitialize)(this.memoEditDE.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditFR.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditIT.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditEN.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.MemoEdit memoEditDE;
        private DevExpress.XtraEditors.MemoEdit memoEditFR;
        private DevExpress.XtraEditors.MemoEdit memoEditIT;
        private DevExpress.XtraEditors.MemoEdit memoEditEN;
        private System.Windows.Forms.Label labelDE;
        private System.Windows.Forms.Label labelFR;
        private System.Windows.Forms.Label labelIT;
        private System.Windows.Forms.Label labelEN;
        private DevExpress.XtraEditors.SimpleButton simpleButtonOK;
        private DevExpress.XtraEditors.SimpleButton simpleButtonCancel;
    }
}
