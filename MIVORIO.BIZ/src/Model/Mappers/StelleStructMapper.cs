/*
 * Flattens one employee-job record (sal_xxmitarbeiterstelle) into a StelleStruct. Scalar fields
 * are copied as they are, most text fields pass through SecureTrim, and linked records are reduced
 * to their key values. The employee's name, first name and personnel number are also pulled in
 * from the linked sal_mitarbeiter, so consumers need no second lookup.
 */
namespace MIVORIO.BIZ.Model.Mappers
{
    using Commons;
    using Payroll.Model;

    /// <summary>
    /// Keeps no state; each call depends only on the record passed in.
    /// </summary>
    public static class StelleStructMapper
    {
        /// <summary>
        /// Map from xxmitarbeiterstelle
        /// </summary>
        /// <param name="source">sal_xxmitarbeiterstelle</param>
        /// <returns>Struct model</returns>
        public static StelleStruct Map(sal_xxmitarbeiterstelle source)
        {
            // Links read with ?. (Abteilung, Austrittsgrund, einstufung, FFunktion, Funktion) give
            // a null key when absent. FK_EinAustritt, fk_mitarbeiter and FK_Stelle are
            // dereferenced directly and throw NullReferenceException when missing. WorkingType is
            // decided by a single test: a stored 0 becomes WorkingType.Normal, and every other
            // value, for example 1 or 2, becomes WorkingType.Aushilfe. FibuFreeText is copied
            // without SecureTrim, unlike the other free-text fields.
            return new StelleStruct
            {
                ArbeitsortZusatz = source.ArbeitsortZusatz.SecureTrim(),
                austrittaufheben = source.austrittaufheben,
                bemerkungen = source.bemerkungen.SecureTrim(),
                Beschaeftigungsmonate = source.Beschaeftigungsmonate,
                ErfasstAm = source.ErfasstAm,
                ErfasstVon = source.ErfasstVon.SecureTrim(),
                FK_Abteilung = source.FK_Abteilung?.key_abteilung,
                FK_Anstellungsstatus = source.FK_Anstellungsstatus,
                FK_AnzLohnzahlungen = source.FK_AnzLohnzahlungen,
                FK_Austrittsgrund = source.FK_Austrittsgrund?.key_austrittsgrund,
                FK_EinAustritt = source.FK_EinAustritt.key_eintritt,
                fk_einstufung = source.fk_einstufung?.key_einstufung,
                FK_FFunktion = source.FK_FFunktion?.Key_FFunktion,
                FK_Funktion = source.FK_Funktion?.Key_Funktion,
                fk_gesperrtgrund = source.fk_gesperrtgrund,
                fk_lohnlaufvorgetragen = source.fk_lohnlaufvorgetragen,
                FK_Lohnstatus = source.FK_Lohnstatus,
                fk_mitarbeiter = source.fk_mitarbeiter.key_mitarbeiter,
                FK_Stelle = source.FK_Stelle.Key_Stelle,
                fromdate = source.fromdate,
                todate = source.todate,
                gesperrt = source.gesperrt,
                gesperrtgrund = source.gesperrtgrund.SecureTrim(),
                Info1 = source.Info1.SecureTrim(),
                Info2 = source.Info2.SecureTrim(),
                Info3 = source.Info3.SecureTrim(),
                Info4 = source.Info4.SecureTrim(),
                Info5 = source.Info5.SecureTrim(),
                Info6 = source.Info6.SecureTrim(),
                Info7 = source.Info7.SecureTrim(),
                Info8 = source.Info8.SecureTrim(),
                Info9 = source.Info9.SecureTrim(),
                Info10 = source.Info10.SecureTrim(),
                insertdate = source.insertdate,
                insertmachine = source.insertmachine.SecureTrim(),
                insertuser = source.insertuser.SecureTrim(),
                Jahreslohn = source.Jahreslohn,
                Key_MaStelle = source.Key_MaStelle,
                ModifiziertAm = source.ModifiziertAm,
                ModifiziertVon = source.ModifiziertVon.SecureTrim(),
                nettoberechnung = source.nettoberechnung,
                nettobetrag = source.nettobetrag,
                nettolohnart = source.nettolohnart,
                nettoschluessel = source.nettoschluessel,
                Stelle_Aktiv = source.Stelle_Aktiv,
                Stelle_Austritt = source.Stelle_Austritt,
                Stelle_Eintritt = source.Stelle_Eintritt,
                Stelle_Pensum = source.Stelle_Pensum,
                AnzahlLektionen = source.AnzahlLektionen,
                Wochenstunden = source.Wochenstunden,
                StelleSortierung = source.StelleSortierung,
                VonNLAAusschliessen = source.VonNLAAusschliessen,
                VonStatistikAusschliessen = source.VonStatistikAusschliessen,
                Vorgabe_Stelle = source.Vorgabe_Stelle,
                Name = source.fk_mitarbeiter.Name,
                Vorname = source.fk_mitarbeiter.Vorname,
                PersNr = source.fk_mitarbeiter.PersNr,
                WorkingType = source.WorkingType == (int)WorkingType.Normal ? WorkingType.Normal : WorkingType.Aushilfe,
                FibuFreeText = source.FibuFreeText,
                AhvFreeAmountRenounced = source.AhvFreeAmountRenounced
            };
        }
    }
}
