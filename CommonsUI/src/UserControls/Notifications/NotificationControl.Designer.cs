namespace CommonsUI.UserControls.Notifications
{
    partial class NotificationControl
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleLabel = new System.Windows.Forms.Label();
            this.actionLabel = new System.Windows.Forms.Label();
            this.contentLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
                ((byte)(238)));
            this.titleLabel.Location = new System.Drawing.Point(0, 0);
            this.titleLabel.Margin = new System.Windows.Forms.Padding(8);
            this.titleLabel.MaximumSize = new System.Drawing.Size(450, 0);
            this.titleLabel.MinimumSize = new System.Drawing.Size(450, 0);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Padding = new System.Windows.Forms.Padding(8);
            this.titleLabel.Size = new System.Drawing.Size(450, 41);
            this.titleLabel.TabIndex = 0;
            this.titleLabel.Text = "title";
            // 
            // actionLabel
            // 
            this.actionLabel.AutoSize = true;
            this.actionLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.actionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
                ((byte)(238)));
            this.actionLabel.Location = new System.Drawing.Point(0, 77);
            this.actionLabel.Margin = new System.Windows.Forms.Padding(8);
            this.actionLabel.MaximumSize = new System.Drawing.Size(450, 0);
            this.actionLabel.MinimumSize = new System.Drawing.Size(450, 0);
            this.actionLabel.Name = "actionLabel";
            this.actionLabel.Padding = new System.Windows.Forms.Padding(8);
            this.actionLabel.Size = new System.Drawing.Size(450, 41);
            this.actionLabel.TabIndex = 1;
            this.actionLabel.Text = "actionLabel";
            this.actionLabel.Click += new System.EventHandler(this.actionLabel_Click);
            // 
            // contentLabel
            // 
            this.contentLabel.AutoSize = true;
            this.contentLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contentLabel.Location = new System.Drawing.Point(0, 41);
            this.contentLabel.Margin = new System.Windows.Forms.Padding(8);
            this.contentLabel.MaximumSize = new System.Drawing.Size(450, 0);
            this.contentLabel.MinimumSize = new System.Drawing.Size(450, 0);
            this.contentLabel.Name = "contentLabel";
            this.contentLabel.Padding = new System.Windows.Forms.Padding(8);
            this.contentLabel.Size = new System.Drawing.Size(450, 36);
            this.contentLabel.TabIndex = 2;
            this.contentLabel.Text = "It is a long e";
            this.contentLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // NotificationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.HotTrack;
            this.Controls.Add(this.actionLabel);
            this.Controls.Add(this.contentLabel);
            this.Controls.Add(this.titleLabel);
            this.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.MinimumSize = new System.Drawing.Size(450, 118);
            this.Name = "NotificationControl";
            this.Size = new System.Drawing.Size(450, 118);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.Label actionLabel;
        private System.Windows.Forms.Label contentLabel;
    }
}
