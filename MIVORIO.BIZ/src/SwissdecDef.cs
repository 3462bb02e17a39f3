using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System.Linq;

namespace MIVORIO.BIZ
{
  /// <summary>
  /// Looks up configured wage types by definition and column, with fixed defaults for columns left
  /// blank.
  /// </summary>
  public class SwissdecDef
  {
    /// <summary>
    /// returns the lohnart for the given <see cref="LohnartenDef"/>. If the <see cref="LohnartenDef"/>
    /// is configured, the stored lohnart is returned, otherwise a default is returned. 
    /// </summary>
    /// <param name="def"></param>
    /// <returns></returns>
    public static int GetLohnart(Commons.LohnartenDef def, LohnartTyp typ)
    {

      var swissdecDef = new XPCollection<sal_swissdecdef>(XpoDefault.Session)
      {
        Criteria = CriteriaOperator.Parse($"Typ == {(int)def}")
      };
      var item = swissdecDef.FirstOrDefault();
      // An unconfigured definition returns -1; the column defaults below apply only when a row
      // exists but its field is blank.
      if (item != null)
      {
        switch (typ)
        {
          case LohnartTyp.BRUTTO:
            return ExtractField(item.Feld1, 50000);
          case LohnartTyp.NETTO:
            return ExtractField(item.Feld2, 80000);
          case LohnartTyp.AUSZAHLUNGSART:
            return ExtractField(item.Feld3, 80000);
          case LohnartTyp.ABZUGSLOHNART:
            return ExtractField(item.Feld4, 61000);
          default:
            return -1;
        }
      }
      return -1;
    }

    private static int ExtractField(string val, int defaultVal)
    {
      if (string.IsNullOrWhiteSpace(val))
        return defaultVal;
      // Throws FormatException if a non-blank field is not an integer.
      return System.Convert.ToInt32(val);
    }

    /// <summary>
    /// Insurance type as stored in sal_versicherungen.VersTyp (the LohncodePerson code).
    /// </summary>
    public enum VersTyp
    {
      AHV = (int)Commons.LohncodePerson.AHV
    }

    /// <summary>
    /// Column positions of the booking query (Loer.VerbuchungimPersonalstamm), in the order of its
    /// select list.
    /// </summary>
    public enum Feldcode
    {
      fk_persstelle,
      lc_verbuchen_pers,
      verbuchungsformel,
      key_lohnart,
      fk_pers,
      fk_lohnlauf
    }

    public enum LohnartTyp
    {     

      BRUTTO = 1,
      NETTO,
      AUSZAHLUNGSART,
      ABZUGSLOHNART
    }
  }
}
