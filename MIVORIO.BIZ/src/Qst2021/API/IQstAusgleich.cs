/*
 * Read-only Ausgleich amount for one date and QST code, together with its IQstAnsatz.
 */
using System;

namespace MIVORIO.BIZ.Qst2021.API
{
	public interface IQstAusgleich
	{
		DateTime Date { get; }
		string QstCode { get; }
		IQstAnsatz QstAnsatz { get; }
		double Ausgleich { get; }
	}
}
