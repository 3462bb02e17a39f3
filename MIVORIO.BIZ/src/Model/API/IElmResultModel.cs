/*
 * Mutable ELM result for one VersicherungsTyp. It holds the URL, key and password, status,
 * GueltigBis, warnings, message, an Abgeholt flag and SalaryResultObj as a string, and it links to
 * its IElmStatusModel.
 */
using System;

namespace MIVORIO.BIZ.Model.API
{
	public interface IElmResultModel
	{
		int Id { get; set; }
		int VersicherungsTyp { get; set; }
		string Name { get; set; }
		string URL { get; set; }
		string Key { get; set; }
		string Passwort { get; set; }
		string Status { get; set; }
		DateTime GueltigBis { get; set; }
		string Warnungen { get; set; }
		string Meldung { get; set; }
		bool Abgeholt { get; set; }
		string SalaryResultObj { get; set; }
		IElmStatusModel ElmStatus { get; set; }
	}
}
