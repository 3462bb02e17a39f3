/*
 * KurzarbeitEntryRow is a flat, XML-serializable row holding one Betrag for a Mitarbeiter key and
 * a Lohnart key. It repeats the person, client and run details on each row. KurzarbeitEntry reads
 * one such row as its AHV source and may read a second as its ALV source. It does not copy
 * KeyMitarbeiter, LohnartKey or Typ.
 */
using System;
using System.Xml.Serialization;
using Commons;

namespace Payroll.DataAccess.Reports.DataProviders.KAEntschadigungs.Model
{
    [XmlRoot("KurzarbeitEntryRow")]
    public class KurzarbeitEntryRow
    {
        public int KeyMitarbeiter { get; set; }
        public string Name { get; set; }
        public string Vorname { get; set; }
        public string AHVNr { get; set; }
        public DateTime? Geburtsdatum { get; set; }
        /// <summary>
        /// KurzarbeitEntry checks only whether this has a value, not the date itself.
        /// </summary>
        public DateTime? Austrittsdatum { get; set; }
        public double Arbeitspensum { get; set; }
        public int LohnartKey { get; set; }
        public string LohnartBezeichnungDE { get; set; }
        public string LohnartBezeichnungFR { get; set; }
        public string LohnartBezeichnungIT { get; set; }
        public string LohnartBezeichnungEN { get; set; }
        /// <summary>
        /// On the AHV row this becomes AHVLohnSumme. On the ALV row only whether it is nonzero
        /// matters.
        /// </summary>
        public double Betrag { get; set; }
        public DateTime Abrechnungsdatum { get; set; }
        public TypJahresAuswertung Typ { get; set; }
        public string LohnlaufBezeichnung { get; set; }
        public string ClientCaption { get; set; }
        public string ClientStreet { get; set; }
        public string ClientCountry { get; set; }
        public string ClientZip { get; set; }
        public string ClientCity { get; set; }
        public override string ToString()
        {
            return $"KurzarbeitEntryRow[{Name}, {Vorname}]";
        }
    }
}
