/*
 * Edits the DE, FR, IT and EN texts of a MultiLanguageItem in four single-line TextEdit boxes.
 * Setting Value loads each language's text into its box. Pressing OK calls Set on the same item
 * for every language and closes with DialogResult.OK, so the changes land in the caller's own
 * object. Cancel only closes with DialogResult.Cancel.
 */
using CommonsUI.UIModel;
using DevExpress.XtraEditors;
using System.ComponentModel;

namespace CommonsUI.UserControls
{
    public partial class MultiLanguageInputFormSingle : XtraForm
    {
        /// <summary>
        /// Held by reference, so OK changes the caller's item in place rather than returning a new
        /// one.
        /// </summary>
        private MultiLanguageItem _multiLanguageItem;

        public MultiLanguageInputFormSingle()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Has no getter; callers set it to cap input length in every box.
        /// </summary>
        [Browsable(false)]
        public int MaxLength
        {
            set
            {
                textEditDE.Properties.MaxLength = value;
                textEditFR.Properties.MaxLength = value;
                textEditIT.Properties.MaxLength = value;
                textEditEN.Properties.MaxLength = value;
            }
        }

        public MultiLanguageItem Value
        {
            set
            {
                _multiLanguageItem = value;

                if (_multiLanguageItem == null)
                {
                    return;
                }

                textEditDE.Text = _multiLanguageItem.Get(Commons.Language.DE);
                textEditFR.Text = _multiLanguageItem.Get(Commons.Language.FR);
                textEditIT.Text = _multiLanguageItem.Get(Commons.Language.IT);
                textEditEN.Text = _multiLanguageItem.Get(Commons.Language.EN);
            }
            get
            {
                return _multiLanguageItem;
            }
        }

        private void simpleButtonOK_Click(object sender, System.EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.OK;

            // A null item skips the write-back, though the result is still OK.
            if (_multiLanguageItem != null)
            {
                _multiLanguageItem.Set(Commons.Language.DE, textEditDE.Text);
                _multiLanguageItem.Set(Commons.Language.FR, textEditFR.Text);
                _multiLanguageItem.Set(Commons.Language.IT, textEditIT.Text);
                _multiLanguageItem.Set(Commons.Language.EN, textEditEN.Text);
            }

            Close();
        }

        private void simpleButtonCancel_Click(object sender, System.EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }
    }
}
