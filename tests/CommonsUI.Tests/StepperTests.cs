/*
 * Drives the stepper controller with a stub page and a stub item. The item counts its saves and
 * counts as stored once it has saved, and the page records every Unlock call. The test moves
 * forward and back with the buttons and checks which page fills the content panel. It also checks
 * that moving forward saves the page being left, and that a locked page receives Unlock(false) and
 * stays locked in its menu.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Commons.API.Stepper;
using CommonsUI.Stepper;
using DevExpress.XtraEditors;
using Xunit;

namespace CommonsUI.Tests
{
    public class StepperTests
    {
        private class Data : IStepperData { }

        private class Page : UserControl, IStepperUserControl<Data>
        {
            public readonly List<bool> Unlocks = new List<bool>();
            public IStepperItem<Data> StepperItem { get; set; }
            public UserControl Content => this;
            public void ToUI(Data model) { }
            public void FromUI(Data model) { }
            public bool ValidateUI() => true;
            public void Unlock(bool unlock) => Unlocks.Add(unlock);
            public void InitAction() { }
        }

        private class Item : StepperItem<Data>
        {
            public int Saves;
            public Item(string title, Page page) { Title = title; UserControls = page; }
            protected override void LoadModel() { }
            protected override void SaveModel() => Saves++;
            protected override void DeleteModel() { }
            /// <summary>
            /// The model counts as stored only after a save, so a fresh item reads as unsaved.
            /// </summary>
            protected override bool ModelStored() => Saves > 0;
            public override void PersistentDataChanged(List<IStepperItem<Data>> items) { }
        }

        [Fact]
        public void Stepper_MovesForwardAndBack_AndKeepsALockedPageLocked()
        {
            using (var form = new XtraForm())
            {
                var back = new SimpleButton();
                var forward = new SimpleButton();
                var content = new Panel();
                form.Controls.AddRange(new Control[] { back, forward, content });
                form.Show();
                Page first = new Page(), second = new Page();
                var firstItem = new Item("Eins", first);
                // Only the second item is locked.
                var secondItem = new Item("Zwei", second) { Locked = true };
                new StepperController<Data>(form, new Data(), back, forward, content, new Panel())
                    .AddPage(firstItem).AddPage(secondItem).LoadWizard(LoadStrategy.FIRSTPAGE);
                Assert.Same(first, content.Controls[0]);
                // On the first page the back button is hidden.
                Assert.False(back.Visible);

                forward.PerformClick();
                Assert.Same(second, content.Controls[0]);
                Assert.Equal(1, firstItem.Saves);
                Assert.Equal(new[] { false }, second.Unlocks);
                Assert.True(secondItem.Menu.Locked);

                back.PerformClick();
                Assert.Same(first, content.Controls[0]);
                // Across loading, moving forward and moving back, the first page receives two
                // Unlock(true) calls and no Unlock(false).
                Assert.Equal(new[] { true, true }, first.Unlocks);
            }
        }
    }
}
