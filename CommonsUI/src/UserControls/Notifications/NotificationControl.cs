/*
 * Shows a notification with a bold title, a body text and, optionally, a bold action label whose
 * click runs a callback supplied by the caller; the two-argument constructor hides that label and
 * leaves the callback unset.
 */
using System;
using System.Windows.Forms;

namespace CommonsUI.UserControls.Notifications
{
    public partial class NotificationControl : UserControl
    {
        private Action _onActionLabelClicked;

        public NotificationControl()
        {
            InitializeComponent();
        }

        public NotificationControl(string titleText, string contentText,
            string actionText, Action action)
        {
            InitializeComponent();
            _onActionLabelClicked = action;
            titleLabel.Text = titleText;
            contentLabel.Text = contentText;
            actionLabel.Text = actionText;
        }

        public NotificationControl(string titleText, string contentText)
        {
            InitializeComponent();
            titleLabel.Text = titleText;
            contentLabel.Text = contentText;
            actionLabel.Visible = false;
        }

        /// <summary>
        /// Does nothing when no callback was given, as with the parameterless or two-argument
        /// constructor.
        /// </summary>
        private void actionLabel_Click(object sender, EventArgs e)
        {
            _onActionLabelClicked?.Invoke();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                // Dropping the callback releases whatever it captured, and any later click becomes
                // a no-op.
                _onActionLabelClicked = null;
            }

            base.Dispose(disposing);
        }
    }
}
