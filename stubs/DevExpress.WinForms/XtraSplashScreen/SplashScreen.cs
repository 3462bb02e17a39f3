// Stand-in for DevExpress.XtraSplashScreen and XtraWaitForm: a wait form is a small Windows Forms form shown
// over its parent; commands sent through SplashScreenManager.Default reach its ProcessCommand (on the UI thread).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraSplashScreen
{
    /// <summary>Base of the forms that SplashScreenManager shows.</summary>
    public class SplashFormBase : DevExpress.XtraEditors.XtraForm
    {
        public SplashFormBase()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            ControlBox = false;
        }

        /// <summary>Receives a command sent by SplashScreenManager.SendCommand.</summary>
        public virtual void ProcessCommand(Enum cmd, object arg) { }
    }

    public class SplashScreen : SplashFormBase { }

    public class WaitForm : SplashFormBase
    {
        public virtual void SetCaption(string caption) { }
        public virtual void SetDescription(string description) { }
    }

    /// <summary>The wait form shown by ShowDefaultWaitForm: a caption, a description and a marquee bar.</summary>
    internal class DefaultWaitForm : WaitForm
    {
        private readonly Label _caption = new Label { Dock = DockStyle.Top, Height = 24, Font = new Font(Control.DefaultFont, FontStyle.Bold) };
        private readonly Label _description = new Label { Dock = DockStyle.Top, Height = 20 };

        public DefaultWaitForm()
        {
            Size = new Size(260, 80);
            Padding = new Padding(10);
            BackColor = SystemColors.Window;
            Controls.Add(new ProgressBar { Dock = DockStyle.Top, Style = ProgressBarStyle.Marquee, Height = 14 });
            Controls.Add(_description);
            Controls.Add(_caption);
        }

        public override void SetCaption(string caption) => _caption.Text = caption;
        public override void SetDescription(string description) => _description.Text = description;
    }

    public interface IOverlaySplashScreenHandle : IDisposable { }

    public class SplashScreenManager
    {
        /// <summary>
        /// Default returns this one manager at all times, even when no form is open, so Default is
        /// never null in this stub; DevExpress gives null from Default while no splash form is
        /// shown.
        /// </summary>
        private static readonly SplashScreenManager Manager = new SplashScreenManager();
        private SplashFormBase _form;

        /// <summary>The manager of the form that is open now.</summary>
        public static SplashScreenManager Default => Manager;

        private bool IsSplashFormVisible => _form != null && !_form.IsDisposed;

        /// <summary>
        /// useFadeIn and useFadeOut are ignored here and in ShowDefaultWaitForm, and the form is
        /// created and shown on the calling thread; DevExpress shows a splash form on a separate
        /// thread of its own and fades it in and out when these flags are set.
        /// </summary>
        public static void ShowForm(Form parentForm, Type splashFormType, bool useFadeIn, bool useFadeOut, bool throwExceptionIfAlreadyOpened)
        {
            if (Manager.IsSplashFormVisible)
            {
                if (throwExceptionIfAlreadyOpened) throw new InvalidOperationException("A splash form is already open.");
                return;
            }
            Manager.Show(parentForm, (SplashFormBase)Activator.CreateInstance(splashFormType));
        }

        public static void ShowDefaultWaitForm(Form parentForm, bool useFadeIn, bool useFadeOut, string caption, string description)
        {
            if (Manager.IsSplashFormVisible) return;
            var form = new DefaultWaitForm();
            form.SetCaption(caption);
            form.SetDescription(description);
            Manager.Show(parentForm, form);
        }

        public static void CloseForm() => CloseForm(true);

        public static void CloseForm(bool throwExceptionIfAlreadyClosed)
        {
            var form = Manager._form;
            Manager._form = null;
            if (form == null || form.IsDisposed)
            {
                if (throwExceptionIfAlreadyClosed) throw new InvalidOperationException("No splash form is open.");
                return;
            }
            Run(form, form.Close);
        }

        public static void CloseOverlayForm(IOverlaySplashScreenHandle handle) => handle?.Dispose();

        /// <summary>Passes a command to the open form's ProcessCommand and repaints it.</summary>
        public void SendCommand(Enum cmd, object arg)
        {
            var form = _form;
            if (form == null || form.IsDisposed) return;
            Run(form, () =>
            {
                form.ProcessCommand(cmd, arg);
                form.Refresh();
            });
        }

        private void Show(Form parentForm, SplashFormBase form)
        {
            _form = form;
            var owner = parentForm != null && !parentForm.IsDisposed ? parentForm : null;
            var bounds = owner?.Bounds ?? Screen.PrimaryScreen.WorkingArea;
            form.Location = new Point(bounds.Left + (bounds.Width - form.Width) / 2, bounds.Top + (bounds.Height - form.Height) / 2);
            if (owner != null) form.Show(owner);
            else form.Show();
            form.Refresh();
        }

        private static void Run(Control form, Action action)
        {
            if (form.InvokeRequired) form.Invoke(action);
            else action();
        }
    }
}
