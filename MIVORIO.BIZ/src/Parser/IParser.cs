/*
 * Formula parser. CheckSyntax and TryGetValue report problems through a FormulaError out value,
 * and VonMonat and BisMonat are settable month bounds.
 */
namespace MIVORIO.BIZ.Parser
{
	public interface IParser
	{
		bool CheckSyntax(string formel, out FormulaError error);
		object TryGetValue(string formel, Loer loer, out FormulaError error);
		int VonMonat { get; set; }
		int BisMonat { get; set; }
	}
}
