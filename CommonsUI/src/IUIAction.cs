/*
 * Describes a chainable UI action: configuration methods such as Init, PreProcess, Validate,
 * PostProcess, FinallyProcess and WaitForm return the action itself, callbacks receive
 * UIActionArgs, and Execute returns a bool.
 */
using Commons;
using System;

namespace CommonsUI
{
    public interface IUIAction
    {
        IUIAction ExceptionProcess(Action<UIActionArgs, Exception> action);
        bool Execute();
        IUIAction FinallyProcess(Action<UIActionArgs> action);
        IUIAction PostProcess(Action<UIActionArgs> action);
        IUIAction PreProcess(Action<UIActionArgs> action);
        IUIAction Validate(Func<UIActionArgs, bool> action);
        IUIAction WaitForm(Type waitFormType);
        IUIAction NoWaitForm();
        IUIAction ConfirmAction(string confirmationtext);
        IUIAction Init(Action<UIActionArgs> action);
        void CloseSplash();
    }
}
