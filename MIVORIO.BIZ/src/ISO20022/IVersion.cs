/*
 * Exposes an integer version number; this differs from the Model namespace's IVersion, which uses
 * a double.
 */
namespace MIVORIO.BIZ.ISO20022
{
	public interface IVersion
	{
		int Version { get; }
	}
}
