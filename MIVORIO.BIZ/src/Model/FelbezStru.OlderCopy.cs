/*
 * Holds a field number with its label in four language slots, filling empty translations from the
 * first one.
 */
using Commons;
using Commons.API.i18n;

namespace MIVORIO.BIZ.Model
{
	public class FelbezStru : I18nBezeichnung
	{

		public FelbezStru()
		{
		}

		/// <summary>
		/// When bez1, bez2 or bez3 is null or empty by IsNullOrEmpty, that slot takes bez0 instead,
		/// so bez0 "Lohn" with an empty bez2 makes Bezeichnung2 come from "Lohn"; GuiId is not set
		/// and stays 0.
		/// </summary>
		public FelbezStru(int feld, string bez0, string bez1, string bez2, string bez3)
		{
			FeldNr = feld;
			Bezeichnung0 = bez0.SecureTrim();
			Bezeichnung1 = bez1.IsNullOrEmpty() ? bez0.SecureTrim() : bez1.SecureTrim();
			Bezeichnung2 = bez2.IsNullOrEmpty() ? bez0.SecureTrim() : bez2.SecureTrim();
			Bezeichnung3 = bez3.IsNullOrEmpty() ? bez0.SecureTrim() : bez3.SecureTrim();
		}

		public string Bezeichnung0 { get; set; }
		public string Bezeichnung1 { get; set; }
		public string Bezeichnung2 { get; set; }
		public string Bezeichnung3 { get; set; }
		public int FeldNr { get; set; }
		public int GuiId { get; set; }
	}
}
