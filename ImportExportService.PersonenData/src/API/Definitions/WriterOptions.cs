/*
 * Path of the file that the export overwrites and names as the source of an error.
 */
namespace ImportExportService.API.Definitions
{
  public class WriterOptions
  {
    public string File { get; set; }
  }
}
