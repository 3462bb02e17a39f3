/*
 * Shows a splash screen with a label above a progress bar. Callers drive it by sending a
 * SplashScreenCommand with an argument, and ProcessCommand applies it to the label or the bar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraSplashScreen;

namespace CommonsUI
{
    /// <summary>
    /// Splash screen with a label and a progress bar, driven by SplashScreenCommand.
    /// </summary>
    public class ProgressSplashScreen : SplashScreen
    {
        public enum SplashScreenCommand
        {
            SetMax,
            SetLabel,
            SetProgress
        }

        private readonly Label _label = new Label { Dock = DockStyle.Top, Height = 24, AutoEllipsis = true };
        private readonly ProgressBar _progressBar = new ProgressBar { Dock = DockStyle.Top, Height = 16 };

        public ProgressSplashScreen()
        {
            Size = new Size(360, 70);
            Padding = new Padding(10);
            BackColor = SystemColors.Window;
            // Both controls dock to the top, and the control added last is placed topmost, so the
            // label sits above the bar.
            Controls.Add(_progressBar);
            Controls.Add(_label);
        }

        public override void ProcessCommand(Enum cmd, object arg)
        {
            switch ((SplashScreenCommand)cmd)
            {
                case SplashScreenCommand.SetMax:
                    // The maximum is never set below the minimum, so -5 becomes the minimum (0
                    // unless changed). The argument must be an int, or the cast throws.
                    _progressBar.Maximum = Math.Max(_progressBar.Minimum, (int)arg);
                    break;
                case SplashScreenCommand.SetLabel:
                    // A non-string argument clears the label, since the as-cast yields null.
                    _label.Text = arg as string;
                    break;
                case SplashScreenCommand.SetProgress:
                    // Clamps the value into the bar's range, because ProgressBar.Value throws
                    // outside it: with a maximum of 10, 15 shows as 10 and -1 as the minimum.
                    _progressBar.Value = Math.Max(_progressBar.Minimum, Math.Min(_progressBar.Maximum, (int)arg));
                    break;
            }
        }
    }
}
