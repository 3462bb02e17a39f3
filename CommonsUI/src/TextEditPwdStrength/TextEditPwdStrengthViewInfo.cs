/*
 * Text editor view info whose typing area is one pixel shorter and starts at Y 1.
 */
using DevExpress.XtraEditors.Repository;
using System.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace CommonsUI.TextEditPwdStrength
{
    internal class TextEditPwdStrengthViewInfo : TextEditViewInfo
    {
        public TextEditPwdStrengthViewInfo(RepositoryItem item) : base(item)
        {
        }


        /// <summary>
        /// Yields null when the item is of another repository type.
        /// </summary>
        public RepositoryItemTextEditPwdStrength RepositoryItem => Item as RepositoryItemTextEditPwdStrength;

        protected override Rectangle CalcMaskBoxRect(Rectangle content, ref Rectangle contentImageBounds)
        {
            var rect = base.CalcMaskBoxRect(content, ref contentImageBounds);
            rect.Height = rect.Height - 1;
            // Y is set to the absolute value 1, not offset from the content rectangle.
            rect.Y = 1;
            return rect;
        }
    }
}
