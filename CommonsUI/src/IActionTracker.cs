/*
 * Describes a chainable tracker of actions, each a function returning a list of IErrorLog. Every
 * registration method, including the exception and error-list handlers, returns the tracker itself
 * so calls can be chained; GetCount and HasError query it afterwards.
 */
using Commons;
using System;
using System.Collections.Generic;

namespace CommonsUI
{
    public interface IActionTracker
    {
        IActionTracker AddActions(List<ILabeledAction> actions);
        IActionTracker AddAction(ILabeledAction action);
        IActionTracker AddAction(string info, Func<List<IErrorLog>> action);
        IActionTracker PostProcessAction(ILabeledAction action);
        IActionTracker PostProcessAction(string info, Func<List<IErrorLog>> action);
        IActionTracker Process();
        IActionTracker ExceptionAction(Action<Exception> action);
        IActionTracker ProcessErrorsAction(Action<List<IErrorLog>> action);
        int GetCount();
        bool HasError();
    }
}
