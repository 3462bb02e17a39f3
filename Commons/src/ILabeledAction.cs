/*
 * Bundles an Info text, a Func that returns IErrorLog lists, and a HasToBeExecuted flag.
 */
using System;
using System.Collections.Generic;

namespace Commons
{
	public interface ILabeledAction
	{
		string Info { get; }
		Func<List<IErrorLog>> Action { get; }
		bool HasToBeExecuted { get; }

	}
}
