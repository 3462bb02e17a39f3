/*
 * Holds the person part of an ImportExportDataItem as plain settable properties.
 * PersonDataValidator requires Name, Vorname, Geburtsdatum and a Lohnblattadresse. It names errors
 * by PersNr, or by name and birth date when PersNr is empty. The three lists start as null; with a
 * null Adressen, Lohnblattadresse gives null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace ImportExportService.API.Model
{
  public class Person
  {
    public string PersNr { get; set; }
    public string Vorname { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// When both this and PersNr are missing, the validator's error source ends in an empty date
    /// part, for example "A_B_".
    /// </summary>
    public DateTime? Geburtsdatum { get; set; }
    public string AHVNr { get; set; }
    public bool Alleinerziehend { get; set; }
    public int? Anrede { get; set; }
    public int? Titel { get; set; }
    public string FakKanton { get; set; }
    public string EmailBetrieb { get; set; }
    public string EmailPrivat { get; set; }
    public string Heimatort { get; set; }
    public string HeimatortPlz { get; set; }
    public string HeimatLand { get; set; }
    public int? Konfession { get; set; }
    public int? Konkubinat { get; set; }
    public int? KorrespondenzSprache { get; set; }
    public int? Muttersprache { get; set; }
    public string Kürzel { get; set; }
    public string Mobile { get; set; }
    public string Nationalität { get; set; }
    public string Tel { get; set; }
    public int? Zivilstand { get; set; }
    public DateTime? ZivstandGültigAb { get; set; }
    /// <summary>
    /// None of the lists is initialised, so code that reads them must allow for null.
    /// </summary>
    public List<Kind> Kinder { get; set; }
    public List<Auszahlung> Auszahlungen { get; set; }
    public List<Adresse> Adressen { get; set; }

    /// <summary>
    /// The first address flagged as pay-slip address, shown in the grid; not written to the export.
    /// </summary>
    [JsonIgnore]
    public Adresse Lohnblattadresse => Adressen?.FirstOrDefault(x => x.IsLohnblattadresse);
  }
}
