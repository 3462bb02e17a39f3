/*
 * Plain data classes that hold one company's personnel master data for a report. A Company owns a
 * list of Employee records, and each employee brings together addresses, children, a partner, an
 * emergency contact, a position with its statistics, payout entries and wage codes linked to
 * insurances. The types carry only two pieces of logic: Company sets each employee's Parent
 * back-reference when a deserializer calls its callback, and Employee.WohnsitzOrt picks one
 * address out of Adressen by its type code. PersonalstammModel wraps the Company tree with an id
 * and a creation time for the IReportDataModel contract.
 */
using Commons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Commons.API.Model.Reports;

namespace Payroll.DataAccess.Reports.DataProviders.Personalstamm.Model
{
    /// <summary>
    /// Postal address reused by employees, partners, emergency contacts, positions and insurances.
    /// Employee.WohnsitzOrt matches against Typ, and a null Typ never matches because the lifted
    /// comparison with 2 is false.
    /// </summary>
    public class Adresse
    {
        public string Zusatz { get; set; }
        public string Strasse { get; set; }
        public string PLZ { get; set; }
        public string Ort { get; set; }
        public string GemeindeNr { get; set; }
        public string Kanton { get; set; }
        public string Land { get; set; }
        public string TelefonPrivat { get; set; }
        public string HouseNr { get; set; }
        public int? Typ { get; set; }
    }



    /// <summary>
    /// One payout instruction of an employee, who holds a list of them. The ZeitlichBegrenztVon/Bis
    /// pair is nullable, so an open bound stays null rather than a sentinel date.
    /// </summary>
    public class Auszahlung
    {
        public string Zahlungstyp { get; set; }
        public DateTime? AuszahlungVon { get; set; }
        public string Clearing { get; set; }
        public string IBAN { get; set; }
        public string Salärzahlung { get; set; }
        public int? Lohnart { get; set; }
        public DateTime? ZeitlichBegrenztVon { get; set; }
        public DateTime? ZeitlichBegrenztBis { get; set; }
        public string AndereZahlungsempfänger { get; set; }
        public string Aufteilung { get; set; }
        public string Auszahlungsart { get; set; }
    }

    /// <summary>
    /// One child of an employee. Geburtsdatum is not nullable, so an unset birth date reads as
    /// DateTime.MinValue, unlike the nullable allowance dates below it.
    /// </summary>
    public class Kinder
    {
        public string Name { get; set; }
        public string Vorname { get; set; }
        public DateTime Geburtsdatum { get; set; }
        public string Geschlecht { get; set; }
        public string SozialVersNr { get; set; }
        public string KiZuBerechtigt { get; set; }
        public DateTime? KizuBis { get; set; }
        public string Ausbildungzulagen { get; set; }
        public DateTime? AusbildungzulagenVon { get; set; }
        public DateTime? AusbildungzulagenBis { get; set; }
    }

    /// <summary>
    /// Emergency contact; it carries both a Strasse string and a full Adresse, and nothing here
    /// keeps the two in sync.
    /// </summary>
    public class NotfallAdresse
    {
        public string Anrede { get; set; }
        public string Verwandschaftsgrad { get; set; }
        public string Name { get; set; }
        public string Vorname { get; set; }
        public string Strasse { get; set; }
        public Adresse Adresse { get; set; }
        public string Telefon { get; set; }
        public string Mobile { get; set; }
    }

    /// <summary>
    /// Like NotfallAdresse, it has a separate Strasse next to Adresse, and BeschäftigungsOrt is a
    /// second, independent Adresse instance.
    /// </summary>
    public class Partner
    {

        public string Anrede { get; set; }

        public string Name { get; set; }
        public string Vorname { get; set; }
        public DateTime? Geburtsdatum { get; set; }
        public string Geschlecht { get; set; }
        public string SozialVersNr { get; set; }
        public Adresse Adresse { get; set; }
        public string Strasse { get; set; }
        public string Konfession { get; set; }
        public string Nationalität { get; set; }
        public string Rentebezüger { get; set; }
        public string Erwerbstätig { get; set; }
        public string Hauptbeschäftigung { get; set; }
        public DateTime? BeschäftigungVon { get; set; }
        public DateTime? BeschäftigungBis { get; set; }
        public DateTime? RenteVon { get; set; }
        public DateTime? RenteBis { get; set; }
        public Adresse BeschäftigungsOrt { get; set; }
        public string Arbeitgeber { get; set; }
        public string Telefon { get; set; }
        public string Mobile { get; set; }
    }

    /// <summary>
    /// The nullable numbers (Pensum, Wochenstunden, Lektionen) tell "not set" apart from zero,
    /// while GrundLohn and FerienAnspruch are plain doubles and read 0 when never assigned.
    /// </summary>
    public class Stelle
    {
        public string Bezeichnung { get; set; }
        public string Funktion { get; set; }
        public string Abteilung { get; set; }
        public string HierEinstufung { get; set; }
        public DateTime? Von { get; set; }
        public DateTime? Bis { get; set; }
        public double? Pensum { get; set; }
        public double? Wochenstunden { get; set; }
        public double? Lektionen { get; set; }
        public string BUR { get; set; }
        public Adresse Arbeitsort { get; set; }
        public string Lohnstatus { get; set; }
        public string LohnzahlungenProJahr { get; set; }
        public string Anstellungsstatus { get; set; }
        public string FARBeitrag { get; set; }
        public string Parifond { get; set; }
        public string Feriengeld { get; set; }
        public string Feiertagentschädigung { get; set; }
        public string Monatslohn13 { get; set; }
        public string AuszahlungMonatslohn13 { get; set; }
        public string RückstellungMonatslohn13 { get; set; }
        public string AutomLohnfortZahlung { get; set; }
        public string WorkingType { get; set; }
        public string Lohnzahlung { get; set; }
        /// <summary>
        /// Separate object that stays null until something assigns it, so readers must check it
        /// before use.
        /// </summary>
        public Statistic Statistic { get; set; }
        public double GrundLohn { get; set; }
        public double FerienAnspruch { get; set; }
        public string Lohnvereinbarung { get; set; }
        public string Ausbildung { get; set; }
        public string Arbeitsvertrag { get; set; }
        public string BeruflicheStellung { get; set; }
    }

    /// <summary>
    /// The wage statistics data of a position (written from PersonalstammDevExpressModelBuilder, which fills it): the
    /// enum values as text in the report language and the wage component flags.
    /// </summary>
    public class Statistic
    {
        public string Lohnvereinbarung { get; set; }
        public string Lohnart { get; set; }
        public string Ausbildung { get; set; }
        public string BeruflicheStellung { get; set; }
        public string Vertragsart { get; set; }
        public bool Monatslohn { get; set; }
        /// <summary>
        /// C# identifiers cannot start with a digit, hence the underscore before 13Monatslohn and
        /// 14Monatslohn.
        /// </summary>
        public bool _13Monatslohn { get; set; }
        public bool _14Monatslohn { get; set; }
        public bool Stdlohn { get; set; }
        public bool FeiertagsEntsch { get; set; }
        public bool FerienVergütung { get; set; }
        public bool WeitereLohnbestandsteile { get; set; }
        public bool VerliehenesPersonal { get; set; }
        public bool StammPersonal { get; set; }
        public string Bezeichnung { get; set; }
        public string Profiling { get; set; }
    }

    /// <summary>
    /// Insurance reached through a Lohncode. The numbered Bezeichnung and VersNr properties are
    /// separate slots next to the unnumbered ones, and no code here ties one to another.
    /// </summary>
    public class Versicherung
    {
        public string Typ { get; set; }
        public string Bezeichnung { get; set; }
        public string Bezeichnung0 { get; set; }
        public string Bezeichnung1 { get; set; }
        public string Bezeichnung2 { get; set; }
        public string Bezeichnung3 { get; set; }
        public string VersNr1 { get; set; }
        public string VersNr2 { get; set; }
        public string VersNr3 { get; set; }
        public string VersNr4 { get; set; }
        public Adresse Adresse { get; set; }
        public string PoliceNr { get; set; }
        public string VersNr { get; set; }
        public string PoliceAbrNr { get; set; }
        public string UID { get; set; }
    }

    /// <summary>
    /// XmlRoot names the root element Company, and each Employee is written as an Employee element
    /// inside an Employees element.
    /// </summary>
    [XmlRoot("Company")]
    public class Company : IDeserializationCallback
    {
        /// <summary>
        /// Starts as an empty list, so a fresh instance can take employees, and OnDeserialization
        /// can be reached, without a null check.
        /// </summary>
        [XmlArray("Employees")]
        [XmlArrayItem(typeof(Employee), ElementName = "Employee")]
        public List<Employee> Employees { get; set; } = new List<Employee>();
        
        public string Caption { get; set; }
        public string Address { get; set; }

        /// <summary>
        /// Explicit interface implementation, so it runs only through IDeserializationCallback, not
        /// as a public member. It gives every employee a Parent reference back to this company;
        /// with a null or empty list it does nothing.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            if (Employees.IsNotNullOrEmpty())
            {
                Employees.ForEach(c => { c.Parent = this; });
            }
        }
    }

    public class Employee
    {
        /// <summary>
        /// XmlIgnore keeps the back-reference out of XML output, where employee to company to
        /// employee would form a cycle. It is set only by assignment or by Company's
        /// deserialization callback.
        /// </summary>
        [XmlIgnore]
        public Company Parent { get; set; }

        public string Name { get; set; }
        public string Vorname { get; set; }
        public string Kürzel { get; set; }
        public DateTime? Geburtsdatum { get; set; }
        public string Geschlecht { get; set; }
        public string SozialVersNr { get; set; }
        public string Anrede { get; set; }
        public string Titel { get; set; }
        public string PersNr { get; set; }
        public string TelefonIntern { get; set; }
        public List<Adresse> Adressen { get; set; }
        public Adresse Heimatort { get; set; }
        public string Nationalität { get; set; }
        public string Zivilstand { get; set; }
        public DateTime? ZivilstandAb { get; set; }
        public string Konfession { get; set; }
        public string Korrespondenzsprache { get; set; }
        public string Muttersprache { get; set; }
        public string TelefonMobile { get; set; }
        public string Alleinerziehend { get; set; }
        public string Konkubinat { get; set; }
        public string KonkubinatArt { get; set; }
        public string EMailPrivat { get; set; }
        public string EMailBetrieb { get; set; }
        /// <summary>
        /// Each Lohncode pairs a group and code with an insurance; the employee carries one per
        /// insurance slot, with second slots such as UVGZ2, BVG2 and KTG2.
        /// </summary>
        public Lohncode AHV { get; set; }
        public Lohncode UVG { get; set; }
        public Lohncode UVGZ { get; set; }
        public Lohncode UVGZ2 { get; set; }
        public Lohncode BVG { get; set; }
        public Lohncode BVG2 { get; set; }
        public Lohncode KTG { get; set; }
        public Lohncode KTG2 { get; set; }
        public Lohncode PK { get; set; }
        public Lohncode KK { get; set; }
        public string QstAbzug { get; set; }
        public Adresse QstOrt { get; set; }
        public string QstCode { get; set; }
        public string Rente { get; set; }
        public string Nebenbeschäftigung { get; set; }
        public string Ausweis { get; set; }
        public DateTime? AusweisVon { get; set; }
        public DateTime? AusweisBis { get; set; }
        public string Austrittsgrund { get; set; }
        /// <summary>
        /// Computed on every read, not stored. It returns the first address whose Typ equals 2, or
        /// null when none does; for Typ values [1, 2, 2] it returns the second element. Adressen
        /// must not be null when this is read, because FirstOrDefault throws on a null source.
        /// Being get-only, it is not written by XmlSerializer.
        /// </summary>
        public Adresse WohnsitzOrt => Adressen.FirstOrDefault(x => x.Typ == 2);
        public string Aufenthaltstyp { get; set; }
        public List<Kinder> Kinder { get; set; }
        public Stelle Stelle { get; set; }
        public List<Auszahlung> Auszahlungen { get; set; }
        public Partner Partner { get; set; }
        public NotfallAdresse NotfallAdresse { get; set; }
    }

    /// <summary>
    /// Wage code entry linking a group and code to an optional Versicherung.
    /// </summary>
    public class Lohncode
    {
        public string Gruppe { get; set; }
        public string Code { get; set; }
        public Versicherung Versicherung { get; set; }
    }

    /// <summary>
    /// Report data container: Data holds the Company tree, and Id and CreatedOn identify and date
    /// this instance.
    /// </summary>
    public class PersonalstammModel : IReportDataModel<Company>
    {
        public Company Data { get; set; }
        public string Id { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
