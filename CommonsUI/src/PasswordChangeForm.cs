/*
 * A modal DevExpress dialog for choosing a new password for UserLogin. Pressing OK runs
 * ValidatePassword, which checks both fields locally and then asks the password service for
 * compliance; only then is SavePassword called. Any failure keeps the dialog open and shows its
 * message either as field error text or in the error panel. Cancel closes the dialog with
 * DialogResult.Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Commons;
using Commons.API.Model;
using CommonsUI.UserControls;
using DevExpress.XtraEditors;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.BIZ.Service;
using PayrollAdminBIZ.IOC;

namespace CommonsUI
{
    public class PasswordChangeForm : XtraForm
    {
        private IContainer components;
        private LabelControl labelControlPwd1;
        private LabelControl labelControlPwd2;
        private TextEdit textEditPWD2;
        private SimpleButton simpleButtonOK;
        private SimpleButton simpleButtonCancel;
        private PanelControl panelControlError;
        private LabelControl labelControlError;
        private TextEditPasswordStrength textEditPWD1;

        /// <summary>
        /// Resolved from the container as a field initializer, so it exists before the constructor
        /// body runs; both validation and saving use it.
        /// </summary>
        private readonly IPasswordService _passwordService = Bootstrapper.GetInstance<IPasswordService>();

        public PasswordChangeForm()
        {
            InitializeComponent();
            // The error panel stays hidden until a mismatch, a failed save or an exception shows
            // it.
            panelControlError.Visible = false;
        }

        public IUser UserLogin { get; set; }

        private void simpleButtonOK_Click(object sender, EventArgs e)
        {
            try
            {
                panelControlError.Visible = false;
                if (!ValidatePassword())
                {
                    // Both entries are wiped on any validation failure, so the user has to retype
                    // both.
                    textEditPWD1.ClearText();
                    textEditPWD2.Text = null;
                    return;
                }
                string errorMessage;
                // When the save fails, the service's message goes to the error panel and the
                // dialog stays open.
                var successful =  _passwordService.SavePassword(UserLogin, textEditPWD1.Text, true, out errorMessage);
                if (!successful)
                {
                    labelControlError.Text = errorMessage;
                    panelControlError.Visible = true;
                    return;
                }
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // DialogResult stays None so the modal dialog remains open and the error panel
                // stays visible.
                DialogResult = DialogResult.None;
                labelControlError.Text = ex.Message;
                panelControlError.Visible = true;
                return;
            }
            // Reached only after a successful save, because every failure path returns first.
            Close();
        }

        private void simpleButtonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Checks run in order and stop at the first failure. With "abc" and "abd", the mismatch
        /// message appears and compliance is never checked. The comparison is ordinal and
        /// case-sensitive.
        /// </summary>
        private bool ValidatePassword()
        {
            textEditPWD1.ErrorText = null;
            textEditPWD2.ErrorText = null;
            panelControlError.Visible = false;
            if (string.IsNullOrWhiteSpace(textEditPWD1.Text))
            {
                textEditPWD1.ErrorText = Properties.Resources.Bitte_ausfüllen;
                return false;
            }
            if (string.IsNullOrWhiteSpace(textEditPWD2.Text))
            {
                textEditPWD2.ErrorText = Properties.Resources.Bitte_ausfüllen;
                return false;
            }
            if (!textEditPWD1.Text.Equals(textEditPWD2.Text))
            {
                panelControlError.Visible = true;
                labelControlError.Text = Properties.Resources.Passwörter_stimmen_nicht_überein;
                return false;
            }
           // A compliance failure is shown on the first field, not in the panel.
           var passwordIsOk =  _passwordService.CheckPasswordCompliance(textEditPWD1.Text, out string checkMessage);
            if (!passwordIsOk)
            {
                textEditPWD1.ErrorText = checkMessage;
                return false;
            }

            return true;
        }

        private void PasswordChangeForm_Shown(object sender, EventArgs e)
        {
            textEditPWD1.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton makes Enter trigger OK and CancelButton makes Esc trigger Cancel. Texts and
        /// positions come from the resources.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PasswordChangeForm));
            this.labelControlPwd1 = new LabelControl();
            this.labelControlPwd2 = new LabelControl();
            this.textEditPWD2 = new TextEdit();
            this.simpleButtonOK = new SimpleButton();
            this.simpleButtonCancel = new SimpleButton();
            this.panelControlError = new PanelControl();
            this.labelControlError = new LabelControl();
            this.textEditPWD1 = new TextEditPasswordStrength();
            ((ISupportInitialize)(this.textEditPWD2.Properties)).BeginInit();
            ((ISupportInitialize)(this.panelControlError)).BeginInit();
            this.panelControlError.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelControlPwd1
            // 
            resources.ApplyResources(this.labelControlPwd1, "labelControlPwd1");
            this.labelControlPwd1.Name = "labelControlPwd1";
            // 
            // labelControlPwd2
            // 
            resources.ApplyResources(this.labelControlPwd2, "labelControlPwd2");
            this.labelControlPwd2.Name = "labelControlPwd2";
            // 
            // textEditPWD2
            // 
            resources.ApplyResources(this.textEditPWD2, "textEditPWD2");
            this.textEditPWD2.Name = "textEditPWD2";
            this.textEditPWD2.Properties.UseSystemPasswordChar = true;
            // 
            // simpleButtonOK
            // 
            resources.ApplyResources(this.simpleButtonOK, "simpleButtonOK");
            this.simpleButtonOK.Name = "simpleButtonOK";
            this.simpleButtonOK.Click += new EventHandler(this.simpleButtonOK_Click);
            // 
            // simpleButtonCancel
            // 
            resources.ApplyResources(this.simpleButtonCancel, "simpleButtonCancel");
            this.simpleButtonCancel.DialogResult = DialogResult.Cancel;
            this.simpleButtonCancel.Name = "simpleButtonCancel";
            this.simpleButtonCancel.Click += new EventHandler(this.simpleButtonCancel_Click);
            // 
            // panelControlError
            // 
            resources.ApplyResources(this.panelControlError, "panelControlError");
            this.panelControlError.Appearance.BackColor = ((Color)(resources.GetObject("panelControlError.Appearance.BackColor")));
            this.panelControlError.Appearance.BorderColor = ((Color)(resources.GetObject("panelControlError.Appearance.BorderColor")));
            this.panelControlError.Appearance.Options.UseBackColor = true;
            this.panelControlError.Appearance.Options.UseBorderColor = true;
            this.panelControlError.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.panelControlError.Controls.Add(this.labelControlError);
            this.panelControlError.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.panelControlError.LookAndFeel.UseDefaultLookAndFeel = true;
            this.panelControlError.Name = "panelControlError";
            // 
            // labelControlError
            // 
            this.labelControlError.Appearance.Options.UseTextOptions = true;
            this.labelControlError.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.labelControlError.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.labelControlError.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.labelControlError, "labelControlError");
            this.labelControlError.Name = "labelControlError";
            // 
            // textEditPWD1
            // 
            resources.ApplyResources(this.textEditPWD1, "textEditPWD1");
            this.textEditPWD1.Name = "textEditPWD1";
            // 
            // PasswordChangeForm
            // 
            this.AcceptButton = this.simpleButtonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.simpleButtonCancel;
            this.Controls.Add(this.textEditPWD1);
            this.Controls.Add(this.panelControlError);
            this.Controls.Add(this.simpleButtonCancel);
            this.Controls.Add(this.simpleButtonOK);
            this.Controls.Add(this.textEditPWD2);
            this.Controls.Add(this.labelControlPwd2);
            this.Controls.Add(this.labelControlPwd1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "PasswordChangeForm";
            this.Shown += new EventHandler(this.PasswordChangeForm_Shown);
            ((ISupportInitialize)(this.textEditPWD2.Properties)).EndInit();
            ((ISupportInitialize)(this.panelControlError)).EndInit();
            this.panelControlError.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

}
