/*
 * Holds one position record of an employee as mutable properties, filled either member by member
 * or by copying a sal_xxmitarbeiterstelle entity. The copying constructor unwraps linked entities
 * into their integer keys, passes text columns through Helper.SecureTrim and takes PersNr, Name
 * and Vorname from the linked employee, so one object carries both the position and its holder.
 * Dates are nullable except ErfasstAm, and ToString prints the key with the entry and exit dates.
 */
using Commons;
using System;

namespace MIVORIO.BIZ.Model
{
    public class StelleStruct
    {
        /// <summary>
        /// Copied from source.Key_MaStelle by the entity constructor; 0 for an object built without
        /// a source.
        /// </summary>
        public int Key_MaStelle { get; set; }

        /// <summary>
        /// Eingangsschlüssel
        /// </summary>
        public int FK_EinAustritt { get; set; }

        public Commons.WorkingType WorkingType { get; set; }

        /// <summary>
        /// Stellenschlüssel (Tabelle: sal_stelle)
        /// </summary>
        public int FK_Stelle { get; set; }

        /// <summary>
        /// Vorlage für die Stelle.
        /// </summary>
        public int? Vorgabe_Stelle { get; set; }

        /// <summary>
        /// 1=Aktiv
        /// </summary>
        public int? Stelle_Aktiv { get; set; }

        /// <summary>
        /// Betriebliche Funktion
        /// </summary>
        public int? FK_Funktion { get; set; }

        /// <summary>
        /// Fak-Funktion
        /// </summary>
        public int? FK_FFunktion { get; set; }

        /// <summary>
        /// Kst / Abt
        /// </summary>
        public int? FK_Abteilung { get; set; }

        /// <summary>
        /// Tag der Anstellung
        /// </summary>
        public DateTime? Stelle_Eintritt { get; set; }

        /// <summary>
        /// Tag des Austrittes
        /// </summary>
        public DateTime? Stelle_Austritt { get; set; }

        /// <summary>
        /// Relevant für die Zeitabhängigkeiten des Mitarbeiters.
        /// </summary>
        public DateTime? BetrifftDatum { get; set; }

        /// <summary>
        /// Grund des Austrittes
        /// </summary>
        public int? FK_Austrittsgrund { get; set; }

        /// <summary>
        /// Arbeitspensum in Prozent
        /// </summary>
        public double? Stelle_Pensum { get; set; }

        /// <summary>
        /// Info1 to Info10 are ten free text slots, each trimmed from the source column of the same
        /// name.
        /// </summary>
        public string Info1 { get; set; }

        public string Info2 { get; set; }

        public string Info3 { get; set; }

        public string Info4 { get; set; }

        public string Info5 { get; set; }

        public string Info6 { get; set; }

        public string Info7 { get; set; }

        public string Info8 { get; set; }

        public string Info9 { get; set; }

        public string Info10 { get; set; }

        /// <summary>
        /// 0=Normal;1=Aushilfe;2=Lp;3=Rente(beide)
        /// </summary>
        public int? FK_Lohnstatus { get; set; }

        /// <summary>
        /// Anstellungsstatus 0=Festangestellt ; 1=im Stundenlohn
        /// </summary>
        public int? FK_Anstellungsstatus { get; set; }

        /// <summary>
        /// Für den Stundenlöhner kann festgehalten werden wie viele Lohnzahlungen er maximal bekommen darf
        /// </summary>
        public int? FK_AnzLohnzahlungen { get; set; }

        /// <summary>
        /// ErfasstAm is the only non-nullable DateTime, so an object made with the parameterless
        /// constructor holds DateTime.MinValue here until it is set.
        /// </summary>
        public DateTime ErfasstAm { get; set; }

        public string ErfasstVon { get; set; }

        public DateTime? ModifiziertAm { get; set; }

        public string ModifiziertVon { get; set; }

        /// <summary>
        /// The netto members and fk_einstufung are nullable, so null means unset rather than zero.
        /// </summary>
        public int? nettoberechnung { get; set; }
        public int? nettoschluessel { get; set; }
        public int? nettolohnart { get; set; }
        public double? nettobetrag { get; set; }
        public int? fk_einstufung { get; set; }

        public int fk_mitarbeiter { get; set; }

        public int? austrittaufheben { get; set; }

        public string bemerkungen { get; set; }

        public int? StelleSortierung { get; set; }

        public double? Jahreslohn { get; set; }

        public string ArbeitsortZusatz { get; set; }

        public string gesperrtgrund { get; set; }

        public DateTime? fromdate { get; set; }

        public DateTime? todate { get; set; }

        public DateTime? insertdate { get; set; }

        public string insertuser { get; set; }

        public string insertmachine { get; set; }

        public int? gesperrt { get; set; }

        public int? fk_gesperrtgrund { get; set; }

        public int? Beschaeftigungsmonate { get; set; }

        public int? fk_lohnlaufvorgetragen { get; set; }

        public int? VonNLAAusschliessen { get; set; }

        /// <summary>
        /// VonStatistikAusschliessen is a bool while VonNLAAusschliessen is a nullable int, so the
        /// two exclusion flags are tested in different ways.
        /// </summary>
        public bool VonStatistikAusschliessen { get; set; }
        public double? Wochenstunden { get; set; }

        public double? AnzahlLektionen { get; set; }

        public bool AHVGemeldet { get; set; }
        public string FibuFreeText { get; set; }
        public bool? AhvFreeAmountRenounced { get; set; }

        /// <summary>
        /// These three members repeat data of the linked employee; the entity constructor fills
        /// them from source.fk_mitarbeiter, and each carries the same BizHelper.Alias attribute.
        /// </summary>
        [BizHelper.Alias("'xxx'", "AS")]
        public string PersNr { get; set; }

        [BizHelper.Alias("'xxx'", "AS")]
        public string Name { get; set; }

        [BizHelper.Alias("'xxx'", "AS")]
        public string Vorname { get; set; }

        /// <summary>
        /// Leaves every member at its default, e.g. Key_MaStelle 0, FK_Stelle 0 and every nullable
        /// member null.
        /// </summary>
        public StelleStruct()
        {
        }

        /// <summary>
        /// Each assignment reads only from source, so their order does not change the result.
        /// </summary>
        public StelleStruct(sal_xxmitarbeiterstelle source)
        {
            ArbeitsortZusatz = Helper.SecureTrim(source.ArbeitsortZusatz);
            austrittaufheben = source.austrittaufheben;
            bemerkungen = Helper.SecureTrim(source.bemerkungen);
            Beschaeftigungsmonate = source.Beschaeftigungsmonate;
            ErfasstAm = source.ErfasstAm;
            ErfasstVon = Helper.SecureTrim(source.ErfasstVon);
            // Optional links are read with ?., so a missing related entity gives a null key;
            // FK_EinAustritt, fk_mitarbeiter and FK_Stelle are dereferenced without it, so those
            // three related entities must be loaded or a NullReferenceException is thrown.
            FK_Abteilung = source.FK_Abteilung?.key_abteilung;
            FK_Anstellungsstatus = source.FK_Anstellungsstatus;
            FK_AnzLohnzahlungen = source.FK_AnzLohnzahlungen;
            FK_Austrittsgrund = source.FK_Austrittsgrund?.key_austrittsgrund;
            FK_EinAustritt = source.FK_EinAustritt.key_eintritt;
            fk_einstufung = source.fk_einstufung?.key_einstufung;
            FK_FFunktion = source.FK_FFunktion?.Key_FFunktion;
            FK_Funktion = source.FK_Funktion?.Key_Funktion;
            fk_gesperrtgrund = source.fk_gesperrtgrund;
            fk_lohnlaufvorgetragen = source.fk_lohnlaufvorgetragen;
            FK_Lohnstatus = source.FK_Lohnstatus;
            fk_mitarbeiter = source.fk_mitarbeiter.key_mitarbeiter;
            FK_Stelle = source.FK_Stelle.Key_Stelle;
            fromdate = source.fromdate;
            todate = source.todate;
            gesperrt = source.gesperrt;
            // Both the gesperrtgrund text and the fk_gesperrtgrund key are copied, so a reason can
            // arrive as text, as a key or as both.
            gesperrtgrund = Helper.SecureTrim(source.gesperrtgrund);

            Info1 = Helper.SecureTrim(source.Info1);
            Info2 = Helper.SecureTrim(source.Info2);
            Info3 = Helper.SecureTrim(source.Info3);
            Info4 = Helper.SecureTrim(source.Info4);
            Info5 = Helper.SecureTrim(source.Info5);
            Info6 = Helper.SecureTrim(source.Info6);
            Info7 = Helper.SecureTrim(source.Info7);
            Info8 = Helper.SecureTrim(source.Info8);
            Info9 = Helper.SecureTrim(source.Info9);
            Info10 = Helper.SecureTrim(source.Info10);

            insertdate = source.insertdate;
            insertmachine = Helper.SecureTrim(source.insertmachine);
            insertuser = Helper.SecureTrim(source.insertuser);

            Jahreslohn = source.Jahreslohn;
            Key_MaStelle = source.Key_MaStelle;
            ModifiziertAm = source.ModifiziertAm;
            ModifiziertVon = Helper.SecureTrim(source.ModifiziertVon);
            nettoberechnung = source.nettoberechnung;
            nettobetrag = source.nettobetrag;
            nettoschluessel = source.nettoschluessel;
            Stelle_Aktiv = source.Stelle_Aktiv;
            Stelle_Austritt = source.Stelle_Austritt;
            Stelle_Eintritt = source.Stelle_Eintritt;
            Stelle_Pensum = source.Stelle_Pensum;
            AnzahlLektionen = source.AnzahlLektionen;
            Wochenstunden = source.Wochenstunden;
            StelleSortierung = source.StelleSortierung;
            VonNLAAusschliessen = source.VonNLAAusschliessen;
            VonStatistikAusschliessen = source.VonStatistikAusschliessen;
            Vorgabe_Stelle = source.Vorgabe_Stelle;

            // This is the same linked employee whose key went into fk_mitarbeiter above, so name,
            // vorname and number always belong to that key.
            Name = source.fk_mitarbeiter.Name;
            Vorname = source.fk_mitarbeiter.Vorname;
            PersNr = source.fk_mitarbeiter.PersNr;

            AHVGemeldet = source.AHVGemeldet;
            // The enum cast keeps the raw number even when no WorkingType member matches it.
            WorkingType = (WorkingType)source.WorkingType;
        }

        public override string ToString()
        {
            // Dates are printed as two-digit day, two-digit month and four-digit year, separated
            // by dots; a null Stelle_Eintritt or Stelle_Austritt prints as an empty slot, e.g.
            // "StelleStruct[Key:5, Eintritt:..., Austritt:]".
            return string.Format("StelleStruct[Key:{0}, Eintritt:{1:dd.MM.yyyy}, Austritt:{2:dd.MM.yyyy}]", Key_MaStelle, Stelle_Eintritt, Stelle_Austritt);
        }
    }
}
