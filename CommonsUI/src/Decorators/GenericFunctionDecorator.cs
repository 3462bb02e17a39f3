/*
 * Adapts a function and an action into a decorator: decorating a source runs the function on it,
 * then passes the stored control and that result to the action.
 */
using System;

namespace CommonsUI.Decorators {
	public class GenericFunctionDecorator<T, TIn, TOut> : IDecorator<TIn>
    {
        private readonly Action<T, TOut> _action;
        private readonly Func<TIn, TOut> _function;
        protected readonly T _control;

        public GenericFunctionDecorator(T control, Func<TIn, TOut> function, Action<T, TOut> action)
        {
            _control = control;
            _function = function;
            _action = action;
        }

		public void Decorate(TIn source)
		{
			_action.Invoke(_control, _function.Invoke(source));
		}
    }
}
