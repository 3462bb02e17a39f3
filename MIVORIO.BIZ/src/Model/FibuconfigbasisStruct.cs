/*
 * Flat copy of a sal_fibuconfigbasis accounting configuration for one company. It holds four
 * labels, a validity window from Von to Bis, the linked payroll run, visibility and distribution
 * settings, two views (sicht3 and sicht4), each with an active flag, a choice and a formula, fixed
 * and exported markers with an export date, the rounding precision and the buchungskreis. Linked
 * objects are reduced to their integer keys.
 */
using System;
using Commons;
using Commons.API.i18n;
using MIVORIO.BIZ.Model.API;

namespace MIVORIO.BIZ.Model {
  public class FibuconfigbasisStruct : I18nBezeichnung {

    public FibuconfigbasisStruct()
    {}

    public FibuconfigbasisStruct(sal_fibuconfigbasis sm)
    {
      Bezeichnung0 = sm.Bezeichnung0.SecureTrim();
      Bezeichnung1 = sm.Bezeichnung1.SecureTrim();
      Bezeichnung2 = sm.Bezeichnung2.SecureTrim();
      Bezeichnung3 = sm.Bezeichnung3.SecureTrim();
      Bis = sm.Bis;
      buchungskreis = sm.buchungskreis;
      exportdatum = sm.exportdatum;
      // The nullable flags are copied without conversion, so a null flag stays null instead of
      // becoming 0.
      exportiert = sm.exportiert;
      fixiert = sm.fixiert;
      // The company is read through the linked object without a null check, so the record must
      // have a company.
      fk_firma = sm.fk_firma.key_firma;
      fk_lohndurchlaufkto = sm.fk_lohndurchlaufkto;
      // A configuration without a payroll run is allowed and gives a null fk_lohnlauf.
      fk_lohnlauf = sm.fk_lohnlauf != null ? (int?)sm.fk_lohnlauf.key_Lohnlauf : null;
      key_config = sm.key_config;
      kstverteilung_100 = sm.kstverteilung_100;
      lohncode_org = sm.lohncode_org;
      organisationdef_visible = sm.organisationdef_visible;
      RundungGenauigkeit = sm.RundungGenauigkeit;
      sicht3_aktiv = sm.sicht3_aktiv;
      sicht3_formel = sm.sicht3_formel;
      sicht3_wahl = sm.sicht3_wahl;
      sicht4_aktiv = sm.sicht4_aktiv;
      sicht4_formel = sm.sicht4_formel;
      sicht4_wahl = sm.sicht4_wahl;
      stammkst_zwingend = sm.stammkst_zwingend;
      stellendef_visible = sm.stellendef_visible;
      techverteilschluessel = sm.techverteilschluessel;
      Von = sm.Von;
    }

    public int key_config { get; set; }

    public int fk_firma { get; set; }

    public string Bezeichnung0 { get; set; }

    public string Bezeichnung1 { get; set; }

    public string Bezeichnung2 { get; set; }

    public string Bezeichnung3 { get; set; }

    public int lohncode_org { get; set; }

    public DateTime? Von { get; set; }

    public DateTime? Bis { get; set; }

    public int? fk_lohnlauf { get; set; }

    public int? organisationdef_visible { get; set; }

    public int? stellendef_visible { get; set; }

    public int? fk_lohndurchlaufkto { get; set; }

    public int? stammkst_zwingend { get; set; }

    public int? techverteilschluessel { get; set; }

    public int? sicht3_aktiv { get; set; }

    public int? sicht3_wahl { get; set; }

    public string sicht3_formel { get; set; }

    public int? sicht4_aktiv { get; set; }

    public int? sicht4_wahl { get; set; }

    public string sicht4_formel { get; set; }

    public int? fixiert { get; set; }

    public int? exportiert { get; set; }

    /// <summary>
    /// fk_gueltigablohnlauf is not filled by the record constructor and stays null unless a caller
    /// sets it.
    /// </summary>
    public int? fk_gueltigablohnlauf { get; set; }

    public int? kstverteilung_100 { get; set; }

    public DateTime? exportdatum { get; set; }

    public double RundungGenauigkeit { get; set; }

    public string buchungskreis { get; set; }
  }
}
