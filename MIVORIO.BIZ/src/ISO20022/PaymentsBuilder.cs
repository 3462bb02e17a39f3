/*
 * Turns one payroll run's net pay into a list of extended ISO 20022 payment records, drawn from
 * two sources. Build first converts the payout rows already stored for the run
 * (sal_jahrauszahlung), one payment per row. It then splits each active employee's net-pay result
 * (Lohnart NETTO) across that employee's payout settings (sal_mitarbeiterauszahlung), using
 * fixed-amount, percentage, Lohnart-based and rest-amount splits. Each split becomes an
 * ExtendedPayment with creditor, account, bank, company and currency data, and its amount is
 * converted from CHF into the company account's currency. Build loads the CHF currency record into
 * an instance field that CreatePayment reads later, so payments are only built through Build.
 * Problems found while splitting are collected as error descriptions on the payments, while a
 * stored non-salary row without a matching company account throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using static MIVORIO.BIZ.ISO20022.IsoModel;
using NLog;
using Payroll.DataAccess;
using Payroll.Model;
using SinKien.IBAN4Net;
using MIVORIO.BIZ.Model;
using sal_bankenstamm = MIVORIO.BIZ.sal_bankenstamm;
using sal_firmakonto = MIVORIO.BIZ.sal_firmakonto;
using sal_jahr = MIVORIO.BIZ.sal_jahr;
using sal_mitarbeiter = MIVORIO.BIZ.sal_mitarbeiter;
using sal_mitarbeiteradressen = MIVORIO.BIZ.sal_mitarbeiteradressen;
using sal_mitarbeiterauszahlung = MIVORIO.BIZ.sal_mitarbeiterauszahlung;
using sal_ortschaften = MIVORIO.BIZ.sal_ortschaften;
using sal_waehrungen = MIVORIO.BIZ.sal_waehrungen;

namespace MIVORIO.BIZ.ISO20022
{
    /// <summary>
    /// Holds the data-access objects handed to the constructor and, during a Build call, the CHF
    /// currency record. Apart from that field it keeps no state between calls.
    /// </summary>
    public class PaymentsBuilder
    {
        /// <summary>
        /// Data-access collaborators used for lookups while building. The constructor stores them
        /// as given, and none is replaced afterwards since all are readonly.
        /// </summary>
        private readonly MitarbeiterAdressen _mitarbeiterAdressenDao;
        private readonly FirmaKonto _firmaKontoDao;
        private readonly Loer _loerDao;
        /// <summary>
        /// Supplies dtasalaerzahlung, which decides in IsSalaer whether a Gutschriftsanzeige value
        /// of 1 counts as a salary payment.
        /// </summary>
        private readonly OptionenStru _optionen;
        private readonly Jahr _jahrDao;
        private readonly MitarbeiterAuszahlung _mitarbeiterAuszahlungDao;
        private readonly Mitarbeiter _mitarbeiterDao;
        private readonly Firma _firmaDao;
        private readonly PLZOrt _plzOrtDao;
        private readonly Nationalitaet _nationalitaetDao;
        private readonly Jahrauszahlung _jahrauszahlungDao;
        private readonly Waehrung _waherungDao;
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Empty result returned by the per-employee Build on every early exit. Its only caller
        /// copies from it with AddRange, so nothing is ever added to it.
        /// </summary>
        private static readonly List<IExtendedPayment> EMPTY_PAYMENTS = new List<IExtendedPayment>();

        private const string CHF_ISO_CODE = "CHF";
        /// <summary>
        /// Loaded by the public Build on each call and read by CreatePayment as the currency of
        /// salary (KontoArt.Salaer) payouts. GetBetrag then leaves those amounts unconverted when
        /// its kuerzel trims to CHF.
        /// </summary>
        private sal_waehrungen CHF;

        public PaymentsBuilder(MitarbeiterAdressen mitarbeiterAdressenDao, FirmaKonto firmaKontoDao, Loer loerDao, OptionenStru optionen, Jahr jahrDao, MitarbeiterAuszahlung mitarbeiterAuszahlungDao, Mitarbeiter mitarbeiterDao, Firma firmaDao, PLZOrt plzOrtDao, Nationalitaet nationalitaetDao, Jahrauszahlung jahrauszahlungDao, Waehrung waherungDao)
        {
            _mitarbeiterAdressenDao = mitarbeiterAdressenDao;
            _firmaKontoDao = firmaKontoDao;
            _loerDao = loerDao;
            _optionen = optionen;
            _jahrDao = jahrDao;
            _mitarbeiterAuszahlungDao = mitarbeiterAuszahlungDao;
            _mitarbeiterDao = mitarbeiterDao;
            _firmaDao = firmaDao;
            _plzOrtDao = plzOrtDao;
            _nationalitaetDao = nationalitaetDao;
            _jahrauszahlungDao = jahrauszahlungDao;
            _waherungDao = waherungDao;
        }

        /// <summary>
        /// Entry point for one payroll run. Stored payout rows are converted first, so they come
        /// before the split payments in the result. The CHF record, the NETTO results per employee
        /// and the address mappings are loaded once and shared by all splits. mitarbeiterList only
        /// feeds the address mappings; the employees whose settings are split come from the
        /// active-employee lookup.
        /// </summary>
        public List<IExtendedPayment> Build(LohnLaufStruct lohnlauf, int firmaId, List<sal_mitarbeiter> mitarbeiterList)
        {
            Logger.Debug("Start creating payments for ISO..");

            // This must happen before BuildPayments, because CreatePayment reads this field for
            // salary payouts.
            CHF = _waherungDao.ByISOCode(CHF_ISO_CODE);

            // Maps each employee to their NETTO result for this run. An employee missing from this
            // map gets no split payments in BuildPayments.
            var mitarbeiterJahrMappings = _jahrDao.GetCurrentData(Lohnart.NETTO, lohnlauf.key_Lohnlauf);
            var mitarbeiterAdrMappings = _mitarbeiterAdressenDao.BulkLoadLohnblattAdresse(mitarbeiterList);

            var payments = new List<IExtendedPayment>();
            
            Logger.Debug("jahrauszahlungen found in DB, converting them...");
            var auszahlungen = _jahrauszahlungDao.GetAuszahlungen(lohnlauf.key_Lohnlauf);
            var convertedAuszahlungen = ConvertAuszahlungen(lohnlauf, firmaId, auszahlungen);
            // ConvertAuszahlungen returns null rather than an empty list when there are no rows,
            // and this pattern covers that case as well as an empty list.
            if (convertedAuszahlungen is { Count: > 0 })
            {
                payments.AddRange(convertedAuszahlungen);
            }

            var activeMitarbeiterList = _mitarbeiterDao.GetAllAkiveMitarbeiter(null);
            // Only the settings of active employees are considered here. BuildPayments groups them
            // per employee.
            var allAuszahlungen = _mitarbeiterAuszahlungDao.GetNichtAufbereiteteAuszahlungen(lohnlauf.key_Lohnlauf, activeMitarbeiterList);
            if (allAuszahlungen is { Count: >0 })
            {
                payments.AddRange(BuildPayments(lohnlauf, allAuszahlungen, mitarbeiterJahrMappings, mitarbeiterAdrMappings));
            }

            Logger.Debug($"{payments.Count} payments successfully created");
            return payments;
        }

        /// <summary>
        /// Groups the settings per employee and builds that employee's splits only when both a
        /// NETTO result and at least one setting exist. Otherwise it logs which of the two was
        /// missing. Lookups in jahrMappings rely on the same key equality of sal_mitarbeiter as the
        /// grouping does.
        /// </summary>
        private List<IExtendedPayment> BuildPayments(LohnLaufStruct lohnlauf, IList<sal_mitarbeiterauszahlung> alleAuszahlungen, IDictionary<sal_mitarbeiter, sal_jahr> jahrMappings, IDictionary<sal_mitarbeiter, sal_mitarbeiteradressen> adresseMappings) {
            var mitarbeiter2Auszahlung = GroupByMitarbeiter(alleAuszahlungen);

            var payments = new List<IExtendedPayment>(mitarbeiter2Auszahlung.Count);
            foreach (var mitarbeiter in mitarbeiter2Auszahlung.Keys)
            {
                Logger.Debug($"Processing payments for mitarbeiter {mitarbeiter.key_mitarbeiter}");
                // TryGetValue leaves currentSalJahr null when the employee has no NETTO result in
                // this run, and that skips the employee below.
                jahrMappings.TryGetValue(mitarbeiter, out var currentSalJahr);
                mitarbeiter2Auszahlung.TryGetValue(mitarbeiter, out var auszahlungList);
                var hasSalJahr = currentSalJahr != null;
                var hasAuszahlung = auszahlungList?.Count > 0;
                if (hasSalJahr && hasAuszahlung)
                {
                    Logger.Debug($"Mitarbeiter {mitarbeiter} will be processed");
                    payments.AddRange(Build(currentSalJahr, auszahlungList, lohnlauf, adresseMappings));
                } else {
                    Logger.Debug($"Mitarbeiter {mitarbeiter} will not be processed: berechnet {hasSalJahr}, hat Auszahlungen {hasAuszahlung}");
                }
            }

            return payments;
        }

        /// <summary>
        /// Groups payout settings by the employee in their key. Within each list the settings keep
        /// their input order. That order matters, because the per-employee Build picks the first
        /// setting without a fixbetrag as the rest-amount account. An empty input gives an empty
        /// dictionary.
        /// </summary>
        public static Dictionary<sal_mitarbeiter, List<sal_mitarbeiterauszahlung>> GroupByMitarbeiter(IEnumerable<sal_mitarbeiterauszahlung> auszahlungen) {
            return auszahlungen.GroupBy(p => p.key.fk_mitarbeiter, p => p,
                (mit, aus) => new {mitarbeiterId = mit, auszahlungen = aus.ToList() }
            ).ToDictionary(item => item.mitarbeiterId, item => item.auszahlungen); 
        }
        
        /// <summary>
        /// Converts stored payout rows one to one. Each row is matched to a company account by its
        /// trimmed account number and clearing number, compared with the account's clearing
        /// bcnummer. Returns null for null or empty input. One failing row aborts the whole
        /// conversion through the exception below.
        /// </summary>
        private List<IExtendedPayment> ConvertAuszahlungen(LohnLaufStruct lohnlauf, int firmaId, ICollection<sal_jahrauszahlung> auszahlungen)
        {
            if (auszahlungen == null || auszahlungen.Count == 0) {
                return null;
            }

            // All company accounts are loaded once and searched in memory for every row.
            var firmaKontos = _firmaKontoDao.GetKontos();

            var convertedAuszahlungen = new List<IExtendedPayment>(auszahlungen.Count);
            foreach (var auszahlung in auszahlungen)
            {
                // SingleOrDefault throws if two company accounts match the same number pair. A row
                // with a null account or clearing number matches nothing.
                var firmaKonto = firmaKontos.SingleOrDefault(a =>
                {
                    return auszahlung.firma_kontonr != null &&
                           auszahlung.firma_kontonr.SecureTrim().Equals(a.kontonr.SecureTrim()) &&
                           auszahlung.firma_clearingnr != null &&
                           auszahlung.firma_clearingnr.SecureTrim().Equals(a.fk_clearing?.bcnummer.SecureTrim());
                });
                
                // The cast to KontoArt? keeps a null auszahlungstyp from matching Salaer, so such
                // rows need a matching account too. Only salary rows may continue with no account.
                if (!KontoArt.Salaer.Equals((KontoArt?)auszahlung.auszahlungstyp) && firmaKonto == null) {
                    throw new PaymentAufbereitungException(PaymentError.FIRMAKONTO_NOT_FOUND, $"In die Auszahlung {auszahlung.key_zahlung} ist das folgende Firmakonto '{auszahlung.firma_kontonr.SecureTrim()}' angegeben, wurde aber nicht gefunden in den gespeicherte Firmakontos.");
                }

                convertedAuszahlungen.Add(ConvertAuszahlung(lohnlauf, firmaKonto, auszahlung));
            }

            return convertedAuszahlungen;
        }

        /// <summary>
        /// Chooses the account representation from the trimmed account number: an IBAN when
        /// IsoModelBuilder.IsIBAN accepts it, otherwise a PostOrBank account with the same number.
        /// </summary>
        private IAccount CreateMitAccount(sal_jahrauszahlung auszahlung)
        {
            var accountNr = auszahlung.kontonr.SecureTrim();
            if (IsoModelBuilder.IsIBAN(accountNr))
            {
                return new IBAN {AccountNr=accountNr};
            }
            
            return new PostOrBank {AccountNr=accountNr};
        }

        /// <summary>
        /// Decides how the creditor's bank is identified for a stored row. A blank SWIFT code, or
        /// one BicUtils rejects, falls back to the clearing number. A valid code gives a BIC-based
        /// info, using the BicAccountAuslandNonEurInfo variant when dtaart is 4. The SWIFT check
        /// comes first, so a row with dtaart 4 and no valid BIC still uses the clearing number.
        /// </summary>
        private static IAccountInfo CreateMitAccountInfo(sal_jahrauszahlung auszahlung)
        {
            var bankSwift = auszahlung.mabank_swift.SecureTrim();
            if (string.IsNullOrWhiteSpace(bankSwift) || !BicUtils.IsValid(bankSwift, out _)) {
                return new ClearingAccountInfo {Identification = new FinancialInstitutionIdentification {ClearingOrBIC = auszahlung.clearingnr.SecureTrim()}};
            }
            
            if (auszahlung.dtaart == 4) {
                return new BicAccountAuslandNonEurInfo {Identification = new FinancialInstitutionIdentification {ClearingOrBIC = bankSwift}};
            }

            return new BicAccountInfo {Identification = new FinancialInstitutionIdentification {ClearingOrBIC = bankSwift}};
        }

        /// <summary>
        /// Makes the same decision for a payout setting, reading SWIFT and clearing number from its
        /// clearing record. Here only a blank SWIFT leads to the clearing path; the code is not
        /// checked with BicUtils. Without a clearing record, the clearing info carries a null
        /// ClearingOrBIC.
        /// </summary>
        private static IAccountInfo CreateMitAccountInfo(sal_mitarbeiterauszahlung auszahlung)
        {
            var swift = auszahlung?.fk_clearingnr?.Swift.SecureTrim();
            if (string.IsNullOrWhiteSpace(swift))
            {
                return new ClearingAccountInfo { Identification = new FinancialInstitutionIdentification { ClearingOrBIC = auszahlung?.fk_clearingnr?.bcnummer.SecureTrim() } };
            }
             
            if (auszahlung.dta_art == 4) {
                return new BicAccountAuslandNonEurInfo {Identification = new FinancialInstitutionIdentification {ClearingOrBIC = swift}};
            }

            return new BicAccountInfo {Identification = new FinancialInstitutionIdentification {ClearingOrBIC = swift}};
        }

        /// <summary>
        /// The employee is the creditor when Beguenstigter is null or 0. The name is then first
        /// name followed by surname, and the address is looked up by
        /// CreateAddress(sal_mitarbeiter). Any other value uses the setting's own name and address
        /// fields.
        /// </summary>
        private ICreditor CreateZahlungsEmpfaenger(sal_mitarbeiterauszahlung auszahlung, sal_mitarbeiter mitarbeiter)
        {
            if (auszahlung.Beguenstigter.GetValueOrDefault(0) == 0)
            {
                Logger.Debug("Addresse von mitarbeiter");
                return new Creditor
                {
                    Name = mitarbeiter.Vorname.SecureTrim() + " " + mitarbeiter.Name.SecureTrim(),
                    Address = CreateAddress(mitarbeiter)
                };
            }

            Logger.Debug("Addresse von andere Beguenstigter");
            return new Creditor
            {
                Name = auszahlung.Name.SecureTrim(),
                Address = CreateAddress(auszahlung)
            };
        }
        
        /// <summary>
        /// Builds the creditor for a stored row from the values stored on that row alone. When
        /// beguenstigter is null or 0, the employee is named surname first, then first name. The
        /// address then comes straight from the mitarbeiter_* columns with no locality lookup.
        /// Otherwise the beneficiary name and CreateAddress(sal_jahrauszahlung) are used.
        /// </summary>
        private ICreditor CreateZahlungsEmpfaenger(sal_jahrauszahlung auszahlung)
        {
            if (auszahlung.beguenstigter.GetValueOrDefault(0) == 0)
            {
                Logger.Debug("Addresse von mitarbeiter");
                return new Creditor
                {
                    Name = auszahlung.mitarbeiter_name.SecureTrim() + " " + auszahlung.mitarbeiter_vorname.SecureTrim(),
                    Address = new Address
                    {
                        Street = auszahlung.mitarbeiter_strasse.SecureTrim(),
                        HouseNr = auszahlung.mitarbeiter_houseNr.SecureTrim(),
                        Town = auszahlung.mitarbeiter_ort.SecureTrim(),
                        Country = auszahlung.mitarbeiter_land.SecureTrim(),
                        PostalCode = auszahlung.mitarbeiter_plz.SecureTrim()
                    }
                };
            }

            Logger.Debug("Addresse von andere Beguenstigter");
            return new Creditor
            {
                Name = auszahlung.beguenstigter_name.SecureTrim(), 
                Address = CreateAddress(auszahlung)
            };
        }

        /// <summary>
        /// Maps one stored row to an ExtendedPayment, copying its amounts, flags and dates rather
        /// than recomputing them. firmaKonto may be null for salary rows; the company-account
        /// fields are then null and FirmaAuszahlungTyp is Salaer. Errors come from
        /// ZahlungConverter.Validate and belong to this payment alone.
        /// </summary>
        private IExtendedPayment ConvertAuszahlung(LohnLaufStruct lohnlauf, sal_firmakonto firmaKonto, sal_jahrauszahlung auszahlung)
        {
            var zahlungsEmpfaenger = CreateZahlungsEmpfaenger(auszahlung);

            // Passed to Validate. A null auszahlungstyp gives false.
            bool isSalaer = KontoArt.Salaer.Equals((KontoArt?)auszahlung.auszahlungstyp);
            // The stored dtaart is cast straight to ZahlungsTyp, and null stays null. IsSepa and
            // IsSalaer treat null as neither SEPA nor POST_MEX.
            ZahlungsTyp? zahlungsTyp = auszahlung.dtaart != null
                ? (ZahlungsTyp)auszahlung.dtaart
                : (ZahlungsTyp?)null;
            
            // Line breaks written as Environment.NewLine inside the note are replaced by spaces,
            // so the note stays on one line. Blank notes are left as they are.
            var dtaText = auszahlung.beguenstigter_dtatext.SecureTrim();
            if (!string.IsNullOrWhiteSpace(dtaText))
            {
                dtaText = dtaText.Replace(Environment.NewLine, " ");
            }
            // The employee is reloaded by primary key for each row. Prio falls back to -1 when the
            // row has no company priority, and missing amounts become 0.
            var convertedAuszahlung = new ExtendedPayment
            {
                ID = auszahlung.key_zahlung,
                Mitarbeiter = _mitarbeiterDao.ByPK(auszahlung.fk_mitarbeiter),
                Lohnlauf = lohnlauf,
                FirmaKonto = firmaKonto?.key,
                Currency = auszahlung.firma_kurzwaehrung.SecureTrim(),
                Value = auszahlung.betrag ?? 0,
                ZahnlungsEmpfaenger = zahlungsEmpfaenger,
                CreditorAgent = new Agent {AccountInfo = CreateMitAccountInfo(auszahlung)},
                MitAccount = CreateMitAccount(auszahlung), 
                IsSalaer = IsSalaer(auszahlung.gutschriftsanzeige, zahlungsTyp),
                IsSepa = IsSepa(zahlungsTyp),
                Note = dtaText,
                DtaArt = zahlungsTyp,
                JahrBetrag = auszahlung.betrag ?? 0,
                Prio = auszahlung.firma_prioritaet ?? -1,
                Type = (KontoArt?)auszahlung.auszahlungstyp,
                GutschriftAnzeige = auszahlung.gutschriftsanzeige,
                AccountNr = auszahlung.kontonr.SecureTrim(),
                AccountClearing = auszahlung.clearingnr.SecureTrim(),
                BankName = auszahlung.bankname.SecureTrim(),
                BankPLZ = auszahlung.bankplz.SecureTrim(),
                BankOrt = auszahlung.bankort.SecureTrim(),
                BankStrasse = auszahlung.bankstrasse.SecureTrim(),
                ValueCHF = auszahlung.CHFBetrag ?? 0,
                FixBetrag = auszahlung.fixbetrag,
                FixBetragCHF = auszahlung.CHFFixBetrag,
                Von = auszahlung.vondatum,
                Bis = auszahlung.bisdatum,
                Auszahlungsart = auszahlung.auszahlungsart,
                FirmaAuszahlungTyp = firmaKonto != null ? (KontoArt)firmaKonto.auszahlungstyp : KontoArt.Salaer,
                FirmaKontoNr = firmaKonto?.kontonr.SecureTrim(),
                Firma_clearingnr = firmaKonto?.fk_clearing?.bcnummer.SecureTrim(),
                Firma_bankname = firmaKonto?.fk_clearing?.Bank_Institut.SecureTrim(),
                Firma_waehrung1 = firmaKonto?.fk_waehrung?.bezeichnung0.SecureTrim(),
                Firma_waehrung2 = firmaKonto?.fk_waehrung?.bezeichnung1.SecureTrim(),
                Firma_waehrung3 = firmaKonto?.fk_waehrung?.bezeichnung2.SecureTrim(),
                Firma_waehrung4 = firmaKonto?.fk_waehrung?.bezeichnung3.SecureTrim(),
                Firma_kurzwaehrung = firmaKonto?.fk_waehrung?.kuerzel.SecureTrim(),
                Firma_bezeichnung = auszahlung.firma_bezeichnung.SecureTrim(),
                Firma_strasse = auszahlung.firma_strasse.SecureTrim(),
                Firma_plz = auszahlung.firma_plz.SecureTrim(),
                Firma_ort = auszahlung.firma_ort.SecureTrim(),
                Firma_fibukonto = firmaKonto?.fk_fibu,
                Beguenstigter = auszahlung.beguenstigter,
                Beguenstigter_anrede1 = string.Empty,
                Beguenstigter_anrede2 = string.Empty,
                Beguenstigter_anrede3 = string.Empty,
                Beguenstigter_anrede4 = string.Empty,
                Beguenstigter_name = auszahlung.beguenstigter_name.SecureTrim(),
                Beguenstigter_zusatz = auszahlung.beguenstigter_zusatz.SecureTrim(),
                Beguenstigter_strasse = auszahlung.beguenstigter_strasse.SecureTrim(),
                Beguenstigter_houseNr = auszahlung.beguenstigter_houseNr.SecureTrim(),
                Beguenstigter_dtatext = auszahlung.beguenstigter_dtatext.SecureTrim(),
                Beguenstigter_plz = auszahlung.beguenstigter_plz.SecureTrim(),
                Beguenstigter_ort = auszahlung.beguenstigter_ort.SecureTrim(),
                Mitarbeiter_name = auszahlung.mitarbeiter_name.SecureTrim(),
                Mitarbeiter_vorname = auszahlung.mitarbeiter_vorname.SecureTrim(),
                Mitarbeiter_strasse = auszahlung.mitarbeiter_strasse.SecureTrim(),
                Mitarbeiter_houseNr = auszahlung.mitarbeiter_houseNr.SecureTrim(),
                Mitarbeiter_plz = auszahlung.mitarbeiter_plz.SecureTrim(),
                Mitarbeiter_ort = auszahlung.mitarbeiter_ort.SecureTrim(),
                Mitarbeiter_land = auszahlung.mitarbeiter_land.SecureTrim(),
                Mitarbeiter_persnr = auszahlung.mitarbeiter_persnr.SecureTrim(),
                Firma_prioritaet = firmaKonto?.key.kontoid,
                Firma_prioritaetfirma = firmaKonto?.fk_fibu,
                Error_warning_nr = null,
                Firma_bankort = firmaKonto?.fk_clearing?.ort.SecureTrim(),
                Firma_bankplz = firmaKonto?.fk_clearing?.plz.SecureTrim(),
                Firma_bankstrasse = string.Empty,
                Iban = auszahlung.Iban,
                Mitarbeiter_bank_swift = auszahlung.mabank_swift.SecureTrim(),
                Firma_bank_swift = firmaKonto?.fk_clearing?.Swift.SecureTrim(),
                Einheit = firmaKonto?.fk_waehrung?.Einheit,
                Kurs = firmaKonto?.fk_waehrung?.Kurs,
                Markiert = auszahlung.markiert,
                FixierStatus = auszahlung.fixier_status,
                Bezahlt = auszahlung.bezahlt,
                AuszahlungsNr = auszahlung.auszahlungs_nr,
                UnterschriftDatum = auszahlung.unterschriftsdatum,
                ValutaDatum = auszahlung.valutadatum,
                Errors = ZahlungConverter.Validate(auszahlung.betrag ?? 0,
                    auszahlung.auszahlungstyp ?? 0,
                    auszahlung.firma_kontonr,
                    auszahlung.kontonr,
                    auszahlung.clearingnr,
                    auszahlung.beguenstigter ?? 0,
                    auszahlung.beguenstigter_anrede1,
                    auszahlung.beguenstigter_name,
                    auszahlung.beguenstigter_strasse,
                    auszahlung.beguenstigter_houseNr,
                    auszahlung.beguenstigter_plz,
                    auszahlung.betrag ?? 0,
                    auszahlung.auszahlungsart,
                    auszahlung.fixbetrag ?? 0,
                    auszahlung.fixier_status ?? 0,
                    auszahlung.firmabank_swift,
                    auszahlung.mabank_swift,
                    auszahlung.firma_clearingnr,
                    isSalaer,
                    auszahlung.mitarbeiter_land,
                    zahlungsTyp,
                    auszahlung.firma_plz.SecureTrim(),
                    auszahlung.firma_ort.SecureTrim(),
                    auszahlung.beguenstigter_ort.SecureTrim(),
                    auszahlung.mitarbeiter_strasse.SecureTrim(),
                    auszahlung.mitarbeiter_houseNr.SecureTrim(),
                    (KontoArt?)auszahlung.firma_auszahlungstyp
                )
            };

            return convertedAuszahlung;
        }

        /// <summary>
        /// Splits one employee's net pay across their payout settings. The guards run first, and
        /// each logs its error and returns the empty list. The result must be of Lohnart NETTO, all
        /// settings must belong to that result's employee, the net amount must be positive, and a
        /// setting without fixbetrag must exist to act as the rest-amount account.
        /// </summary>
        private IEnumerable<IExtendedPayment> Build(sal_jahr salJahr70000, List<sal_mitarbeiterauszahlung> auszahlungen, LohnLaufStruct currentLL, IDictionary<sal_mitarbeiter, sal_mitarbeiteradressen> adressenMappings)
        {
            // One list serves all payments of this employee. CreatePayment assigns this same list
            // instance to every payment, so an error added for a later split is also visible on
            // earlier payments; an employee left without payments has the list logged.
            var errors = new List<PaymentErrorDescription>();
            // Any exception inside this block is reported as DIFFERENT_MITARBEITER. That includes
            // the one SingleOrDefault throws when the settings name more than one distinct
            // employee, and one from a null FK_Pers.
            try
            {
                var refMitarbeiterSalJahr = salJahr70000.FK_Lohnart;
                if (!refMitarbeiterSalJahr.Equals(Lohnart.NETTO))
                {
                    errors.Add(new PaymentErrorDescription(PaymentError.REQUIRED_LOHNART_BERECHNUNG, $"Die Berechnung {salJahr70000} ist nicht aus der Lohnart 70000, sondern:{salJahr70000.FK_Lohnart}, bitte überprüfen"));
                    Logger.Warn(string.Join(", ", errors));
                    return EMPTY_PAYMENTS;
                }

                // Distinct followed by SingleOrDefault yields the one employee shared by all
                // settings. Two or more distinct employees throw into the catch below.
                var refMitarbeiterSalJahr5998 = auszahlungen.Select(p => p.key.fk_mitarbeiter).Distinct().SingleOrDefault();
                if (!salJahr70000.FK_Pers.Equals(refMitarbeiterSalJahr5998))
                {
                    errors.Add(new PaymentErrorDescription(PaymentError.DIFFERENT_MITARBEITER, $"Die Auszahlungen {auszahlungen} und Berechnungen {salJahr70000} haben unterschiedliche Mitarbeiter, bitte überprüfen"));
                    Logger.Warn(string.Join(", ", errors));
                    return EMPTY_PAYMENTS;
                }
            }
            catch (Exception)
            {
                errors.Add(new PaymentErrorDescription(PaymentError.DIFFERENT_MITARBEITER, $"Auszahlungen {auszahlungen} haben unterschiedliche Mitarbeiter,  bitte überprüfen"));
                Logger.Warn(string.Join(", ", errors));
                return EMPTY_PAYMENTS;
            }

            // A zero or negative net amount produces no payments.
            if (salJahr70000.Betrag <= 0)
            {
                errors.Add(new PaymentErrorDescription(PaymentError.EMPTY_BERECHNUNG, $"Nettolohn für Mitarbeiter {salJahr70000.FK_Pers.key_mitarbeiter} ist null, keine Auszahlung nötig"));
                Logger.Warn(string.Join(", ", errors));
                return EMPTY_PAYMENTS;
            }

            var currentBetrag = salJahr70000.Betrag;
            // Only the first setting without a fixbetrag becomes the rest-amount account. Later
            // settings without one are not paid.
            var restBetragAuszahlungskonto = auszahlungen.FirstOrDefault(x => !x.fixbetrag.HasValue);
            if (restBetragAuszahlungskonto == null)
            {
                errors.Add(new PaymentErrorDescription(PaymentError.NO_REST_BETRAG, $"Mitarbeiter {salJahr70000.FK_Pers} hat kein Restbetrag-Auszahlungskonto,  bitte überprüfen"));
                Logger.Warn(string.Join(", ", errors));
                return EMPTY_PAYMENTS;
            }

            // Fixed-value settings are paid first, in their original order, and the rest-amount
            // account last, so it receives whatever is left. Depending on auszahlungsart,
            // fixbetrag holds an amount, a percentage or a Lohnart number; see HandlePaymentType.
            var fixBetragsAuszahlungskontos = auszahlungen.Where(x => x.fixbetrag.HasValue).ToList();
            var verifiedAuszahlungskontos = new List<sal_mitarbeiterauszahlung>();
            verifiedAuszahlungskontos.AddRange(fixBetragsAuszahlungskontos);
            verifiedAuszahlungskontos.Add(restBetragAuszahlungskonto);
            var payments = new List<IExtendedPayment>();
            // The company data and its locality are loaded once and shared by every split of this
            // employee.
            var firma = _firmaDao.DataStruct();
            var firmaAddress = _plzOrtDao.GetData(firma.fk_plzortnr);
            // currentBetrag shrinks by each paid amount. Example: with a net of 5000, a fixed 1000
            // split pays 1000. A percentage split of 10 then pays 10% of the remaining 4000, which
            // is 400. A rest account with auszahlungsart 0 gets the remaining 3600. A split that
            // returns 0 leaves the amount unchanged.
            foreach (var auszahlung in verifiedAuszahlungskontos)
            {
                var createdBetrag = CreatePayment(salJahr70000, currentLL, adressenMappings, auszahlung, currentBetrag, errors, payments, firma, firmaAddress);
                currentBetrag -= createdBetrag;
                Logger.Debug(createdBetrag != 0
                    ? $"Payment for auszahlung {auszahlung.key.auszahlungsid} successfully created"
                    : $"Payment for auszahlung {auszahlung.key.auszahlungsid} not added since no value set");
            }

            return payments;
        }

        /// <summary>
        /// Builds at most one payment for a split, adds it to payments, and returns the amount paid
        /// before currency conversion, which the caller deducts. It returns 0 and adds nothing when
        /// the split's validity period excludes the run's abrechnungsdatum, or when
        /// HandlePaymentType yields no positive amount. Problems with the company locality, payout
        /// type, company account or currency code go into the shared errors list without stopping
        /// the payment.
        /// </summary>
        private double CreatePayment(sal_jahr salJahr70000, LohnLaufStruct currentLL, IDictionary<sal_mitarbeiter, sal_mitarbeiteradressen> adressenMappings, sal_mitarbeiterauszahlung auszahlung, double currentBetrag, List<PaymentErrorDescription> errors, ICollection<IExtendedPayment> payments, FirmaStruct firma, PlzOrtStruct firmaOrtschaft)
        {
            // Both bounds are inclusive: a run dated exactly on vondatum or bisdatum is paid. A
            // missing bound leaves that side open.
            double bezahlterBetrag = 0;
            // ReSharper disable ComplexConditionExpression
            if ((auszahlung.vondatum.HasValue && (currentLL.abrechnungsdatum < auszahlung.vondatum.GetValueOrDefault())) ||
               (auszahlung.bisdatum.HasValue && currentLL.abrechnungsdatum > auszahlung.bisdatum.GetValueOrDefault()))
            {
                Logger.Debug("Validity of split is not in range of this Lohnlauf, skipping");
                return bezahlterBetrag;
            }

            // ReSharper restore ComplexConditionExpression

            if (firmaOrtschaft == null!)
            {
                // A missing company locality is recorded, but the payment is still built, with
                // Firma_plz and Firma_ort null.
                errors.Add(new PaymentErrorDescription(PaymentError.MISSING_FIRMA_ORT));
            }


            var mitarbeiter = auszahlung.key.fk_mitarbeiter;
            // The employee's address may be absent from the mappings. The Mitarbeiter_* address
            // fields are then null.
            adressenMappings.TryGetValue(mitarbeiter, out var mitAddress);

            bezahlterBetrag = HandlePaymentType(salJahr70000, auszahlung, mitarbeiter, currentBetrag);
            // Errors already added for this split stay in the shared list even when the split is
            // dropped here.
            if (bezahlterBetrag <= 0)
            {
                return 0;
            }

            sal_firmakonto firmaAccount = null;
            // A missing auszahlungstyp is reported. Because it is not Salaer, the split then goes
            // down the company-account path.
            if (auszahlung.auszahlungstyp == null) {
                 errors.Add(new PaymentErrorDescription(PaymentError.AUSZAHLUNGSTYP_NOT_SET));
            }

            string currency;
            sal_waehrungen currencyInformation;
            // Salary payouts are paid in CHF using the record loaded by Build, without a company
            // account.
            if (KontoArt.Salaer.Equals((KontoArt?)auszahlung.auszahlungstyp))
            {
                currency = CHF_ISO_CODE;
                currencyInformation = CHF;
            } else {
                // A missing company account is reported. The currency then falls back to CHF with
                // no currency record, so GetBetrag leaves the amount unconverted.
                firmaAccount = _firmaKontoDao.ByPk(auszahlung.fk_firmakontonr);
                if (firmaAccount == null)
                {
                    var message = string.Format(Properties.Resources.PaymentsBuilder_CreatePayment_Firmakonto_nicht_gesetzt_auf_Mitarbeiter____0____1___2_,
                        auszahlung.key.fk_mitarbeiter.PersNr.SecureTrim(),
                        auszahlung.key.fk_mitarbeiter.Name.SecureTrim(),
                        auszahlung.key.fk_mitarbeiter.Vorname.SecureTrim());
                    errors.Add(new PaymentErrorDescription(PaymentError.FIRMAKONTO_NOT_FOUND, message));
                }

                currencyInformation = firmaAccount?.fk_waehrung;
                currency = currencyInformation?.kuerzel.SecureTrim() ?? CHF_ISO_CODE;
                // The chosen code is checked as an ISO currency code. An invalid one is reported,
                // but the payment is still built with it.
                if (!CultureInfoValidator.ValidateISOCurrencyCode(currency))
                {
                    var message = string.Format(Properties.Resources.PaymentsBuilder_CreatePayment_ISO_Code_ungültig____1_, currencyInformation?.isocode, currency);
                    errors.Add(new PaymentErrorDescription(PaymentError.ISO_CODE_INVALID, message));
                }
            }

            var zahlungsEmpfaenger = CreateZahlungsEmpfaenger(auszahlung, mitarbeiter);
            var mitAccount = CreateMitAccount(auszahlung);
            // A setting without dta_art leaves DtaArt null.
            ZahlungsTyp? zahlungsTyp = !auszahlung.dta_art.HasValue ? (ZahlungsTyp?) null: (ZahlungsTyp)auszahlung.dta_art;
            var dtaText = auszahlung.DTAText.SecureTrim();
            if (!string.IsNullOrWhiteSpace(dtaText))
            {
                dtaText = dtaText.Replace(Environment.NewLine, " ");
            }
            
            // Value holds the amount converted into the payment currency, and ValueCHF holds the
            // unconverted amount. FixBetrag is converted only for non-CHF currencies, while
            // FixBetragCHF keeps the stored value. Markiert is 1 for non-salary payouts and 0 for
            // salary ones.
            var convertedPayment = new ExtendedPayment
            {
                Mitarbeiter = mitarbeiter,
                Lohnlauf = currentLL,
                FirmaKonto = firmaAccount?.key,
                Currency = currency,
                Value = GetBetrag(bezahlterBetrag, currencyInformation) ?? 0,
                ZahnlungsEmpfaenger = zahlungsEmpfaenger,
                IsSalaer = IsSalaer(auszahlung.Gutschriftsanzeige, zahlungsTyp),
                IsSepa = IsSepa(zahlungsTyp),
                MitAccount = mitAccount,
                CreditorAgent = new Agent {AccountInfo = CreateMitAccountInfo(auszahlung)},
                Note = dtaText,
                DtaArt = zahlungsTyp,
                JahrBetrag = salJahr70000.Betrag,
                Prio = auszahlung.prioritaet,
                Type = (KontoArt?)auszahlung.auszahlungstyp,
                GutschriftAnzeige = auszahlung.Gutschriftsanzeige,
                AccountNr = auszahlung.kontonr.SecureTrim(),
                AccountClearing = auszahlung.fk_clearingnr?.bcnummer.SecureTrim(),
                BankName = auszahlung.fk_clearingnr?.Bank_Institut.SecureTrim(),
                BankStrasse = auszahlung.fk_clearingnr?.Postadresse.SecureTrim(),
                BankPLZ = auszahlung.fk_clearingnr?.plz.SecureTrim(),
                BankOrt = auszahlung.fk_clearingnr?.ort.SecureTrim(),
                ValueCHF = bezahlterBetrag,
                FixBetrag = !CHF_ISO_CODE.Equals(currency) ? GetBetrag(auszahlung.fixbetrag ?? 0, currencyInformation) : auszahlung.fixbetrag,
                FixBetragCHF = auszahlung.fixbetrag,
                Von = auszahlung.vondatum,
                Bis = auszahlung.bisdatum,
                Auszahlungsart = auszahlung.auszahlungsart,
                FirmaAuszahlungTyp = firmaAccount == null ? KontoArt.Salaer : (KontoArt)firmaAccount?.auszahlungstyp,
                FirmaKontoNr = firmaAccount?.kontonr.SecureTrim(),
                Firma_clearingnr = firmaAccount?.fk_clearing?.bcnummer.SecureTrim(),
                Firma_bankname = firmaAccount?.fk_clearing?.Bank_Institut.SecureTrim(),
                Firma_waehrung1 = currencyInformation?.bezeichnung0.SecureTrim(),
                Firma_waehrung2 = currencyInformation?.bezeichnung1.SecureTrim(),
                Firma_waehrung3 = currencyInformation?.bezeichnung2.SecureTrim(),
                Firma_waehrung4 = currencyInformation?.bezeichnung3.SecureTrim(),
                Firma_kurzwaehrung = currencyInformation?.kuerzel.SecureTrim(),
                Firma_bezeichnung = firma.bezeichnung.SecureTrim(),
                Firma_strasse = firma.strasse.SecureTrim(),
                Firma_plz = firmaOrtschaft?.plz.SecureTrim(),
                Firma_ort = firmaOrtschaft?.ort.SecureTrim(),
                Firma_fibukonto = firmaAccount?.fk_fibu,
                Beguenstigter = auszahlung.Beguenstigter,
                Beguenstigter_anrede1 = string.Empty,
                Beguenstigter_anrede2 = string.Empty,
                Beguenstigter_anrede3 = string.Empty,
                Beguenstigter_anrede4 = string.Empty,
                Beguenstigter_name = auszahlung.Name.SecureTrim(),
                Beguenstigter_zusatz = auszahlung.Zusatz.SecureTrim(),
                Beguenstigter_strasse = auszahlung.Strasse.SecureTrim(),
                Beguenstigter_houseNr = auszahlung.HouseNr.SecureTrim(),
                Beguenstigter_dtatext = auszahlung.DTAText.SecureTrim(),
                Beguenstigter_plz = auszahlung.FK_PlzOrtNr?.plz.SecureTrim(),
                Beguenstigter_ort = auszahlung.FK_PlzOrtNr?.ort.SecureTrim(),
                Mitarbeiter_name = mitarbeiter.Name.SecureTrim(),
                Mitarbeiter_vorname = mitarbeiter.Vorname.SecureTrim(),
                Mitarbeiter_strasse = mitAddress?.strasse.SecureTrim(),
                Mitarbeiter_houseNr = mitAddress?.HouseNr.SecureTrim(),
                Mitarbeiter_plz = mitAddress?.fk_plzort?.plz.SecureTrim(),
                Mitarbeiter_ort = mitAddress?.fk_plzort?.ort.SecureTrim(),
                Mitarbeiter_land = mitAddress?.fk_plzort?.land.SecureTrim(),
                Mitarbeiter_persnr = mitarbeiter?.PersNr.SecureTrim(),
                Firma_prioritaet = firmaAccount?.key.kontoid,
                Firma_prioritaetfirma = firmaAccount?.fk_fibu,
                Error_warning_nr = null, 
                Firma_bankort = firmaAccount?.fk_clearing?.ort.SecureTrim(),
                Firma_bankplz = firmaAccount?.fk_clearing?.plz.SecureTrim(),
                Firma_bankstrasse = string.Empty,
                Iban = auszahlung.Iban,
                Mitarbeiter_bank_swift = auszahlung.fk_clearingnr?.Swift.SecureTrim(),
                Firma_bank_swift = firmaAccount?.fk_clearing?.Swift.SecureTrim(),
                Einheit = currencyInformation?.Einheit,
                Kurs = currencyInformation?.Kurs,
                Errors = errors,
                Markiert = Convert.ToInt32(!KontoArt.Salaer.Equals((KontoArt?)auszahlung.auszahlungstyp)),
                FixierStatus = 1,
                Bezahlt = 0,
                AuszahlungsNr = -1
            };
            // The payment is added only after every check above, so a positive return value always
            // comes with exactly one added payment.
            payments.Add(convertedPayment);
            return bezahlterBetrag;
        }

        /// <summary>
        /// Makes the same account choice as the other overload, taken from the setting's trimmed
        /// account number.
        /// </summary>
        private static IAccount CreateMitAccount(sal_mitarbeiterauszahlung auszahlung)
        {
            var accountNr = auszahlung.kontonr.SecureTrim();
            if (IsoModelBuilder.IsIBAN(accountNr))
            {
                return new IBAN {AccountNr = accountNr};
            }
            
            return new PostOrBank {AccountNr = accountNr};
        }

        /// <summary>
        /// Only ZahlungsTyp.SEPA counts; null yields false.
        /// </summary>
        private static bool IsSepa(ZahlungsTyp? zahlungsTyp) => ZahlungsTyp.SEPA.Equals(zahlungsTyp);

        /// <summary>
        /// Decides the IsSalaer flag from the value passed in, which both callers take from the
        /// Gutschriftsanzeige field. POST_MEX payments are never salary payments. A value of 1 is
        /// salary only when the dtasalaerzahlung option is 0, 2 is always salary, and null or any
        /// other value is not.
        /// </summary>
        private bool IsSalaer(int? auszahlungArt, ZahlungsTyp? zahlungsTyp)
        {
            if (ZahlungsTyp.POST_MEX.Equals(zahlungsTyp))
            {
                return false;
            }

            // ReSharper disable once SwitchStatementMissingSomeCases
            switch (auszahlungArt)
            {
                case 1:
                    return _optionen.dtasalaerzahlung == 0;
                case 2:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Computes how much a split pays out of the remaining amount, by auszahlungsart. For null
        /// or 0, the fixbetrag is paid when it is set, nonzero and within the remainder; otherwise
        /// the whole remainder is paid. For example, a fixbetrag of 1500 against a remainder of
        /// 1000 pays 1000. For 1, the fixbetrag is a percentage of the remainder. For 2, it is a
        /// Lohnart number whose amount is looked up. Any other value pays 0.
        /// </summary>
        private double HandlePaymentType(sal_jahr salJahr70000, sal_mitarbeiterauszahlung auszahlung, sal_mitarbeiter mitarbeiter, double currentBetrag)
        {
            double bezahlterBetrag = 0;
            var fixBetrag = auszahlung.fixbetrag;
            switch (auszahlung.auszahlungsart)
            {
                case null:
                case 0:
                    if (fixBetrag != null && fixBetrag != 0 && fixBetrag <= currentBetrag)
                    {
                        bezahlterBetrag = fixBetrag.GetValueOrDefault(0);
                        break;
                    }

                    bezahlterBetrag = currentBetrag;
                    break;
                case 1:
                    // Example: a remainder of 4000 and a fixbetrag of 10 give 400. A null
                    // fixbetrag gives 0.
                    bezahlterBetrag = currentBetrag / 100.0 * fixBetrag.GetValueOrDefault(0);
                    break;
                case 2:
                    // The amount is looked up for this employee, the NETTO result's company, and
                    // the fixbetrag converted to an int.
                    var maxBetragForLohnart = _loerDao.GetLohnartBetrag(mitarbeiter, salJahr70000.FK_Firma, Convert.ToInt32(fixBetrag));
                    // The looked-up amount is capped at the remainder. Example: a Lohnart amount
                    // of 800 against a remainder of 600 pays 600.
                    bezahlterBetrag = maxBetragForLohnart > currentBetrag ? currentBetrag : maxBetragForLohnart;
                    break;
            }

            return bezahlterBetrag;
        }

        /// <summary>
        /// Converts a CHF amount into the account currency by dividing by Kurs per Einheit. For
        /// example, 1000 with Kurs 0.95 and Einheit 1 gives about 1052.63. A null currency or a CHF
        /// currency returns the amount unchanged.
        /// </summary>
        private static double? GetBetrag(double betrag, sal_waehrungen currency)
        {
            if (currency == null)
            {
                return betrag;
            }
            
            if (CHF_ISO_CODE.Equals(currency.kuerzel.SecureTrim()))
            {
                Logger.Debug($"Current currency on auszahlungskonto is in CHF , no needs to convert it => {betrag} CHF");
                return betrag;
            }

            Logger.Debug($"Current currency on auszahlungskonto is in {currency.kuerzel.SecureTrim()} , needs to be converted Kurs:{currency.Kurs}, Einheit:{currency.Einheit}, Betrag:{betrag}");
            double tmp = betrag;
            // The divisor is Kurs per single unit. Kurs 95 with Einheit 100 gives 0.95, and an
            // amount of 1000 then becomes about 1052.63.
            var div = currency.Kurs / currency.Einheit;
            // If Kurs or Einheit is null, the quotient is null, so the result is null. Callers then
            // fall back to 0 through ?? 0.
            if (div == null) {
                return null;
            }

            return tmp / div;
        }

        /// <summary>
        /// Looks up the employee's address through the DAO on every call and resolves its country
        /// ISO code from the locality. It returns null with a warning when no address is stored, so
        /// the creditor then has no address. Number carries the address number from the key.
        /// </summary>
        private IAddress CreateAddress(sal_mitarbeiter mitarbeiter)
        {
            Logger.Debug("Building Address from mitarbeiter..");
            var mitAdress = _mitarbeiterAdressenDao.LohnblattAddress(mitarbeiter.key_mitarbeiter);
            if (mitAdress == null)
            {
                Logger.Warn($"Adress for Mitarbeiter {mitarbeiter.key_mitarbeiter} is not available");
                return null;
            }
               
            var country = _nationalitaetDao.GetLandIsoCode(mitAdress.fk_plzort);
            return new Address()
            {
                Street = mitAdress.strasse.SecureTrim(),
                HouseNr = mitAdress.HouseNr.SecureTrim(),
                PostalCode = mitAdress.fk_plzort?.plz.SecureTrim(),
                Town = mitAdress.fk_plzort?.ort.SecureTrim(),
                Country = country,
                Number = mitAdress.key.adressnr.ToString()
            };
        }
        
        /// <summary>
        /// Builds the beneficiary address of a stored row from the row's own fields. The country is
        /// resolved only when PLZOrt.FindBy finds a locality for the trimmed postal code and town;
        /// otherwise it is an empty string.
        /// </summary>
        private IAddress CreateAddress(sal_jahrauszahlung auszahlung)
        {
            Logger.Debug("Building Addressfrom auszahlung..");
            var postalCode = auszahlung.beguenstigter_plz.SecureTrim();
            var town = auszahlung.beguenstigter_ort.SecureTrim();
            // The locality is found through the static PLZOrt.FindBy, not through the injected
            // _plzOrtDao used for the company locality.
            var ortschaften = PLZOrt.FindBy(postalCode, town);
            string country = string.Empty;
            if (ortschaften != null) {
                country = _nationalitaetDao.GetLandIsoCode(ortschaften);
            } else {
                Logger.Warn($"Not able to find sal_ortschaften by plz:{postalCode} and ort:{town}");
            }

            return new Address()
            {
                Street = auszahlung.beguenstigter_strasse.SecureTrim(),
                HouseNr = auszahlung.beguenstigter_houseNr.SecureTrim(),
                PostalCode = postalCode,
                Town = town,
                Country = country
            };
        }
        
        /// <summary>
        /// Builds the beneficiary address of a setting from its fields and its locality record.
        /// Postal code and town are null when the setting has no locality.
        /// </summary>
        private IAddress CreateAddress(sal_mitarbeiterauszahlung auszahlung)
        {
            Logger.Debug("Building Addressfrom auszahlung..");
            var country = _nationalitaetDao.GetLandIsoCode(auszahlung.FK_PlzOrtNr);
            return new Address()
            {
                Street = auszahlung.Strasse.SecureTrim(),
                HouseNr = auszahlung.HouseNr.SecureTrim(),
                PostalCode = auszahlung.FK_PlzOrtNr?.plz.SecureTrim(),
                Town = auszahlung.FK_PlzOrtNr?.ort.SecureTrim(),
                Country = country
            };
        }
    }
}
