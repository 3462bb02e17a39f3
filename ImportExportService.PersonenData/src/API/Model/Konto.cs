/*
 * Account data of an Auszahlung. All fields are strings, so numbers keep their leading zeros.
 */
namespace ImportExportService.API.Model
{
  public class Konto
  {
    public string Ortschaft { get; set; }
    public string BcNummer { get; set; }
    public string KontoNr { get; set; }
    public string Clearing { get; set; }
  }
}
