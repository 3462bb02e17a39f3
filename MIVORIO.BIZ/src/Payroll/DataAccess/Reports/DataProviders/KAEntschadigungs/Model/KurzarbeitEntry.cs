/*
 * KurzarbeitEntry is an XML-serializable record built from up to two KurzarbeitEntryRow objects.
 * Personal, wage-type, client and run fields, and the amount as AHVLohnSumme, all come from the
 * first (AHV) row. The optional second (ALV) row only decides ALVPflichtig. Gekündigt comes from
 * the AHV row's exit date.
 */
using System;
using System.Xml.Serialization;

namespace Payroll.DataAccess.Reports.DataProviders.KAEntschadigungs.Model
{
    [XmlRoot("KurzarbeitEntry")]
    public class KurzarbeitEntry
    {
        /// <summary>
        /// Leaves every property at its default. XmlSerializer needs a parameterless constructor to
        /// create the object.
        /// </summary>
        public KurzarbeitEntry()
        {

        }

        /// <summary>
        /// ahvRow and its AHVNr must be non-null because both are dereferenced. alvEntryRow may be
        /// null.
        /// </summary>
        public KurzarbeitEntry(KurzarbeitEntryRow ahvRow, KurzarbeitEntryRow alvEntryRow)
        {
            Name = ahvRow.Name;
            Vorname = ahvRow.Vorname;

            // An AHVNr starting with an underscore, such as "_1", becomes null. Any other value is
            // copied unchanged.
            AHVNr = ahvRow.AHVNr.StartsWith("_") ? null : ahvRow.AHVNr;

            Geburtsdatum = ahvRow.Geburtsdatum;
            Arbeitspensum = ahvRow.Arbeitspensum;
            LohnartBezeichnungDE = ahvRow.LohnartBezeichnungDE;
            LohnartBezeichnungFR = ahvRow.LohnartBezeichnungFR;
            LohnartBezeichnungIT = ahvRow.LohnartBezeichnungIT;
            LohnartBezeichnungEN = ahvRow.LohnartBezeichnungEN;
            AHVLohnSumme = ahvRow.Betrag;

            Abrechnungsdatum = ahvRow.Abrechnungsdatum;

            // True only when an ALV row exists and its Betrag is not 0. A null row or a Betrag of
            // 0 gives false.
            ALVPflichtig = alvEntryRow != null && alvEntryRow.Betrag != 0;
            // Any exit date, past or future, sets Gekündigt.
            Gekündigt = ahvRow.Austrittsdatum.HasValue;

            ClientCaption = ahvRow.ClientCaption;
            ClientCity = ahvRow.ClientCity;
            ClientCountry = ahvRow.ClientCountry;
            ClientStreet = ahvRow.ClientStreet;
            ClientZip = ahvRow.ClientZip;
            LohnlaufBezeichnung = ahvRow.LohnlaufBezeichnung;
        }

        public string Name { get; set; }
        public string Vorname { get; set; }
        public string AHVNr { get; set; }
        public DateTime? Geburtsdatum { get; set; }
        public double Arbeitspensum { get; set; }
        public string LohnartBezeichnungDE { get; set; }
        public string LohnartBezeichnungFR { get; set; }
        public string LohnartBezeichnungIT { get; set; }
        public string LohnartBezeichnungEN { get; set; }
        public string LohnlaufBezeichnung { get; set; }
        public double AHVLohnSumme { get; set; }


        public DateTime Abrechnungsdatum { get; set; }

        public bool Gekündigt { get; set; }
        public bool ALVPflichtig { get; set; }

        public string ClientCaption { get; set; }
        public string ClientStreet { get; set; }
        public string ClientCountry { get; set; }
        public string ClientZip { get; set; }
        public string ClientCity { get; set; }

        public override string ToString()
        {
            return $"KurzarbeitEntry[{Name}, {Vorname}]";
        }
    }
}
