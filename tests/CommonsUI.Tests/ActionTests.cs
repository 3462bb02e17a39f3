/*
 * Exercises the UI action pipeline: the stage order of a single UIAction, the skipping of its
 * business step when validation fails, a chain that stops at the first failed action, a wait form
 * shown only around the business step, a loop tracker's progress and error collection, and a
 * splash tracker's handling of a failing post-process step. The Logged helper writes each stage
 * into a shared list as "name:stage", so the assertions compare the order of those strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using Xunit;

namespace CommonsUI.Tests
{
    public class ActionTests
    {
        /// <summary>
        /// Builds an action whose stages each append its name and the stage to the shared log, and
        /// whose validation returns the given flag.
        /// </summary>
        private static IUIAction Logged(Form form, List<string> log, string name, bool valid) =>
            new UIAction(form, name, a => log.Add(name + ":business"))
                .Init(a => log.Add(name + ":init"))
                .Validate(a => { log.Add(name + ":validate"); return valid; })
                .PreProcess(a => log.Add(name + ":pre"))
                .PostProcess(a => log.Add(name + ":post"))
                .FinallyProcess(a => log.Add(name + ":finally"))
                .NoWaitForm();

        [Fact]
        public void UIAction_RunsItsStagesInOrder_SkipsTheBusinessStepWhenInvalid_AndAChainStopsAtTheFirstFailure()
        {
            using (var form = new XtraForm())
            {
                var log = new List<string>();
                Assert.True(Logged(form, log, "a", true).Execute());
                Assert.Equal(new[] { "a:init", "a:validate", "a:pre", "a:business", "a:post", "a:finally" }, log);

                log.Clear();
                // When validation returns false, the pre, business and post stages are skipped,
                // but init and finally still run and Execute returns false.
                Assert.False(Logged(form, log, "b", false).Execute());
                Assert.Equal(new[] { "b:init", "b:validate", "b:finally" }, log);

                log.Clear();
                // Action 2 fails validation, so the chain returns false after action 1 has run its
                // business step. Action 3 logs nothing, not even its init, so no later action is
                // started.
                var chain = new UIActionsChain().AddAction(Logged(form, log, "1", true)).AddAction(Logged(form, log, "2", false)).AddAction(Logged(form, log, "3", true));
                Assert.False(chain.Execute());
                Assert.Contains("1:business", log);
                Assert.DoesNotContain("2:business", log);
                Assert.DoesNotContain(log, l => l.StartsWith("3:"));
            }
        }

        [Fact]
        public void UIAction_ShowsItsWaitFormDuringTheBusinessStepOnly()
        {
            using (var form = new XtraForm())
            {
                form.Show();
                bool shown = false;
                // The business delegate checks the open forms while it runs. Afterwards no form of
                // that type remains, so the wait form exists only for the duration of that step.
                new UIAction(form, "read", a => shown = Application.OpenForms.OfType<WaitFormWithProgBar>().Any())
                    .WaitForm(typeof(WaitFormWithProgBar)).Execute();
                Assert.True(shown);
                Assert.Empty(Application.OpenForms.OfType<WaitFormWithProgBar>());
            }
        }

        [Fact]
        public void LoopTracker_ReportsProgressToTheWaitForm_AndCollectsTheErrorsOfFailingItems()
        {
            // The tracker reports into a wait form that is already open, so the test shows one
            // first. The finally block closes it even when an assertion fails.
            SplashScreenManager.ShowForm(null, typeof(WaitFormWithProgBar), false, false, false);
            try
            {
                var done = new List<int>();
                var tracker = new LoopActionTracker<int, object>()
                    .ItemsCollector(p => new List<int> { 1, 2, 3 })
                    .ActionLog(i => "item " + i)
                    .UnitOfWorkAction((i, p) => { if (i == 2) throw new InvalidOperationException("item 2 failed"); done.Add(i); })
                    .Start();

                Assert.Equal(new[] { 1, 3 }, done);
                Assert.True(tracker.HasError);
                Assert.Equal("item 2 failed", tracker.GetErrors());
                var waitForm = Application.OpenForms.OfType<WaitFormWithProgBar>().Single();
                var bar = waitForm.Controls.OfType<ProgressBar>().Single();
                // The maximum equals the number of collected items. The label holds the ActionLog
                // text of the last item processed.
                Assert.Equal(3, bar.Maximum);
                Assert.Equal(2, bar.Value);
                Assert.Contains(waitForm.Controls.OfType<Label>(), l => l.Text == "item 3");
            }
            finally
            {
                SplashScreenManager.CloseForm(false);
            }
        }

        [Fact]
        public void SplashTracker_RecordsAFailingPostProcessStep_AndClosesItsSplashScreen()
        {
            using (var form = new XtraForm())
            {
                form.Show();
                Exception reported = null;
                // The read action returns an empty error list, so the only failure comes from the
                // post-process step. Its exception is handed to ExceptionAction, HasError turns
                // true, and the progress splash screen is closed anyway.
                var tracker = new SplashScreenActionTracker(form)
                    .AddAction("read", () => new List<Commons.IErrorLog>())
                    .PostProcessAction("refresh", () => throw new InvalidOperationException("refresh failed"))
                    .ExceptionAction(e => reported = e)
                    .Process();

                Assert.True(tracker.HasError());
                Assert.Equal("refresh failed", reported?.Message);
                Assert.Empty(Application.OpenForms.OfType<ProgressSplashScreen>());
            }
        }
    }
}
