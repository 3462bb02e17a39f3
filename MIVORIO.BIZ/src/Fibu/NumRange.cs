/*
 * Plain data object for a numbering range, tied to a fiscal year by FiscalYearFID and holding
 * start and current numbers. ToString gives "Code - Name".
 */
using MIVORIO.BIZ.Fibu.API;

namespace MIVORIO.BIZ.Fibu
{
  public class NumRange : INumRange
  {
    public int ID { get; set; }
    public string Code { get; set; }
    public int CurrNum { get; set; }
    public int FiscalYearFID { get; set; }
    public bool IsDefault { get; set; }
    public string Name { get; set; }
    public int StartNum { get; set; }
    public override string ToString()
    {
      return Code + " - " + Name;
    }
  }
}
