/*
 * Validation message level, with INFO, WARNING and ERROR valued 0 to 2.
 */
namespace MIVORIO.BIZ.Validation
{
	public enum ErrorType
	{
		INFO, WARNING, ERROR
	}
}
