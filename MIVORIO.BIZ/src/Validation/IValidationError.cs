/*
 * One validation message with its ErrorType, text, source and path.
 */
namespace MIVORIO.BIZ.Validation
{
	public interface IValidationError
	{
		ErrorType Type { get; }
		string Error { get; }
		string Source { get; }
		string Path { get; }
	}
}
