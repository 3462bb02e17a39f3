/*
 * One entry of Person.Auszahlungen with its Konto. Priorität is the only non-nullable field, so it
 * is 0 when unset.
 */
namespace ImportExportService.API.Model
{
  public class Auszahlung
  {
    public int? Auszahlungsart { get; set; }
    public double? Betrag { get; set; }
    public int? DtaArt { get; set; }
    public int? Gutschrift { get; set; }
    public int? KontoArt { get; set; }
    public int Priorität { get; set; }
    public Konto Konto { get; set; }
  }
}
