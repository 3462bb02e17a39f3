/*
 * Json selects the JSON serializer in PersonenDataExportService, and Xml selects XML.
 */
namespace ImportExportService.API.Definitions
{
  public enum Format
  {
    Json,
    Xml
  }
}
