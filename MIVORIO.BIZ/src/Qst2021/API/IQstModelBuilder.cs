using System.Collections.Generic;
using Commons;

namespace MIVORIO.BIZ.Qst2021.API
{
	/// <summary>
	/// Creates an IQstModel and returns problems through errors instead of throwing.
	/// </summary>
	internal interface IQstModelBuilder
	{
		// Validiert die Daten (finden der fehlenden Einträge, validation der werte, aufstellung des modells(zusammenstellung der entries))
		IQstModel Build(out List<IErrorLog> errors);
	}
}
