using System.Collections.Generic;
using Commons;
using ImportExportService.API.Model;

namespace ImportExportService.PersonenData
{
  /// <summary>
  /// Checks one export item. Each error's Source is the key the exporter's grid matches rows by:
  /// the PersNr, or "Name_Vorname_dd.MM.yyyy" without one.
  /// </summary>
  public class PersonDataValidator
  {
    public List<IErrorLog> Validate(ImportExportDataItem item)
    {
      var errors = new List<IErrorLog>();
      var p = item.Person;
      var source = p.PersNr.IsNotNullOrEmpty() ? p.PersNr : string.Format("{0}_{1}_{2:dd.MM.yyyy}", p.Name, p.Vorname, p.Geburtsdatum);
      if (p.Name.IsNullOrEmpty() || p.Vorname.IsNullOrEmpty()) errors.Add(new ErrorLog("Name oder Vorname fehlt") { Source = source });
      if (p.Geburtsdatum == null) errors.Add(new ErrorLog("Geburtsdatum fehlt") { Source = source });
      if (p.Lohnblattadresse == null) errors.Add(new ErrorLog("Keine Lohnblattadresse") { Source = source });
      if (item.Stelle == null) errors.Add(new ErrorLog("Keine Stelle") { Source = source });
      return errors;
    }
  }
}
