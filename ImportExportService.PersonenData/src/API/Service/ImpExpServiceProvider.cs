/*
 * Returns a new PersonenDataExportService on each call, with its format fixed for that instance.
 */
using ImportExportService.API.Definitions;

namespace ImportExportService.API.Service
{
  public static class ImpExpServiceProvider
  {
    public static PersonenDataExportService GetPersonenDataExportService(Format format)
    {
      return new PersonenDataExportService(format);
    }
  }
}
