/*
 * Checks a BaseEdit T, exposing its ValidationType, error message and a decorator for BaseControl
 * TU.
 */
using CommonsUI.Decorators;
using DevExpress.XtraEditors;

namespace CommonsUI
{
    public interface IValidationRule<in T, in TU> where T : BaseEdit where TU : BaseControl
    {
        ValidationType Type { get; }
        string ErrorMessage { get; }
        bool IsValid(T control);
        IDecorator<TU> Decorator { get; }
    }
}
