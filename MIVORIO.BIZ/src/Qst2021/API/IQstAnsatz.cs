/*
 * Pairs a double Ansatz with a QstAnsatzType of PROZENT or VALUE.
 */
namespace MIVORIO.BIZ.Qst2021.API
{
	public interface IQstAnsatz
	{
		QstAnsatzType Type { get; set; }
		double Ansatz { get; set; }
	}
}
