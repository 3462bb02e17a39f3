/*
 * Runs one action over each item of a collected list while driving a given ProgressBarControl, and
 * collects failures instead of letting them escape. Start creates a TPAR with its parameterless
 * constructor and hands it to Init, ItemsCollector, PreProcess, the per-item action and
 * PostProcess in turn, each set earlier through chaining setters. The bar stays hidden except
 * while ProcessDoWork runs. During a run it is shown and scaled to the item count, and the finally
 * block always resets and hides it again.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraEditors;

namespace CommonsUI
{
    public class LoopProgressBarActionTracker<T, TPAR>
    {
        private readonly List<Exception> _exceptions = new List<Exception>();
        private readonly List<string> _errors = new List<string>();

        private Action<T, TPAR> _unitOfWorkAction;
        private Action<TPAR> _preProcess;
        private Action<TPAR> _postProcess;
        private Action<Exception, TPAR> _processException;
        private Action<Exception, TPAR, T> _processUoWException;
        private Func<TPAR, List<T>> _itemsCollector;
        private Action<TPAR> _initAction;

        private readonly ProgressBarControl _progressBar;

        public LoopProgressBarActionTracker(ProgressBarControl progressBar)
        {
            _progressBar = progressBar;
            // The bar is hidden from construction, so it only appears during a run.
            _progressBar.Visible = false;
        }

        public LoopProgressBarActionTracker<T, TPAR> PreProcess(Action<TPAR> action)
        {
            _preProcess = action;
            return this;
        }

        public LoopProgressBarActionTracker<T, TPAR> PostProcess(Action<TPAR> action)
        {
            _postProcess = action;
            return this;
        }

        public void AddError(string errorMessage)
        {
            _errors.Add(errorMessage);
        }

        public string GetErrors()
        {
            var result = new List<string>();
            result.AddRange(_exceptions.ConvertAll(a => a.Message));
            result.AddRange(_errors);
            return string.Join(Environment.NewLine, result);
        }

        public LoopProgressBarActionTracker<T, TPAR> UnitOfWorkAction(Action<T, TPAR> action)
        {
            _unitOfWorkAction = action;
            return this;
        }

        public bool HasError => (_exceptions.Count > 0 || _errors.Count > 0);

        public LoopProgressBarActionTracker<T, TPAR> ItemsCollector(Func<TPAR, List<T>> itemsCollector)
        {
            _itemsCollector = itemsCollector;
            return this;
        }

        public LoopProgressBarActionTracker<T, TPAR> Init(Action<TPAR> action)
        {
            _initAction = action;
            return this;
        }

        public LoopProgressBarActionTracker<T, TPAR> ProcessUoWException(Action<Exception, TPAR, T> action)
        {
            _processUoWException = action;
            return this;
        }

        public LoopProgressBarActionTracker<T, TPAR> ProcessException(Action<Exception, TPAR> action)
        {
            _processException = action;
            return this;
        }

        public LoopProgressBarActionTracker<T, TPAR> Start()
        {
            var param = (TPAR) Activator.CreateInstance(typeof(TPAR));
            ProcessDoWork(param);
            return this;
        }

        /// <summary>
        /// Update repaints the bar at once instead of waiting for the message loop, so progress
        /// appears while the loop keeps running.
        /// </summary>
        private void PerformStep()
        {
            _progressBar.PerformStep();
            _progressBar.Update();
        }

        private void ProcessDoWork(TPAR args)
        {
            // Only exceptions are reset per run; AddError messages persist across runs.
            _exceptions.Clear();
            _progressBar.Visible = true;
            _progressBar.Properties.Minimum = 0;
            _progressBar.Properties.Step = 1;
            try
            {
                _initAction?.Invoke(args);

                var items = _itemsCollector(args);
                // Maximum is set only once the items are known; if the collector throws, the
                // previous maximum stays and the finally block still hides the bar.
                _progressBar.Properties.Maximum = items.Count;
                _preProcess?.Invoke(args);

                foreach (var item in items)
                {
                    try
                    {
                        _unitOfWorkAction(item, args);

                        // The bar steps only after a successful item, so with five items and two
                        // failures it stops at 3 of 5.
                        PerformStep();

                    }
                    catch (Exception e)
                    {
                        // A failing item is recorded and handed to ProcessUoWException, and the
                        // loop continues with the next item.
                        _exceptions.Add(e);
                        _processUoWException?.Invoke(e, args, item);
                    }

                }
                _postProcess?.Invoke(args);
            }
            catch (Exception e)
            {
                _exceptions.Add(e);
                _processException?.Invoke(e, args);
            }
            finally
            {
                // EditValue 0 puts the bar back at the start for the next run.
                _progressBar.EditValue = 0;
                _progressBar.Update();
                _progressBar.Visible = false;
            }
        }

    }
}
