namespace CommonsUI
{
    partial class NotificationMessageForm
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotificationMessageForm));
            this.simpleButtonClose = new DevExpress.XtraEditors.SimpleButton();
            this.labelControlBar = new DevExpress.XtraEditors.LabelControl();
            this.memoEdit1 = new DevExpress.XtraEditors.MemoEdit();
            this.labelControlButton = new DevExpress.XtraEditors.LabelControl();
            this.labelControlIconInfo = new DevExpress.XtraEditors.LabelControl();
            this.labelControlIconWarn = new DevExpress.XtraEditors.LabelControl();
            this.labelControlError = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit1.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // simpleButtonClose
            // 
            resources.ApplyResources(this.simpleButtonClose, "simpleButtonClose");
            this.simpleButtonClose.Name = "simpleButtonClose";
            this.simpleButtonClose.Click += new System.EventHandler(this.simpleButtonClose_Click);
            // 
            // labelControlBar
            // 
            resources.ApplyResources(this.labelControlBar, "labelControlBar");
            this.labelControlBar.Appearance.BackColor = System.Drawing.Color.Green;
            this.labelControlBar.Appearance.Options.UseBackColor = true;
            this.labelControlBar.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.labelControlBar.Name = "labelControlBar";
            // 
            // memoEdit1
            // 
            resources.ApplyResources(this.memoEdit1, "memoEdit1");
            this.memoEdit1.Name = "memoEdit1";
            this.memoEdit1.Properties.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.memoEdit1.Properties.Appearance.Options.UseBackColor = true;
            this.memoEdit1.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            // 
            // labelControlButton
            // 
            resources.ApplyResources(this.labelControlButton, "labelControlButton");
            this.labelControlButton.Appearance.BackColor = System.Drawing.Color.Green;
            this.labelControlButton.Appearance.Options.UseBackColor = true;
            this.labelControlButton.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("labelControlButton.ImageOptions.SvgImage")));
            this.labelControlButton.ImageOptions.SvgImageSize = new System.Drawing.Size(14, 14);
            this.labelControlButton.Name = "labelControlButton";
            this.labelControlButton.Click += new System.EventHandler(this.labelControl1_Click);
            // 
            // labelControlIconInfo
            // 
            resources.ApplyResources(this.labelControlIconInfo, "labelControlIconInfo");
            this.labelControlIconInfo.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.labelControlIconInfo.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("labelControlIconInfo.ImageOptions.SvgImage")));
            this.labelControlIconInfo.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.labelControlIconInfo.Name = "labelControlIconInfo";
            // 
            // labelControlIconWarn
            // 
            resources.ApplyResources(this.labelControlIconWarn, "labelControlIconWarn");
            this.labelControlIconWarn.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.labelControlIconWarn.ImageOptions.SvgImage = global::CommonsUI.Properties.Resources.security_warning;
            this.labelControlIconWarn.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.labelControlIconWarn.Name = "labelControlIconWarn";
            // 
            // labelControlError
            // 
            resources.ApplyResources(this.labelControlError, "labelControlError");
            this.labelControlError.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.labelControlError.ImageOptions.SvgImage = global::CommonsUI.Properties.Resources.highimportance;
            this.labelControlError.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.labelControlError.Name = "labelControlError";
            // 
            // NotificationMessageForm
            // 
            resources.ApplyResources(this, "$this");
            this.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelControlError);
            this.Controls.Add(this.labelControlIconWarn);
            this.Controls.Add(this.labelControlIconInfo);
            this.Controls.Add(this.labelControlButton);
            this.Controls.Add(this.memoEdit1);
            this.Controls.Add(this.labelControlBar);
            this.Controls.Add(this.simpleButtonClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "NotificationMessageForm";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.NotificationMessageForm_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.NotificationMessageForm_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit1.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.SimpleButton simpleButtonClose;
        private DevExpress.XtraEditors.LabelControl labelControlBar;
        private DevExpress.XtraEditors.MemoEdit memoEdit1;
        private DevExpress.XtraEditors.LabelControl labelControlButton;
        private DevExpress.XtraEditors.LabelControl labelControlIconInfo;
        private DevExpress.XtraEditors.LabelControl labelControlIconWarn;
        private DevExpress.XtraEditors.LabelControl labelControlError;
    }
}
