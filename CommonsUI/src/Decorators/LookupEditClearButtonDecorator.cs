/*
 * Adds a clear button to a lookup editor. Decorate appends a hidden Delete-style button and wires
 * handlers so the button shows only while the editor has a value. Clicking the button sets the
 * value to null, and the Delete key does the same. The button stays hidden until the first value
 * change, even if the editor already holds a value.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace CommonsUI.Decorators
{
    public class LookupEditClearButtonDecorator
    {
        private LookUpEditBase _editor;
        private EditorButton _deleteButton;

        public void Decorate(LookUpEditBase editor)
        {
            _editor = editor;
            _deleteButton = new EditorButton(ButtonPredefines.Delete);
            _deleteButton.Visible = false;
            _editor.ButtonClick += lookUpEdit1_ButtonClick;
            _editor.KeyDown += lookUpEdit1_KeyDown;
            _editor.Properties.Buttons.Add(_deleteButton);
            _editor.Properties.EditValueChanged += ValueChanged;
        }

        private void ValueChanged(object sender, EventArgs e)
        {
            SetClearButton();
        }

        private void lookUpEdit1_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            if (e.Button != _deleteButton)
                return;

            _editor.EditValue = null;
            SetClearButton();
        }

        private void lookUpEdit1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Delete)
                return;

            _editor.EditValue = null;
            // Marks the key as handled so the editor does not process Delete itself.
            e.Handled = true;
        }

        private void SetClearButton()
        {
            _deleteButton.Visible = !Equals(_editor.EditValue, null);
        }
    }
}
