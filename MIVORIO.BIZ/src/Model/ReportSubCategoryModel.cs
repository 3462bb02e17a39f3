/*
 * Report subcategory with four label variants, Bezeichnung0 to Bezeichnung3, and a numeric Type,
 * filled either through its setters or from a sal_repsubcategory row.
 */
using Commons;
using Commons.API.i18n;

namespace MIVORIO.BIZ.Model
{
  public class ReportSubCategoryModel : I18nBezeichnung
  {
    public ReportSubCategoryModel ()
    {
    }

    /// <summary>
    /// Copies SalRepsubcategoryId into KeyReportSubCategory and passes each label through
    /// SecureTrim, while Type is taken unchanged. A null source throws on the first read.
    /// </summary>
    public ReportSubCategoryModel (MIVORIO.BIZ.Mdo.sal_repsubcategory source)
    {
      KeyReportSubCategory = source.SalRepsubcategoryId;
      Bezeichnung0 = source.Bezeichnung0.SecureTrim();
      Bezeichnung1 = source.Bezeichnung1.SecureTrim();
      Bezeichnung2 = source.Bezeichnung2.SecureTrim();
      Bezeichnung3 = source.Bezeichnung3.SecureTrim();
      Type = source.Type;
    }

    public int KeyReportSubCategory { get; set; }
    public string Bezeichnung0 { get; set; }
    public string Bezeichnung1 { get; set; }
    public string Bezeichnung2 { get; set; }
    public string Bezeichnung3 { get; set; }
    public int Type { get; set; }

    public override string ToString()
    {
      return $"ReportSubCategoryModel[key:{KeyReportSubCategory}, Type:'{Type}', Bezeichnung0:'{Bezeichnung0}']";
    }
  }
}
