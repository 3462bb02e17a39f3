/*
 * Holds one result row of GetMitarbeiterCall, filled by position rather than by name: the i-th
 * property, in metadata order, takes the i-th SELECT column. The property list therefore mirrors
 * the SELECT list one to one. Inserting, removing or reordering a property without the same change
 * to the query shifts every later value.
 */
using System;

namespace Payroll.DataAccess.Reports
{
    /// <summary>
    /// One row of the employee query (GetMitarbeiterCall): each property holds the column of its
    /// name, null where a joined row is missing.
    /// </summary>
    public class GetMitarbeiterResultRow
    {
        /// <summary>
        /// mitKey and isTemplate are the only value types here that are not nullable, so a null
        /// column leaves them at 0.
        /// </summary>
        public int mitKey { get; set; }
        public int isTemplate { get; set; }
        public string persNr { get; set; }
        public string sozialVersNr { get; set; }
        public string name { get; set; }
        public string vorname { get; set; }
        public DateTime? gebDatum { get; set; }
        public string kuerzel { get; set; }
        public string geschlecht { get; set; }
        /// <summary>
        /// The groups ending DE, FR, IT, EN come from bezeichnung0 to bezeichnung3, in that order.
        /// </summary>
        public string abteilungDE { get; set; }
        public string abteilungFR { get; set; }
        public string abteilungIT { get; set; }
        public string abteilungEN { get; set; }
        /// <summary>
        /// ort and plz are the place of the latest BUR location; wohnortPlz and wohnortOrt are
        /// those of the residence address.
        /// </summary>
        public string ort { get; set; }
        public string plz { get; set; }
        public int? fkLohncode { get; set; }
        public int? lohncodenr { get; set; }
        public string lohncodeDE { get; set; }
        public string lohncodeFR { get; set; }
        public string lohncodeIT { get; set; }
        public string lohncodeEN { get; set; }
        public int? stelleKey { get; set; }
        public int? ausweis { get; set; }
        public DateTime? AusweisVon { get; set; }
        public DateTime? AusweisBis { get; set; }
        public string funktionDE { get; set; }
        public string funktionFR { get; set; }
        public string funktionIT { get; set; }
        public string funktionEN { get; set; }
        public string kstDE { get; set; }
        public string kstFR { get; set; }
        public string kstIT { get; set; }
        public string kstEN { get; set; }
        public string qstAbzugDE { get; set; }
        public string qstAbzugFR { get; set; }
        public string qstAbzugIT { get; set; }
        public string qstAbzugEN { get; set; }
        public string wohnortStrasse { get; set; }
        public string wohnortHausNr { get; set; }
        public string wohnortPlz { get; set; }
        public string wohnortOrt { get; set; }
        public string telIntern { get; set; }
        public string emailBetrieb { get; set; }
        public string telMobile { get; set; }
        public string emailprivat { get; set; }
        public int? zivstand { get; set; }
        /// <summary>
        /// eintritt, austritt, pensum and aktiv describe the position with the latest entry date
        /// and are null for an employee without a position.
        /// </summary>
        public DateTime? eintritt { get; set; }
        public DateTime? austritt { get; set; }
        public double? pensum { get; set; }
        public string einstufungDE { get; set; }
        public string einstufungFR { get; set; }
        public string einstufungIT { get; set; }
        public string einstufungEN { get; set; }
        public int? aktiv { get; set; }
        /// <summary>
        /// Each salaerFeldN is Wert for SortKey 5000 + N on that position, e.g. salaerFeld39 from
        /// SortKey 5039; it is null when no such row exists.
        /// </summary>
        public double? salaerFeld1 { get; set; }
        public double? salaerFeld4 { get; set; }
        public double? salaerFeld5 { get; set; }
        public double? salaerFeld11 { get; set; }
        public double? salaerFeld12 { get; set; }
        public double? salaerFeld13 { get; set; }
        public double? salaerFeld14 { get; set; }
        public double? salaerFeld15 { get; set; }
        public double? salaerFeld16 { get; set; }
        public double? salaerFeld17 { get; set; }
        public double? salaerFeld18 { get; set; }
        public double? salaerFeld19 { get; set; }
        public double? salaerFeld20 { get; set; }
        public double? salaerFeld39 { get; set; }
        public double? salaerFeld40 { get; set; }
        public int? FK_FAK { get; set; }
        public string countryIso { get; set; }
        /// <summary>
        /// country0 to country3 are the nationality's bezeichnung0 to bezeichnung3, in the same
        /// order as the DE to EN groups.
        /// </summary>
        public string country0 { get; set; }
        public string country1 { get; set; }
        public string country2 { get; set; }
        public string country3 { get; set; }
    }
}
