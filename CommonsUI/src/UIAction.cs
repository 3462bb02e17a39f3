/*
 * Runs one user action through optional stages set by the fluent methods; each method stores a
 * delegate or flag and returns the same object. Execute runs init, then asks for confirmation,
 * validates, shows a wait form, and runs the pre, business and post steps. An exception closes the
 * wait form and goes to UIExceptionHandler and then to the exception step. The finally step and
 * the closing of the wait form run on every exit from the try, including a refusal or a failed
 * validation.
 */
using System;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;

using NLog;

namespace CommonsUI
{
    /// <summary>
    /// Runs one user action in stages, synchronously: init, confirm, validate, wait form, pre,
    /// business, post; exceptions go to UIExceptionHandler and finally runs every time.
    /// </summary>
    public class UIAction : IUIAction
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly string _name;
        private readonly Action<UIActionArgs> _businessAction;
        /// <summary>
        /// Validation passes by default, so an action without a Validate call always passes this
        /// stage.
        /// </summary>
        private Func<UIActionArgs, bool> _validate = _ => true;
        private Action<UIActionArgs> _initProcess;
        private Action<UIActionArgs> _preProcess;
        private Action<UIActionArgs> _postProcess;
        private Action<UIActionArgs> _finallyProcess;
        private Action<UIActionArgs, Exception> _exceptionProcess;

        private readonly Form _parent;
        private Type _waitFormType;
        private string _confirmText;
        /// <summary>
        /// The wait form is shown unless NoWaitForm is called, and CloseSplash checks the same
        /// flag.
        /// </summary>
        private bool _showWaitForm = true;

        public UIAction(Form parent, string name, Action<UIActionArgs> businessAction)
        {
            this._name = name;
            this._parent = parent;
            this._businessAction = businessAction;
        }

        public IUIAction ConfirmAction(string text)
        {
            this._confirmText = text;
            return this;
        }

        public IUIAction NoWaitForm()
        {
            this._showWaitForm = false;
            return this;
        }

        public IUIAction Init(Action<UIActionArgs> action)
        {
            this._initProcess = action;
            return this;
        }

        public IUIAction Validate(Func<UIActionArgs, bool> action)
        {
            this._validate = action;
            return this;
        }

        public IUIAction PreProcess(Action<UIActionArgs> action)
        {
            this._preProcess = action;
            return this;
        }

        public IUIAction PostProcess(Action<UIActionArgs> action)
        {
            this._postProcess = action;
            return this;
        }

        public IUIAction FinallyProcess(Action<UIActionArgs> action)
        {
            this._finallyProcess = action;
            return this;
        }

        public IUIAction ExceptionProcess(Action<UIActionArgs, Exception> action)
        {
            this._exceptionProcess = action;
            return this;
        }

        public IUIAction WaitForm(Type waitFormType)
        {
            this._waitFormType = waitFormType;
            return this;
        }

        public void CloseSplash()
        {
            if (_showWaitForm)
            {
                SplashScreenManager.CloseForm(false);
            }
        }

        public bool Execute()
        {
            bool returnValue = false;

            using (new WaitCursor())
            {
                Logger.Debug("Start executing UIAction " + _name);

                // The args get the parent only when it is an XtraForm; any other form gives null
                // there.
                var args = new UIActionArgs(this, _parent as XtraForm);

                // Init runs before the try, so its exceptions skip the handler and the finally
                // step and reach the caller.
                _initProcess?.Invoke(args);

                try
                {
                    if (!string.IsNullOrEmpty(_confirmText))
                    {
                        if (XtraMessageBox.Show(_confirmText, null, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                        {
                            // Returning here still runs the finally block below, so FinallyProcess
                            // runs and CloseSplash is called although no wait form was shown yet.
                            return false;
                        }
                    }

                    Logger.Debug("Validating  " + _name);
                    if (!_validate(args))
                    {
                        Logger.Debug("Validation for " + _name + " failed, exiting ");
                        return false;
                    }

                    if (_showWaitForm)
                    {
                        if (_waitFormType != null)
                        {
                            SplashScreenManager.ShowForm(_parent, _waitFormType, true, true, false);
                            // Only SimpleWaitForm is sent the action name; other wait-form types
                            // keep their own text.
                            if (_waitFormType == typeof(SimpleWaitForm))
                            {
                                SplashScreenManager.Default.SendCommand(SimpleWaitForm.WaitFormCommand.SetLabel, this._name);
                            }
                        }
                        else
                            SplashScreenManager.ShowDefaultWaitForm(_parent, true, true, Properties.Resources.WaitForm_Text, _name);
                    }

                    Logger.Debug("Preprocessing  " + _name);
                    _preProcess?.Invoke(args);

                    Logger.Debug("Processing  " + _name);
                    if (_businessAction != null)
                    {
                        _businessAction(args);
                        // Without a business action the run returns false, even when every other
                        // stage succeeds.
                        returnValue = true;
                    }

                    Logger.Debug("PostProcessing  " + _name);
                    _postProcess?.Invoke(args);
                }
                catch (Exception e)
                {
                    Logger.Debug("Handling exception happened during execution of  " + _name);
                    // The wait form is closed before the error handler runs, and the finally block
                    // calls CloseSplash a second time.
                    CloseSplash();
                    UIExceptionHandler.HandleException(_parent, e);
                    _exceptionProcess?.Invoke(args, e);
                    // An exception from the pre, business or post step makes the result false,
                    // even after the business step has succeeded.
                    returnValue = false;
                }
                finally
                {
                    Logger.Debug("Processing Finally " + _name);
                    // A throw from FinallyProcess escapes Execute, and the CloseSplash after it is
                    // then skipped.
                    _finallyProcess?.Invoke(args);
                    CloseSplash();
                }
            }

            Logger.Debug("Finished processing " + _name);
            return returnValue;
        }
    }
}
