using System;
using System.Collections.Generic;
using System.IO;
using Commons;
using ImportExportService.API.Definitions;
using ImportExportService.API.Model;
using MIVORIO.BIZ.DeSerializer;

namespace ImportExportService.API.Service
{
  /// <summary>
  /// Writes the export items to one file, as JSON or XML, through the payroll serializers. A failed
  /// write is returned as an error with the file name as source.
  /// </summary>
  public class PersonenDataExportService
  {
    private readonly Format _format;

    public PersonenDataExportService(Format format)
    {
      _format = format;
    }

    public bool Export(WriterOptions options, List<ImportExportDataItem> data, out List<IErrorLog> errors)
    {
      errors = new List<IErrorLog>();
      var type = _format == Format.Json ? StringDeSerializerFactory.SerializerType.JSON : StringDeSerializerFactory.SerializerType.XML;
      try
      {
        File.WriteAllText(options.File, StringDeSerializerFactory.Create<List<ImportExportDataItem>>(type).Serialize(data));
        return true;
      }
      catch (Exception ex)
      {
        errors.Add(new ErrorLog(ex.Message) { Source = options.File });
        return false;
      }
    }
  }
}
