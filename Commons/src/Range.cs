namespace Commons
{
	/// <summary>
	/// A plain pair of bounds.
	/// </summary>
	public class Range<T> : IRange<T>
	{
		public Range()
		{
		}

		public Range(T start, T end)
		{
			Start = start;
			End = end;
		}

		public T Start { get; set; }
		public T End { get; set; }
	}
}
