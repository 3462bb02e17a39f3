/*
 * A wait form that shows a bold caption, a description label and a marquee bar, from top to
 * bottom. The caption starts as the resource wait text, and SetCaption, SetDescription and the
 * SetLabel command replace the texts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraSplashScreen;

namespace CommonsUI
{
    /// <summary>
    /// Wait form with a caption and a label that WaitFormCommand.SetLabel sets.
    /// </summary>
    public class SimpleWaitForm : WaitForm
    {
        public enum WaitFormCommand
        {
            SetLabel
        }

        private readonly Label _caption = new Label { Dock = DockStyle.Top, Height = 24, Font = new Font(Control.DefaultFont, FontStyle.Bold) };
        private readonly Label _label = new Label { Dock = DockStyle.Top, Height = 20, AutoEllipsis = true };

        public SimpleWaitForm()
        {
            Size = new Size(260, 70);
            Padding = new Padding(10);
            BackColor = SystemColors.Window;
            _caption.Text = Properties.Resources.WaitForm_Text;
            // Added first and docked to the top, the bar ends up lowest, below the label and the
            // caption added after it.
            Controls.Add(new ProgressBar { Dock = DockStyle.Top, Style = ProgressBarStyle.Marquee, Height = 14 });
            Controls.Add(_label);
            Controls.Add(_caption);
        }

        public override void SetCaption(string caption) => _caption.Text = caption;

        public override void SetDescription(string description) => _label.Text = description;

        public override void ProcessCommand(Enum cmd, object arg)
        {
            // Other commands are ignored, and a non-string argument clears the description.
            if (cmd is WaitFormCommand command && command == WaitFormCommand.SetLabel)
            {
                SetDescription(arg as string);
            }
        }
    }
}
