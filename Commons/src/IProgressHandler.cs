/*
 * Takes, in one call, handlers for an int maximum count, for progress and for string errors.
 */
using System;

namespace Commons
{
	public interface IProgressHandler
	{
		void ForwardEventHandlers(EventHandler<GenericEventArgs<int>> maxCountHandler, EventHandler<ProgressEventArgs> progresshandler, EventHandler<GenericEventArgs<string>> errorHandler);
	}
}
