/*
 * One exported record. Whole lists of these are serialized, and a null Stelle fails validation.
 */
namespace ImportExportService.API.Model
{
  public class ImportExportDataItem
  {
    public Person Person { get; set; }
    public Stelle Stelle { get; set; }
  }
}
