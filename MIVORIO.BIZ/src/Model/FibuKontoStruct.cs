/*
 * Copies an accounting account record into a flat object. It holds the account number, a remark,
 * four labels, a parent key, level, type and kind, a currency key, activity flags for cost centres
 * and for views 3 and 4, and two external identifiers. It implements IModel<int>, with the account
 * key serving as Id.
 */
using Commons;
using Commons.API.i18n;
using Payroll.Model;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Model {
  public class FibuKontoStruct : I18nBezeichnung, IModel<int> {
    public FibuKontoStruct()
    {}

    public FibuKontoStruct(sal_fibukonto source)
    {
      // The key is read through the record's key object, and the strings are trimmed.
      key_konto = source.key.key_konto;
      fibukontonr = source.fibukontonr.SecureTrim();
      bemerkung = source.bemerkung.SecureTrim();
      Bezeichnung0 = source.bezeichnung0.SecureTrim();
      Bezeichnung1 = source.bezeichnung1.SecureTrim();
      Bezeichnung2 = source.bezeichnung2.SecureTrim();
      Bezeichnung3 = source.bezeichnung3.SecureTrim();
      endstufe = source.endstufe;
      // A record without a currency link gives null; otherwise only the currency key is kept.
      fk_waehrung = source.fk_waehrung != null ? (int?)source.fk_waehrung.key_waehrung : null;
      kontoart = source.kontoart;
      kontotyp = source.kontotyp;
      kstaktiv = source.kstaktiv;
      s3aktiv = source.s3aktiv;
      s4aktiv = source.s4aktiv;
      TopalID = source.TopalID;
      TopalGUID = source.TopalGUID;
      fk_parent = source.fk_parent;
    }

    /// <summary>
    /// Id reads and writes key_konto, so the two always hold the same value.
    /// </summary>
    public int Id {
      get { return key_konto; }
      set { key_konto = value; }
    }

    public int key_konto { get; set; }

    public string fibukontonr { get; set; }

    public string Bezeichnung0 { get; set; }

    public string Bezeichnung1 { get; set; }

    public string Bezeichnung2 { get; set; }

    public string Bezeichnung3 { get; set; }

    public int? fk_parent { get; set; }

    public int? endstufe { get; set; }

    public int? kontotyp { get; set; }

    public int? kontoart { get; set; }

    public int? fk_waehrung { get; set; }

    /// <summary>
    /// fk_mwst is not filled by the constructor and stays null unless a caller sets it.
    /// </summary>
    public int? fk_mwst { get; set; }

    public int? kstaktiv { get; set; }

    public string bemerkung { get; set; }

    public int? s3aktiv { get; set; }

    public int? s4aktiv { get; set; }

    public int? TopalID { get; set; }

    public System.Guid? TopalGUID { get; set; }
  }
}
