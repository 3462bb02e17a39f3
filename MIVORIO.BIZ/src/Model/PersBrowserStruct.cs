/*
 * Flattens one employee into a single row of display values: identity (key_mitarbeiter, PersNr,
 * Name, Vorname), position data, and lookups stored once per language with the DE, FR, EN and IT
 * suffixes instead of as keys. Code that shows the row has to pick the suffix for the current
 * language; nothing here chooses one. The row also carries a BerechnungsStatusItem and a set of
 * numbered, nullable SalaerFeld amounts.
 */
using System;

namespace MIVORIO.BIZ.Model
{
    /// <summary>
    /// There is no constructor and no logic; each member is an auto-property holding exactly what
    /// the filling code assigns.
    /// </summary>
    public class PersBrowserStruct
    {
        public int key_mitarbeiter { get; set; }

        /// <summary>
        /// IsTemplate, Aktiv and AhvGemeldet are non-nullable bools, so a row that never sets them
        /// reads as false.
        /// </summary>
        public bool IsTemplate { get; set; }

        public bool Aktiv { get; set; }

        public int? FK_Stelle_Key { get; set; }

        public bool AhvGemeldet { get; set; }

        public string PersNr { get; set; }

        public string Name { get; set; }

        public string Vorname { get; set; }

        public DateTime? GebDatum { get; set; }

        public string Kuerzel { get; set; }

        public string Geschlecht { get; set; }

        public string AbteilungDE { get; set; }

        public string AbteilungFR { get; set; }

        public string AbteilungEN { get; set; }

        public string AbteilungIT { get; set; }

        public string Ort { get; set; }

        public string PLZ { get; set; }

        public string SozialversNummer { get; set; }

        /// <summary>
        /// The raw nullable keys FkLohncode and Lohnstatus travel next to the four translated
        /// Lohncode strings, so a row carries both the key and its texts.
        /// </summary>
        public int? FkLohncode { get; set; }

        public int? Lohnstatus { get; set; }

        public string LohncodeDE { get; set; }
        public string LohncodeFR { get; set; }
        public string LohncodeEN { get; set; }
        public string LohncodeIT { get; set; }

        public string AufenthaltsbewilligungDE { get; set; }
        public string AufenthaltsbewilligungFR { get; set; }
        public string AufenthaltsbewilligungEN { get; set; }
        public string AufenthaltsbewilligungIT { get; set; }

        /// <summary>
        /// Both ends of this range are nullable and are set independently of the
        /// Aufenthaltsbewilligung text columns.
        /// </summary>
        public DateTime? AufenthaltsbewilligungFrom { get; set; }
        public DateTime? AufenthaltsbewilligungTo { get; set; }

        public string FunktionDE { get; set; }
        public string FunktionFR { get; set; }
        public string FunktionIT { get; set; }
        public string FunktionEN { get; set; }

        public string KstDE { get; set; }
        public string KstFR { get; set; }
        public string KstIT { get; set; }
        public string KstEN { get; set; }

        public string QstAbzugDE { get; set; }
        public string QstAbzugFR { get; set; }
        public string QstAbzugIT { get; set; }
        public string QstAbzugEN { get; set; }

        /// <summary>
        /// This is the only member of a non-primitive type in the row.
        /// </summary>
        public BIZ.Service.BerechnungsStatusItem BerechnungsStatusItem { get; set; }


        /// <summary>
        /// The Wohnort fields hold the address as plain strings, separate from the Ort and PLZ
        /// members above.
        /// </summary>
        public string WohnortStrasse { get; set; }
        public string WohnortPlz { get; set; }
        public string WohnortOrt { get; set; }
        public string WohnortHausNr { get; set; }
        public string TelIntern { get; set; }

        public string TelMobile { get; set; }

        public string EMailBetrieb { get; set; }

        public string EMailPrivat { get; set; }

        public int? FK_Zivilstand { get; set; }

        public DateTime? Stelle_Austritt { get; set; }
        public DateTime? Stelle_Eintritt { get; set; }
        public double? Stelle_Pensum { get; set; }

        public string EinstufungDE { get; set; }
        public string EinstufungFR { get; set; }
        public string EinstufungEN { get; set; }
        public string EinstufungIT { get; set; }

        /// <summary>
        /// The SalaerFeld numbers are not consecutive (1, 4, 5, 11 to 20, 39, 40); only these slots
        /// exist, so another field number needs its own property.
        /// </summary>
        public double? SalaerFeld1 { get; set; }
        public double? SalaerFeld4 { get; set; }
        public double? SalaerFeld5 { get; set; }
        public double? SalaerFeld39 { get; set; }
        public double? SalaerFeld40 { get; set; }
        public double? SalaerFeld11 { get; set; }
        public double? SalaerFeld12 { get; set; }
        public double? SalaerFeld13 { get; set; }
        public double? SalaerFeld14 { get; set; }
        public double? SalaerFeld15 { get; set; }
        public double? SalaerFeld16 { get; set; }
        public double? SalaerFeld17 { get; set; }
        public double? SalaerFeld18 { get; set; }
        public double? SalaerFeld19 { get; set; }
        public double? SalaerFeld20 { get; set; }

        public int? Fk_Fak { get; set; }

        /// <summary>
        /// The nationality: its ISO code and its name in the four languages.
        /// </summary>
        public string CountryIso { get; set; }
        public string CountryDE { get; set; }
        public string CountryFR { get; set; }
        public string CountryIT { get; set; }
        public string CountryEN { get; set; }

        public override string ToString()
        {
            // Prints the key, PersNr, Name and Vorname, e.g. "Pers[Id:42, PersNr:A1, Name:X,
            // Vorname:Y]".
            return string.Format("Pers[Id:{0}, PersNr:{1}, Name:{2}, Vorname:{3}]", key_mitarbeiter, PersNr, Name, Vorname);
        }
    }
}
