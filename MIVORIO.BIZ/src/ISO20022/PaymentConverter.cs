/*
 * Turns a list of extended payments into sal_jahrauszahlung records for a payroll run, one record
 * per payment in input order. A payment that already has an ID gets its stored record reloaded,
 * and any other payment gets a new record built by CreateNewAuszahlung. Each record is then
 * validated together with the standard company's postal code and place, and all error messages are
 * stored on it. The DAO given to the constructor is used both to load records and to generate keys
 * for new ones.
 */
using System;
using System.Collections.Generic;
using Commons;
using Commons.Service;
using static MIVORIO.BIZ.ISO20022.IsoModel;
using mivorio.dal.dao;
using mivorio.dal.data;


namespace MIVORIO.BIZ.ISO20022
{
    
    internal class PaymentConverter : ZahlungConverterBase<List<IExtendedPayment>>
    {
        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();
        public PaymentConverter(Jahrauszahlung jahrAuszahlungDao) : base(jahrAuszahlungDao)
        {
        }

        /// <summary>
        /// The result has exactly as many entries as source, in the same order, and an empty source
        /// gives an empty list. valuta, unterschrift and lohnlaufKey only affect payments without
        /// an ID, since loaded records keep their stored values.
        /// </summary>
        public override List<sal_jahrauszahlung> ConvertData(List<IExtendedPayment> source, DateTime valuta, DateTime unterschrift, int lohnlaufKey)
        {
            Logger.Debug("Start converting data from pyments...");
            List<sal_jahrauszahlung> results = new List<sal_jahrauszahlung>(source.Count);
            int index = 0;

            foreach (IExtendedPayment payment in source)
            {
                // Fetched anew for each payment; only its postal code and place are used, trimmed,
                // and both become null when fk_plzortnr is missing.
                sal_firma firma = Firma.StandardFirmaData();
                // With an ID, the validation below checks the stored record, not the payment's
                // current values; without one, a new record is built in memory.
                sal_jahrauszahlung auszahlung = payment.ID.HasValue
                                                    ? LoadAuszahlung(payment)
                                                    : CreateNewAuszahlung(payment, valuta, unterschrift, lohnlaufKey);

                // Same test that gives new records zahlungs_status 4 instead of 1; here it is
                // passed to the validation as a flag.
                var isFirmaKonto = KontoArt.FirmaKonto.Equals(payment.FirmaAuszahlungTyp);

                // Validation reads mostly from the record: nullable numbers default to 0, the
                // dtaart integer is cast back to ZahlungsTyp, and only JahrBetrag and
                // FirmaAuszahlungTyp come straight from the payment.
                var errors =     ZahlungConverter.Validate(payment.JahrBetrag, 
                    auszahlung.auszahlungstyp ?? 0, auszahlung.firma_kontonr, 
                    auszahlung.kontonr, auszahlung.clearingnr, auszahlung.beguenstigter ?? 0, 
                    auszahlung.beguenstigter_anrede1, auszahlung.beguenstigter_name, 
                    auszahlung.beguenstigter_strasse, auszahlung.beguenstigter_houseNr, 
                    auszahlung.beguenstigter_plz, 
                    auszahlung.betrag ?? 0, auszahlung.auszahlungsart, auszahlung.fixbetrag ?? 0, auszahlung.fixier_status ?? 0, auszahlung.firmabank_swift, auszahlung.mabank_swift, 
                    auszahlung.firma_clearingnr,
                    isFirmaKonto, 
                    auszahlung.mitarbeiter_land,
                    (ZahlungsTyp?)auszahlung.dtaart, firma.fk_plzortnr?.plz.SecureTrim(),
                    firma.fk_plzortnr?.ort.SecureTrim(), 
                    auszahlung.beguenstigter_ort.SecureTrim(), auszahlung.mitarbeiter_strasse.SecureTrim(), auszahlung.mitarbeiter_houseNr.SecureTrim(), payment.FirmaAuszahlungTyp);

                // Errors already attached to the payment are appended after the validation errors,
                // so both end up in the stored text.
                errors.AddRange(payment.Errors);

                // Messages are joined with commas, validation first; with no errors the field
                // becomes an empty string, which also replaces any text a loaded record had.
                auszahlung.Errors = string.Join(",", errors.ConvertAll(e => e.ErrorMessage));
                results.Add(auszahlung);
                index++;
            }

            return results;
        }
        /// <summary>
        /// Copies the payment field by field into a new record: the key comes from the DAO, the
        /// company from the current session, and the four amounts pass through
        /// RoundingService.Round with 2 and 0.01. The preparing user and time are stamped from the
        /// session and the clock, and nothing is saved here.
        /// </summary>
        private sal_jahrauszahlung CreateNewAuszahlung(IExtendedPayment payment, DateTime valuta, DateTime unterschrift, int lohnlaufKey)
        {
            var auszahlung = new sal_jahrauszahlung
            {
                key_zahlung = this._jahrAuszahlungDao.GetUniqueKey(null),
                fk_firma = SessionManager.Current.Firma,
                fk_lohnlauf = lohnlaufKey,
                fk_mitarbeiter = payment.Mitarbeiter.key_mitarbeiter,
                auszahlungsprioritaet = payment.Prio,
                auszahlungstyp = (int?)payment.Type,
                dtaart = (int?)payment.DtaArt,
                gutschriftsanzeige = payment.GutschriftAnzeige,
                kontonr = payment.AccountNr,
                clearingnr = payment.AccountClearing,
                bankname = payment.BankName,
                bankplz = payment.BankPLZ,
                bankort = payment.BankOrt,
                bankstrasse = payment.BankStrasse,
                betrag = RoundingService.Round(payment.Value, 2, 0.01),
                CHFBetrag = RoundingService.Round(payment.ValueCHF, 2, 0.01),
                auszahlungsart = payment.Auszahlungsart,
                fixbetrag = RoundingService.Round(payment.FixBetrag, 2, 0.01),
                CHFFixBetrag = RoundingService.Round(payment.FixBetragCHF, 2, 0.01),
                vondatum = payment.Von,
                bisdatum = payment.Bis,
                firma_auszahlungstyp = (int)payment.FirmaAuszahlungTyp,
                firma_kontonr = payment.FirmaKontoNr,
                firma_clearingnr = payment.Firma_clearingnr,
                firma_bankname = payment.Firma_bankname,
                firma_waehrung1 = payment.Firma_waehrung1,
                firma_waehrung2 = payment.Firma_waehrung2,
                firma_waehrung3 = payment.Firma_waehrung3,
                firma_waehrung4 = payment.Firma_waehrung4,
                firma_kurzwaehrung = payment.Firma_kurzwaehrung,
                firma_bezeichnung = payment.Firma_bezeichnung,
                firma_strasse = payment.Firma_strasse,
                firma_plz = payment.Firma_plz,
                firma_ort = payment.Firma_ort,
                firma_fibukonto = payment.Firma_fibukonto,
                beguenstigter = payment.Beguenstigter,
                beguenstigter_anrede1 = payment.Beguenstigter_anrede1,
                beguenstigter_anrede2 = payment.Beguenstigter_anrede2,
                beguenstigter_anrede3 = payment.Beguenstigter_anrede3,
                beguenstigter_anrede4 = payment.Beguenstigter_anrede4,
                beguenstigter_name = payment.Beguenstigter_name,
                beguenstigter_zusatz = payment.Beguenstigter_zusatz,
                beguenstigter_strasse = payment.Beguenstigter_strasse,
                beguenstigter_houseNr = payment.Beguenstigter_houseNr,
                beguenstigter_dtatext = payment.Beguenstigter_dtatext,
                beguenstigter_plz = payment.Beguenstigter_plz,
                beguenstigter_ort = payment.Beguenstigter_ort,
                mitarbeiter_name = payment.Mitarbeiter_name,
                mitarbeiter_vorname = payment.Mitarbeiter_vorname,
                mitarbeiter_strasse = payment.Mitarbeiter_strasse,
                mitarbeiter_houseNr = payment.Mitarbeiter_houseNr,
                mitarbeiter_plz = payment.Mitarbeiter_plz,
                mitarbeiter_ort = payment.Mitarbeiter_ort,
                mitarbeiter_land = payment.Mitarbeiter_land,
                mitarbeiter_persnr = payment.Mitarbeiter_persnr,
                firma_prioritaet = payment.Firma_prioritaet,
                firma_prioritaetfirma = payment.Firma_prioritaetfirma,
                zahlungs_status = KontoArt.FirmaKonto.Equals(payment.FirmaAuszahlungTyp) ? 4 : 1,
                aufbereitet_von = SessionManager.Current.LoggedInUser.Loginname,
                aufbereitet_am = DateTime.Now,
                firma_bankort = payment.Firma_bankort,
                firma_bankplz = payment.Firma_bankplz,
                firma_bankstrasse = payment.Firma_bankstrasse,
                Iban = payment.Iban,
                mabank_swift = payment.Mitarbeiter_bank_swift,
                firmabank_swift = payment.Firma_bank_swift,
                markiert = payment.Markiert,
                fixier_status = payment.FixierStatus,
                bezahlt = payment.Bezahlt,
                valutadatum = valuta,
                unterschriftsdatum = unterschrift,
                auszahlungs_nr = payment.AuszahlungsNr,
                Einheit = payment.Einheit,
                Kurs = payment.Kurs
            };

            // A record with company priority -1 or a non-positive amount is never left marked; for
            // example a payment marked 1 whose betrag is 0 ends up with markiert 0. A null betrag
            // fails the comparison and keeps the mark.
            if (auszahlung.firma_prioritaet == -1 || (auszahlung.betrag <= 0))
                auszahlung.markiert = 0;

            return auszahlung;
        }
        /// <summary>
        /// Returns the stored record for the payment's ID, or null when it has no ID; ConvertData
        /// only calls it when an ID is present, so the null branch is not reached from there.
        /// </summary>
        private sal_jahrauszahlung LoadAuszahlung(IExtendedPayment payment)
        {
            if (!payment.ID.HasValue)
                return null;

            return this._jahrAuszahlungDao.Load(payment.ID.Value);
        }
    }
}
