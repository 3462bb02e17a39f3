/*
 * Holds a settable Start and End of any type; nothing here keeps Start before End.
 */
namespace Commons
{
	public interface IRange<T>
	{
		T Start { get; set; }
		T End { get; set; }
	}
}
