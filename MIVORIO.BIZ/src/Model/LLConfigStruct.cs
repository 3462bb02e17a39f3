/*
 * Holds one accounting configuration together with data from its payroll run, for display in a
 * tree. Besides the run's dates and markers, it holds the short name and labels of run and
 * configuration, and an Art value that classes the run against the current run and serves as an
 * image index.
 */
using System;
using Commons;
using Commons.API.i18n;

namespace MIVORIO.BIZ.Model {
  public class LLConfigStruct {
    
    public LLConfigStruct() {}

    public LLConfigStruct(sal_fibuconfigbasis source)
    {
      // A null record leaves every property at its default, for example key_config 0,
      // abrechnungsdatum DateTime.MinValue and null texts.
      if (source == null) {
        return;
      }
      key_config = source.key_config;
      // The payroll run is read without a null check, so the record must have one linked.
      abrechnungsdatum = source.fk_lohnlauf.abrechnungsdatum;
      fibudatum = source.fk_lohnlauf.fibudatum;
      // Null fixiert or exportiert values become 0.
      fixiert = source.fixiert.GetValueOrDefault();
      exportiert = source.exportiert.GetValueOrDefault();
      aktiv = source.fk_lohnlauf.aktiv;
      sortkey = source.fk_lohnlauf.sortkey;

      LohnlaufId = source.fk_lohnlauf.key_Lohnlauf;
      // Art reads Lohnlauf.AktuellerLL, so a current run must be available when this constructor
      // runs.
      Art = GetArt(Lohnlauf.AktuellerLL, abrechnungsdatum);
      LLKuerzel = source.fk_lohnlauf.GetKuerzel();
      LLBez = source.fk_lohnlauf.GetBezeichnung();
      FCBez = source.GetBezeichnung();
    }

    // 0 = aktuell/lfd. Monat (grün)
    // 1 = zukünftig (rot)
    // 2 = in Vergangenheit (blau)
    private int GetArt(sal_firmaLohnlaeufe aktuellerLL, DateTime dateTime)
    {
      // A run on the same day as the current run gives 0. Any other date goes on to the comparison
      // below, which gives 1 when the current run's date is earlier and 2 otherwise.
      if (aktuellerLL.abrechnungsdatum.SameDayMonthAndYear(dateTime)) {
        return 0;
      }

      return aktuellerLL.abrechnungsdatum < dateTime ? 1 : 2;
    }

    public int key_config { get; set; }

    public int LohnlaufId { get; set; }

    public DateTime abrechnungsdatum { get; set; }

    // used in tree
    public string year { get { return abrechnungsdatum.Year.ToString(); } }

    public DateTime fibudatum { get; set; }

    public int fixiert { get; set; }

    public int exportiert { get; set; }

    public int aktiv { get; set; }

    public int sortkey { get; set; }

    // used for image index
    public int Art { get; set; }

    // used in tree
    public string LLKuerzel { get; set; }

    // used in tree
    public string LLBez { get; set; }

    // used in tree
    public string FCBez { get; set; }
  }
}
