/*
 * Distinguishes Person (0) from Stelle (1) by declaration order.
 */
namespace MIVORIO.BIZ.Model
{
	public enum Typ
	{
		Person,
		Stelle,
	}
}
