/*
 * Checks single controls by finding their designer-named children: the notification form's icons
 * and colour for one level, the colour strip of the password-strength editor, a multi-language
 * form and control writing back into one MultiLanguageItem, and the folder picker's check for a
 * missing folder.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using Commons;
using CommonsUI.UIModel;
using CommonsUI.UserControls;
using DevExpress.XtraEditors;
using Xunit;

namespace CommonsUI.Tests
{
    public class ControlTests
    {
        [Fact]
        public void Notification_ShowsItsTextAndOnlyTheIconAndColourOfItsLevel()
        {
            using (var form = new NotificationMessageForm(NotificationType.WARNING, "Achtung"))
            {
                form.Show();
                Assert.Equal("Achtung", Find.Named<MemoEdit>(form, "memoEdit1").Text);
                Assert.True(Find.Named<LabelControl>(form, "labelControlIconWarn").Visible);
                Assert.False(Find.Named<LabelControl>(form, "labelControlError").Visible);
                Assert.False(Find.Named<LabelControl>(form, "labelControlIconInfo").Visible);
                // At the warning level the bar is orange with an alpha of 100.
                Assert.Equal(Color.FromArgb(100, Color.Orange), Find.Named<LabelControl>(form, "labelControlBar").BackColor);
            }
        }

        /// <summary>
        /// Renders the editor into a 90 by 24 bitmap and samples pixel (2, 22), near the
        /// bottom-left corner, where the strength strip is drawn.
        /// </summary>
        private static Color Strip(string password)
        {
            using (var edit = new TextEditPasswordStrength { Size = new Size(90, 24) })
            using (var bitmap = new Bitmap(90, 24))
            {
                edit.Text = password;
                edit.DrawToBitmap(bitmap, new Rectangle(0, 0, 90, 24));
                return bitmap.GetPixel(2, 22);
            }
        }

        [Fact]
        public void StrengthEditor_DrawsAWeakPasswordRedAndAStrongOneGreen()
        {
            // Both sides are compared with ToArgb because Color equality also compares the
            // named-colour state, which a sampled pixel does not carry.
            Assert.Equal(Color.Red.ToArgb(), Strip("abc").ToArgb());
            Assert.Equal(Color.Green.ToArgb(), Strip("Lohn$2024Abrechnung").ToArgb());
        }

        [Fact]
        public void MultiLanguageInput_KeepsAllFourLanguages()
        {
            var item = new MultiLanguageItem();
            item.Set(Language.DE, "Lohn");
            item.Set(Language.FR, "Salaire");
            item.Set(Language.IT, "Salario");
            item.Set(Language.EN, "Wage");
            // Only the English text is edited before OK, so the other three languages must come
            // back unchanged.
            using (var form = new MultiLanguageInputFormSingle { Value = item })
            {
                form.Show();
                Assert.Equal("Salario", Find.Named<TextEdit>(form, "textEditIT").Text);
                Find.Named<TextEdit>(form, "textEditEN").Text = "Salary";
                Find.Named<SimpleButton>(form, "simpleButtonOK").PerformClick();
            }
            // item.Get is applied in DE, FR, IT, EN order, which is the order of the expected
            // array.
            Assert.Equal(new[] { "Lohn", "Salaire", "Salario", "Salary" }, new[] { Language.DE, Language.FR, Language.IT, Language.EN }.Select(item.Get));

            // The control is bound to French, so it shows only the FR entry. Its edit is asserted
            // to reach the item, while the German entry stays as it was.
            using (var control = new MultiLanguageInputControl().Language(Language.FR))
            {
                control.MultiLanguageItem = item;
                var edit = Find.Named<ButtonEdit>(control, "buttonEdit1");
                Assert.Equal("Salaire", edit.Text);
                edit.Text = "Paie";
            }
            Assert.Equal("Paie", item.Get(Language.FR));
            Assert.Equal("Lohn", item.Get(Language.DE));
        }

        [Fact]
        public void FolderPicker_FlagsAMissingFolder()
        {
            // A fresh GUID suffix keeps this folder from existing on disk.
            var missing = Path.Combine(Path.GetTempPath(), "gibt-es-nicht-" + System.Guid.NewGuid());
            using (var picker = new DirectoryBrowserControl1().InitialPath(missing))
            {
                Assert.False(picker.IsValid());
                // The error text names the path that failed the check.
                Assert.Contains(missing, picker.GetEditControl().ErrorText);
            }
            using (var picker = new DirectoryBrowserControl1().InitialPath(Path.GetTempPath()))
            {
                // The temp folder exists, so the same picker setup passes.
                Assert.True(picker.IsValid());
            }
        }
    }
}
