/*
 * Borderless, topmost popup that shows a message with an icon and tinted bars chosen by
 * NotificationType. The constructor decides which of the three icon labels is visible. Load
 * applies the colour, fills the memo and centres the form on its parent. Paint draws a dark gray
 * frame, and both the close button and the coloured button label close the form.
 */
using CommonsUI.Properties;
using DevExpress.XtraEditors;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommonsUI
{
  public partial class NotificationMessageForm : XtraForm
  {
    private readonly NotificationType _notificationType;
    private readonly string _message;
    public NotificationMessageForm(NotificationType type, string message)
    {
      InitializeComponent();
      _notificationType = type;
      labelControlError.Visible = _notificationType == NotificationType.ERROR;
      labelControlIconWarn.Visible = _notificationType == NotificationType.WARNING;
      labelControlIconInfo.Visible = _notificationType == NotificationType.INFO;
      _message = message;
    }

    private void simpleButtonClose_Click(object sender, EventArgs e)
    {
      Close();
    }
    
    private void NotificationMessageForm_Load(object sender, EventArgs e)
    {
      labelControlBar.BackColor = GetBackgroundColor(_notificationType);
      labelControlButton.BackColor = GetBackgroundColor(_notificationType);
      memoEdit1.Text = _message;
      CenterToParent();
    }

    private static Color GetBackgroundColor(NotificationType type)
    {
      switch (type)
      {
        case NotificationType.ERROR:
          // Alpha 100 of 255 gives a semi-transparent tint of each colour. Any other type value
          // falls through to Transparent.
          return Color.FromArgb(100, Color.Red);
        case NotificationType.INFO:
          return Color.FromArgb(100, Color.Green);
        case NotificationType.WARNING:
          return Color.FromArgb(100, Color.Orange);
      }

      return Color.Transparent;
    }

    private void labelControl1_Click(object sender, EventArgs e)
    {
      Close();
    }

    private void NotificationMessageForm_Paint(object sender, PaintEventArgs e)
    {
      // Draws a 3-pixel frame around DisplayRectangle. A new pen is created and disposed on every
      // paint.
      using (var pen = new Pen(Color.DarkGray, 3))
        e.Graphics.DrawRectangle(pen, this.DisplayRectangle);
    }
  }
}
