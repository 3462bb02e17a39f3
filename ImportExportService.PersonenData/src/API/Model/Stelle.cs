/*
 * Stelle part of an export item. Every number and date is nullable; only the two flags are plain
 * bools and default to false.
 */
using System;
using System.Collections.Generic;

namespace ImportExportService.API.Model
{
  public class Stelle
  {
    public bool Aktiv { get; set; }
    public bool Gesperrt { get; set; }
    public double? AnzahlLektionen { get; set; }
    public double? Pensum { get; set; }
    public double? Wochenstunden { get; set; }
    public DateTime? Eintritt { get; set; }
    public DateTime? Austritt { get; set; }
    public int? Lohnstatus { get; set; }
    public List<SalärDataItem> SalärData { get; set; }
  }
}
