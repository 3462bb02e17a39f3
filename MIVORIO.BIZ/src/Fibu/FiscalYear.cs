/*
 * Plain data object for one fiscal year: its period, a separate document date range and a closed
 * flag. ToString shows only Id and Name.
 */
using MIVORIO.BIZ.Fibu.API;
using System;

namespace MIVORIO.BIZ.Fibu
{
  public class FiscalYear : IFiscalYear
  {
    public int Id { get; set; }
    public string Name { get; set; }
    public DateTime DateFrom { get; set; }
    public DateTime DateUntil { get; set; }
    public DateTime DocDateFrom { get; set; }
    public DateTime DocDateUntil { get; set; }
    public bool Closed { get; set; }

    public override string ToString()
    {
      return $"Id:{Id}, Name:{Name}";
    }
  }
}
