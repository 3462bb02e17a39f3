/*
 * One value of Stelle.SalärData. Its Stelle is a plain int, not a Stelle object.
 */
namespace ImportExportService.API.Model
{
  public class SalärDataItem
  {
    public double Value { get; set; }
    public int SortKey { get; set; }
    public int Stelle { get; set; }
  }
}
