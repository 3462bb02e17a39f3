/*
 * Builds a DevExpress splash wait form from a bold caption label, a description label and a
 * progress bar. The splash screen manager calls SetCaption, SetDescription and ProcessCommand on
 * it. ProcessCommand reads the command as a WaitFormCommand: Text sets the description,
 * RangeProgress sets the bar's maximum, and Progress moves the bar, clamped into range. Send
 * RangeProgress before Progress when the maximum should be other than the bar's default of 100, or
 * larger positions are cut to 100.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraSplashScreen;

namespace CommonsUI
{
    /// <summary>
    /// Wait form with a caption, a description line and a progress bar, driven by WaitFormCommand.
    /// </summary>
    public class WaitFormWithProgBar : WaitForm
    {
        /// <summary>
        /// Text/SetLabel set the description, Progress/SetProgress the position and
        /// RangeProgress/SetMax the maximum of the bar.
        /// </summary>
        public enum WaitFormCommand
        {
            Text,
            Progress,
            RangeProgress,
            /// <summary>
            /// The aliases share the values 0, 1 and 2, so each case in ProcessCommand covers both
            /// names.
            /// </summary>
            SetLabel = Text,
            SetProgress = Progress,
            SetMax = RangeProgress
        }

        private readonly Label _caption = new Label { Dock = DockStyle.Top, Height = 24, Font = new Font(Control.DefaultFont, FontStyle.Bold) };
        private readonly Label _description = new Label { Dock = DockStyle.Top, Height = 20, AutoEllipsis = true };
        private readonly ProgressBar _progressBar = new ProgressBar { Dock = DockStyle.Top, Height = 16 };

        public WaitFormWithProgBar()
        {
            Size = new Size(320, 90);
            Padding = new Padding(10);
            BackColor = SystemColors.Window;
            _caption.Text = Properties.Resources.WaitForm_Text;
            // Top-docked controls stack in reverse order of adding, so the caption ends up on top,
            // then the description, then the bar.
            Controls.Add(_progressBar);
            Controls.Add(_description);
            Controls.Add(_caption);
        }

        public override void SetCaption(string caption) => _caption.Text = caption;

        public override void SetDescription(string description) => _description.Text = description;

        public override void ProcessCommand(Enum cmd, object arg)
        {
            switch ((WaitFormCommand)cmd)
            {
                case WaitFormCommand.Text:
                    // A null argument leaves the description as it was.
                    if (arg != null) SetDescription(arg.ToString());
                    break;
                case WaitFormCommand.Progress:
                    // The argument must be a boxed int, or unboxing throws. Example: with a range
                    // of 0 to 100, 150 gives 100 and -5 gives 0.
                    _progressBar.Value = Math.Max(_progressBar.Minimum, Math.Min(_progressBar.Maximum, (int)arg));
                    break;
                case WaitFormCommand.RangeProgress:
                    // The maximum is never set below the minimum. Example: -3 gives 0.
                    _progressBar.Maximum = Math.Max(_progressBar.Minimum, (int)arg);
                    break;
            }
        }
    }
}
