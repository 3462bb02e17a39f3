/*
 * Captures one history row of an employee's position assignment as a flat object, built either
 * empty or from a sal_xxmitarbeiterstelle_h record. The copying constructor reads most values
 * straight off the record, takes keys from related objects, and trims most strings. It also copies
 * the employee's name and personnel number from the linked employee onto the row. Optional
 * relations yield null keys, while the FK_EinAustritt, FK_Stelle and fk_mitarbeiter relations must
 * be present.
 */
using System;
using Commons;

namespace MIVORIO.BIZ.Model
{
    public class StelleStructHistory
    {
        /// <summary>
        /// Taken from key_xxmitarbeiterstelle_h and identifies this history row. It is distinct
        /// from FK_MaStelle, which is copied as a plain int.
        /// </summary>
        public int Key_MaStelleHistory { get; set; }
        public bool? AhvFreeAmountRenounced { get; set; }
        public int FK_MaStelle { get; set; }

        /// <summary>
        /// A non-nullable int, read through a relation the constructor dereferences without a null
        /// check.
        /// </summary>
        public int FK_EinAustritt { get; set; }

        /// <summary>
        /// Produced by casting the record's raw number. The cast does not check that the number is
        /// a defined member.
        /// </summary>
        public WorkingType WorkingType { get; set; }

        public int FK_Stelle { get; set; }

        public int? Vorgabe_Stelle { get; set; }

        public int? Stelle_Aktiv { get; set; }

        /// <summary>
        /// Nullable because the constructor reads it through an optional relation; a missing
        /// relation gives null.
        /// </summary>
        public int? FK_Funktion { get; set; }

        public int? FK_FFunktion { get; set; }

        public int? FK_Abteilung { get; set; }

        public DateTime? Stelle_Eintritt { get; set; }

        public DateTime? Stelle_Austritt { get; set; }

        public DateTime? BetrifftDatum { get; set; }

        public int? FK_Austrittsgrund { get; set; }

        public double? Stelle_Pensum { get; set; }

        /// <summary>
        /// Info1 to Info10 are filled from the matching source columns, each trimmed.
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

        public int? FK_Lohnstatus { get; set; }

        public int? FK_Anstellungsstatus { get; set; }

        public int? FK_AnzLohnzahlungen { get; set; }

        /// <summary>
        /// Always set from the record, while ModifiziertAm stays null until the record holds a
        /// value.
        /// </summary>
        public DateTime ErfasstAm { get; set; }

        public string ErfasstVon { get; set; }

        public DateTime? ModifiziertAm { get; set; }

        public string ModifiziertVon { get; set; }

        public int? nettoberechnung { get; set; }

        public int? nettoschluessel { get; set; }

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
        /// A bool, whereas VonNLAAusschliessen is a nullable int; both are copied unchanged.
        /// </summary>
        public bool VonStatistikAusschliessen { get; set; }
        public double? Wochenstunden { get; set; }

        public double? AnzahlLektionen { get; set; }

        /// <summary>
        /// Marked with a BizHelper.Alias attribute, as are Name and Vorname. The constructor fills
        /// all three from the linked employee, untrimmed.
        /// </summary>
        [BizHelper.Alias("'xxx'", "AS")]
        public string PersNr { get; set; }

        [BizHelper.Alias("'xxx'", "AS")]
        public string Name { get; set; }

        [BizHelper.Alias("'xxx'", "AS")]
        public string Vorname { get; set; }

        /// <summary>
        /// Copied without trimming.
        /// </summary>
        public string FibuFreeText { get; set; }
        /// <summary>
        /// Leaves all members at their defaults, including WorkingType, which is the enum's zero
        /// value.
        /// </summary>
        public StelleStructHistory()
        {
        }

        /// <summary>
        /// A null entry or exit date formats as empty text.
        /// </summary>
        public override string ToString()
        {
            return $"StelleStructHistory[Key:{Key_MaStelleHistory}, Eintritt:{Stelle_Eintritt:dd.MM.yyyy}, Austritt:{Stelle_Austritt:dd.MM.yyyy}]";
        }
        #region Constructors

        /// <summary>
        /// source must not be null, nor may its FK_EinAustritt, FK_Stelle or fk_mitarbeiter
        /// relations be, since these are read directly.
        /// </summary>
        public StelleStructHistory(sal_xxmitarbeiterstelle_h source)
        {
            this.ArbeitsortZusatz = source.ArbeitsortZusatz.SecureTrim();
            this.austrittaufheben = source.austrittaufheben;
            this.bemerkungen = source.bemerkungen.SecureTrim();
            this.Beschaeftigungsmonate = source.Beschaeftigungsmonate;
            this.ErfasstAm = source.ErfasstAm;
            this.ErfasstVon = source.ErfasstVon.SecureTrim();
            // The ?. here and on the other optional relations yields null instead of throwing when
            // no related row exists.
            this.FK_Abteilung = source.FK_Abteilung?.key_abteilung;
            this.FK_Anstellungsstatus = source.FK_Anstellungsstatus;
            this.FK_AnzLohnzahlungen = source.FK_AnzLohnzahlungen;
            this.FK_Austrittsgrund = source.FK_Austrittsgrund?.key_austrittsgrund;
            // Read without ?.; a missing relation throws a NullReferenceException.
            this.FK_EinAustritt = source.FK_EinAustritt.key_eintritt;
            this.fk_einstufung = source.fk_einstufung?.key_einstufung;
            this.FK_FFunktion = source.FK_FFunktion?.Key_FFunktion;
            this.FK_Funktion = source.FK_Funktion?.Key_Funktion;
            this.fk_gesperrtgrund = source.fk_gesperrtgrund;
            this.fk_lohnlaufvorgetragen = source.fk_lohnlaufvorgetragen;
            this.FK_Lohnstatus = source.FK_Lohnstatus;
            this.fk_mitarbeiter = source.fk_mitarbeiter.key_mitarbeiter;
            this.FK_Stelle = source.FK_Stelle.Key_Stelle;
            this.FK_MaStelle = source.FK_MaStelle;
            this.fromdate = source.fromdate;
            this.gesperrt = source.gesperrt;
            this.gesperrtgrund = source.gesperrtgrund.SecureTrim();
            this.Info1 = source.Info1.SecureTrim();
            this.Info2 = source.Info2.SecureTrim();
            this.Info3 = source.Info3.SecureTrim();
            this.Info4 = source.Info4.SecureTrim();
            this.Info5 = source.Info5.SecureTrim();
            this.Info6 = source.Info6.SecureTrim();
            this.Info7 = source.Info7.SecureTrim();
            this.Info8 = source.Info8.SecureTrim();
            this.Info9 = source.Info9.SecureTrim();
            this.Info10 = source.Info10.SecureTrim();
            this.insertdate = source.insertdate;
            this.insertmachine = source.insertmachine.SecureTrim();
            this.insertuser = source.insertuser.SecureTrim();
            this.Jahreslohn = source.Jahreslohn;
            this.Key_MaStelleHistory = source.key_xxmitarbeiterstelle_h;
            this.ModifiziertAm = source.ModifiziertAm;
            this.ModifiziertVon = source.ModifiziertVon.SecureTrim();
            this.nettoberechnung = source.nettoberechnung;
            this.nettobetrag = source.nettobetrag;
            this.nettoschluessel = source.nettoschluessel;
            this.Stelle_Aktiv = source.Stelle_Aktiv;
            this.Stelle_Austritt = source.Stelle_Austritt;
            this.Stelle_Eintritt = source.Stelle_Eintritt;
            this.Stelle_Pensum = source.Stelle_Pensum;
            this.AnzahlLektionen = source.AnzahlLektionen;
            this.Wochenstunden = source.Wochenstunden;
            this.StelleSortierung = source.StelleSortierung;
            this.VonNLAAusschliessen = source.VonNLAAusschliessen;
            this.VonStatistikAusschliessen = source.VonStatistikAusschliessen;
            this.Vorgabe_Stelle = source.Vorgabe_Stelle;
            // Taken from the same employee relation that supplies fk_mitarbeiter.
            this.Name = source.fk_mitarbeiter.Name;
            this.Vorname = source.fk_mitarbeiter.Vorname;
            this.PersNr = source.fk_mitarbeiter.PersNr;
            // An explicit cast, so any stored number passes, including one with no named member.
            this.WorkingType = (WorkingType)source.WorkingType;
            this.FibuFreeText = source.FibuFreeText;
            // Copied as stored; null stays null.
            this.AhvFreeAmountRenounced = source.AhvFreeAmountRenounced;
        }
        #endregion

    
    }
}
