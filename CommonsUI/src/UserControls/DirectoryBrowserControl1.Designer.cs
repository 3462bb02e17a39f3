namespace CommonsUI.UserControls {
    partial class DirectoryBrowserControl1 {
        private System.ComponentModel.IContainer components = null;
        public DevExpress.XtraEditors.ButtonEdit buttonEditPath;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DirectoryBrowserControl1));
            this.buttonEditPath = new DevExpress.XtraEditors.ButtonEdit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEditPath.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonEditPath
            // 
            resources.ApplyResources(this.buttonEditPath, "buttonEditPath");
            this.buttonEditPath.Name = "buttonEditPath";
            this.buttonEditPath.Properties.AutoHeight = ((bool)(resources.GetObject("buttonEditPath.Properties.AutoHeight")));
            this.buttonEditPath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.buttonEditPath.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.buttonEditPath_ButtonClick);
            this.buttonEditPath.Validating += new System.ComponentModel.CancelEventHandler(this.buttonEditPath_Validating);
            this.buttonEditPath.Validated += new System.EventHandler(this.buttonEditPath_Validated);
            // 
            // DirectoryBrowserControl1
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonEditPath);
            this.Name = "DirectoryBrowserControl1";
            this.Tag = "";
            this.Load += new System.EventHandler(this.DirectoryBrowserControl1_Load_1);
            ((System.ComponentModel.ISupportInitialize)(this.buttonEditPath.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
