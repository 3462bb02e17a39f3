/*
 * Holds one row of a contribution rate table: a salary band from LohnAb to LohnBis, four rate
 * values AnM, AnW, AgM and AgW, a line number Zeile, a code, and four numbered labels with
 * matching remarks. It can be built from a sal_dynahv database record, whose strings are trimmed,
 * or from an IDynAhv source, whose values are copied unchanged.
 */
using Commons;
using PayrollAdminBIZ.API.Model;

namespace MIVORIO.BIZ.Model {
  public class DynAhvModel {
    public DynAhvModel()
    {}

    /// <summary>
    /// Copies a database record. Every string goes through SecureTrim, while Zeile, the band limits
    /// and the four rates are taken as stored.
    /// </summary>
    public DynAhvModel(sal_dynahv source)
    {
      Id = source.Id;

      Zeile = source.Zeile;
      Code = source.Code.SecureTrim();
      Bezeichnung0 = source.Bezeichnung0.SecureTrim();
      Bemerkung0 = source.Bemerkung0.SecureTrim();
      Bezeichnung1 = source.Bezeichnung1.SecureTrim();
      Bemerkung1 = source.Bemerkung1.SecureTrim();
      Bezeichnung2 = source.Bezeichnung2.SecureTrim();
      Bemerkung2 = source.Bemerkung2.SecureTrim();
      Bezeichnung3 = source.Bezeichnung3.SecureTrim();
      Bemerkung3 = source.Bemerkung3.SecureTrim();
      LohnAb = source.Lohn_ab;
      LohnBis = source.Lohn_bis;
      AnM = source.AN_m;
      AnW = source.AN_w;
      AgM = source.AG_m;
      AgW = source.AG_w;
    }

    /// <summary>
    /// Copies from the IDynAhv interface without trimming, so the strings keep whatever spacing the
    /// source holds.
    /// </summary>
    public DynAhvModel(IDynAhv source)
    {
      // A missing Id becomes 0 through GetValueOrDefault, so this property alone cannot tell a
      // source without an Id from one whose Id is 0.
      Id = source.Id.GetValueOrDefault();

      Zeile = source.Zeile;
      Code = source.Code;
      Bezeichnung0 = source.Bezeichnung0;
      Bezeichnung1 = source.Bezeichnung1;
      Bezeichnung2 = source.Bezeichnung2;
      Bezeichnung3 = source.Bezeichnung3;
      Bemerkung0 = source.Bemerkung0;
      Bemerkung1 = source.Bemerkung1;
      Bemerkung2 = source.Bemerkung2;
      Bemerkung3 = source.Bemerkung3;
      LohnAb = source.LohnAb;
      LohnBis = source.LohnBis;
      AnM = source.AnM;
      AnW = source.AnW;
      AgM = source.AgM;
      AgW = source.AgW;
    }
    public int Id { get; set; }
    public int Zeile { get; set; }
    /// <summary>Row number under the name the payroll calculation uses; reads and writes Zeile.</summary>
    public int Notation { get => Zeile; set => Zeile = value; }
    public string Code { get; set; }
    public string Bezeichnung0 { get; set; }
    public string Bezeichnung1 { get; set; }
    public string Bezeichnung2 { get; set; }
    public string Bezeichnung3 { get; set; }
    public double LohnAb { get; set; }
    public double LohnBis { get; set; }
    public double AnM { get; set; }
    public double AnW { get; set; }
    public double AgM { get; set; }
    public double AgW { get; set; }
    public string Bemerkung0 { get; set; }
    public string Bemerkung1 { get; set; }
    public string Bemerkung2 { get; set; }
    public string Bemerkung3 { get; set; }
  }
}
