using System;
using System.Collections.Generic;

namespace Commons
{
	/// <summary>
	/// An action with the label shown while it runs; it always has to be executed.
	/// </summary>
	public class LabeledAction : ILabeledAction
	{
		public LabeledAction(string info, Func<List<IErrorLog>> action)
		{
			Info = info;
			Action = action;
		}

		public string Info { get; }
		public Func<List<IErrorLog>> Action { get; }
		public bool HasToBeExecuted => true;
	}
}
