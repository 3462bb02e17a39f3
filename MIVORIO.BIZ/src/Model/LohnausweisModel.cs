/*
 * Holds the salary certificate settings for one MitarbeiterStelleKey, or the company standard when
 * that key equals FIRMA_STD. These include flags, approvals, amounts and free texts, each text
 * with FR, IT and EN variants. Each approval is a KantonGenehmigung with a canton key and a date.
 * AnteilAussendienst bundles a share, its type and its own approval.
 */
using System;
using System.Collections.Generic;
using Commons;
using Payroll.Model;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Model
{
  public class LohnausweisModel : ModelBase<int>
  {
    /// <summary>
    /// Key value that marks the company standard. It is also the default of MitarbeiterStelleKey,
    /// so a new model counts as the company standard until a key is assigned.
    /// </summary>
    public static int FIRMA_STD = -1;

    /// <summary>
    /// Id is an alias for MitarbeiterStelleKey. Assigning Id therefore also decides whether
    /// IsFirmaStandard is true.
    /// </summary>
    public override int Id
    {

      get { return MitarbeiterStelleKey; }

      set { MitarbeiterStelleKey = value; }
    }

    public int MitarbeiterStelleKey { get; set; } = -1;

    public bool IsFirmaStandard { get { return MitarbeiterStelleKey == FIRMA_STD; } }

    public LohnausweisTyp LohnausweisTyp { get; set; }

    public bool F_UnentBefoerderung { get; set; }

    public bool G_Kantinenverpflegung { get; set; }

    public bool Rz52eingehalten { get; set; }

    public string GehaltNebenleistungen { get; set; }
    public string GehaltNebenleistungenFR { get; set; }
    public string GehaltNebenleistungenIT { get; set; }
    public string GehaltNebenleistungenEN { get; set; }

    public KantonGenehmigung SpesenReglementGenehmigung { get; set; }

    public KantonGenehmigung ExpatriateGenehmigung { get; set; }
    
    public KantonGenehmigung MitarbBeteilugungGenehmigung { get; set; }

    /// <summary>
    /// The list starts as null, so a caller must create it before adding entries.
    /// </summary>
    public List<MitBeteiligungOhneStEinkommen> MitBeteiligungOhneStEinkommen { get; set; }

    public double? UmzugsKostenDurchAG { get; set; }

    public double? KiZuKostenDurchAusgleichkasse { get; set; }

    public bool PrivatAnteilGeschAutoBezahlt { get; set; }

    public bool PrivatAnteilGeschAutoAbzuklären { get; set; }

    public AnteilAussendienst AnteilAussendienst { get; set; }

    public string Bemerkungen { get; set; }

    public string BemerkungenFR { get; set; }

    public string BemerkungenIT { get; set; }

    public string BemerkungenEN { get; set; }

    public bool ContinuedProvisionOfSalary { get; set; }
    public string cpslastname { get; set; }
    public string cpsfirstname { get; set; }
    public string cpsstreet { get; set; }
    public string cpspostalcode { get; set; }
    public string cpscity { get; set; }
    public string cpscountry { get; set; }
  }

  /// <summary>
  /// A plain pair of canton key and date. Unset, the key is 0 and the date is DateTime.MinValue.
  /// </summary>
  public class KantonGenehmigung {
    public int KantonKey { get; set; }
    public DateTime Date { get; set; }
  }

  public class AnteilAussendienst {
    public double? Anteil { get; set; }
    public AnteilAussenDienstTyp AnteilAussenDienstTyp { get; set; }
    public KantonGenehmigung KantonGenehmigung { get; set; }
  }
}
