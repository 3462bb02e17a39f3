/*
 * Paints a three-pixel strength bar along the bottom of a text editor after its normal drawing.
 * The width and colour follow the password strength: weak is red at one third, or zero width when
 * empty, medium is orange at two thirds, and anything else is green at full width.
 */
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace CommonsUI.TextEditPwdStrength
{
    internal class TextEditPwdStrengthPainter : TextEditPainter
    {
        protected override void DrawTextBoxArea(ControlGraphicsInfoArgs info)
        {
            base.DrawTextBoxArea(info);
            DrawLine(info);
        }

        private void DrawLine(ControlGraphicsInfoArgs info)
        {
            var viewInfo = info.ViewInfo as TextEditViewInfo;
            if (viewInfo != null)
            {
                Rectangle bounds = viewInfo.ClientRect;
                bounds.Height = 3;
                // Anchors the bar to the bottom rows of the client area; with a client bottom of
                // 20 the bar covers Y 17 to 19.
                bounds.Y = viewInfo.ClientRect.Bottom - bounds.Height;
                Brush brush = Brushes.Green;
                switch (PwdStrengthCalculator.GetPasswordStrength(viewInfo.EditValue))
                {
                    case PasswordStrength.WEAK:
                        if (viewInfo.EditValue == null || viewInfo.EditValue.ToString().Length == 0)
                        {
                            bounds.Width = 0;
                        }
                        else
                        {
                            // Integer division: a client width of 100 gives 33.
                            bounds.Width = bounds.Width / 3;
                        }
                        brush = Brushes.Red;
                        break;
                    case PasswordStrength.MEDIUM:
                        // Multiplying first keeps precision: 100 times 2 is 200, and 200 divided
                        // by 3 gives 66.
                        bounds.Width = bounds.Width * 2 / 3;
                        brush = Brushes.Orange;
                        break;
                    default:
                        break;
                }
                info.Paint.FillRectangle(info.Graphics, brush, bounds);
            }
        }
    }
}
