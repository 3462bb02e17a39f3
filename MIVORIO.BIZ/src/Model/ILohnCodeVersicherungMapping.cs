/*
 * Read-only link between a VersCode and its LohncodePerson control, with optional VersTyp and
 * Zeile, plus IsUeberschuss and IsGrundLohn flags.
 */
using Commons;

namespace MIVORIO.BIZ.Model
{
	public interface ILohnCodeVersicherungMapping
	{
		string VersCode { get; }
		LohncodePerson VersCtrl { get; }
		int? VersTyp { get; }
		string Bezeichnung { get; }
		int? Zeile { get; }
		bool IsUeberschuss { get; }
		bool IsGrundLohn { get; }
	}
}
