/*
 * Checks that ShowError opens a notification form as the parent's single owned form and shows the
 * message in that form's memo.
 */
using System.Linq;
using DevExpress.XtraEditors;
using Xunit;

namespace CommonsUI.Tests
{
    public class NotificationHandlerTests
    {
        [Fact]
        public void ErrorIsShownInANotificationOwnedByTheParent()
        {
            using (var parent = new XtraForm())
            {
                parent.Show();
                NotificationHandler.ShowError(parent, "Speichern fehlgeschlagen");

                var shown = Assert.IsType<NotificationMessageForm>(parent.OwnedForms.Single());
                Assert.Equal("Speichern fehlgeschlagen", Find.Named<MemoEdit>(shown, "memoEdit1").Text);
            }
        }
    }
}
