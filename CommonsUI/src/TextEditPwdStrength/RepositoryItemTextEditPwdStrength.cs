using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace CommonsUI.TextEditPwdStrength
{
    /// <summary>
    /// Settings of the password editor: the text is hidden, and a strip under it shows the strength.
    /// </summary>
    public class RepositoryItemTextEditPwdStrength : RepositoryItemTextEdit
    {
        public RepositoryItemTextEditPwdStrength()
        {
            UseSystemPasswordChar = true;
        }

        public override TextEditPainter CreatePainter() => new TextEditPwdStrengthPainter();

        public override TextEditViewInfo CreateViewInfo() => new TextEditPwdStrengthViewInfo(this);
    }
}
