/*
 * Mirrors the chainable UI action asynchronously: every callback takes UIAsyncActionArgs and
 * returns a Task, with Validate yielding Task<bool>. The configuration methods return the action
 * itself for chaining, and ExecuteAsync returns Task<bool>.
 */
using Commons;
using System;
using System.Threading.Tasks;

namespace CommonsUI
{
    public interface IUIAsyncAction
    {
        IUIAsyncAction ExceptionProcess(Func<UIAsyncActionArgs, Exception, Task> action);
        Task<bool> ExecuteAsync();
        IUIAsyncAction FinallyProcess(Func<UIAsyncActionArgs, Task> action);
        IUIAsyncAction PostProcess(Func<UIAsyncActionArgs, Task> action);
        IUIAsyncAction PreProcess(Func<UIAsyncActionArgs, Task> action);
        IUIAsyncAction Validate(Func<UIAsyncActionArgs, Task<bool>> action);
        IUIAsyncAction WaitForm(Type waitFormType);
        IUIAsyncAction NoWaitForm();
        IUIAsyncAction ConfirmAction(string confirmationtext);
        IUIAsyncAction Init(Func<UIAsyncActionArgs, Task> action);
        void CloseSplash();
    }
}
