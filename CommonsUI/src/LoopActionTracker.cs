/*
 * Runs one action over each item of a collected list, reports progress to the active splash form
 * and gathers failures instead of letting them escape. Callers set delegates through chaining
 * setters and then call Start, which builds a fresh TPAR and passes it to every stage in turn:
 * Init, ItemsCollector, PreProcess, the per-item action, then PostProcess. A failing item is
 * recorded and the loop goes on, while a failure in any other stage ends the run and is recorded
 * too. HasError and GetErrors then read the recorded exceptions together with messages added
 * through AddError.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;

namespace CommonsUI
{
    public class LoopActionTracker<T, TPAR>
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
        private Func<T, string> _actionLog;

        public LoopActionTracker<T, TPAR> PreProcess(Action<TPAR> action)
        {
            _preProcess = action;
            return this;
        }

        public LoopActionTracker<T, TPAR> PostProcess(Action<TPAR> action)
        {
            _postProcess = action;
            return this;
        }

        public LoopActionTracker<T, TPAR> ActionLog(Func<T, string> action)
        {
            _actionLog = action;
            return this;
        }

        public void AddError(string errorMessage)
        {
            _errors.Add(errorMessage);
        }

        /// <summary>
        /// Exception messages come first, then AddError messages, one per line; with nothing
        /// recorded the result is an empty string.
        /// </summary>
        public string GetErrors()
        {
            var result = new List<string>();
            result.AddRange(_exceptions.ConvertAll(a => a.Message));
            result.AddRange(_errors);
            return string.Join(Environment.NewLine, result);
        }

        public LoopActionTracker<T, TPAR> UnitOfWorkAction(Action<T, TPAR> action)
        {
            _unitOfWorkAction = action;
            return this;
        }

        public bool HasError => (_exceptions.Count > 0 || _errors.Count > 0);

        public LoopActionTracker<T, TPAR> ItemsCollector(Func<TPAR, List<T>> itemsCollector)
        {
            _itemsCollector = itemsCollector;
            return this;
        }

        public LoopActionTracker<T, TPAR> Init(Action<TPAR> action)
        {
            _initAction = action;
            return this;
        }

        public LoopActionTracker<T, TPAR> ProcessUoWException(Action<Exception, TPAR, T> action)
        {
            _processUoWException = action;
            return this;
        }

        public LoopActionTracker<T, TPAR> ProcessException(Action<Exception, TPAR> action)
        {
            _processException = action;
            return this;
        }

        public LoopActionTracker<T, TPAR> Start()
        {
            // Activator.CreateInstance needs a public parameterless constructor on TPAR; a failure
            // here happens before the try, so it reaches the caller rather than the error lists.
            var param = (TPAR) Activator.CreateInstance(typeof(TPAR));
            ProcessDoWork(param);
            return this;
        }

        /// <summary>
        /// Commands go to whatever form SplashScreenManager.Default refers to; this class never
        /// shows or closes that form.
        /// </summary>
        private void NotifyStep(string text, int progress)
        {
            SplashScreenManager.Default.SendCommand(WaitFormWithProgBar.WaitFormCommand.SetProgress, progress);
            SplashScreenManager.Default.SendCommand(WaitFormWithProgBar.WaitFormCommand.SetLabel, text);
        }

        private void NotifyMaxCount(int maxCount)
        {
            SplashScreenManager.Default.SendCommand(WaitFormWithProgBar.WaitFormCommand.SetMax, maxCount);
        }

        private void ProcessDoWork(TPAR args)
        {
            // Only exceptions are reset per run; messages added with AddError stay for the life of
            // the tracker.
            _exceptions.Clear();
            try
            {
                _initAction?.Invoke(args);

                // ItemsCollector and UnitOfWorkAction are called without null checks, so one left
                // unset shows up as a recorded NullReferenceException.
                var items = _itemsCollector(args);
                NotifyMaxCount(items.Count);
                _preProcess?.Invoke(args);
                var s = 0;
                foreach (var item in items)
                {
                    try
                    {
                        // The progress sent counts the items already handled: with three items, 0,
                        // 1 and 2 are sent against a maximum of 3. A failure while sending is
                        // recorded against the item.
                        NotifyStep(_actionLog?.Invoke(item), s);
                        _unitOfWorkAction(item, args);
                    }
                    catch (Exception e)
                    {
                        _exceptions.Add(e);
                        _processUoWException?.Invoke(e, args, item);

                    }
                    finally
                    {
                        // Advancing in finally keeps the counter in step even when the item fails.
                        s++;
                    }
                }
                _postProcess?.Invoke(args);
            }
            catch (Exception e)
            {
                _exceptions.Add(e);
                _processException?.Invoke(e, args);
            }
        }
    }
}
