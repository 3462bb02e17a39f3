/*
 * Rebuilds the stored payment records of one payroll run. GeneratePayments loads the company, its
 * location, the CHF currency and the run into instance fields, deletes the run's old payments and
 * calls CreateNewPayments. CreateNewPayments bulk-loads active employees, their net-wage
 * positions, addresses and unprocessed payout splits. For each employee that has both a net
 * position and splits, Build checks the setup and walks the fixed splits by priority and then the
 * remainder split, passing each the amount still open to CreatePayment. CreatePayment works out
 * the share with HandlePaymentType, converts it with GetBetrag, copies bank and address data into
 * a new record and stores the findings of Validate on it; setup faults become single records from
 * CreateErrorPayment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using JetBrains.Annotations;
using NLog;
using Payroll.Model;
using MIVORIO.BIZ.Iso20022_2025;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;
using Commons.Service;
using StructureMap;

namespace MIVORIO.BIZ.Service
{
    /// <summary>
    /// One shared instance serves every call, while GeneratePayments writes the per-run fields
    /// below. Those fields keep the values of the last run until the next call overwrites them, so
    /// the private methods give correct results only while a GeneratePayments call is running.
    /// </summary>
    [UsedImplicitly]
    [Singleton]
    public class PaymentsService
    {
        /// <summary>
        /// Data-access objects supplied by the constructor; each private method reaches the
        /// database only through these and the session it is handed.
        /// </summary>
        private readonly Jahrauszahlung _jahrauszahlungDao;
        private readonly Lohnlauf _lohnlaufDao;
        private readonly Waehrung _waherungDao;
        private readonly Jahr _jahrDao;
        private readonly MitarbeiterAuszahlung _mitarbeiterAuszahlungDao;
        private readonly MitarbeiterAdressen _mitarbeiterAdressenDao; 
        private readonly FirmaKonto _firmaKontoDao;
        private readonly Mitarbeiter _mitarbeiterDao;
        private readonly Firma _firmaDao;
        private readonly PLZOrt _plzOrtDao;
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Home currency code: cash splits always use it, it is the fallback when an account has no
        /// currency, and amounts in it are never converted.
        /// </summary>
        private const string CHF_ISO_CODE = "CHF";
        /// <summary>
        /// Loaded once per run in GeneratePayments and reused for every cash split so the currency
        /// is not looked up per payment.
        /// </summary>
        private sal_waehrungen _chf;

        /// <summary>
        /// Run, company and company location of the current call, read by CreatePayment,
        /// CreateErrorPayment and HandlePaymentType for keys, dates and address fields.
        /// </summary>
        private LohnLaufStruct _salaryCycle;
        private FirmaStruct _company;
        private PlzOrtStruct _companyLocation;

        /// <summary>
        /// Copied unchanged onto every split payment as signature and value date; error records do
        /// not receive them.
        /// </summary>
        private DateTime _signatureDate;
        private DateTime _valueDate;

        public PaymentsService(
            Jahrauszahlung jahrauszahlungDao, 
            Lohnlauf lohnlaufDao, 
            Waehrung waherungDao, 
            MitarbeiterAdressen mitarbeiterAdressenDao, 
            FirmaKonto firmaKontoDao, 
            Jahr jahrDao, 
            MitarbeiterAuszahlung mitarbeiterAuszahlungDao, 
            Mitarbeiter mitarbeiterDao, 
            Firma firmaDao, 
            PLZOrt plzOrtDao)
        {
            _jahrauszahlungDao = jahrauszahlungDao;
            _lohnlaufDao = lohnlaufDao;
            _waherungDao = waherungDao;
            _mitarbeiterAdressenDao = mitarbeiterAdressenDao;
            _firmaKontoDao = firmaKontoDao;
            _jahrDao = jahrDao;
            _mitarbeiterAuszahlungDao = mitarbeiterAuszahlungDao;
            _mitarbeiterDao = mitarbeiterDao;
            _firmaDao = firmaDao;
            _plzOrtDao = plzOrtDao;
        }

        /// <summary>
        /// Entry point: returns every record built for the run, both split payments and error
        /// records, after saving them. The progress callback gets (step, 4) at four fixed points,
        /// and a null callback is allowed.
        /// </summary>
        public List<sal_jahrauszahlung> GeneratePayments(int salaryCycleId, DateTime signatureDate, DateTime valueDate, Action<int, int> progress)
        {
            Logger.Debug($"Start creating payments for salary cycle {salaryCycleId}");

            // The dates must be stored before CreateNewPayments runs, because CreatePayment reads
            // them from the fields rather than from parameters.
            _signatureDate = signatureDate;
            _valueDate = valueDate;

            // One session covers the delete, every record created and the final save, so the new
            // payment objects are bound to it.
            using (var session = new Session())
            {
                progress?.Invoke(1, 4);

                _company = _firmaDao.DataStruct();
                _companyLocation = _plzOrtDao.GetData(_company.fk_plzortnr, session);
                // Loaded with a null session argument, unlike the other lookups here, which use
                // the new session.
                _chf = _waherungDao.ByISOCode(CHF_ISO_CODE, null);

                _salaryCycle = _lohnlaufDao.GetModel(salaryCycleId);

                Logger.Debug($"deleting  old payments for salary cycle {salaryCycleId}");
                // Every existing payment of the run is removed first, so repeated calls replace
                // the run's records instead of adding duplicates.
                _jahrauszahlungDao.DeleteAll(salaryCycleId, session);

                progress?.Invoke(2, 4);
                var payments = CreateNewPayments(session);
                progress?.Invoke(3, 4);

                // Saving happens only when something was built; with no records, the run is left
                // with its old payments deleted and nothing in their place.
                if (payments != null && (payments.Count > 0))
                {
                    Logger.Info($"Saving {payments.Count} payment(s) for salary cycle {salaryCycleId}.");
                    session.Save(payments);
                }

                Logger.Debug($"{payments?.Count ?? 0} payments for salary cycle {salaryCycleId} successfully generated");
                progress?.Invoke(4, 4);

                return payments;
            }
        }

        /// <summary>
        /// Bulk-loads all inputs first and then matches them per employee in memory, so the loop
        /// itself does no per-employee loading. Only employees with at least one unprocessed split
        /// appear as loop keys.
        /// </summary>
        private List<sal_jahrauszahlung> CreateNewPayments(Session session)
        {
            var newPayments = new List<sal_jahrauszahlung>();

            Logger.Debug("Bulk loading payment data");

            var aktiveMitarbeiter = _mitarbeiterDao.GetAllAkiveMitarbeiter(session);

            
            // Only positions of the net wage type for the current run are loaded; Build rejects
            // any position that carries another type.
            var calculatedPositions = _jahrDao.GetCurrentData(Lohnart.NETTO, _salaryCycle.key_Lohnlauf, session);

            var addresses = _mitarbeiterAdressenDao.BulkLoadLohnblattAdresse(aktiveMitarbeiter, session);

            var payments = _mitarbeiterAuszahlungDao.GetNichtAufbereiteteAuszahlungen(_salaryCycle.key_Lohnlauf, aktiveMitarbeiter, session);

            // Groups the splits by their employee object, which becomes the dictionary key matched
            // against the other bulk-loaded dictionaries.
            var paymentConfigs = payments.GroupBy(x => x.key.fk_mitarbeiter)
                                         .ToDictionary(x => x.Key, y => y.ToList());

            foreach (var mitarbeiter in paymentConfigs.Keys)
            {
                Logger.Debug($"Processing payments for mitarbeiter {mitarbeiter.key_mitarbeiter}");

                // A missing entry leaves the variable null; such an employee is only logged below
                // and gets no payment or error record.
                calculatedPositions.TryGetValue(mitarbeiter, out var salaryPositionPayment);

                paymentConfigs.TryGetValue(mitarbeiter, out var paymentConfig);

                // The address may stay null; CreatePayment then leaves the employee address fields
                // empty.
                addresses.TryGetValue(mitarbeiter, out var address);

                var berechnet = salaryPositionPayment != null;
                var hatAuszahlungen = paymentConfig?.Count > 0;

                // Both a calculated net wage and at least one split are required; anything else is
                // skipped rather than stored as an error.
                if (berechnet && hatAuszahlungen)
                {
                    Logger.Debug($"Employee {mitarbeiter.key_mitarbeiter} will be processed");

                    newPayments.AddRange(Build(session, mitarbeiter, salaryPositionPayment, paymentConfig, address));
                }

                else
                {
                    Logger.Debug($"Employee {mitarbeiter.key_mitarbeiter} will not be processed: berechnet {berechnet}, hat Auszahlungen {hatAuszahlungen}");
                }
            }

            return newPayments;
        }

        /// <summary>
        /// Returns either the employee's split payments or a list holding a single error record,
        /// never both. Splits are paid in order (fixed splits by ascending priority, then the
        /// remainder split), and each one sees only what earlier splits left.
        /// </summary>
        private IEnumerable<sal_jahrauszahlung> Build(Session session, sal_mitarbeiter employee, sal_jahr salaryPositionPayment, List<sal_mitarbeiterauszahlung> paymentConfigs, sal_mitarbeiteradressen address)
        {
            Logger.Debug($"Building payments for employee {employee.key_mitarbeiter}");

            var returnList = new List<sal_jahrauszahlung>();
            
            // Setup checks run inside a try block so that an exception in them is turned into an
            // InvalidPaymentSetup record carrying the exception message.
            try
            {
                // The position must belong to the net wage type; the number is converted because
                // FK_Lohnart is compared as an integer against the enum value.
                if (Convert.ToInt32(salaryPositionPayment.FK_Lohnart) != Lohnart.NETTO)
                {
                    return CreateErrorPayment(session, employee, new PaymentErrorDescription(
                        PaymentError.SalaryPositionPaymentHasWrongSalaryPosition, string.Format(Resources.PaymentsService_Build_Die_Berechnung__0__ist_nicht_aus_der_Lohnart_70000__sondern__1___bitte_überprüfen, string.Empty, salaryPositionPayment.FK_Lohnart)));
                }
                
                // SingleOrDefault throws when the splits name more than one distinct employee; the
                // catch block below then turns that into an error record.
                var paymentEmployee =  paymentConfigs.Select(x => x.key.fk_mitarbeiter).Distinct().SingleOrDefault();
                
                // The employee of the net position must equal the one the splits belong to,
                // otherwise only an error record is produced.
                if (!salaryPositionPayment.FK_Pers.Equals(paymentEmployee))
                {
                    return CreateErrorPayment(session, employee,
                        new PaymentErrorDescription(PaymentError.PaymentsAndPositionHaveDifferentEmployee,
                            string.Format(
                                Resources
                                    .PaymentsService_Build_Die_Auszahlungen__0__und_Berechnungen__1__haben_unterschiedliche_Mitarbeiter__bitte_überprüfen,
                                string.Empty, string.Empty)));
                }
                
                
                
            }
            catch (Exception ex)
            {
                return CreateErrorPayment(session, employee, new PaymentErrorDescription(
                    PaymentError.InvalidPaymentSetup, ex.Message));
            }
            
            
            
            // A net wage of exactly zero yields an error record instead of payments, so the
            // employee still appears in the run.
            if (salaryPositionPayment.Betrag == 0)
            {
                return CreateErrorPayment(session, employee, new PaymentErrorDescription(
                    PaymentError.SalaryPositionPaymentIsZero, string.Format(
                        Resources.PaymentsService_Build_Nettolohn_für_Mitarbeiter__0__ist_null__keine_Auszahlung_nötig,
                        string.Empty)));
            }

            // A negative net wage is rejected with its amount in the message rather than being
            // split.
            if (salaryPositionPayment.Betrag < 0)
            {
                return CreateErrorPayment(session, employee, new PaymentErrorDescription(
                    PaymentError.SalaryPositionPaymentIsWrong, string.Format(
                        Resources.PaymentsService_Build_Auszahlungsbetrag_ist__0___bitte_überprüfen,
                        salaryPositionPayment.Betrag)));
            }

            

            // The remainder split is the first one whose fixed amount is null or zero; if several
            // qualify, only the first is used.
            var balance = paymentConfigs.FirstOrDefault(x => x.fixbetrag == null || x.fixbetrag == 0);

            if (balance == null)
            {
                return CreateErrorPayment(session, employee, new PaymentErrorDescription(
                    PaymentError.UnableToGetBalanceAccount,
                    string.Format(
                        Resources
                            .PaymentsService_Build_Mitarbeiter__0__hat_kein_Restbetrag_Auszahlungskonto___bitte_überprüfen,
                        string.Empty)));
            }

            
            // Splits with a positive amount are processed by ascending priority. The remainder
            // split is excluded here because its amount is null or zero.
            var paymentsToHandle = paymentConfigs.Where(x => x.fixbetrag > 0).OrderBy(x => x.prioritaet).ToList();
            

            var paymentConfigsToWork = new List<sal_mitarbeiterauszahlung>();

            paymentConfigsToWork.AddRange(paymentsToHandle);
            // The remainder split always comes last, so with its default FIX type it receives
            // whatever the earlier splits left over.
            paymentConfigsToWork.Add(balance);
            
            // Example with a CHF net of 5000: a FIX split of 1500 leaves 3500, a PERCENT split of
            // 10 then takes 350 and leaves 3150, and the remainder split pays 3150.
            var currentTotalAmount = salaryPositionPayment.Betrag;
            
            foreach (var paymentConfig in paymentConfigsToWork)
            {
                Logger.Debug(
                    $@"Creating payment for config {paymentConfig.key.auszahlungsid} and {paymentConfig.key.fk_mitarbeiter.key_mitarbeiter}: amount:{currentTotalAmount}");
                var payment = CreatePayment(session, employee, address, paymentConfig, currentTotalAmount);

                // A null result, from a split outside its date range or with no positive amount,
                // adds no record and does not reduce the open amount.
                if (payment != null)
                {
                    returnList.Add(payment);
                    // The open amount is reduced by CHFBetrag, so a record without that value
                    // counts as zero and leaves the amount unchanged.
                    currentTotalAmount -= payment.CHFBetrag ?? 0;
                }
            }

            return returnList;
        }

        /// <summary>
        /// Builds one split payment for the given open amount or returns null when the split does
        /// not apply. Setup problems do not stop the record from being built; they are collected
        /// and stored as text in its Errors field.
        /// </summary>
        private sal_jahrauszahlung CreatePayment(
            Session session, 
            sal_mitarbeiter employee,
            sal_mitarbeiteradressen address, 
            sal_mitarbeiterauszahlung paymentConfig, 
            double currentTotalAmount)
        {
            var errors = new List<PaymentErrorDescription>();

            var amount = 0d;

            // Since && binds tighter than ||, the split is skipped when the run's accounting date
            // is before its start date or after its end date; a missing date leaves that side
            // open.
            if (paymentConfig.vondatum is { } vonDatum && _salaryCycle.abrechnungsdatum < vonDatum ||
                paymentConfig.bisdatum is { } bisDatum && _salaryCycle.abrechnungsdatum > bisDatum)
            {
                Logger.Debug("Validity of split is not in range of this Lohnlauf, skipping");
                return null;
            }

            // The absence of a loaded company location is recorded as an error, but the payment is
            // still built.
            if (_companyLocation == null)
            {
                errors.Add(new PaymentErrorDescription(PaymentError.CompanyNoBic));
            }

            amount = HandlePaymentType(session, paymentConfig, employee, currentTotalAmount);
            
            // A zero or negative share yields no record, for example when earlier splits have used
            // up the whole net wage before the remainder split is reached.
            if (amount <= 0)
                return null;

            if (paymentConfig.auszahlungstyp is null)
            {
                errors.Add(new PaymentErrorDescription(PaymentError.PaypaymentTypeIsMissing));
            }

            var companyAccount = (sal_firmakonto)null;
            var currency = (sal_waehrungen)null;

            string isoCurrencyCode;

            // Cash splits need no company account and are always in CHF, so no account lookup or
            // currency check is made for them.
            if (KontoArt.CASH.Equals((KontoArt?)paymentConfig.auszahlungstyp))
            {
                isoCurrencyCode = CHF_ISO_CODE;
                currency = _chf;
            }
            else
            {
                // Non-cash splits take their currency from the company account they point to; if
                // no account is found, CHF is used below and an error is recorded.
                companyAccount = _firmaKontoDao.ByPk(paymentConfig.fk_firmakontonr, session);

                if (companyAccount is null)
                {
                    var errorMessage = string.Format(Resources.PaymentsBuilder_CreatePayment_Firmakonto_nicht_gesetzt_auf_Mitarbeiter____0____1___2_, paymentConfig.key.fk_mitarbeiter.PersNr.SecureTrim(), paymentConfig.key.fk_mitarbeiter.Name.SecureTrim(), paymentConfig.key.fk_mitarbeiter.Vorname.SecureTrim());
                    errors.Add(new PaymentErrorDescription(PaymentError.CompanyAccountNotSet, errorMessage));
                }

                currency = companyAccount?.fk_waehrung;
                // The currency code is trimmed before comparison, and a missing currency falls
                // back to CHF.
                isoCurrencyCode = currency?.kuerzel.SecureTrim() ?? CHF_ISO_CODE;

                if (!CultureInfoValidator.ValidateISOCurrencyCode(isoCurrencyCode))
                {
                    var m = string.Format(Resources.PaymentsBuilder_CreatePayment_ISO_Code_ungültig____1_, currency?.isocode, isoCurrencyCode);
                    errors.Add(new PaymentErrorDescription(PaymentError.InvalidCurrencyCode, m));
                }
            }

            // The record holds copies of the split, company, bank and employee address data at
            // this moment, rather than only references to them.
            var newPayment = new sal_jahrauszahlung(session)
                             {
                                 key_zahlung = _jahrauszahlungDao.GetUniqueKey(session),
                                 fk_firma = _company.key_firma,
                                 fk_lohnlauf = _salaryCycle.key_Lohnlauf,
                                 fk_mitarbeiter = employee.key_mitarbeiter,
                                 auszahlungsprioritaet = paymentConfig.prioritaet,
                                 auszahlungstyp = paymentConfig.auszahlungstyp,
                                 dtaart = paymentConfig.dta_art,
                                 gutschriftsanzeige = paymentConfig.Gutschriftsanzeige,
                                 kontonr = Extensions.SecureTrim(paymentConfig.kontonr),
                                 clearingnr = paymentConfig.fk_clearingnr?.bcnummer.SecureTrim(),
                                 bankname = paymentConfig.fk_clearingnr?.Bank_Institut.SecureTrim(),
                                 bankplz = paymentConfig.fk_clearingnr?.plz.SecureTrim(),
                                 bankort = paymentConfig.fk_clearingnr?.ort.SecureTrim(),
                                 bankstrasse = paymentConfig.fk_clearingnr?.Postadresse.SecureTrim(),
                                 betrag = RoundingService.Round(GetBetrag(amount, currency)),
                                 CHFBetrag = RoundingService.Round(amount),
                                 auszahlungsart = paymentConfig.auszahlungsart,
                                 fixbetrag = RoundingService.Round(isoCurrencyCode.Equals(CHF_ISO_CODE) ? paymentConfig.fixbetrag : GetBetrag(paymentConfig.fixbetrag ?? 0, currency)),
                                 CHFFixBetrag = RoundingService.Round(paymentConfig.fixbetrag),
                                 vondatum = paymentConfig.vondatum,
                                 bisdatum = paymentConfig.bisdatum,
                                 firma_auszahlungstyp = companyAccount != null ? companyAccount?.auszahlungstyp : (int?)KontoArt.CASH,
                                 firma_kontonr = companyAccount?.kontonr.SecureTrim(),
                                 firma_clearingnr = companyAccount?.fk_clearing?.bcnummer.SecureTrim(),
                                 firma_bankname = companyAccount?.fk_clearing?.Bank_Institut.SecureTrim(),
                                 firma_waehrung1 = currency?.bezeichnung0.SecureTrim(),
                                 firma_waehrung2 = currency?.bezeichnung1.SecureTrim(),
                                 firma_waehrung3 = currency?.bezeichnung2.SecureTrim(),
                                 firma_waehrung4 = currency?.bezeichnung3.SecureTrim(),
                                 firma_kurzwaehrung = currency?.kuerzel.SecureTrim(),
                                 firma_bezeichnung = _company.bezeichnung.SecureTrim(),
                                 firma_strasse = _company.strasse.SecureTrim(),
                                 firma_plz = _companyLocation?.plz.SecureTrim(),
                                 firma_ort = _companyLocation?.ort.SecureTrim(),
                                 firma_fibukonto = companyAccount?.fk_fibu,
                                 beguenstigter = paymentConfig.Beguenstigter,
                                 beguenstigter_name = paymentConfig.Name.SecureTrim(),
                                 beguenstigter_zusatz = paymentConfig.Zusatz.SecureTrim(),
                                 beguenstigter_strasse = paymentConfig.Strasse.SecureTrim(),
                                 beguenstigter_houseNr = paymentConfig.HouseNr.SecureTrim(),
                                 beguenstigter_dtatext = paymentConfig.DTAText.SecureTrim(),
                                 beguenstigter_plz = paymentConfig.FK_PlzOrtNr?.plz.SecureTrim(),
                                 beguenstigter_ort = paymentConfig.FK_PlzOrtNr?.ort.SecureTrim(),
                                 beguenstigter_land = paymentConfig.FK_PlzOrtNr?.land.SecureTrim(),
                                 mitarbeiter_name = employee.Name.SecureTrim(),
                                 mitarbeiter_vorname = employee.Vorname.SecureTrim(),
                                 mitarbeiter_strasse = address?.strasse.SecureTrim(),
                                 mitarbeiter_houseNr = address?.HouseNr.SecureTrim(),
                                 mitarbeiter_plz = address?.fk_plzort?.plz.SecureTrim(),
                                 mitarbeiter_ort = address?.fk_plzort?.ort.SecureTrim(),
                                 mitarbeiter_land = address?.fk_plzort?.land.SecureTrim(),
                                 mitarbeiter_persnr = employee.PersNr.SecureTrim(),
                                 firma_prioritaet = companyAccount?.key.kontoid,
                                 firma_prioritaetfirma = companyAccount?.fk_fibu,
                                 zahlungs_status = Convert.ToInt32(KontoArt.CASH).Equals(companyAccount?.auszahlungstyp) ? PaymentStatus.MANUALLYPAID : PaymentStatus.PREPARED,
                                 aufbereitet_von = SessionManager.Current?.LoggedInUser?.Loginname,
                                 aufbereitet_am = DateTime.Now,
                                 firma_bankort = companyAccount?.fk_clearing?.ort.SecureTrim(),
                                 firma_bankplz = companyAccount?.fk_clearing?.plz.SecureTrim(),
                                 Iban = paymentConfig.Iban,
                                 mabank_swift = paymentConfig.fk_clearingnr?.Swift.SecureTrim(),
                                 firmabank_swift = companyAccount?.fk_clearing?.Swift.SecureTrim(),
                                 fixier_status = (int?)IdentStatus.NougthFixed,
                                 bezahlt = 0,
                                 valutadatum = _valueDate,
                                 unterschriftsdatum = _signatureDate,
                                 auszahlungs_nr = -1, 
                                 Einheit = currency?.Einheit,
                                 Kurs = currency?.Kurs,
                                 qrreferencenr = paymentConfig.qrreferencenr
                             };
            
            // Validation runs on the finished record so it checks the trimmed values actually
            // stored, and its findings are appended after the errors already collected.
            errors.AddRange(Validate(newPayment));
            // All messages are joined with line breaks; with no errors the field holds an empty
            // string.
            newPayment.Errors = string.Join(Environment.NewLine, errors.Select(x => x.ErrorMessage));

            return newPayment;
        }

        /// <summary>
        /// Builds the single record that replaces an employee's payments when the setup is
        /// rejected. It carries only keys, priority 0 and the error text formed as the enum
        /// description, a colon and the message.
        /// </summary>
        private List<sal_jahrauszahlung> CreateErrorPayment(
            Session session, 
            sal_mitarbeiter employee,
            PaymentErrorDescription error)
        {
            return new sal_jahrauszahlung(session)
                   {
                       key_zahlung = _jahrauszahlungDao.GetUniqueKey(session),
                       fk_firma = _company.key_firma,
                       fk_lohnlauf = _salaryCycle.key_Lohnlauf,
                       fk_mitarbeiter = employee.key_mitarbeiter,
                       auszahlungsprioritaet = 0,
                       bezahlt = 0,
                       auszahlungs_nr = -1,
                       Errors = Commons.Utils.Description(error.PaymentError) + ": " + error.ErrorMessage
                   }.AsList();
        }

        /// <summary>
        /// Converts an amount into the account currency by dividing by Kurs per Einheit. With no
        /// currency or with CHF the amount is returned unchanged; if either factor is null the
        /// result is null.
        /// </summary>
        private static double? GetBetrag(double betrag, sal_waehrungen currency)
        {
            if (currency == null)
                return betrag;

            if (CHF_ISO_CODE.Equals(currency.kuerzel.SecureTrim()))
            {
                Logger.Debug($@"Current currency on auszahlungskonto is in CHF , no needs to convert it => {betrag} CHF");

                return betrag;
            }

            Logger.Debug(
                $@"Current currency on auszahlungskonto is in {currency.kuerzel.SecureTrim()} , needs to be converted Kurs:{currency.Kurs}, Einheit:{currency.Einheit}, Betrag:{betrag}");

            var temp = betrag;

            // Example: 1000 with Kurs 0.95 and Einheit 1 gives 1000 / 0.95, about 1052.63; the
            // caller rounds the result.
            var divisor = currency.Kurs / currency.Einheit;
            if (divisor is null)
                return null;

            return temp / divisor;
        }

        /// <summary>
        /// Returns the share a split takes from the open amount according to its type, where
        /// fixbetrag means a fixed amount, a percentage or a wage type number. A split with no type
        /// is treated as FIX.
        /// </summary>
        private double HandlePaymentType(Session session, sal_mitarbeiterauszahlung paymentConfig, sal_mitarbeiter mitarbeiter, double currentAmount)
        {

            var amount = 0d;

            switch (paymentConfig.auszahlungsart ?? FixTyp.FIX)
            {
                // A FIX split with no amount (the remainder split) or with more than is open takes
                // everything open; for example, 800 open against a fixed 1000 pays 800.
                case FixTyp.FIX when paymentConfig.fixbetrag == null || paymentConfig.fixbetrag == 0 || paymentConfig.fixbetrag > currentAmount:
                    {
                        amount = currentAmount;
                        break;
                    }

                case FixTyp.FIX:
                    {
                        amount = paymentConfig.fixbetrag ?? 0;
                        break;
                    }

                case FixTyp.PERCENT:
                    {
                        // fixbetrag is a percentage of the amount still open, not of the full net
                        // wage; a null fixbetrag gives 0, and the caller then skips the split.
                        amount = (currentAmount / 100 * paymentConfig.fixbetrag) ?? 0;
                        break;
                    }

                // fixbetrag holds a wage type number here; that position's amount for the employee
                // and run is paid, capped at the open amount.
                case FixTyp.LOHNART:
                    {
                        var salaryPositionPayment = _jahrDao.GetSalaryPositionAmount(session, Convert.ToInt32(paymentConfig.fixbetrag), mitarbeiter.key_mitarbeiter, _salaryCycle.key_Lohnlauf);
                        amount = (salaryPositionPayment > currentAmount ? currentAmount : salaryPositionPayment);

                        break;
                    }

            }

            return amount;
        }

        /// <summary>
        /// Returns the problems found on a built non-cash payment; cash payments always return an
        /// empty list. Every check runs, so one payment can collect several errors.
        /// </summary>
        private List<PaymentErrorDescription> Validate(sal_jahrauszahlung auszahlung)
        {
            var errors = new List<PaymentErrorDescription>();

            if (KontoArt.CASH.Equals((KontoArt?)auszahlung.auszahlungstyp))
                return errors;

            // The IBAN check is computed once and decides which clearing and BIC checks apply
            // below.
            var isIban = IbanQrUtils.IsIban(auszahlung.kontonr);

            // This transfer format requires the employee account number to be an IBAN.
            if (ZahlungsTyp.ISO20022_PAIN_001_003_03.Equals((ZahlungsTyp?)auszahlung.dtaart) && !isIban)
            {
                errors.Add(new PaymentErrorDescription(PaymentError.PaymentCapsense));
            }

            if (string.IsNullOrWhiteSpace(auszahlung.firmabank_swift))
            {
                errors.Add(new PaymentErrorDescription(PaymentError.CompanyNoAccount));
            }

            // Without an IBAN the employee bank must be identifiable by either a SWIFT code or a
            // clearing number.
            if (!isIban && string.IsNullOrWhiteSpace(auszahlung.mabank_swift) && string.IsNullOrWhiteSpace(auszahlung.clearingnr))
            {
                errors.Add(new PaymentErrorDescription(PaymentError.EmployeeNoBic));
            }

            // Errors are taken only when the check fails and actually returned messages; the
            // resource text is passed as the label for company address errors.
            if (!PLZOrt.ValidateOrtschaftAndCountryCode(auszahlung.firma_plz, auszahlung.firma_ort, out List<PaymentErrorDescription> validateErrors, Resources.ZahlungConverter_Validate_Firma__) &&
                validateErrors.IsNotNullOrEmpty())
            {
                errors.AddRange(validateErrors);
            }

            // For the AZV company payout type, the employee street must be present.
            if (auszahlung.firma_auszahlungstyp.HasValue && auszahlung.firma_auszahlungstyp.Value == (int)KontoArt.AZV && string.IsNullOrEmpty(auszahlung.mitarbeiter_strasse))
            {
                errors.Add(new PaymentErrorDescription(PaymentError.EmployeeAdressesMissing));
            }

            if (auszahlung.auszahlungstyp.HasValue)
            {
                switch (auszahlung.auszahlungstyp.Value)
                {
                    // Postal and AZV splits need both account numbers, plus a clearing number
                    // unless the employee account is an IBAN.
                    case (int)KontoArt.POSTACCOUNT:
                    case (int)KontoArt.AZV:
                        {

                            if (string.IsNullOrEmpty(auszahlung.firma_kontonr))
                            {
                                errors.Add(new PaymentErrorDescription(PaymentError.MissingCompanyAccount));
                            }
                            if (string.IsNullOrEmpty(auszahlung.kontonr))
                            {
                                errors.Add(new PaymentErrorDescription(PaymentError.MissingEmployeeAccount));
                            }
                            if (!isIban && string.IsNullOrEmpty(auszahlung.clearingnr))
                            {
                                errors.Add(new PaymentErrorDescription(PaymentError.EmployeeNoClearing));
                            }
                        }
                        break;

                    // Bank splits need both account numbers; clearing and BIC are covered by the
                    // earlier checks.
                    case (int)KontoArt.BANK:
                        {

                            if (string.IsNullOrEmpty(auszahlung.firma_kontonr))
                            {
                                errors.Add(new PaymentErrorDescription(PaymentError.MissingCompanyAccount));
                            }
                            if (string.IsNullOrEmpty(auszahlung.kontonr))
                            {
                                errors.Add(new PaymentErrorDescription(PaymentError.MissingEmployeeAccount));
                            }

                            break;
                        }

                    default:
                        break;

                }

            }

            // Beneficiaries of this kind need a name, postcode, street and a valid place, checked
            // with the beneficiary label.
            if ((auszahlung.beguenstigter.HasValue && auszahlung.beguenstigter.Value.Equals((int)Beguenstigter.EMPFANGSSCHEIN)))
            {
                if (string.IsNullOrEmpty(auszahlung.beguenstigter_name))
                {
                    errors.Add(new PaymentErrorDescription(PaymentError.EmployeeNameMissing));
                }

                if (string.IsNullOrEmpty(auszahlung.beguenstigter_plz))
                {
                    errors.Add(new PaymentErrorDescription(PaymentError.BeneficiaryAddressMissing));
                }

                if (string.IsNullOrEmpty(auszahlung.beguenstigter_strasse))
                {
                    errors.Add(new PaymentErrorDescription(PaymentError.BeneficiaryStreetMissing));
                }

                if (!PLZOrt.ValidateOrtschaftAndCountryCode(auszahlung.beguenstigter_plz, auszahlung.beguenstigter_ort, out List<PaymentErrorDescription> countryMistake, Resources.ZahlungConverter_Validate_Begünstigter__) && countryMistake.IsNotNullOrEmpty())
                {
                    errors.AddRange(countryMistake);
                }
            }

            // The employee country is checked for every non-cash payment; a missing address gives
            // an empty value, which goes through the same check.
            if (!CultureInfoValidator.ValidateIsoCountryCode2(auszahlung.mitarbeiter_land.SecureTrim()))
            {
                var message = Resources.Mitarbeiter + string.Format(Commons.Utils.GetDescription(PaymentError.EmployeeCountryCode), auszahlung.mitarbeiter_land.SecureTrim());
                errors.Add(new PaymentErrorDescription(PaymentError.EmployeeCountryCode, message));
            }

            return errors;
        }
    }
}
