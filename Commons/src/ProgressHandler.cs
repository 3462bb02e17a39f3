using System;

namespace Commons
{
    /// <summary>
    /// Holds the handlers for the maximum count, progress and error messages that a caller passes
    /// on; derived classes raise them and pass them on to the builders they use.
    /// </summary>
    public class ProgressHandler : IProgressHandler
    {
        protected EventHandler<GenericEventArgs<int>> NotifyMaxCountHandler;
        protected EventHandler<ProgressEventArgs> NotifyProgressHandler;
        protected EventHandler<GenericEventArgs<string>> NotifyErrorHandler;

        public void ForwardEventHandlers(EventHandler<GenericEventArgs<int>> maxCountHandler, EventHandler<ProgressEventArgs> progresshandler, EventHandler<GenericEventArgs<string>> errorHandler)
        {
            NotifyMaxCountHandler = maxCountHandler;
            NotifyProgressHandler = progresshandler;
            NotifyErrorHandler = errorHandler;
        }
    }
}
