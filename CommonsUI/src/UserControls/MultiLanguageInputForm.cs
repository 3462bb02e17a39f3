/*
 * Lets the user edit the DE, FR, IT and EN texts of one MultiLanguageItem in four multi-line memo
 * editors. The caller sets MaxLength and Value before showing the dialog, and setting Value copies
 * each language's text into its editor. On OK the edited texts are written back into that same
 * item object, so the caller reads the results from the object it passed in. Cancel leaves the
 * item unchanged.
 */
using CommonsUI.UIModel;
using DevExpress.XtraEditors;
using System.ComponentModel;

namespace CommonsUI.UserControls
{
    public partial class MultiLanguageInputForm : XtraForm
    {
        private MultiLanguageItem _multiLanguageItem;

        public MultiLanguageInputForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only: one limit applies to all four editors.
        /// </summary>
        [Browsable(false)]
        public int MaxLength
        {
            set
            {
                memoEditDE.Properties.MaxLength = value;
                memoEditFR.Properties.MaxLength = value;
                memoEditIT.Properties.MaxLength = value;
                memoEditEN.Properties.MaxLength = value;
            }
        }

        public MultiLanguageItem Value
        {
            set
            {
                _multiLanguageItem = value;

                // A null item is still stored, but the editors keep their previous text.
                if (_multiLanguageItem == null)
                {
                    return;
                }

                memoEditDE.Text = _multiLanguageItem.Get(Commons.Language.DE);
                memoEditFR.Text = _multiLanguageItem.Get(Commons.Language.FR);
                memoEditIT.Text = _multiLanguageItem.Get(Commons.Language.IT);
                memoEditEN.Text = _multiLanguageItem.Get(Commons.Language.EN);
            }
            get
            {
                return _multiLanguageItem;
            }
        }

        private void simpleButtonOK_Click(object sender, System.EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.OK;

            // Without an item, OK still returns DialogResult.OK yet saves nothing.
            if (_multiLanguageItem != null)
            {
                _multiLanguageItem.Set(Commons.Language.DE, memoEditDE.Text);
                _multiLanguageItem.Set(Commons.Language.FR, memoEditFR.Text);
                _multiLanguageItem.Set(Commons.Language.IT, memoEditIT.Text);
                _multiLanguageItem.Set(Commons.Language.EN, memoEditEN.Text);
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
