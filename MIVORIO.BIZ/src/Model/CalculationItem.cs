/*
 * Holds one payroll calculation line for a wage type within a payroll run: the wage type number,
 * four labels, a unit, a rate and an amount, plus a visibility flag. A caller can set
 * PreviousBetrag, and Difference then compares it with Betrag.
 */
using System;
using Commons;

namespace MIVORIO.BIZ.Model {
  public class CalculationItem {

    public CalculationItem()
    {}

    /// <summary>
    /// Copies every stored value except PreviousBetrag. The copy therefore starts without a
    /// previous amount, and its Difference is null until one is set.
    /// </summary>
    public CalculationItem(CalculationItem source)
    {
      this.Key = source.Key;
      LohnlaufKey = source.LohnlaufKey;
      Loa_Nr = source.Loa_Nr;
      Bezeichnung0 = source.Bezeichnung0;
      Bezeichnung1 = source.Bezeichnung1;
      Bezeichnung2 = source.Bezeichnung2;
      Bezeichnung3 = source.Bezeichnung3;
      Einheit = source.Einheit;
      Ansatz = source.Ansatz;
      Betrag = source.Betrag;
      Unsichtbar = source.Unsichtbar;
    }

    public CalculationItem(sal_jahr source, sal_lohnarten loa, string vorerfassungBezeichnung)
    {
      this.Key = loa.key.Key_Lohnart;
      LohnlaufKey = source.FK_LohnLauf.Id;
      Loa_Nr = loa.Loa_Nr.SecureTrim();
      // When the record refers to a Vorerfassung entry (fk_vorerfassung above 0), all four labels
      // take the single supplied text. With 0 or a negative key, the wage type's own labels are
      // used, trimmed.
      Bezeichnung0 = source.fk_vorerfassung > 0 ? vorerfassungBezeichnung : loa.bezeichnung0.SecureTrim();
      Bezeichnung1 = source.fk_vorerfassung > 0 ? vorerfassungBezeichnung : loa.bezeichnung1.SecureTrim();
      Bezeichnung2 = source.fk_vorerfassung > 0 ? vorerfassungBezeichnung : loa.bezeichnung2.SecureTrim();
      Bezeichnung3 = source.fk_vorerfassung > 0 ? vorerfassungBezeichnung : loa.bezeichnung3.SecureTrim();
      Einheit = source.Einheit;
      Ansatz = source.Ansatz;
      Betrag = source.Betrag;
      Unsichtbar = Convert.ToBoolean(loa.b_unsichtbar);
    }

    public int Key { get; set; }

    public string Loa_Nr { get; set; }

    public string Bezeichnung0 { get; set; }
    public string Bezeichnung1 { get; set; }
    public string Bezeichnung2 { get; set; }
    public string Bezeichnung3 { get; set; }
    public double? Einheit { get; set; }
    public double? Ansatz { get; set; }
    public double? Betrag { get; set; }
    public int LohnlaufKey { get; set; }
    public double? PreviousBetrag { get; set; }

    /// <summary>
    /// Null unless both amounts are present. For example, Betrag 1200 and PreviousBetrag 1000 give
    /// 200, and a drop to 900 gives -100.
    /// </summary>
    public double? Difference {
      get { return (Betrag != null && PreviousBetrag != null) ? Betrag - PreviousBetrag : null; }
    }

    public bool Unsichtbar { get; set; }

    public override string ToString()
    {
      return string.Format("CalculationItem[Key:{0}],Einheit:{1}, Ansatz:{2},Betrag:{3}", Key, this.Einheit, this.Ansatz, this.Betrag);
    }
  }
}
