/*
 * Collects at most one action per report type through chained setters. Process then runs, on the
 * input, each registered action whose type is selected in the data provider's InputParams, in a
 * fixed order, and returns that same input. Unregistered or unselected types are skipped, so a
 * caller registers only the actions it needs.
 */
using System;
using MIVORIO.BIZ.SwissDecXml.Models;

namespace MIVORIO.BIZ.SwissDecXml
{
    internal class InputTypeProcessor<T>
    {
        /// <summary>
        /// InputParams is read anew on each Process call, so changed selections take effect on the
        /// next call.
        /// </summary>
        private readonly ISwissdecDataProvider _dataProvider;
        private Action<T> _ahvAction;
        private Action<T> _fakAction;
        private Action<T> _ktgAction;
        private Action<T> _uvgAction;
        private Action<T> _uvgzAction;
        private Action<T> _qstAction;
        private Action<T> _taxSalaryAction;
        private Action<T> _statisticSalaryAction;
        private Action<T> _taxAnnuityAction;

        public InputTypeProcessor(ISwissdecDataProvider provider)
        {
            _dataProvider = provider;
        }

        /// <summary>
        /// Each setter replaces any earlier action for its type and returns this for chaining.
        /// </summary>
        public InputTypeProcessor<T> AHVAction(Action<T> action)
        {
            _ahvAction = action;
            return this;
        }

        public InputTypeProcessor<T> FAKAction(Action<T> action)
        {
            _fakAction = action;
            return this;
        }

        public InputTypeProcessor<T> KTGAction(Action<T> action)
        {
            _ktgAction = action;
            return this;
        }

        public InputTypeProcessor<T> UVGAction(Action<T> action)
        {
            _uvgAction = action;
            return this;
        }

        public InputTypeProcessor<T> UVGZAction(Action<T> action)
        {
            _uvgzAction = action;
            return this;
        }

        public InputTypeProcessor<T> QSTAction(Action<T> action)
        {
            _qstAction = action;
            return this;
        }

        public InputTypeProcessor<T> TaxSalaryAction(Action<T> action)
        {
            _taxSalaryAction = action;
            return this;
        }

        public InputTypeProcessor<T> StatisticSalaryAction(Action<T> action)
        {
            _statisticSalaryAction = action;
            return this;
        }

        public InputTypeProcessor<T> TaxAnnuityAction(Action<T> action)
        {
            _taxAnnuityAction = action;
            return this;
        }

        /// <summary>
        /// Actions run in the order AHV, FAK, KTG, QST, UVGZ, UVG, statistic, tax, whatever order
        /// they were registered in. When T is a reference type, later actions see what earlier ones
        /// changed on the input.
        /// </summary>
        public T Process(T input)
        {
            if (_dataProvider.InputParams.IsAHVSelected)
            {
                _ahvAction?.Invoke(input);
            }

            if (_dataProvider.InputParams.IsFAKSelected)
            {
                _fakAction?.Invoke(input);
            }

            if (_dataProvider.InputParams.IsKTGSelected)
            {
                _ktgAction?.Invoke(input);
            }

            if (_dataProvider.InputParams.IsQSTSelected)
            {
                _qstAction?.Invoke(input);
            }

            if (_dataProvider.InputParams.IsUVGZSelected)
            {
                _uvgzAction?.Invoke(input);
            }

            if (_dataProvider.InputParams.IsUVGSelected)
            {
                _uvgAction?.Invoke(input);
            }

            if (_dataProvider.InputParams.IsStatisticSelected)
            {
                _statisticSalaryAction?.Invoke(input);
            }

            // One selection flag drives two actions, and the salary action always runs before the
            // annuity action.
            if (_dataProvider.InputParams.IsSteuerSelected)
            {
                _taxSalaryAction?.Invoke(input);
                _taxAnnuityAction?.Invoke(input);
            }

            // Returns the same input. For a value type T each action gets a copy, so their changes
            // do not show in the returned value.
            return input;
        }
    }
}
