using CommonsUI.TextEditPwdStrength;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace CommonsUI.UserControls
{
    /// <summary>
    /// Password editor that draws a red, orange or green strip for a weak, medium or strong password.
    /// </summary>
    public class TextEditPasswordStrength : TextEdit
    {
        public new RepositoryItemTextEditPwdStrength Properties => (RepositoryItemTextEditPwdStrength)base.Properties;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemTextEditPwdStrength();

        public void ClearText()
        {
            EditValue = null;
        }
    }
}
