/*
 * Wraps one asynchronous business step in a fixed UI sequence: optional yes/no confirmation,
 * validation, a wait form, pre-processing, the step, post-processing, plus exception and finally
 * hooks. Each configuration method stores one delegate or flag and returns the same object, so
 * they are chained before a call to ExecuteAsync. Every hook receives the one UIAsyncActionArgs
 * created for that run, which is how the steps hand values to each other. The result is the
 * business step's own return value, or false when the user declines, validation fails or anything
 * inside the try throws.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;

using NLog;

namespace CommonsUI
{
    public class UIAsyncAction : IUIAsyncAction
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly        string                                    _name;

        private readonly        Func<UIAsyncActionArgs, Task<bool>>       _businessActionAsync;

        /// <summary>
        /// Starts as an always-true check so ExecuteAsync can await it without a null test, unlike
        /// the other optional hooks.
        /// </summary>
        private                 Func<UIAsyncActionArgs, Task<bool>>       _validate         = _ => Task.FromResult(true);

        private                 Func<UIAsyncActionArgs, Task>             _initProcessAsync;

        private                 Func<UIAsyncActionArgs, Task>             _preProcessAsync;

        private                 Func<UIAsyncActionArgs, Task>             _postProcessAsync;

        private                 Func<UIAsyncActionArgs, Task>             _finallyProcessAsync;

        private                 Func<UIAsyncActionArgs, Exception, Task>  _exceptionProcessAsync;

        private readonly        Form  _parent;
        private                 IOverlaySplashScreenHandle handle;

        /// <summary>
        /// When null, ExecuteAsync shows the default wait form with the action name as its
        /// description.
        /// </summary>
        private                 Type  _waitFormType;
        private                 string _confirmText;
        private                 bool _showWaitForm = true;

        public UIAsyncAction(Form parent, string name, Func<UIAsyncActionArgs, Task<bool>> businessAction)
        {
            this._name = name;
            this._parent = parent;
            this._businessActionAsync = businessAction;
        }

        public IUIAsyncAction ConfirmAction(string text)
        {
            this._confirmText = text;

            return this;
        }

        public IUIAsyncAction NoWaitForm()
        {
            this._showWaitForm = false;

            return this;
        }

        public IUIAsyncAction Init(Func<UIAsyncActionArgs, Task> action)
        {
            this._initProcessAsync = action;

            return this;
        }


        public IUIAsyncAction Validate(Func<UIAsyncActionArgs, Task<bool>> action)
        {
            this._validate = action;

            return this;
        }

        public IUIAsyncAction PreProcess(Func<UIAsyncActionArgs, Task> action)
        {
            this._preProcessAsync = action;

            return this;
        }

        public IUIAsyncAction PostProcess(Func<UIAsyncActionArgs, Task> action)
        {
            this._postProcessAsync = action;

            return this;
        }

        public IUIAsyncAction FinallyProcess(Func<UIAsyncActionArgs, Task> action)
        {
            this._finallyProcessAsync = action;

            return this;
        }

        public IUIAsyncAction ExceptionProcess(Func<UIAsyncActionArgs, Exception, Task> action)
        {
            this._exceptionProcessAsync = action;

            return this;
        }

        public IUIAsyncAction WaitForm(Type waitFormType)
        {
            this._waitFormType = waitFormType;

            return this;
        }

        /// <summary>
        /// Does nothing after NoWaitForm. On an exception it is reached twice, once from the catch
        /// block and again from finally.
        /// </summary>
        public void CloseSplash()
        {
            if (_showWaitForm)
            {
                SplashScreenManager.CloseForm(false);
                if (handle != null)
                {
                    SplashScreenManager.CloseOverlayForm(handle);
                }
            }
        }

        public async Task<bool> ExecuteAsync()
        {
            bool returnValue = false;

            // The wait cursor covers the whole run, including hooks and message boxes. Disposing
            // it at the end of the using block restores the cursor even after an early return.
            using (new WaitCursor())
            {
                Logger.Debug("Start executing UIAction " + _name);

                // Creates the shared args by reflection, passing this action and the parent form
                // to the constructor that fits those two arguments.
                UIAsyncActionArgs args = (UIAsyncActionArgs)Activator.CreateInstance(typeof(UIAsyncActionArgs), this, _parent);

                // Init runs before the try. An exception from it skips the error dialog and both
                // the exception and finally hooks, and goes straight to the caller.
                if (_initProcessAsync != null) await _initProcessAsync(args);

                try
                {
                    // Declining returns false before validation. The finally block still runs its
                    // hook and CloseSplash even though no wait form has been shown yet.
                    if (!string.IsNullOrEmpty(_confirmText))
                    {
                        
                        if (XtraMessageBox.Show(_confirmText, null, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                        {
                            return false;
                        }
                    }

                    Logger.Debug("Validating  " + _name);
                    if (!await _validate(args))
                    {
                        Logger.Debug("Validation for " + _name + " failed, exiting ");
                        return false;
                    }

                    // The wait form appears only after confirmation and validation have passed, so
                    // it never covers those dialogs.
                    if (_showWaitForm)
                    {
                        if (_waitFormType != null)
                        {
                            SplashScreenManager.ShowForm(_parent, _waitFormType, true, true, false);
                            // Only SimpleWaitForm receives the action name as its label through
                            // SendCommand. Other wait form types keep their own text.
                            if (_waitFormType == typeof(SimpleWaitForm))
                            {
                                SplashScreenManager.Default.SendCommand(SimpleWaitForm.WaitFormCommand.SetLabel, this._name);
                            }
                        }
                        else
                            SplashScreenManager.ShowDefaultWaitForm(_parent, true, true, Properties.Resources.WaitForm_Text, _name);
                    }
                    Logger.Debug("Preprocessing  " + _name);

                    if (_preProcessAsync != null) await _preProcessAsync(args);

                    Logger.Debug("Processing  " + _name);
                    // With no business delegate the result stays false even when every hook
                    // succeeds.
                    if (_businessActionAsync != null) returnValue = await _businessActionAsync(args);

                    Logger.Debug("PostProcessing  " + _name);

                    if (_postProcessAsync != null) await _postProcessAsync(args);
                }
                catch (Exception e)
                {
                    Logger.Debug("Handling exception happened during execution of  " + _name);
                    // Closes the wait form before the error dialog is shown, so the dialog does
                    // not appear behind it.
                    CloseSplash();
                    UIExceptionHandler.HandleException(_parent, e);

                    // Runs after the standard handler. If this hook throws, that exception leaves
                    // ExecuteAsync once the finally block has run.
                    if (_exceptionProcessAsync != null) await _exceptionProcessAsync(args, e);

                    returnValue = false;

                }
                finally
                {
                    Logger.Debug("Processing Finally " + _name);

                    // Runs on every path through the try: success, decline, failed validation and
                    // caught exception. It runs before the wait form is closed.
                    if (_finallyProcessAsync != null) await _finallyProcessAsync(args);

                    CloseSplash();
                }
            }

            Logger.Debug("Finished processing " + _name);

            return returnValue;
            
        }
    }
}
