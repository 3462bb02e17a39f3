/*
 * One address of a Person; Person.Lohnblattadresse picks the first one whose IsLohnblattadresse is
 * set.
 */
namespace ImportExportService.API.Model
{
  public class Adresse
  {
    public bool IsLohnblattadresse { get; set; }
    public string Plz { get; set; }
    public string Ortschaft { get; set; }
    public string Strasse { get; set; }
    public string Zusatzbezeichnung { get; set; }
  }
}
