/*
 * Holds one company payout account: its number, institute, payout type, optional accounting,
 * clearing and currency keys, sort order, validity dates and insert stamp.
 */
using System;

namespace MIVORIO.BIZ.Model {

  /// <summary>
  /// Sets kontoid, fk_firma and auszahlungstyp to -1. This lets an empty entry be told apart from a
  /// plain new FirmakontoStruct, whose keys default to 0.
  /// </summary>
  public class FirmakontoStructEmpty : FirmakontoStruct {
    public FirmakontoStructEmpty()
    {
      kontoid = -1;
      fk_firma = -1;
      auszahlungstyp = -1;
    }
  }

  public class FirmakontoStruct {
    public int kontoid { get; set; }

    public int fk_firma { get; set; }

    public int auszahlungstyp { get; set; }

    public string kontonr { get; set; }

    public int? fk_fibu { get; set; }

    public int? fk_clearing { get; set; }

    public int? fk_waehrung { get; set; }

    public string Institut { get; set; }

    public int sortorder { get; set; }

    public DateTime? fromdate { get; set; }

    public DateTime? todate { get; set; }

    public DateTime? insertdate { get; set; }

    public string insertuser { get; set; }

    public string insertmachine { get; set; }
  }
}
