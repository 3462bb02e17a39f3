namespace Commons
{
	/// <summary>
	/// A single error entry, giving its source and its text.
	/// </summary>
	public interface IErrorLog
	{
		string Source { get;  }
		string Error { get;  }
		// the error text, as the payroll run reads it
		string Message { get; }
	}
}
