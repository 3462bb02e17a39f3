/*
 * Failure kinds for a Fibu connection: client unavailable, version mismatch or a general
 * connection error.
 */
namespace MIVORIO.BIZ.Fibu
{
	public enum ConnectionError
	{
		CLIENT_UNAVAILABLE,
		VERSION_MISMATCH,
		CONNECTION_ERROR,
	}
}
