/*
 * Holds the label of one numbered field in four variants, plus a GuiId that the constructor leaves
 * at 0.
 */
using Commons;
using Commons.API.i18n;

namespace MIVORIO.BIZ.Model {
  public class FelbezStru : I18nBezeichnung {

    public FelbezStru()
    {}

    public FelbezStru(int feld, string bez0, string bez1, string bez2, string bez3)
    {
      FeldNr = feld;
      Bezeichnung0 = bez0.SecureTrim();
      // The emptiness check runs on the untrimmed value. A null or empty bez1 falls back to bez0,
      // but a bez1 made only of spaces is kept, and it is whatever SecureTrim returns for it.
      Bezeichnung1 = bez1.IsNullOrEmpty() ? bez0.SecureTrim() : bez1.SecureTrim();
      Bezeichnung2 = bez2.IsNullOrEmpty() ? bez0.SecureTrim() : bez2.SecureTrim();
      Bezeichnung3 = bez3.IsNullOrEmpty() ? bez0.SecureTrim() : bez3.SecureTrim();
    }

    // Angabe nach Name des Feldes
    public string Bezeichnung0 { get; set; }

    public string Bezeichnung1 { get; set; }

    public string Bezeichnung2 { get; set; }

    public string Bezeichnung3 { get; set; }

    public int FeldNr { get; set; }

    public int GuiId { get; set; }
  }
}
