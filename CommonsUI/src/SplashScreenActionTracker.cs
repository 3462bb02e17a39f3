/*
 * Executes a list of labelled actions in order behind a ProgressSplashScreen shown over the parent
 * form, with an optional post-process action run last. Each action returns error logs, which are
 * pooled, while an exception ends the loop and is recorded and passed to ExceptionAction. Process
 * chooses plain sequential execution or, after ExecuteInOneTransaction, execution inside one
 * transaction on Session.DefaultSession. That transaction is committed when every action finishes
 * and rolled back on the first exception. In both modes the post-process action runs from a
 * finally block, the splash is closed, and pooled error logs go to ProcessErrorsAction.
 */
using System;
using System.Collections.Generic;
using Commons;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using NLog;

namespace CommonsUI
{
    public class SplashScreenActionTracker : IActionTracker
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly List<ILabeledAction> _actions = new List<ILabeledAction>();
        private ILabeledAction _postProcessAction;

        private readonly XtraForm _parent;
        private readonly List<Exception> _exceptions = new List<Exception>();
        private readonly List<IErrorLog> _errors = new List<IErrorLog>();
        private Action<Exception> _exceptionAction;
        private bool _executeInOneTransaction;
        private Action<List<IErrorLog>> _processErrorsAction;

        public SplashScreenActionTracker(XtraForm parent)
        {
            _parent = parent;
        }

        public SplashScreenActionTracker ExecuteInOneTransaction()
        {
            _executeInOneTransaction = true;
            return this;
        }

        public IActionTracker ProcessErrorsAction(Action<List<IErrorLog>> action)
        {
            _processErrorsAction = action;
            return this;
        }

        public IActionTracker ExceptionAction(Action<Exception> action)
        {
            _exceptionAction = action;
            return this;
        }

        public IActionTracker AddAction(ILabeledAction action)
        {
            _actions.Add(action);
            return this;
        }

        public IActionTracker AddAction(string info, Func<List<IErrorLog>> action)
        {
            return AddAction(new LabeledAction(info, action));
        }

        public IActionTracker AddActions(List<ILabeledAction> actions)
        {
            _actions.AddRange(actions);
            return this;
        }

        public IActionTracker PostProcessAction(ILabeledAction action)
        {
            _postProcessAction = action;
            return this;
        }

        public IActionTracker PostProcessAction(string info, Func<List<IErrorLog>> action)
        {
            return PostProcessAction(new LabeledAction(info, action));
        }

        /// <summary>
        /// Counts only exceptions: a run whose actions just returned error logs still reports no
        /// error.
        /// </summary>
        public bool HasError()
        {
            return _exceptions.Count > 0;
        }

        public int GetCount()
        {
            // The extra slot covers the post-process action, so the splash maximum for three
            // actions plus a post-process step is 4.
            return _postProcessAction != null ? _actions.Count + 1 : _actions.Count;
        }

        private IActionTracker SimpleProcess()
        {
            Logger.Debug("Start processing registered actions..");
            SplashScreenManager.ShowForm(_parent, typeof(ProgressSplashScreen), true, true, false);
            SplashScreenManager.Default.SendCommand(ProgressSplashScreen.SplashScreenCommand.SetMax, GetCount());
            var counter = 0;
            ILabeledAction currentAction = null;
            try
            {
                foreach (var action in _actions)
                {
                    Logger.Debug("Processing action " + action.Info);
                    currentAction = action;
                    // An exception stops the loop here and later actions are skipped; counter then
                    // holds the number of actions handled before the failure.
                    PerformActionAndUpdate(action, counter);
                    counter++;
                }

            }
            catch (Exception e)
            {
                Logger.Error($"An error occurred while processing action {currentAction?.Action.Method.Name}{Environment.NewLine}{e}");
                _exceptions.Add(e);
                _exceptionAction?.Invoke(e);
            }
            finally
            {
                if (_postProcessAction != null)
                {
                    Logger.Debug("Processing postprocessor " + _postProcessAction.Info);
                    // The post-process step receives counter as its progress position and runs
                    // even when an action threw.
                    PerformPostProcessAction(counter);

                }
            }
            Logger.Debug(string.Format("Finished Processing {0} actions", GetCount()));
            SplashScreenManager.CloseForm();
            // Error logs are handed over only after the splash is closed, and only when some were
            // collected.
            if (_errors.IsNotNullOrEmpty())
            {
                _processErrorsAction?.Invoke(_errors);
            }
            return this;
        }

        private IActionTracker ProcessInOneTransaction()
        {
            Logger.Debug("Start processing registered actions..");
            SplashScreenManager.ShowForm(_parent, typeof(ProgressSplashScreen), true, true, false);
            SplashScreenManager.Default.SendCommand(ProgressSplashScreen.SplashScreenCommand.SetMax, GetCount());
            var counter = 0;
            ILabeledAction currentAction = null;
            Session.DefaultSession.BeginTransaction();
            try
            {
                foreach (var action in _actions)
                {
                    Logger.Debug("Processing action " + action.Info);
                    currentAction = action;
                    // Unlike plain mode, actions that should not run are not passed on at all, so
                    // they neither update the splash nor advance counter. With four actions of
                    // which one is skipped, post-process gets position 3 here but 4 in plain mode.
                    if (action.HasToBeExecuted)
                    {
                        PerformActionAndUpdate(action, counter);
                        counter++;
                    }
                }
                Session.DefaultSession.CommitTransaction();

            }
            catch (Exception e)
            {
                // The first exception undoes the changes earlier actions made through
                // Session.DefaultSession in this run.
                Session.DefaultSession.RollbackTransaction();
                _exceptions.Add(e);
                Logger.Error("An error occurred while processing action " + currentAction?.Action.Method.Name);
                _exceptionAction?.Invoke(e);
            }
            finally
            {
                if (_postProcessAction != null)
                {
                    Logger.Debug("Processing postprocessor " + _postProcessAction.Info);
                    // This runs from finally, after the commit or rollback, so its work is not
                    // part of this transaction.
                    PerformPostProcessAction(counter);
                }
            }
            Logger.Debug(string.Format("Finished Processing {0} actions", GetCount()));
            SplashScreenManager.CloseForm();
            if (_errors.IsNotNullOrEmpty())
            {
                _processErrorsAction?.Invoke(_errors);
            }
            return this;
        }

        public IActionTracker Process()
        {
            // Nothing clears the action list or the recorded errors, so calling Process again
            // reruns every action and adds to what was recorded.
            return _executeInOneTransaction ? ProcessInOneTransaction() : SimpleProcess();
        }

        /// <summary>
        /// An exception of the post-process step is recorded like that of an action, so the splash
        /// is still closed and the collected errors still reported.
        /// </summary>
        private void PerformPostProcessAction(int counter)
        {
            try
            {
                PerformActionAndUpdate(_postProcessAction, counter);
            }
            catch (Exception e)
            {
                Logger.Error($"An error occurred while processing postprocessor {_postProcessAction.Info}{Environment.NewLine}{e}");
                _exceptions.Add(e);
                _exceptionAction?.Invoke(e);
            }
        }

        private void PerformActionAndUpdate(ILabeledAction action, int pos)
        {
            SplashScreenManager.Default.SendCommand(ProgressSplashScreen.SplashScreenCommand.SetLabel, action.Info);
            SplashScreenManager.Default.SendCommand(ProgressSplashScreen.SplashScreenCommand.SetProgress, pos);
            // Label and progress are sent before this check, so a skipped action still appears on
            // the splash in plain mode.
            if (!action.HasToBeExecuted) return;
            var result = action.Action();
            // Only results for which IsNotNullOrEmpty holds are appended to the pooled error logs.
            if (result.IsNotNullOrEmpty())
            {
                _errors.AddRange(result);
            }
        }
    }
}
