/*
 * One entry of Person.Kinder. Geburtsdatum is not nullable, so an unset value stays
 * DateTime.MinValue, while the other dates are nullable. Nothing here ties each Has or Is flag to
 * its matching date.
 */
using System;

namespace ImportExportService.API.Model
{
  public class Kind
  {
    public string Name { get; set; }
    public string Vorname { get; set; }
    public string AhvNr { get; set; }
    public DateTime Geburtsdatum { get; set; }
    public DateTime? AusbildungszulagenVon { get; set; }
    public DateTime? AusbildungszulagenBis { get; set; }
    public DateTime? KinderzulagenBis { get; set; }
    public DateTime? QstRelevantBis { get; set; }
    public bool HasAusbildungszulagen { get; set; }
    public bool HasKinderzulagen { get; set; }
    public bool IsQstRelevant { get; set; }
    public bool Maennlich { get; set; }
    public int SortKey { get; set; }
  }
}
